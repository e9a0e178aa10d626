using System;
using System.Linq;
using Game.Core.GameData;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily sign-in from the hall's button, its calendar and its reward popup.
/// </summary>
public class SignInTests
{
    const string Panel = "UICanvas/ViewLayer/SignInPanel(Clone)";

    /// <summary>Sets the server's streak and last sign-in, as past days would have, and enters the hall again.</summary>
    static void Days(int streak, int daysAgo)
    {
        Play.ToHall();
        User me = State.Find(GameDataManager.Instance.UserId);
        me.SignDays = streak;
        me.LastSignIn = daysAgo < 0 ? DateTime.MinValue : DateTime.Now.AddDays(-daysAgo);
        Play.ReloadHall();
        Play.Tap(Play.Hall + "btnSignIn");
        Play.Until(() => GameObject.Find(Panel) != null);
        Play.Frames(1);
    }

    /// <summary>Each day as S (sign button), C (claimed) or L (locked), with * where the day is highlighted.</summary>
    static string Calendar()
    {
        string days = string.Concat(GameObject.Find(Panel + "/itemGrid").transform.Cast<Transform>().Select(d =>
            (d.Find("state/btnSign").gameObject.activeSelf ? "S" : d.Find("state/signed").gameObject.activeSelf ? "C" : "L") + (d.GetChild(0).gameObject.activeSelf ? "*" : "")));
        Play.Tap(Panel + "/btnClose");
        return days;
    }

    [Fact]
    public void SigningInAddsTheDaysRewardListsItAndASecondTapIsRefused()
    {
        Days(0, -1);
        User me = State.Find(GameDataManager.Instance.UserId);
        int gold = GameDataManager.Instance.Gold;
        SignReward day = Catalogue.SignIn[0];

        Play.Tap(Panel + "/itemGrid/SignInItem(Clone)/state/btnSign");
        Play.Tap(Panel + "/itemGrid/SignInItem(Clone)/state/btnSign");
        string popup = "UICanvas/DialogLayer/RewardPanel(Clone)";
        Play.Until(() => GameObject.Find(popup) != null && Play.Tip() == GameDataManager.Instance.errorCodeDic[1202]);

        Assert.Equal(gold + day.reward_gold, GameDataManager.Instance.Gold);
        Assert.Equal(me.user_gold, GameDataManager.Instance.Gold);
        Assert.Equal((gold + day.reward_gold).ToString(), Play.Text(Play.Hall + "txtGold"));
        Assert.Equal(1, GameDataManager.Instance.consecutiveNum);
        Assert.Null(GameObject.Find(Panel));
        Assert.Null(GameObject.Find(Play.Hall + "btnSignIn/red"));
        string[] rows = GameObject.Find(popup + "/Grids").transform.Cast<Transform>().Select(r => r.Find("count").GetComponent<UnityEngine.UI.Text>().text).ToArray();
        Assert.Equal(new[] { day.reward_gold.ToString(), day.reward_exp.ToString() }, rows);
        Play.Tap(popup + "/btnClose");
    }

    [Fact]
    public void TheCalendarShowsClaimedTodaysAndLockedDays()
    {
        // Two days signed, the last one yesterday: the third is today's.
        Days(2, 1);
        Assert.Equal("CCS*LLLL", Calendar());
        // Signed today: tomorrow's day is marked, with no button.
        Days(3, 0);
        Assert.Equal("CCCL*LLL", Calendar());
        // A week completed today: the next week starts tomorrow.
        Days(7, 0);
        Assert.Equal("L*LLLLLL", Calendar());
        // A day missed: the streak starts again.
        Days(3, 2);
        Assert.Equal("S*LLLLLL", Calendar());
    }
}
