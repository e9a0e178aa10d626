/*
 * Drives PVP play end to end: the game's own player taps through the hall and steps frames with
 * Play, while a Peer, a second client logged in over a raw TCP socket, plays the other side by
 * sending framed protobuf requests and reading what the server sends it. MatchWith queues the peer
 * first and then the game, so the server pairs the two, and the peer sends its readiness only once
 * the PVP scene has placed both fighters. Match tests then trade turns through NextTurn and
 * PeerShoots and check the game's screen against the broadcasts the peer receives. Most tests end
 * by going back to the hall and stopping the heartbeat that the socket login started.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Game.Core.Const;
using Game.Core.GameData;
using Game.GameModule;
using Game.Module.Player;
using Game.Core.Net;
using Game.Core.Scene;
using GameServer;
using Google.Protobuf;
using Msg;
using UnityEngine;
using Xunit;

/// <summary>
/// PVP from the hall's button: socket login and heartbeat, matching, the online match. The
/// second player is the test over a raw socket.
/// </summary>
public class PvpTests
{
    const string MatchPanel = "UICanvas/MainLayer/MatchPanel(Clone)";
    /// <summary>
    /// Won ends with a slash so child names can be appended, as in Won + "Main".
    /// </summary>
    const string Won = "UICanvas/ViewLayer/GameEndPanel(Clone)/winBack/";

    [Fact]
    public void TheSocketLoginStartsTheHeartbeatAndCancelLeavesTheQueue()
    {
        Play.ToHall();
        long me = GameDataManager.Instance.UserId;
        // Heartbeats the server has counted for this user before the socket login, so the later
        // check sees only beats sent after the tap.
        int beats = SocketServer.Heartbeats(me);

        Play.Tap(Play.Hall + "btnPVPGame");
        // The match timer reading one second shows the player is in the queue, not only that the
        // panel opened.
        Play.Until(() => Play.Text(MatchPanel + "/time_t") == "00:01");
        Assert.Equal(GameDataManager.Instance.UserName, Play.Text(MatchPanel + "/grid/matchItem_0/name_t"));
        // Steps until the server has seen at least one new beat from this user.
        Play.InRealTime(() => SocketServer.Heartbeats(me) > beats);

        // A player who joins now is alone: the game's player left the queue with its cancel.
        Play.Tap(MatchPanel + "/close");
        Play.Frames(2);
        // A peer that queues after the cancel gets no StartMatchingRes (command 5) within two
        // seconds; had the game's player still been queued, the two would have been paired.
        using (Peer peer = Peer.Waiting("pvp-peer-alone"))
        {
            Assert.Null(GameObject.Find(MatchPanel));
            Assert.False(GameSocket.Instance.Connected);
            Assert.Null(peer.Next(5, TimeSpan.FromSeconds(2)));
        }
        Assert.Equal(SceneType.HallScene, AppSceneManager.Instance.CurrentSceneType);
        // The socket is already closed, as asserted above, so only the heartbeat is left to stop.
        MonoSingleton<GameManager>.Instance.StopHeart();
    }

    /// <summary>
    /// Matches the game's player with a peer that waits first, and steps until the game's first
    /// turn is set up: the fighters are placed and the loading view is gone.
    /// </summary>
    static StartMatchingRes MatchWith(Peer peer)
    {
        Play.ToHall();
        Play.Tap(Play.Hall + "btnPVPGame");
        // The peer queued first, so the game's tap pairs the two and the peer receives its
        // StartMatchingRes as command 5.
        StartMatchingRes res = StartMatchingRes.Parser.ParseFrom(Await(peer, 5));
        // The ready request (command 8) waits until the PVP scene has loaded and placed the right
        // fighter.
        Play.InRealTime(() => AppSceneManager.Instance.CurrentSceneType == SceneType.PVPGameScene && GameObject.Find("right") != null);
        peer.Send(8, new GameUserReadyReq { IsReady = true });
        // Round 1 with the overlay gone marks the first turn as set up.
        Play.InRealTime(() => Play.OverlayGone() && PVPGameModule.Instance.round == 1);
        return res;
    }

    /// <summary>Steps frames until the peer has received a frame with the command, and takes it.</summary>
    static byte[] Await(Peer peer, ushort cmd)
    {
        byte[] body = null;
        // A zero timeout makes each check a single look at the queue, so the game keeps stepping
        // between looks; the lambda stores the body it took as a side effect.
        Play.InRealTime(() => (body = peer.Next(cmd, TimeSpan.Zero)) != null);
        return body;
    }

    static PlayerRigController Fighter(string side)
    {
        return GameObject.Find(side).GetComponent<PlayerRigController>();
    }

    [Fact]
    public void TwoWaitingPlayersPlayTheServersMapAndSeedAndAPlayerAloneGetsTheComputer()
    {
        using (Peer peer = Peer.Waiting("pvp-peer"))
        {
            StartMatchingRes res = MatchWith(peer);
            PlayerRigController[] players = { Fighter("left"), Fighter("right") };

            Assert.False(res.IsComputer);
            // The peer is placed on the left and the game's own player on the right.
            Assert.Equal(new[] { peer.UserId, GameDataManager.Instance.UserId }, new[] { players[0].userId, players[1].userId });
            Assert.NotNull(GameObject.Find("Scene_" + res.MapId + "(Clone)"));
            // Replaying the server's seed and drawing twice, in order, gives the positions: the
            // first draw, negated, is the left fighter's x, the second the right fighter's.
            UnityEngine.Random.InitState((int)res.RandomSeed);
            Assert.Equal(-UnityEngine.Random.Range(AppConst.StartPosition_Min, AppConst.StartPosition_Max), players[0].transform.position.x);
            Assert.Equal(UnityEngine.Random.Range(AppConst.StartPosition_Min, AppConst.StartPosition_Max), players[1].transform.position.x);
        }
        // Disposing the peer closes its socket, and the game's player then reaches the win panel.
        WinAndGoBack();

        // With no peer waiting, the PVP button leads to a PVE scene against the computer at
        // allPersons[1], and no socket stays connected.
        Play.Tap(Play.Hall + "btnPVPGame");
        Play.InRealTime(() => AppSceneManager.Instance.CurrentSceneType == SceneType.PVEGameScene && Play.OverlayGone());
        Assert.Equal(GameType.Game_PVE_like_PVP, GameDataManager.Instance.curGameType);
        Assert.Equal(AppConst.PCUserId, GameModuleDataManager.Instance.allPersons[1].userId);
        Assert.False(GameSocket.Instance.Connected);
        MonoSingleton<GameManager>.Instance.StopHeart();
        Play.ToHall();
    }

    /// <summary>
    /// The peer's turn: its arrow, shown flying in the game, lands, and the peer settles the
    /// damage it says its arrow did.
    /// </summary>
    static void PeerShoots(Peer peer, int damage = 0, Action inFlight = null)
    {
        // Command 12 carries the shot. The game shows the arrow once it arrives, and the damage is
        // settled with command 16 only after the arrow has landed.
        peer.Send(12, new ShootArrowReq { RotateX = 1, RotateY = 1, Power = 0.8f });
        Play.InRealTime(() => PVPGameModule.Instance.curArrow != null);
        // inFlight runs while the shown arrow is still in the air, before it is landed.
        inFlight?.Invoke();
        PveTests.Hit(PVPGameModule.Instance.curArrow, GameObject.Find("ground").GetComponent<Collider2D>());
        peer.Send(16, new CalculationDamageReq { Damage = damage });
    }

    /// <summary>The game's player has won (the peer hit or left): from the end panel back to the hall.</summary>
    static void WinAndGoBack()
    {
        Play.InRealTime(() => GameObject.Find(Won + "Main") != null);
        Play.Tap(Won + "Main");
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
        MonoSingleton<GameManager>.Instance.StopHeart();
    }

    /// <summary>The next turn the server gives, as the peer receives it.</summary>
    static ChangeActivityUserBroadcast NextTurn(Peer peer)
    {
        // Command 18 is parsed as the turn change.
        return ChangeActivityUserBroadcast.Parser.ParseFrom(Await(peer, 18));
    }

    [Fact]
    public void APvpMatchWonByHitsEndsWithTheServersResultOnTheEndPanel()
    {
        long me;
        User u;
        int games, wins;
        using (Peer peer = Peer.Waiting("pvp-peer"))
        {
            MatchWith(peer);
            me = GameDataManager.Instance.UserId;
            u = State.Find(me);
            (games, wins) = (u.game_time, u.win_time);
            Collider2D head = Fighter("left").transform.Find("body bone/Head bone/head").GetComponent<Collider2D>();
            // Holds the RemainderHp of each damage broadcast in turn order. The loop ends once one
            // reaches 0, and turn < 8 stops a match that never ends.
            List<int> remaining = new List<int>();
            for (int turn = 0; !remaining.Contains(0); turn++)
            {
                Assert.True(turn < 8);
                if (NextTurn(peer).NextUserId == peer.UserId)
                {
                    // The peer's arrows do 0 damage, so its turns report the game player's full
                    // 100.
                    PeerShoots(peer);
                }
                else
                {
                    Play.InRealTime(() => Play.Text(PveTests.Hud + "roundBack/round_t") == "你的回合");
                    PveTests.Shoot();
                    Play.InRealTime(() => PVPGameModule.Instance.curArrow != null);
                    // The game's arrow meets the head of the peer's fighter on the left.
                    PveTests.Hit(PVPGameModule.Instance.curArrow, head);
                }
                // Command 17 is parsed as the damage broadcast, one per turn.
                remaining.Add(CalculationDamageBroadcast.Parser.ParseFrom(Await(peer, 17)).RemainderHp);
            }
            Play.InRealTime(() => GameObject.Find(Won + "Main") != null);
            Assert.Equal(me, GameEndBroadcast.Parser.ParseFrom(Await(peer, 19)).WinUserId);
            // The peer's turns leave the game's player at 100, and each head hit takes 40 from the
            // peer: 100 to 60, 20 and 0. The peer therefore moves first.
            Assert.Equal(new[] { 100, 60, 100, 20, 100, 0 }, remaining);
        }
        Assert.Equal((games + 1, wins + 1), (u.game_time, u.win_time));
        Assert.Equal(PVPGameModule.Instance.myResult.user_gold, u.user_gold);
        Assert.Equal("+100", Play.Text(Won + "goldBack/gold_t"));
        Assert.Equal("胜场：" + u.win_time, Play.Text(Won + "winnum/Text"));
        // The win rate is an integer percentage, truncated: 2 wins in 3 games shows 66%.
        Assert.Equal("胜率：" + 100 * u.win_time / u.game_time + "%", Play.Text(Won + "winvalue/winValue"));
        Assert.Equal(u.user_gold, GameDataManager.Instance.Gold);
        WinAndGoBack();
    }

    [Fact]
    public void TurnsWindPositionsAndAimComeFromTheServer()
    {
        using (Peer peer = Peer.Waiting("pvp-peer"))
        {
            MatchWith(peer);
            long me = GameDataManager.Instance.UserId;
            // The first turn goes to the peer, and the game's first position report arrives as
            // command 22.
            ChangeActivityUserBroadcast turn = NextTurn(peer);
            SynchronizationPositionBroadcast mine = SynchronizationPositionBroadcast.Parser.ParseFrom(Await(peer, 22));

            Assert.Equal(peer.UserId, turn.NextUserId);
            Assert.Equal(peer.UserId.ToString(), Play.Text(PveTests.Hud + "curPlayer/userId"));
            // Positive wind shows a leading plus; zero and negative values show as the number
            // alone, so 2 shows as +2 and -1 as -1.
            Assert.Equal((turn.WindType > 0 ? "+" : "") + turn.WindType, Play.Text(PveTests.Hud + "curPlayer/wind"));
            Assert.Equal("对方的回合", Play.Text(PveTests.Hud + "roundBack/round_t"));
            // The position the game reports for its own player is the right fighter's x.
            Assert.Equal((me, Fighter("right").transform.position.x), (mine.UserId, mine.PositionX));
            // Not the game's turn: its drag shoots nothing.
            PveTests.Shoot();
            Play.Frames(10);
            Assert.Null(peer.Next(13, TimeSpan.FromSeconds(1)));
            // The peer moves its own fighter, and the game shows it on the left at x = -15.
            peer.Send(21, new SynchronizationPositionReq { UserId = peer.UserId, PositionX = -15, PositionY = 0 });
            Play.InRealTime(() => Fighter("left").transform.position.x == -15);
            // The peer's aim turns its fighter in the game.
            peer.Send(10, new PreconditioningReq { RotateX = 1, RotateY = 1, CameraView = 0.5f });
            // Rotation (1, 1) points at atan2(1, 1) = 45 degrees, which the left fighter's body
            // bone takes as its z angle, to within 0.01.
            Play.InRealTime(() => Math.Abs(Fighter("left").transform.Find("body bone").localEulerAngles.z - 45) < 0.01f);

            PeerShoots(peer);
            turn = NextTurn(peer);
            Play.InRealTime(() => Play.Text(PveTests.Hud + "roundBack/round_t") == "你的回合");
            Assert.Equal(me, turn.NextUserId);
            Assert.Equal(me.ToString(), Play.Text(PveTests.Hud + "curPlayer/userId"));
            // After the peer's shot, the turn passes to the game's player with the server's wind.
            Assert.Equal(turn.WindType, PVPGameModule.Instance.wind_type);
        }
        WinAndGoBack();
    }

    [Fact]
    public void DamageShowsTheServersHpAndATrapDeathLosesTheMatch()
    {
        const string lost = "UICanvas/ViewLayer/GameEndPanel(Clone)/loseBack/";
        using (Peer peer = Peer.Waiting("pvp-peer"))
        {
            MatchWith(peer);
            User u = State.Find(GameDataManager.Instance.UserId);
            (int games, int wins) = (u.game_time, u.win_time);
            PlayerRigController right = Fighter("right");
            NextTurn(peer);
            // The peer settles 30 damage, so the right fighter goes from 100 to 70 and its HP bar
            // fills 70/100 = 0.7, checked to three decimals.
            PeerShoots(peer, 30);
            Play.InRealTime(() => right.myPlayerInfo.Hp == 70);
            Assert.Equal(0.7f, GameObject.Find(PveTests.Hud + "Top/hpItem_1/hp").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);

            // The game's fighter falls into the trap: Unity calls the trap's trigger handler.
            Collider2D body = right.transform.Find("body bone/body").GetComponent<Collider2D>();
            // The handler is private, so it is called through reflection with the right fighter's
            // body collider.
            typeof(TrapTrigger).GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameObject.Find("trap").GetComponent<TrapTrigger>(), new object[] { body });
            Play.InRealTime(() => GameObject.Find(lost + "Main") != null);
            Assert.Equal(peer.UserId, GameEndBroadcast.Parser.ParseFrom(Await(peer, 19)).WinUserId);
            // A loss counts a game but no win, and the end panel shows +20 gold.
            Assert.Equal((games + 1, wins), (u.game_time, u.win_time));
            Assert.Equal("+20", Play.Text(lost + "goldBack/gold_t"));
        }
        Play.Tap(lost + "Main");
        Play.Until(() => Play.Text(Play.Hall + "txtName") == GameDataManager.Instance.UserName && Play.OverlayGone());
        MonoSingleton<GameManager>.Instance.StopHeart();
    }

    [Fact]
    public void WeaponChangesAndSkillsReachBothPlayers()
    {
        Play.ToHall();
        User u = State.Find(GameDataManager.Instance.UserId);
        // The persona carries a second weapon on the server, so the game's weapon grid offers it.
        int[] secondary = ((Dictionary<int, int[]>)typeof(User).GetField("Personas", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(u))[u.persona_id];
        secondary[0] = 2;
        try
        {
            using (Peer peer = Peer.Waiting("pvp-peer"))
            {
                MatchWith(peer);
                PlayerRigController left = Fighter("left"), right = Fighter("right");
                NextTurn(peer);
                // The peer changes to weapon 4 (command 14) and uses skill 3 (command 25). The
                // game shows both on the left fighter at allPersons[0], the skill as fury.
                peer.Send(14, new ChangeWeaponsReq { WeaponId = 4 });
                peer.Send(25, new UseSkillReq { SkillId = 3 });
                Play.InRealTime(() => GameModuleDataManager.Instance.allPersons[0].useWeaponId == 4 && left.isFury);
                // The peer's own broadcasts come back to it too.
                Await(peer, 15);
                Await(peer, 26);
                // The peer splits its arrow in flight; the game splits the arrow it shows.
                PeerShoots(peer, 0, () =>
                {
                    peer.Send(23, new ArrowSplitReq { PositionX = -10, PositionY = 5, Type = 3, DirectionX = 6, DirectionY = 2 });
                    // A split of type 3 makes three pieces, and the shown arrow moves to the
                    // split's x of -10.
                    Play.InRealTime(() => PVPGameModule.Instance.splitNum == 3);
                    Assert.Equal(-10, PVPGameModule.Instance.curArrow.transform.position.x);
                });

                NextTurn(peer);
                Play.InRealTime(() => Play.Text(PveTests.Hud + "roundBack/round_t") == "你的回合");
                // Through the HUD, the game's player opens the weapon grid, picks its first item
                // (weapon 2) and uses its skill.
                Play.Tap(PveTests.Hud + "weaponBtn");
                Play.Tap(PveTests.Hud + "weaponGrid/item_0");
                Play.Tap(PveTests.Hud + "Guide/Skill");
                Play.InRealTime(() => GameModuleDataManager.Instance.allPersons[1].useWeaponId == 2 && right.useSkill);
                ChangeWeaponsBroadcast weapon = ChangeWeaponsBroadcast.Parser.ParseFrom(Await(peer, 15));
                UseSkillBroadcast skill = UseSkillBroadcast.Parser.ParseFrom(Await(peer, 26));
                Assert.Equal((right.userId, 2), (weapon.UserId, weapon.WeaponId));
                // The skill broadcast carries the user's own skill_id.
                Assert.Equal(u.skill_id, skill.SkillId);
            }
        }
        finally
        {
            // Puts the slot back to 0 even when an assertion above fails, so later tests see the
            // persona unchanged.
            secondary[0] = 0;
        }
        WinAndGoBack();
    }

    [Fact]
    public void ARefusedSocketLoginTipsAndGoesBackToLogin()
    {
        Play.ToHall();
        // The server refuses this id, so the socket login fails.
        GameDataManager.Instance.UserId = 987654321;

        Play.Tap(Play.Hall + "btnPVPGame");
        Play.Until(() => Play.Tip() == "登录失败");
        // After the tip, the game returns to the login screen.
        Play.Until(() => GameObject.Find(Play.LoginButton) != null && Play.OverlayGone());

        Assert.False(GameSocket.Instance.Connected);
        Assert.Null(GameObject.Find(MatchPanel));
        Play.ToHall();
    }
}

/// <summary>
/// The second player: a raw socket with GameSocket's framing, logged in as its own user.
/// </summary>
public sealed class Peer : IDisposable
{
    public readonly long UserId;
    readonly TcpClient client = new TcpClient();
    /// <summary>
    /// Frames read by the receive thread and not yet taken, as (command, body). The list is also
    /// the monitor that Next waits on and Receive pulses.
    /// </summary>
    readonly List<(ushort, byte[])> received = new List<(ushort, byte[])>();

    Peer(string device)
    {
        Server.Start();
        // Logs the device in to get its user id, then connects over loopback to GameSocket's port.
        UserId = State.Login(device).user_id;
        client.Connect("127.0.0.1", GameSocket.Port);
        // The reader is a background thread, so it cannot keep the process alive. It starts before
        // the login is sent, so Next can find the reply.
        new Thread(Receive) { IsBackground = true }.Start();
        Send(2, new LoginReq { UserId = UserId, Source = "xiaomi" });
        // Waits up to 5 s for command 3 and requires its code to be 0.
        Assert.Equal(0, LoginRes.Parser.ParseFrom(Next(3, TimeSpan.FromSeconds(5))).Code);
    }

    /// <summary>A logged-in peer that has asked for a match.</summary>
    public static Peer Waiting(string device)
    {
        Peer peer = new Peer(device);
        // Command 4 queues the peer for a match; the reply, command 5, is left for the caller to
        // take.
        peer.Send(4, new StartMatchingReq { UserId = peer.UserId });
        return peer;
    }

    public void Send(ushort cmd, IMessage message)
    {
        byte[] frame = GameSocket.Frame(cmd, message);
        client.GetStream().Write(frame, 0, frame.Length);
    }

    /// <summary>Takes the first frame received with the command, waiting at most the timeout; null when none came.</summary>
    public byte[] Next(ushort cmd, TimeSpan timeout)
    {
        DateTime end = DateTime.UtcNow + timeout;
        lock (received)
        {
            while (true)
            {
                // The first matching frame is taken, so frames with one command come out in
                // arrival order, and frames with other commands stay queued.
                int i = received.FindIndex(r => r.Item1 == cmd);
                if (i >= 0)
                {
                    byte[] body = received[i].Item2;
                    received.RemoveAt(i);
                    return body;
                }
                TimeSpan left = end - DateTime.UtcNow;
                // Monitor.Wait releases the lock until Receive pulses or the time left runs out,
                // and returns false on timeout. A zero timeout returns null after one look. A
                // pulse for another command loops back to search again with less time left.
                if (left <= TimeSpan.Zero || !Monitor.Wait(received, left))
                {
                    return null;
                }
            }
        }
    }

    void Receive()
    {
        // Any exception ends the thread quietly, including the read failing after Dispose closes
        // the client.
        try
        {
            NetworkStream s = client.GetStream();
            byte[] header = new byte[6];
            while (true)
            {
                s.ReadExactly(header);
                // The 4-byte big-endian length counts the 2-byte command plus the body, so the
                // body is the length minus 2. For example, header bytes 00 00 00 0C 00 05 give a
                // 10-byte body with command 5.
                byte[] body = new byte[((header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]) - 2];
                s.ReadExactly(body);
                lock (received)
                {
                    received.Add(((ushort)((header[4] << 8) | header[5]), body));
                    // Wakes every waiting Next, and each one looks again for its own command.
                    Monitor.PulseAll(received);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public void Dispose()
    {
        client.Close();
    }
}
