/*
 * Checks the task panel against the server's task progress. One test completes a daily task in
 * server state and claims it through the panel. The other ranks finished, unfinished and claimed
 * tasks on both tabs and follows the red dots. Expected, Claimable and Names read the client's
 * task data and the listed rows for comparison.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Core.GameData;
using Game.Module.Hall;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TaskTests
{
    const string Panel = "UICanvas/ViewLayer/TaskPanel(Clone)/";

    [Fact]
    public void ClaimingAFinishedTaskPaysItsRewardAndMarksItClaimed()
    {
        Play.ToHall();
        User user = State.Find(GameDataManager.Instance.UserId);
        // A daily task that counts head events. Counting it up to All_time, under the state lock,
        // finishes it on the server.
        TaskDef task = Catalogue.Tasks.First(t => t.Counts == "head" && t.type == 1);
        lock (State.Sync)
        {
            State.Count(user, "head", task.All_time);
        }
        Play.ReloadHall();
        // Gold is read after the reload, so only the claim's reward separates it from the final
        // balance.
        int gold = user.user_gold;

        Play.Tap(Play.Hall + "btnTask");
        Play.Frames(1);
        Play.Tap(Play.Row(Panel + "taskGrids", task.name).transform.Find("btnReceive").gameObject);
        // The claim is complete once the client marks the task received and the row's Button
        // component is gone.
        Play.Until(() => GameDataManager.Instance.allTaskInfoDic[task.id].is_received && Play.Row(Panel + "taskGrids", task.name).transform.Find("btnReceive").GetComponent<Button>() == null);

        Assert.Equal(gold + task.reward_gold, user.user_gold);
        Assert.Equal(user.user_gold, GameDataManager.Instance.Gold);
        Assert.Equal(user.user_gold.ToString(), Play.Text(Play.Hall + "txtGold"));
        // The exp text shows the server's current experience over the experience needed for the
        // next level.
        Assert.Equal(user.user_now_exp + "/" + user.user_upgrade_exp, Play.Text(Play.Hall + "txtExp"));
        Assert.Equal("receiveEnd", Play.Row(Panel + "taskGrids", task.name).transform.Find("btnReceive").GetComponent<Image>().overrideSprite.name);
        // The reward popup lists a row named after the gold amount.
        Assert.NotNull(Play.Row(Play.Reward + "Grids", task.reward_gold.ToString()));
        Play.Tap(Play.Reward + "btnClose");
        Play.Tap(Panel + "btnCloseTask");
    }

    [Fact]
    public void EachTabListsClaimableTasksFirstAndClaimedOnesLastWithARedDotWhileOneIsClaimable()
    {
        Play.ToHall();
        User user = State.Find(GameDataManager.Instance.UserId);
        TaskDef played = Catalogue.Tasks.First(t => t.Counts == "reward" && t.type == 1);
        TaskDef achievement = Catalogue.Tasks.First(t => t.type == 2 && t.reward_weapon > 0);
        lock (State.Sync)
        {
            State.Count(user, "reward", played.All_time);
            // The played task is finished and claimed directly on the server, so it ranks last on
            // the daily tab. A win is counted, and the achievement is finished but left unclaimed.
            HttpServer.Handle("tasks/receive_task_reward", "user_id=" + user.user_id + "&task_id=" + played.id);
            State.Count(user, "win", 1);
            State.Count(user, "head", achievement.All_time);
        }
        Play.ReloadHall();

        Play.Tap(Play.Hall + "btnTask");
        Play.Frames(1);
        Assert.Equal(Expected(1), Names());
        Assert.True(GameObject.Find(Panel + "btnTaskDay/red") != null);
        Assert.True(GameObject.Find(Panel + "btnTaskAchievement/red") != null);
        Assert.True(GameObject.Find(Play.Hall + "btnTask/red") != null);
        Assert.Equal(played.name, Names().Last());

        Play.Tap(Panel + "btnTaskAchievement");
        Play.Frames(1);
        Assert.Equal(Expected(2), Names());
        // Finished and unclaimed, the achievement heads its tab; after its claim it moves to the
        // end.
        Assert.Equal(achievement.name, Names().First());
        Play.Tap(Play.Row(Panel + "taskGrids", achievement.name).transform.Find("btnReceive").gameObject);
        Play.Until(() => GameDataManager.Instance.allTaskInfoDic[achievement.id].is_received && GameDataManager.Instance.weaponsDic[achievement.reward_weapon].is_owned);
        Play.Frames(1);

        Assert.Equal(Expected(2), Names());
        Assert.Equal(achievement.name, Names().Last());
        // The tab's red dot stays only while another task of that type is still claimable.
        Assert.Equal(Claimable(2), GameObject.Find(Panel + "btnTaskAchievement/red") != null);
        Play.Tap(Play.Reward + "btnClose");
        Play.Tap(Panel + "btnCloseTask");
    }

    /// <summary>The names of a tab's tasks as the server's data ranks them: claimable, unfinished, claimed; then by id.</summary>
    static List<string> Expected(int type)
    {
        return GameDataManager.Instance.allTaskInfoDic.Values.Where(t => t.type == type)
            .OrderBy(t => t.finished_time < t.All_time ? 2 : t.is_received ? 3 : 1).ThenBy(t => t.id).Select(t => t.name).ToList();
    }

    static bool Claimable(int type)
    {
        return GameDataManager.Instance.allTaskInfoDic.Values.Any(t => t.type == type && t.finished_time >= t.All_time && !t.is_received);
    }

    static List<string> Names()
    {
        // Row names in grid order, as displayed.
        return GameObject.Find(Panel + "taskGrids").transform.Cast<Transform>().Select(row => row.Find("txtName").GetComponent<Text>().text).ToList();
    }
}
