using System.IO;
using Game.Core.Const;
using Game.Core.Scene;
using Game.GameModule;
using UnityEngine;
using Xunit;

public class GuideTests
{
    const string Guide = "UICanvas/MainLayer/GameGuidePanel(Clone)/Guide/";

    static void Step(string words)
    {
        Play.Until(() => Play.Text(Guide + "wordBack/word_t") == words);
    }

    /// <summary>
    /// Shoots once the player's turn has come; the arrow lands on the ground.
    /// </summary>
    static void ShootToTheGround()
    {
        GuideGameModule guide = GuideGameModule.Instance;
        Play.Until(() =>
        {
            PveTests.Shoot();
            return guide.curArrow != null;
        });
        PveTests.Hit(guide.curArrow, GameObject.Find("ground").GetComponent<Collider2D>());
    }

    [Fact]
    public void ANewDevicesLoginRunsTheTutorialFromStepOneToTheHall()
    {
        Play.ToLogin();
        File.Delete(Path.Combine(Host.DataFolder, "device_id"));
        PlayerPrefs.DeleteKey(AppConst.Key_noob);
        Play.Tap(Play.LoginButton);

        Step("欢迎来到我的弓箭手，本游戏充满乐趣、容易上手，是一款老少咸宜的游戏。");
        Assert.Equal(SceneType.GuideScene, AppSceneManager.Instance.CurrentSceneType);
        Play.Tap(Guide + "Ok");
        Play.Tap(Guide + "Ok");
        ShootToTheGround();
        Step("在游戏中，有个影响射箭弧度的因素，那就是风向了。");
        Play.Tap(Guide + "Ok");
        Play.Tap(Guide + "Ok");
        Play.Tap(Guide + "Ok");
        ShootToTheGround();
        Step("在游戏中玩家可以使用技能，每个技能都有不同的效果。");
        Play.Tap(Guide + "Ok");
        Play.Tap(Guide + "Ok");
        ShootToTheGround();
        Step("技能可以在主界面进行切换。");
        Play.Tap(Guide + "Ok");
        Play.Tap(Guide + "Ok");
        ShootToTheGround();
        Step("现在试试新武器的威力吧。");
        Play.Tap(Guide + "Ok");
        ShootToTheGround();
        Step("公用武器可以通过商店购买哦。");
        Play.Tap(Guide + "Ok");

        Play.Until(() => Play.Text(Play.Hall + "txtName") == Game.Core.GameData.GameDataManager.Instance.UserName && Play.OverlayGone());
        Assert.True(PlayerPrefs.HasKey(AppConst.Key_noob));
    }
}
