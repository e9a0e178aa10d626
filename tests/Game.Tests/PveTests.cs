using System.Reflection;
using Game.Core.GameData;
using Game.GameModule;
using Game.Module.Player;
using GameServer;
using UnityEngine;
using Xunit;

public class PveTests
{
    public const string Hud = "UICanvas/MainLayer/GameHpPanel(Clone)/";

    /// <summary>
    /// What Unity's physics would do when the arrow in flight meets the collider: it moves the arrow
    /// there and calls the arrow's trigger handler.
    /// </summary>
    public static void Hit(PlayerArrow arrow, Collider2D target)
    {
        arrow.transform.position = target.transform.position;
        typeof(PlayerArrow).GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(arrow, new object[] { target });
    }

    /// <summary>
    /// Aims and shoots as a player does: press, pull back and let go.
    /// </summary>
    public static void Shoot()
    {
        Input.MoveMouse(new Vector3(600, 400));
        Input.HoldKey(KeyCode.Mouse0);
        Play.Frames(1);
        Input.MoveMouse(new Vector3(450, 300));
        Play.Frames(2);
        Input.ReleaseKey(KeyCode.Mouse0);
        Play.Frames(1);
    }

    /// <summary>
    /// Enters a PVE match from the hall's button and waits for the player's first turn.
    /// </summary>
    public static PVEGameModule StartMatch()
    {
        Play.ToHall();
        Play.Tap(Play.Hall + "btnPVEGame");
        Play.Until(() => Play.Text(Hud + "roundBack/round_t") == "你的回合" && Play.OverlayGone());
        return PVEGameModule.Instance;
    }

    /// <summary>
    /// Plays turns, the player's arrows landing on the ground and the computer's hitting the
    /// player's head, until the player dies.
    /// </summary>
    static void ComputerKillsThePlayer(PVEGameModule pve)
    {
        PlayerRigController me = GameObject.Find("left").GetComponent<PlayerRigController>();
        Collider2D head = me.transform.Find("body bone/Head bone/head").GetComponent<Collider2D>();
        for (int turn = 0; me.myPlayerInfo.Hp > 0; turn++)
        {
            Assert.True(turn < 8);
            Play.Until(() => Play.Text(Hud + "roundBack/round_t") == "你的回合");
            Shoot();
            Play.Until(() => pve.curArrow != null);
            Hit(pve.curArrow, GameObject.Find("ground").GetComponent<Collider2D>());
            Play.Until(() => pve.curArrow != null && pve.AttackUserId != me.userId);
            Hit(pve.curArrow, head);
        }
    }

    [Fact]
    public void ADeathRevivedWith200GoldGoesOnOnceAndASkippedReviveEndsTheMatch()
    {
        const string relive = "UICanvas/MainLayer/RelivePanel(Clone)/";
        const string lost = "UICanvas/ViewLayer/GameEndPanel(Clone)/loseBack/Main";
        PVEGameModule pve = StartMatch();
        User u = State.Find(GameDataManager.Instance.UserId);
        int gold = u.user_gold, games = u.game_time;

        ComputerKillsThePlayer(pve);
        // The player takes two seconds to choose, as the body falls.
        Play.Until(() => Play.Text(relive + "time_t") == "8");
        Play.Tap(relive + "buttons/reliveByGoldBtn");
        Play.Until(() => Play.Text(Hud + "roundBack/round_t") == "你的回合" && GameObject.Find(relive + "cancelBtn") == null);
        Assert.Equal(gold - 200, u.user_gold);
        Assert.Equal(u.user_gold, GameDataManager.Instance.Gold);
        Assert.Equal(50, GameObject.Find("left").GetComponent<PlayerRigController>().myPlayerInfo.Hp);

        // A second death is not offered a revive: the match ends, lost.
        ComputerKillsThePlayer(pve);
        Play.Until(() => GameObject.Find(lost) != null);
        Assert.Null(GameObject.Find(relive + "cancelBtn"));
        Play.Tap(lost);

        pve = StartMatch();
        ComputerKillsThePlayer(pve);
        Play.Until(() => Play.Text(relive + "time_t") == "10");
        Play.Tap(relive + "cancelBtn");
        Play.Until(() => GameObject.Find(lost) != null);
        Assert.Equal((games + 2, gold - 200 + 2 * 20), (u.game_time, u.user_gold));
        Play.Tap(lost);
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
    }

    [Fact]
    public void ThePlayersHitsKillTheComputerAndTheEndPanelShowsTheServersResult()
    {
        PVEGameModule pve = StartMatch();
        long user = GameDataManager.Instance.UserId;
        int games = State.Find(user).game_time, wins = State.Find(user).win_time;
        PlayerRigController computer = GameObject.Find("right").GetComponent<PlayerRigController>();
        Collider2D head = computer.transform.Find("body bone/Head bone/head").GetComponent<Collider2D>();
        Collider2D ground = GameObject.Find("ground").GetComponent<Collider2D>();

        for (int turn = 0; computer.myPlayerInfo.Hp > 0; turn++)
        {
            Assert.True(turn < 8);
            Shoot();
            Play.Until(() => pve.curArrow != null);
            Hit(pve.curArrow, head);
            if (computer.myPlayerInfo.Hp > 0)
            {
                Play.Until(() => pve.curArrow != null && pve.AttackUserId == computer.userId);
                Hit(pve.curArrow, ground);
                Play.Until(() => Play.Text(Hud + "roundBack/round_t") == "你的回合");
            }
        }
        // The last shot, once the banner has shown; it lands on the ground.
        Play.Until(() => pve.curGameState == GameState.Game_LastGame && pve.AttackUserId == user && Play.Text(Hud + "roundBack/round_t") == "你的回合");
        Shoot();
        Play.Until(() => pve.curArrow != null);
        Hit(pve.curArrow, ground);

        string end = "UICanvas/ViewLayer/GameEndPanel(Clone)/winBack/";
        Play.Until(() => GameObject.Find(end + "Main") != null);
        User u = State.Find(user);
        Assert.Equal((games + 1, wins + 1), (u.game_time, u.win_time));
        Assert.Equal("+100", Play.Text(end + "goldBack/gold_t"));
        Assert.Equal("等级." + u.user_level, Play.Text(end + "levelBack/Text"));
        Assert.Equal("经验+50", Play.Text(end + "experienceBack/Text"));
        Assert.Equal(u.user_gold, GameDataManager.Instance.Gold);

        Play.Tap(end + "Main");
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
    }
}
