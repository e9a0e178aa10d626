// Stand-in for the storage SDK's native side: values are kept in memory for the life of the process.
using System.Collections.Generic;

namespace welvabex
{
    public static class GamePreferences_native
    {
        private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static int Welvabex_GamePreferences_getInt(string key, int defaultValue)
        {
            return s_values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static void Welvabex_GamePreferences_setInt(string key, int value, bool flush)
        {
            s_values[key] = value;
        }

        public static float Welvabex_GamePreferences_getFloat(string key, float defaultValue)
        {
            return s_values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static void Welvabex_GamePreferences_setFloat(string key, float value, bool flush)
        {
            s_values[key] = value;
        }

        public static string Welvabex_GamePreferences_getString(string key, string defaultValue, CreateStringDelegate createString)
        {
            return createString(s_values.TryGetValue(key, out object value) && value is string s ? s : defaultValue);
        }

        public static void Welvabex_GamePreferences_setString(string key, string value, bool flush)
        {
            s_values[key] = value;
        }

        public static void Welvabex_GamePreferences_flush()
        {
            // Kept in memory: there is nothing to write.
        }

        public static bool Welvabex_GamePreferences_hasKey(string key)
        {
            return s_values.ContainsKey(key);
        }

        public static void Welvabex_GamePreferences_deleteKey(string key, bool flush)
        {
            s_values.Remove(key);
        }
    }
}
