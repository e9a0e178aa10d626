/*
 * Drives the new-player tutorial through the UI. A login with the device id file and two
 * PlayerPrefs keys removed reaches the guide scene; each Step waits for a guide line before
 * tapping on, and ShootToTheGround plays the shooting turns. The first test walks every guide line
 * to the hall and checks the noob key is then saved. The second leaves the guide by its pause
 * button, then checks that a first match result opens the comment prompt, which pays 200 gold and
 * does not return.
 */
using System.IO;
using Game.Core.Const;
using Game.Core.Scene;
using Game.Core.GameData;
using Game.GameModule;
using GameServer;
using UnityEngine;
using Xunit;

public class GuideTests
{
    /// <summary>
    /// Object path of the guide panel; Step and the taps append child names to it.
    /// </summary>
    const string Guide = "UICanvas/MainLayer/GameGuidePanel(Clone)/Guide/";

    static void Step(string words)
    {
        // Steps frames until the guide's word box shows exactly this text.
        Play.Until(() => Play.Text(Guide + "wordBack/word_t") == words);
    }

    /// <summary>
    /// Shoots once the player's turn has come; the arrow lands on the ground.
    /// </summary>
    static void ShootToTheGround()
    {
        GuideGameModule guide = GuideGameModule.Instance;
        PveTests.ShootWhenReady(guide);
        PveTests.Hit(guide.curArrow, GameObject.Find("ground").GetComponent<Collider2D>());
    }

    /// <summary>
    /// Logs in from the login panel as a new device, which the game sends to the tutorial.
    /// </summary>
    static void NewDeviceLogin()
    {
        Play.ToLogin();
        // Removing the stored device id and both keys makes the game treat the login as a fresh
        // one, so both the tutorial and the comment prompt come up.
        File.Delete(Path.Combine(Host.DataFolder, "device_id"));
        PlayerPrefs.DeleteKey(AppConst.Key_noob);
        PlayerPrefs.DeleteKey(AppConst.Key_comment);
        // A new device's game has played no mode yet (a test before may have left PVP's).
        GameDataManager.Instance.SetGameType(default(GameType));
        Play.Tap(Play.LoginButton);
    }

    static void InHall()
    {
        // The hall counts as up once its name label matches the logged-in user and no loading
        // overlay remains.
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
    }

    [Fact]
    public void ANewDevicesLoginRunsTheTutorialFromStepOneToTheHall()
    {
        NewDeviceLogin();
        Step("欢迎来到我的弓箭手，本游戏充满乐趣、容易上手，是一款老少咸宜的游戏。");
        // Checked only after the first line shows, when the scene switch has finished.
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

        InHall();
        // Finishing the guide writes the noob key that login removed.
        Assert.True(PlayerPrefs.HasKey(AppConst.Key_noob));
    }

    [Fact]
    public void ANewUsersFirstResultOpensTheCommentPromptWhichRewardsOnce()
    {
        NewDeviceLogin();
        Step("欢迎来到我的弓箭手，本游戏充满乐趣、容易上手，是一款老少咸宜的游戏。");
        // The pause button leaves the guide early and goes to the hall.
        Play.Tap("UICanvas/MainLayer/GameGuidePanel(Clone)/pauseBtn");
        InHall();
        User u = State.Find(GameDataManager.Instance.UserId);

        PVEGameModule pve = PveTests.StartMatch();
        PveTests.ComputerKillsThePlayer(pve);
        const string relive = "UICanvas/MainLayer/RelivePanel(Clone)/";
        // Waits for the relive panel's countdown to read 10 before declining the revive.
        Play.Until(() => Play.Text(relive + "time_t") == "10");
        Play.Tap(relive + "cancelBtn");
        const string comment = "UICanvas/DialogLayer/CommentPanel(Clone)/back/";
        Play.Until(() => GameObject.Find(comment + "okBtn") != null && GameObject.Find(PveTests.Lost) != null);
        // Gold is read just before the tap, so the 200 counted is the prompt's reward alone.
        int gold = u.user_gold;
        Play.Tap(comment + "okBtn");
        // The reward must reach both the client's gold and the server's user record.
        Play.Until(() => GameDataManager.Instance.Gold == gold + 200);
        Assert.Equal(gold + 200, u.user_gold);
        Play.Tap(comment + "cancelBtn");
        Play.Until(() => GameObject.Find(comment + "okBtn") == null);
        Play.Tap(PveTests.Lost);
        InHall();

        // The prompt comes once: the next result goes straight to the end panel.
        pve = PveTests.StartMatch();
        PveTests.ComputerKillsThePlayer(pve);
        Play.Until(() => Play.Text(relive + "time_t") == "10");
        Play.Tap(relive + "cancelBtn");
        Play.Until(() => GameObject.Find(PveTests.Lost) != null);
        Assert.Null(GameObject.Find(comment + "okBtn"));
        Play.Tap(PveTests.Lost);
        InHall();
    }
}
