// Stand-in for the analytics SDK's native side: every call is recorded in Events and nothing else happens.
using System.Collections.Generic;

namespace welvabex
{
    public static class LyAnalytics_native
    {
        /// <summary>
        /// Each call as "name arg1 arg2 ...", in order, e.g. "event ad_splash_count".
        /// </summary>
        public static readonly List<string> Events = new List<string>();

        private static void Record(params object[] parts)
        {
            lock (Events)
            {
                Events.Add(string.Join(" ", parts));
            }
        }

        public static void Welvabex_Analytics_profileSignIn(string uid) => Record("profileSignIn", uid);

        public static void Welvabex_Analytics_profileSignIn2(string provider, string uid) => Record("profileSignIn", provider, uid);

        public static void Welvabex_Analytics_profileSignOff() => Record("profileSignOff");

        public static void Welvabex_Analytics_setPlayerLevel(int level) => Record("setPlayerLevel", level);

        public static void Welvabex_Analytics_pay(int money, double coin, string payType) => Record("pay", money, coin, payType);

        public static void Welvabex_Analytics_pay2(int money, string item, int number, double price, string payType) => Record("pay", money, item, number, price, payType);

        public static void Welvabex_Analytics_buy(string item, int number, double price) => Record("buy", item, number, price);

        public static void Welvabex_Analytics_use(string item, int number, double price) => Record("use", item, number, price);

        public static void Welvabex_Analytics_bonus(double coin, int trigger) => Record("bonus", coin, trigger);

        public static void Welvabex_Analytics_bonus2(string item, int number, double price, int trigger) => Record("bonus", item, number, price, trigger);

        public static void Welvabex_Analytics_startLevel(string level) => Record("startLevel", level);

        public static void Welvabex_Analytics_finishLevel(string level, string score) => Record("finishLevel", level, score);

        public static void Welvabex_Analytics_failLevel(string level, string score) => Record("failLevel", level, score);

        public static void Welvabex_Analytics_event(string eventId) => Record("event", eventId);

        public static void Welvabex_Analytics_event2(string eventId, string label) => Record("event", eventId, label);

        public static void Welvabex_Analytics_event3(string eventId, string attributes) => Record("event", eventId, attributes);

        public static void Welvabex_Analytics_event4(string eventId, string attributes, int duration) => Record("event", eventId, attributes, duration);
    }
}
