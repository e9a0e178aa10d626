/*
 * A static analytics front end: each method passes its arguments unchanged to LyAnalytics_native.
 * Overloads map to numbered native entries such as profileSignIn2, pay2, bonus2 and event2 to
 * event4. Dictionary attributes are the only transformed input: new LyParam(attributes).toString()
 * turns them into one string first. It covers sign-in and sign-off, player level, payments and
 * items, level progress, and custom events.
 */
using System.Collections.Generic;

namespace welvabex {

    //game/统计服务
    public class LyAnalytics {

        /// <summary>
        /// 登录
        /// </summary>
        public static void profileSignIn(string uid) {
            LyAnalytics_native.Welvabex_Analytics_profileSignIn(uid);
        }

        public static void profileSignIn(string provider, string uid) {
            // The provider variant calls profileSignIn2, not profileSignIn.
            LyAnalytics_native.Welvabex_Analytics_profileSignIn2(provider, uid);
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        public static void profileSignOff() {
            LyAnalytics_native.Welvabex_Analytics_profileSignOff();
        }

        /// <summary>
        /// 玩家等级
        /// </summary>
        /// <param name="level">等级</param>
        public static void setPlayerLevel(int level) {
            LyAnalytics_native.Welvabex_Analytics_setPlayerLevel(level);
        }

        /*
            充值服务
         */
        public static void pay(int money, double coin, string payType) {
            // money is an int and coin a double; neither is converted here.
            LyAnalytics_native.Welvabex_Analytics_pay(money, coin, payType);
        }

        public static void pay(int money, string item, int number, double price, string payType) {
            // The item variant calls pay2 with the item name, number and unit price, plus payType.
            LyAnalytics_native.Welvabex_Analytics_pay2(money, item, number, price, payType);
        }

        public static void buy(string item, int number, double price) {
            LyAnalytics_native.Welvabex_Analytics_buy(item, number, price);
        }

        public static void use(string item, int number, double price) {
            LyAnalytics_native.Welvabex_Analytics_use(item, number, price);
        }

        public static void bonus(double coin, int trigger) {
            // trigger is passed as a raw int, and this method gives it no meaning.
            LyAnalytics_native.Welvabex_Analytics_bonus(coin, trigger);
        }

        public static void bonus(string item, int number, double price, int trigger) {
            LyAnalytics_native.Welvabex_Analytics_bonus2(item, number, price, trigger);
        }

        /*
            自定义事件
         */

        //事件开始
        //给level关卡发送进入统计
        public static void startLevel(string level) {
            LyAnalytics_native.Welvabex_Analytics_startLevel(level);
        }

        //事件完成
       public static void finishLevel(string level, string score = "") {
           // score defaults to an empty string, so native code gets "" and not null.
           LyAnalytics_native.Welvabex_Analytics_finishLevel(level, score);
       }

        //事件失败
        public static void failLevel(string level, string score = "") {
            LyAnalytics_native.Welvabex_Analytics_failLevel(level, score);
        }

        /// <summary>
        /// 事件统计,统计次数
        /// </summary>
        public static void eventNum(string eventId) {
            // eventNum maps by overload: id alone to event, id with label to event2, and id with
            // attributes to event3.
            LyAnalytics_native.Welvabex_Analytics_event(eventId);
        }

        /// <summary>
        /// 事件统计,统计次数
        /// </summary>
        public static void eventNum(string eventId, string label) {
            LyAnalytics_native.Welvabex_Analytics_event2(eventId, label);
        }

        /// <summary>
        /// 事件统计,统计次数
        /// </summary>
        public static void eventNum(string eventId, Dictionary<string, string> attributes) {
            // All attributes become one string, in whatever format LyParam.toString produces.
            string attributesStr = new LyParam(attributes).toString();
            LyAnalytics_native.Welvabex_Analytics_event3(eventId, attributesStr);
        }

        /// <summary>
        /// 事件统计,统计次数和时长
        /// </summary>
        public static void eventValue(string eventId, Dictionary<string, string> attributes, int duration) {
            string attributesStr = new LyParam(attributes).toString();
            // duration is passed as given; no unit is set or checked here.
            LyAnalytics_native.Welvabex_Analytics_event4(eventId, attributesStr, duration);
        }
    }
}
