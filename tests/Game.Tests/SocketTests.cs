/*
 * Checks that the game socket rebuilds its framed messages whole, however the TCP reads split or
 * join them. The test swaps the game server for a bare listener on the game's port and connects
 * the client. It queues three keep-alive requests and writes three replies: the first in three
 * pieces, the other two joined in a single write. StepUntil steps the game until a condition
 * holds, for at most 1000 frames or ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Game.Core.Net;
using Msg;
using UnityEngine;
using Xunit;

public class SocketTests
{
    static void StepUntil(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Each step advances 0.02 s of game time and sleeps 5 ms so the socket threads can deliver
        // data. The final assert re-checks the condition, so a timeout fails the test.
        for (int frame = 0; frame < 1000 && watch.Elapsed.TotalSeconds < 10 && !done(); frame++)
        {
            Host.Step(0.02f);
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    [Fact]
    public void FramesSplitAcrossReadsOrJoinedInOneReadArriveWhole()
    {
        // The game closes its own connection first, so that stopping the server is no lost connection to relogin.
        GameSocket.Instance.CloseSocket();
        GameServer.Server.Stop();
        TcpListener server = new TcpListener(IPAddress.Loopback, GameSocket.Port);
        server.Start();
        try
        {
            GameSocket socket = GameSocket.Instance;
            socket.StartConnect();
            TcpClient peer = server.AcceptTcpClient();
            peer.NoDelay = true;
            StepUntil(() => socket.Connected);

            List<int> alive = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                socket.Send(0, new KeepAliveReq { Alive = 1 }, 1, (cmd, resp) => alive.Add(KeepAliveRes.Parser.ParseFrom(resp.ProtobufBody).Alive));
            }
            byte[] first = GameSocket.Frame(1, new KeepAliveRes { Alive = 300 });
            NetworkStream s = peer.GetStream();
            // Bytes 0 to 2, 3 to 6 and 7 to the end go out separately. The 50 ms pauses make it
            // likely that each piece lands in its own read.
            foreach (int[] part in new[] { new[] { 0, 3 }, new[] { 3, 4 }, new[] { 7, first.Length - 7 } })
            {
                s.Write(first, part[0], part[1]);
                Thread.Sleep(50);
            }
            byte[] second = GameSocket.Frame(1, new KeepAliveRes { Alive = 70000 });
            byte[] third = GameSocket.Frame(1, new KeepAliveRes { Alive = 5 });
            byte[] joined = new byte[second.Length + third.Length];
            second.CopyTo(joined, 0);
            third.CopyTo(joined, second.Length);
            // Both frames go out in one write, so a single read may hold the two together.
            s.Write(joined, 0, joined.Length);
            StepUntil(() => alive.Count == 3);
            socket.CloseSocket();
            peer.Close();

            // Replies arrive in order, one callback for each.
            Assert.Equal(new[] { 300, 70000, 5 }, alive);
        }
        finally
        {
            // The listener is stopped and the game server started again even if the test fails.
            server.Stop();
            GameServer.Server.Start();
        }
    }
}
