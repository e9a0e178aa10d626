/*
 * Writes the game's log lines through Unity's Debug, each prefixed with its sender's name in
 * brackets. One static switch silences ordinary and warning lines, but errors are always written.
 * A colour overload wraps the whole line in a rich-text color tag that the Unity console renders.
 */
using UnityEngine;

namespace LogFramework
{
    /// <summary>
    /// Colours a log line in the console.
    /// </summary>
    public enum ColorType
    {
        Blue,
        Cyan,
        Green,
        Red,
        Yellow,
        Color_DarkBlue,
        Color_Violet
    }

    /// <summary>
    /// The game's log: each line names its sender. LogEnable switches Log and LogWorning on and off;
    /// errors are always written.
    /// </summary>
    public static class LogController
    {
        /// <summary>
        /// Starts true, so lines are written until LogEnable(false) is called; the switch is shared
        /// by every caller.
        /// </summary>
        private static bool enable = true;

        public static void LogEnable(bool _enable)
        {
            enable = _enable;
        }

        public static void Log(object sender, object message)
        {
            if (enable)
                Debug.Log(Line(sender, message));
        }

        public static void Log(object sender, object message, ColorType color)
        {
            if (enable)
                Debug.Log("<color=" + ColorName(color) + ">" + Line(sender, message) + "</color>");
        }

        public static void LogWorning(object sender, object message)
        {
            if (enable)
                Debug.LogWarning(Line(sender, message));
        }

        public static void LogError(object sender, object message)
        {
            Debug.LogError(Line(sender, message));
        }

        private static string Line(object sender, object message)
        {
            // Resolves the sender's name in order: null gives an empty name and a string is used
            // as it stands. A Type gives its own name, and any other object gives its runtime
            // type's name, so typeof(Loom) and a Loom instance both print "[Loom] ".
            string name = sender == null ? "" : sender as string ?? (sender as System.Type ?? sender.GetType()).Name;
            return "[" + name + "] " + message;
        }

        private static string ColorName(ColorType color)
        {
            switch (color)
            {
                case ColorType.Color_DarkBlue:
                    return "darkblue";
                case ColorType.Color_Violet:
                    return "violet";
                default:
                    // Other colours use the member name in lower case, so Cyan gives "cyan"; the
                    // two prefixed members are mapped above because lower-casing their names would
                    // not give a colour word.
                    return color.ToString().ToLower();
            }
        }
    }
}
