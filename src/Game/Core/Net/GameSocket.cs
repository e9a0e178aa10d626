/*
 * Keeps one TCP connection to the game server and moves frames between it and the frame loop.
 * StartConnect swaps in a new TcpClient, and a Loom worker thread connects it. If the connection
 * succeeds, that thread queues the socket login and then stays in Receive, which reads frames and
 * queues Dispatch for each one. All state is shared under sync. The TcpClient object also serves
 * as the connection's identity: a worker whose client no longer equals the field is stale, so it
 * closes its own client without logging or asking for a relogin.
 */
namespace Game.Core.Net
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using Game.Core.Const;
    using Game.Module.Login;
    using Game.Module.ReLogin;
    using Google.Protobuf;
    using LogFramework;

    /// <summary>
    /// TCP connection to the game server. Each frame is a 4-byte big-endian length of what follows,
    /// the 2-byte big-endian command id, then the protobuf message bytes. Received frames go to their
    /// listeners on the frame loop's thread, through Loom.
    /// </summary>
    public class GameSocket : Singleton<GameSocket>
    {
        /// <summary>
        /// The socket server's port.
        /// </summary>
        public const int Port = 8090;

        /// <summary>
        /// The 4-byte length plus the 2-byte command id.
        /// </summary>
        private const int HeaderSize = 6;

        /// <summary>
        /// Guards client, stream, listeners and replies, which the worker thread, the frame loop
        /// and any sending thread all touch.
        /// </summary>
        private readonly object sync = new object();
        // One listener per command; adding again replaces it.
        private readonly List<ListenerInfo> listeners = new List<ListenerInfo>();
        // One-shot reply listeners in the order the requests went out.
        private readonly List<ListenerInfo> replies = new List<ListenerInfo>();
        private TcpClient client;
        private NetworkStream stream;

        public bool Connected
        {
            get
            {
                lock (sync)
                {
                    // Stream is set only after Connect succeeds, so a client that is still
                    // connecting reads as not connected; a non-null stream also means client is
                    // set.
                    return stream != null && client.Connected;
                }
            }
        }

        /// <summary>
        /// Connects on a worker thread; once connected, the socket login starts on the next frame.
        /// </summary>
        public void StartConnect()
        {
            // Closing first changes the client field, so the previous worker sees itself as stale
            // and ends without asking for a relogin.
            CloseSocket();
            TcpClient c = new TcpClient();
            lock (sync)
            {
                client = c;
            }
            // Connect blocks, and the same background thread then becomes the receive loop.
            Loom.RunAsync(() => Connect(c));
        }

        public void AddListener(ushort cmd, MessageListener listener)
        {
            lock (sync)
            {
                ListenerInfo info = listeners.Find(l => l.CmdId == cmd);
                if (info != null)
                {
                    info.Listener = listener;
                }
                else
                {
                    listeners.Add(new ListenerInfo(cmd, listener));
                }
            }
        }

        public void Send(ushort cmd, IMessage message)
        {
            Send(cmd, message, 0, null);
        }

        /// <summary>
        /// Sends a frame; the next frame with replyCmd goes to listener once. Safe from any thread.
        /// </summary>
        public void Send(ushort cmd, IMessage message, ushort replyCmd, MessageListener listener)
        {
            // Serialized outside the lock so the lock is held only for the write.
            byte[] frame = Frame(cmd, message);
            lock (sync)
            {
                if (stream == null)
                {
                    LogController.LogWorning(this, "not connected, dropped cmd " + cmd);
                    return;
                }
                try
                {
                    // Writing under the lock keeps frames sent from different threads from
                    // interleaving their bytes.
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception e)
                {
                    LogController.LogError(this, "send " + cmd + " failed: " + e.Message);
                    // This clears client, so the receive loop then fails as a stale connection and
                    // queues no relogin.
                    CloseSocket();
                    return;
                }
                if (listener != null)
                {
                    // Added inside the same lock as the write, so Dispatch, which takes the lock,
                    // cannot look for this reply before it is registered.
                    replies.Add(new ListenerInfo(replyCmd, listener));
                }
            }
        }

        public void CloseSocket()
        {
            lock (sync)
            {
                TcpClient c = client;
                if (c == null)
                {
                    return;
                }
                client = null;
                stream = null;
                // Pending replies are dropped because their answers cannot arrive on a later
                // connection.
                replies.Clear();
                // Closing the client makes the worker's blocked Read fail, which ends Receive.
                c.Close();
            }
        }

        private void Connect(TcpClient c)
        {
            NetworkStream s;
            try
            {
                c.Connect(AppConst.TcpOfficalServerIP, Port);
                s = c.GetStream();
            }
            catch (Exception e)
            {
                // A failed connect that StartConnect or CloseSocket has already superseded is not
                // logged.
                if (client == c)
                {
                    LogController.LogError(this, "connect failed: " + e.Message);
                }
                Drop(c);
                return;
            }
            lock (sync)
            {
                // The client was replaced or closed while connecting, so this connection is
                // abandoned.
                if (client != c)
                {
                    c.Close();
                    return;
                }
                stream = s;
            }
            IPAddress address = ((IPEndPoint)c.Client.RemoteEndPoint).Address;
            // A dual-stack socket can report an IPv4 peer as an IPv4-mapped IPv6 address; this
            // converts it back to dotted IPv4 form.
            string ip = (address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address).ToString();
            LogController.Log(this, "connected to " + ip + ":" + Port);
            Loom.QueueOnMainThread(() =>
            {
                Singleton<LoginModule>.Instance.SetServerIp(ip, Port);
                Singleton<LoginModule>.Instance.OnSocketConnected();
            });
            Receive(c, s);
        }

        private void Receive(TcpClient c, NetworkStream s)
        {
            byte[] header = new byte[HeaderSize];
            try
            {
                while (Read(s, header))
                {
                    // For example, the header 00 00 00 05 00 0C gives length 5 and cmd 12, and the
                    // length counts the command id, so the body is 3 bytes.
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    ushort cmd = (ushort)((header[4] << 8) | header[5]);
                    // A length under 2 cannot hold the command id; a header whose first byte has
                    // its high bit set also lands here as a negative number.
                    if (length < 2)
                    {
                        throw new IOException("bad frame length " + length);
                    }
                    byte[] body = new byte[length - 2];
                    if (!Read(s, body))
                    {
                        break;
                    }
                    GameResponse resp = new GameResponse(body);
                    // Cmd and resp are declared inside the loop, so each queued dispatch captures
                    // its own frame.
                    Loom.QueueOnMainThread(() => Dispatch(c, cmd, resp));
                }
                // Read returned false, meaning the server ended the stream.
                if (client == c)
                {
                    LogController.Log(this, "closed by the server");
                }
            }
            catch (Exception e)
            {
                if (client == c)
                {
                    LogController.LogError(this, "receive failed: " + e.Message);
                }
            }
            // CloseSocket and StartConnect both change client before this point, so only a
            // connection that ended on its own side starts a relogin.
            if (client == c)
            {
                // The connection was lost, not closed by the game: relogin tries to get it back.
                Loom.QueueOnMainThread(() => ReloginModule.Instance.NetworkStateChangeToAvalible());
            }
            Drop(c);
        }

        /// <summary>
        /// One frame: the big-endian length of what follows, the big-endian command id, the message.
        /// </summary>
        public static byte[] Frame(ushort cmd, IMessage message)
        {
            byte[] body = message.ToByteArray();
            byte[] frame = new byte[HeaderSize + body.Length];
            // For example, a 3-byte message gives length 5 and a 9-byte frame.
            int length = body.Length + 2;
            frame[0] = (byte)(length >> 24);
            frame[1] = (byte)(length >> 16);
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
            frame[4] = (byte)(cmd >> 8);
            frame[5] = (byte)cmd;
            Buffer.BlockCopy(body, 0, frame, HeaderSize, body.Length);
            return frame;
        }

        /// <summary>
        /// Fills the buffer; false when the stream ends first.
        /// </summary>
        private static bool Read(NetworkStream s, byte[] buffer)
        {
            int got = 0;
            while (got < buffer.Length)
            {
                // A read can return fewer bytes than requested, so the loop continues until the
                // buffer is full; 0 means the peer closed the connection.
                int n = s.Read(buffer, got, buffer.Length - got);
                if (n == 0)
                {
                    return false;
                }
                got += n;
            }
            return true;
        }

        private void Drop(TcpClient c)
        {
            lock (sync)
            {
                // Shared state is cleared only if c is still the current client, but c itself is
                // closed either way.
                if (client == c)
                {
                    CloseSocket();
                }
            }
            c.Close();
        }

        /// <summary>
        /// Hands a frame to its reply listener and its listener; frames of a closed connection are
        /// dropped.
        /// </summary>
        private void Dispatch(TcpClient c, ushort cmd, GameResponse resp)
        {
            MessageListener reply = null;
            MessageListener listener;
            lock (sync)
            {
                // Frames queued before a reconnect or close are discarded here.
                if (client != c)
                {
                    return;
                }
                // The first pending reply for this command is taken, so replies pair with requests
                // in the order the requests were sent.
                int i = replies.FindIndex(r => r.CmdId == cmd);
                if (i >= 0)
                {
                    reply = replies[i].Listener;
                    replies.RemoveAt(i);
                }
                ListenerInfo info = listeners.Find(l => l.CmdId == cmd);
                listener = info != null ? info.Listener : null;
            }
            if (reply == null && listener == null)
            {
                LogController.LogWorning(this, "no listener for cmd " + cmd);
            }
            // Both handlers run after the lock is released, with the one-shot reply before the
            // standing listener.
            reply?.Invoke(cmd, resp);
            listener?.Invoke(cmd, resp);
        }
    }
}
