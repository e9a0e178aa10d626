using System.Reflection;
using Game.Core.Const;
using Game.Core.GameData;
using Game.Core.Scene;
using Game.GameModule;
using Game.Module.Player;
using GameServer;
using UnityEngine;
using Xunit;

public class PveTests
{
    public const string Hud = "UICanvas/MainLayer/GameHpPanel(Clone)/";
    public const string Lost = "UICanvas/ViewLayer/GameEndPanel(Clone)/loseBack/Main";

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
    /// Aims and shoots as a player does: press, pull back (to 450, 300 unless told) and let go.
    /// </summary>
    public static void Shoot(float pullX = 450, float pullY = 300)
    {
        Input.MoveMouse(new Vector3(600, 400));
        Input.HoldKey(KeyCode.Mouse0);
        Play.Frames(1);
        Input.MoveMouse(new Vector3(pullX, pullY));
        Play.Frames(2);
        Input.ReleaseKey(KeyCode.Mouse0);
        Play.Frames(1);
    }

    /// <summary>
    /// Shoots as soon as the player's turn has come, until the arrow flies.
    /// </summary>
    public static void ShootWhenReady(GameModuleBase module)
    {
        Play.Until(() => module.curArrow != null || ShootAndSee(module));
    }

    static bool ShootAndSee(GameModuleBase module)
    {
        Shoot();
        return module.curArrow != null;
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
    public static void ComputerKillsThePlayer(PVEGameModule pve)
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
        PVEGameModule pve = StartMatch();
        User u = State.Find(GameDataManager.Instance.UserId);
        // Gold for a revive in each match, whatever the tests before have spent.
        u.user_gold = GameDataManager.Instance.Gold = System.Math.Max(u.user_gold, 1000);
        int gold = u.user_gold, games = u.game_time;

        ComputerKillsThePlayer(pve);
        // The player takes two seconds to choose, as the body falls.
        Play.Until(() => Play.Text(relive + "time_t") == "8");
        // While the server has not answered, the gold is asked for once and the countdown waits.
        lock (State.Sync)
        {
            Play.Tap(relive + "buttons/reliveByGoldBtn");
            Assert.Null(GameObject.Find(relive + "buttons/reliveByGoldBtn"));
            Play.Frames(300);
            Assert.Equal("8", Play.Text(relive + "time_t"));
        }
        // The server answers in real time while the panel counts down in game time.
        Play.InRealTime(() => Play.Text(Hud + "roundBack/round_t") == "你的回合" && GameObject.Find(relive + "cancelBtn") == null);
        Assert.Equal(gold - 200, u.user_gold);
        Assert.Equal(u.user_gold, GameDataManager.Instance.Gold);
        Assert.Equal(50, GameObject.Find("left").GetComponent<PlayerRigController>().myPlayerInfo.Hp);

        // A second death is not offered a revive: the match ends, lost.
        ComputerKillsThePlayer(pve);
        Play.Until(() => GameObject.Find(Lost) != null);
        Assert.Null(GameObject.Find(relive + "cancelBtn"));
        Play.Tap(Lost);

        pve = StartMatch();
        ComputerKillsThePlayer(pve);
        Play.Until(() => Play.Text(relive + "time_t") == "10");
        Play.Tap(relive + "cancelBtn");
        Play.Until(() => GameObject.Find(Lost) != null);
        Assert.Equal((games + 2, gold - 200 + 2 * 20), (u.game_time, u.user_gold));
        Play.Tap(Lost);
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
            // The weapon's skill is there once in each of the player's turns.
            Assert.True(pve.CanUseWeaponSkill());
            Assert.False(pve.CanUseWeaponSkill());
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

    [Fact]
    public void AShortPullShootsNothingATakenOutWeaponShowsAndATapInAFrameWithNoPhysicsStepSplits()
    {
        PVEGameModule pve = StartMatch();
        GameObject hand = GameObject.Find("left").transform.Find("body bone/R Upper arm bone/R Arm bone/R Hand bone/hand/weapon").gameObject;

        // A pull of 50 pixels is too short to aim: its release is a tap, and the turn stays.
        Shoot(560, 370);
        Play.Frames(29);
        Assert.Null(pve.curArrow);
        Assert.Equal("你的回合", Play.Text(Hud + "roundBack/round_t"));

        pve.ChangeWeapon(4);
        Play.Frames(6);
        Assert.True(hand.activeInHierarchy);

        ShootWhenReady(pve);
        // A physics step longer than a frame: the tap's frame runs no FixedUpdate.
        Time.fixedDeltaTime = 0.1f;
        try
        {
            Input.PressKey(KeyCode.Mouse0);
            Play.Frames(1);
        }
        finally
        {
            Time.fixedDeltaTime = 0.02f;
        }
        Assert.NotNull(GameObject.Find("Weapon4(Clone)(Clone)"));

        AppSceneManager.Instance.EnterScene(SceneType.HallScene);
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
    }

    [Fact]
    public void AnArrowStoppedByAShieldDoesNotLandAndTheTurnPassesOn()
    {
        PVEGameModule pve = StartMatch();
        PlayerRigController computer = GameObject.Find("right").GetComponent<PlayerRigController>();
        GameObject.Find("left").GetComponent<PlayerRigController>().UseSkill(4);
        Shoot();
        Play.Until(() => pve.curArrow != null);
        Hit(pve.curArrow, computer.transform.Find("body bone/body").GetComponent<Collider2D>());
        Play.Until(() => pve.curArrow != null && pve.AttackUserId == computer.userId);

        Hit(pve.curArrow, GameObject.Find("hudun_1(Clone)").GetComponent<Collider2D>());
        Assert.Null(GameObject.Find("hit_land(Clone)"));
        Play.Until(() => Play.Text(Hud + "roundBack/round_t") == "你的回合");

        AppSceneManager.Instance.EnterScene(SceneType.HallScene);
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
    }

    /// <summary>
    /// One of the player's turns with the given weapon, every arrow of the shot meeting the part;
    /// then the computer's turn, its arrow landing on the ground. Returns the damage popup.
    /// </summary>
    static string Turn(PVEGameModule pve, int weapon, string part, bool split = false)
    {
        PlayerRigController computer = GameObject.Find("right").GetComponent<PlayerRigController>();
        Collider2D target = computer.transform.Find("body bone/" + part).GetComponent<Collider2D>();
        Play.Until(() => Play.Text(Hud + "roundBack/round_t") == "你的回合");
        pve.ChangeWeapon(weapon);
        ShootWhenReady(pve);
        int hp = computer.myPlayerInfo.Hp;
        if (split)
        {
            // A tap while the arrow flies splits it in three; the pieces' damage adds up once all have landed.
            Input.PressKey(KeyCode.Mouse0);
            Play.Frames(1);
            Hit(pve.curArrow, target);
            Hit(GameObject.Find("Weapon4(Clone)(Clone)").GetComponent<PlayerArrow>(), target);
            Assert.Equal(hp, computer.myPlayerInfo.Hp);
            Hit(GameObject.Find("Weapon4(Clone)(Clone)").GetComponent<PlayerArrow>(), target);
        }
        else
        {
            Hit(pve.curArrow, target);
        }
        string damage = Play.Text(Hud + "damageBack/Text");
        if (computer.myPlayerInfo.Hp > 0)
        {
            Play.Until(() => pve.curArrow != null && pve.AttackUserId == computer.userId);
            // The computer aims to reach MinArrowHeight and come down on the player, give or take
            // its random spread (its hand has moved a little since it aimed).
            Vector2 v = pve.curArrow.GetComponent<Rigidbody2D>().velocity;
            float up = Mathf.Sqrt(0.2f * (AppConst.MinArrowHeight - computer.ArrowPos.y));
            float down = (GameObject.Find("left").transform.position.x - computer.ArrowPos.x) / v.x - up;
            Assert.InRange(v.y, up * 10 - 0.1f, up * 10 + 0.1f);
            float spread = (AppConst.AutoArrowMax - AppConst.AutoArrowMin) / AppConst.ArrowProbablility;
            Assert.InRange(down, Mathf.Sqrt(0.2f * (AppConst.MinArrowHeight - AppConst.AutoArrowMin - spread)) - 0.05f, Mathf.Sqrt(0.2f * (AppConst.MinArrowHeight - AppConst.AutoArrowMax + spread)) + 0.05f);
            Hit(pve.curArrow, GameObject.Find("ground").GetComponent<Collider2D>());
        }
        return damage;
    }

    [Fact]
    public void DamageFollowsPartWeaponSplitCapAndFuryAndOnlyHeadHitsCount()
    {
        // Each shot is aimed alike: 33.69 degrees at 90% power, raising damage by 30.3%.
        PVEGameModule pve = StartMatch();
        Assert.Equal("-13", Turn(pve, 1, "L Upper leg bone/L Leg bone/L Foot bone/foot"));
        Assert.Equal(0, pve.headNum);
        // Weapon 2 hits at 120%.
        Assert.Equal("-31", Turn(pve, 2, "body"));
        // Three split pieces of weapon 4 (60%) at the head: 31 each, 93 in all, capped at 50.
        Assert.Equal("-50", Turn(pve, 4, "Head bone/head", true));
        Assert.Equal(3, pve.headNum);
        // Fury doubles: the foot's 13 becomes 26, and the computer at 6 hp dies.
        Play.Until(() => Play.Text(Hud + "roundBack/round_t") == "你的回合");
        GameObject.Find("left").GetComponent<PlayerRigController>().UseSkill(3);
        Assert.Equal("-26", Turn(pve, 1, "L Upper leg bone/L Leg bone/L Foot bone/foot"));
        Assert.Equal(GameState.Game_OneDie, pve.curGameState);

        AppSceneManager.Instance.EnterScene(SceneType.HallScene);
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
    }
}
