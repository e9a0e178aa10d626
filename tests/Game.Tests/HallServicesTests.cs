using System.Collections.Generic;
using System.Linq;
using Game.Core.Const;
using Game.Core.GameData;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

public class HallServicesTests
{
    const string Rank = "UICanvas/ViewLayer/RankPanel(Clone)/";
    const string Set = "UICanvas/ViewLayer/SetPanel(Clone)/";

    [Fact]
    public void TheRankListsTheServersRecordsAndThePlayersOwnPlace()
    {
        Play.ToHall();
        List<User> ranking;
        lock (State.Sync)
        {
            foreach (string player in new[] { "rank-a", "rank-b" })
            {
                User other = State.Login(player);
                HttpServer.Handle("game_record/upload_game_record", "user_id=" + other.user_id + "&game_type=3&is_win=" + (player == "rank-a"));
            }
            ranking = State.Ranking();
        }

        Play.Tap(Play.Hall + "btnRank");
        Play.Until(() => GameObject.Find(Rank + "Grids")?.transform.childCount == ranking.Count);

        User me = ranking.First(u => u.user_id == GameDataManager.Instance.UserId);
        Assert.Equal((ranking.IndexOf(me) + 1).ToString(), Play.Text(Rank + "myRank/txtMyRank"));
        Assert.Equal(me.user_name, Play.Text(Rank + "myRank/txtMyName"));
        Transform rows = GameObject.Find(Rank + "Grids").transform;
        for (int i = 0; i < ranking.Count; i++)
        {
            User u = ranking[i];
            string rate = u.game_time == 0 ? "0" : string.Format("{0:0.00%}", (double)u.win_time / u.game_time);
            string[] row = rows.GetChild(i).GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
            Assert.Equal(new[] { (i + 1).ToString(), u.user_name, u.win_time.ToString(), rate }, row);
        }
        Play.Tap(Rank + "btnRankClose");
    }

    [Fact]
    public void ARenameIsSavedWithTheChosenSexWhileABannedOrEmptyNameIsRefused()
    {
        Play.ToHall();
        User user = State.Find(GameDataManager.Instance.UserId);
        string name = user.user_name;
        Play.Tap(Play.Hall + "btnSet");
        Play.Frames(1);
        Assert.Equal("ID:" + user.user_id, Play.Text(Set + "txtUserID"));
        InputField input = GameObject.Find(Set + "inputFieldUserName").GetComponent<InputField>();
        Assert.Equal(name, input.text);

        input.text = "大笨蛋";
        Play.Tap(Set + "btnSureSet");
        Play.Until(() => Play.Tip() == "设置失败，昵称不合法");
        input.text = "";
        Play.Tap(Set + "btnSureSet");
        Play.Until(() => Play.Tip() == "设置失败，昵称不能为空");
        Assert.Equal(name, user.user_name);

        input.text = "新射手";
        Play.Tap(Set + "btnWoman");
        Play.Tap(Set + "btnSureSet");
        Play.Until(() => Play.Text(Play.Hall + "txtName") == "新射手" && GameObject.Find(Set) == null);

        Assert.Equal("新射手", user.user_name);
        Assert.Equal(2, user.user_sex);
        Assert.Equal("HeadWoman", GameDataManager.Instance.UserImage);
        Assert.Equal("HeadWoman", GameObject.Find(Play.Hall + "headImg").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheAdButtonShowsOnlyWhileAnAdIsReadyAndWatchingOnePaysDiamonds()
    {
        Play.ToHall();
        User user = State.Find(GameDataManager.Instance.UserId);
        Play.Frames(90);
        Assert.Null(GameObject.Find(Play.Hall + "btnVideo"));

        int diamonds = user.user_diamonds;
        BelvoLor_native.AdsReady = true;
        try
        {
            Play.Until(() => GameObject.Find(Play.Hall + "btnVideo") != null);
            Play.Tap(Play.Hall + "btnVideo");
            Play.Until(() => Play.Text(Play.Hall + "txtDiamond") == user.user_diamonds.ToString() && user.user_diamonds > diamonds);
        }
        finally
        {
            BelvoLor_native.AdsReady = false;
        }
        Assert.Equal(user.user_diamonds, GameDataManager.Instance.Diamond);
        Play.Until(() => GameObject.Find(Play.Hall + "btnVideo") == null);
    }

    [Fact]
    public void TheCrossPromotionButtonShowsOnlyWhenTheSdkPromotesAnAppAndOpensIt()
    {
        Play.ToHall();
        Assert.Null(GameObject.Find(Play.Hall + "btnHuTui"));

        LyGames.PromotAppIconPath = AppConst.OfficalServerIP + "promot_icon.png";
        try
        {
            Play.ReloadHall();
            Play.Tap(Play.Hall + "btnHuTui");
            Assert.Equal("promot", LyGames.Shown.Last());
        }
        finally
        {
            LyGames.PromotAppIconPath = "";
        }
        Play.ReloadHall();
        Assert.Null(GameObject.Find(Play.Hall + "btnHuTui"));
    }
}
