using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Game.Core.GameData;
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
    /// Steps frames at the pace of real time, as the example does, until done is true: at most 25
    /// seconds, for what the server and the heartbeat thread time in seconds.
    /// </summary>
    static void InRealTime(Func<bool> done)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(25);
        while (!done() && DateTime.UtcNow < end)
        {
            Host.Step(1 / 30f);
            Thread.Sleep(33);
        }
        Assert.True(done());
    }

    [Fact]
    public void TheSocketLoginStartsTheHeartbeatAndCancelLeavesTheQueue()
    {
        Play.ToHall();
        long me = GameDataManager.Instance.UserId;
        int beats = SocketServer.Heartbeats(me);

        Play.Tap(Play.Hall + "btnPVPGame");
        Play.Until(() => Play.Text(MatchPanel + "/time_t") == "00:01");
        Assert.Equal(GameDataManager.Instance.UserName, Play.Text(MatchPanel + "/grid/matchItem_0/name_t"));
        InRealTime(() => SocketServer.Heartbeats(me) > beats);

        // A player who joins now is alone: the game's player left the queue with its cancel.
        Play.Tap(MatchPanel + "/close");
        Play.Frames(2);
        using (Peer peer = Peer.Waiting("pvp-peer-alone"))
        {
            Assert.Null(GameObject.Find(MatchPanel));
            Assert.False(GameSocket.Instance.Connected);
            Assert.Null(peer.Next(5, TimeSpan.FromSeconds(2)));
        }
        Assert.Equal(SceneType.HallScene, AppSceneManager.Instance.CurrentSceneType);
        MonoSingleton<GameManager>.Instance.StopHeart();
    }

    [Fact]
    public void ARefusedSocketLoginTipsAndGoesBackToLogin()
    {
        Play.ToHall();
        GameDataManager.Instance.UserId = 987654321;

        Play.Tap(Play.Hall + "btnPVPGame");
        Play.Until(() => Play.Tip() == "登录失败");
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
    readonly List<(ushort, byte[])> received = new List<(ushort, byte[])>();

    Peer(string device)
    {
        UserId = State.Login(device).user_id;
        client.Connect("127.0.0.1", GameSocket.Port);
        new Thread(Receive) { IsBackground = true }.Start();
        Send(2, new LoginReq { UserId = UserId, Source = "xiaomi" });
        Assert.Equal(0, LoginRes.Parser.ParseFrom(Next(3, TimeSpan.FromSeconds(5))).Code);
    }

    /// <summary>A logged-in peer that has asked for a match.</summary>
    public static Peer Waiting(string device)
    {
        Peer peer = new Peer(device);
        peer.Send(4, new StartMatchingReq { UserId = peer.UserId });
        return peer;
    }

    public void Send(ushort cmd, IMessage message)
    {
        byte[] frame = SocketTests.Frame(cmd, message);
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
                int i = received.FindIndex(r => r.Item1 == cmd);
                if (i >= 0)
                {
                    byte[] body = received[i].Item2;
                    received.RemoveAt(i);
                    return body;
                }
                TimeSpan left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero || !Monitor.Wait(received, left))
                {
                    return null;
                }
            }
        }
    }

    void Receive()
    {
        try
        {
            NetworkStream s = client.GetStream();
            byte[] header = new byte[6];
            while (true)
            {
                s.ReadExactly(header);
                byte[] body = new byte[((header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]) - 2];
                s.ReadExactly(body);
                lock (received)
                {
                    received.Add(((ushort)((header[4] << 8) | header[5]), body));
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
