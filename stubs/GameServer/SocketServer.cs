// Stand-in for the game's socket server: GameSocket's framing on 127.0.0.1, login, heartbeat, matching and PVP rooms.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Game.Core.Net;
using Google.Protobuf;
using Msg;

namespace GameServer
{
    /// <summary>
    /// One thread per connection reads frames (4-byte big-endian length of what follows, 2-byte
    /// big-endian command id, message bytes) and answers them: login 2→3, heartbeat 0→1, matching
    /// 4→5; a logged-in player's other requests go to its PVP room.
    /// </summary>
    public static class SocketServer
    {
        /// <summary>The code a login for a user the HTTP side does not know gets (user_id incorrect).</summary>
        public const int UnknownUser = 1011;

        static readonly object sync = new object();
        static readonly List<TcpClient> clients = new List<TcpClient>();
        static readonly Dictionary<long, int> heartbeats = new Dictionary<long, int>();
        static TcpListener listener;

        /// <summary>How many heartbeats the user's logged-in connections have sent.</summary>
        public static int Heartbeats(long userId)
        {
            lock (sync)
            {
                return heartbeats.GetValueOrDefault(userId);
            }
        }

        public static void Start()
        {
            lock (sync)
            {
                if (listener != null)
                {
                    return;
                }
                listener = new TcpListener(IPAddress.Loopback, GameSocket.Port);
                listener.Start();
                TcpListener l = listener;
                new Thread(() => Accept(l)) { IsBackground = true }.Start();
            }
        }

        public static void Stop()
        {
            lock (sync)
            {
                if (listener == null)
                {
                    return;
                }
                listener.Stop();
                listener = null;
                foreach (TcpClient c in clients)
                {
                    c.Close();
                }
                clients.Clear();
            }
        }

        static void Accept(TcpListener l)
        {
            while (true)
            {
                TcpClient c;
                try
                {
                    c = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (sync)
                {
                    clients.Add(c);
                }
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient c)
        {
            Player p = new Player { Stream = c.GetStream() };
            byte[] header = new byte[6];
            try
            {
                while (p.Stream.ReadAtLeast(header, header.Length, false) == header.Length)
                {
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    ushort cmd = (ushort)((header[4] << 8) | header[5]);
                    if (length < 2)
                    {
                        break;
                    }
                    byte[] body = new byte[length - 2];
                    if (p.Stream.ReadAtLeast(body, body.Length, false) < body.Length)
                    {
                        break;
                    }
                    switch (cmd)
                    {
                        case 0:
                            if (p.UserId != 0)
                            {
                                lock (sync)
                                {
                                    heartbeats[p.UserId] = heartbeats.GetValueOrDefault(p.UserId) + 1;
                                }
                            }
                            Send(p.Stream, 1, new KeepAliveRes { Alive = KeepAliveReq.Parser.ParseFrom(body).Alive });
                            break;
                        case 2:
                            LoginReq login = LoginReq.Parser.ParseFrom(body);
                            bool known = State.HasUser(login.UserId);
                            p.UserId = known ? login.UserId : 0;
                            Send(p.Stream, 3, new LoginRes { Code = known ? 0 : UnknownUser });
                            break;
                        case 4:
                            Matching.Wait(p);
                            break;
                        default:
                            Room room = p.Room;
                            if (room == null || !room.Handle(p, cmd, body))
                            {
                                Console.WriteLine("[SocketServer] no handler for cmd " + cmd);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[SocketServer] connection dropped: " + e.Message);
            }
            lock (sync)
            {
                clients.Remove(c);
            }
            c.Close();
            Matching.Leave(p);
        }

        /// <summary>Writes one frame; safe from any thread.</summary>
        internal static void Send(NetworkStream s, ushort cmd, IMessage message)
        {
            byte[] frame = GameSocket.Frame(cmd, message);
            lock (s)
            {
                s.Write(frame, 0, frame.Length);
            }
        }
    }
}
