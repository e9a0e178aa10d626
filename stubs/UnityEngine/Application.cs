// Stand-in for the Unity engine: Application, Screen and SystemInfo on this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Each Debug log line logged on the frame loop's thread, as Unity raises it on the main thread only; no stack trace is given.</summary>
        public static event LogCallback logMessageReceived;

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability => Host.Reachability;
        public static string persistentDataPath => Folder("persistent");
        public static string streamingAssetsPath => Folder("streaming");

        public static void Quit()
        {
            Host.Quit();
        }

        internal static void Received(string text, LogType type)
        {
            if (logMessageReceived != null && Environment.CurrentManagedThreadId == Host.MainThreadId)
            {
                logMessageReceived(text, string.Empty, type);
            }
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(Host.DataFolder, name).Replace('\\', '/');
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the actual screen or window size in
        /// pixels.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        /// <summary>
        /// Always Handheld here, while Unity reports the kind of device the player runs on.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        /// <summary>
        /// These give fixed placeholder values, where Unity reports the real graphics device.
        /// </summary>
        public static string graphicsDeviceVendor => "None";
        public static string graphicsDeviceName => "Null Device";
        public static int graphicsMemorySize => 0;

        // A new id on the first call, kept in the host's data folder so it stays the same.
        public static string deviceUniqueIdentifier
        {
            get
            {
                Directory.CreateDirectory(Host.DataFolder);
                string file = Path.Combine(Host.DataFolder, "device_id");
                if (!File.Exists(file))
                {
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }
}
