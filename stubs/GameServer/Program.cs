// Stand-in for the game's server program: its HTTP and TCP sides on loopback, in this process.
using System.Threading;

namespace GameServer
{
    public static class Server
    {
        static readonly object sync = new object();
        static bool started;

        /// <summary>Starts HTTP on 127.0.0.1:8080 and the socket server; does nothing when already started.</summary>
        public static void Start()
        {
            lock (sync)
            {
                if (started)
                {
                    return;
                }
                HttpServer.Start();
                SocketServer.Start();
                started = true;
            }
        }

        public static void Stop()
        {
            lock (sync)
            {
                if (!started)
                {
                    return;
                }
                HttpServer.Stop();
                SocketServer.Stop();
                started = false;
            }
        }

        /// <summary>Runs the server until the process is killed.</summary>
        public static void Main()
        {
            Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
