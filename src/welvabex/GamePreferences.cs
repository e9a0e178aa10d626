/*
 * A static key-value store for ints, floats and strings, with each call passed to
 * GamePreferences_native. Setters and deleteKey take a flush flag that defaults to true, and
 * flush() can be called on its own. Defaults are handed to native code and are not applied here.
 */
using UnityEngine;

namespace welvabex {
    //存储服务
    public class GamePreferences {

        public static int getInt(string key, int defaultValue = 0) {
            return GamePreferences_native.Welvabex_GamePreferences_getInt(key, defaultValue);
        }

        public static void setInt(string key, int value, bool flush = true) {
            GamePreferences_native.Welvabex_GamePreferences_setInt(key, value, flush);
        }

        public static float getFloat(string key, float defaultValue = 0) {
            return GamePreferences_native.Welvabex_GamePreferences_getFloat(key, defaultValue);
        }

        public static void setFloat(string key, float value, bool flush = true) {
            GamePreferences_native.Welvabex_GamePreferences_setFloat(key, value, flush);
        }

        public static string getString(string key, string defaultValue = "") {                     
            // getString also passes LyUtil.createStringDelegate together with the key and the
            // default.
            return GamePreferences_native.Welvabex_GamePreferences_getString(key, defaultValue, LyUtil.createStringDelegate);
        }

        public static void setString(string key, string value, bool flush = true) {
            // Passing flush as false still sends the write; flush() is a separate native call.
            GamePreferences_native.Welvabex_GamePreferences_setString(key, value, flush);
        }

        public static void flush() {
            GamePreferences_native.Welvabex_GamePreferences_flush();
        }

        public static bool hasKey(string key) {
            return GamePreferences_native.Welvabex_GamePreferences_hasKey(key);
        }

        public static void deleteKey(string key, bool flush = true) {
            GamePreferences_native.Welvabex_GamePreferences_deleteKey(key, flush);
        }
    }
}
