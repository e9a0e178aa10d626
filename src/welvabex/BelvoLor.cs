/*
 * Gives static access to a native ad library, keyed by ad position name. NativeAdData reads one
 * loaded native ad by integer id. Callbacks from native code are wrapped so the caller's delegate
 * is passed to LyThread.runOnAppMainThread and not run directly. The delegates and the
 * NativeAdData class are the only logic here; other calls go straight to BelvoLor_native.
 */
using System.Text;

namespace welvabex {
    //广告准备是否ok的回调
    public delegate void AdReadyChangedCallback(bool isReady);

    //打开广告结果回调
    public delegate void OpenAdResultCallback(bool isSuccess);

    //广告获得奖励回调
    public delegate void OnAdRewardCallback();

    //广告关闭回调
    public delegate void OnAdCloseCallback();

    //原生广告数据
    internal class NativeAdData : INativeAdData {

        /// <summary>
        /// This is the id returned by fetchNativeAdData; every read, event and destroy goes through
        /// it.
        /// </summary>
        private int mNativeAdDataId;

        internal NativeAdData(int nativeAdDataId) {
            mNativeAdDataId = nativeAdDataId;
        }

        private string getValue(string key) {
            // Native code writes the value into a StringBuilder of capacity 256, and the same
            // number is passed as the size.
            StringBuilder sb = new StringBuilder(256);
            BelvoLor_native.Welvabex_Ads_getNativeAdDataValue(mNativeAdDataId, key, sb, 256);
            return sb.ToString();
        }

        //广告Title
        public string getTitle() {
            return getValue("title");
        }

        //广告Desc
        public string getDesc() {
            return getValue("desc");
        }

        //广告icon的Url
        public string getIconUrl() {
            return getValue("iconUrl");
        }

        //广告img的Url
        public string getImgUrl() {
            return getValue("imgUrl");
        }

        //广告Logo的Url
        public string getLogoUrl() {
            return getValue("logoUrl");
        }

        //广告曝光处理
        public void onExposured() {
            BelvoLor_native.Welvabex_Ads_nativeAdDataOnExposured(mNativeAdDataId, "unity");
        }

        //广告点击处理
        public void onClicked() {
            BelvoLor_native.Welvabex_Ads_nativeAdDataOnClicked(mNativeAdDataId, "unity");
        }

        //销毁数据
        public void destroy() {
            BelvoLor_native.Welvabex_Ads_destroyNativeAdData(mNativeAdDataId);
        }
    }


    /// <summary>
    /// game/广告服务
    /// </summary>
    public class BelvoLor {

        //添加广告是否ok的回调
        public static void addAdReadyChangedCallback(string adPositionName, AdReadyChangedCallback callback) {
            // Registration is per position name; the caller's callback gets the bool native code
            // reports.
            BelvoLor_native.Welvabex_Ads_addAdReadyChangedCallback(adPositionName, (bool isReady) => {
                LyThread.runOnAppMainThread(() => {
                    callback(isReady);
                });
            });
        }

        //移除广告是否ok的回调
        public static void removeAdReadyChangedCallback(string adPositionName) {
            // Removal takes only the position name, with no callback to match.
            BelvoLor_native.Welvabex_Ads_removeAdReadyChangedCallback(adPositionName);
        }

        //广告是否ready
        public static bool isAdReady(string adPositionName) {
            return BelvoLor_native.Welvabex_Ads_isAdReady(adPositionName);
        }
        
        public static bool isAdReady(string adPositionName, string type) {
            // The two-argument overload calls a separate native entry that also takes a type
            // string.
            return BelvoLor_native.Welvabex_Ads_isAdReady2(adPositionName, type);
        }

        //开启所有广告
        public static void switchOnAd() {
            BelvoLor_native.Welvabex_Ads_switchOnAd();
        }

        //关闭所有广告
        public static void switchOffAd() {
            BelvoLor_native.Welvabex_Ads_switchOffAd();
        }

        //展示广告
        public static void openAd(string adPositionName) {
            // With no callbacks at all, a separate native entry is used.
            BelvoLor_native.Welvabex_Ads_openAd(adPositionName);
        }

        //展示广告
        public static void openAd(string adPositionName, OpenAdResultCallback openResultCallback) {
            // Overloads fill the callbacks they lack with null; a null callback stays null in the
            // native call.
            openAd(adPositionName, openResultCallback, null, null);
        }


        //展示广告
        public static void openAd(string adPositionName, OpenAdResultCallback openResultCallback, OnAdRewardCallback onAdRewardCallback) {
            openAd(adPositionName, openResultCallback, onAdRewardCallback, null);
        }

        //展示广告
        public static void openAd(string adPositionName, OpenAdResultCallback openResultCallback, OnAdRewardCallback onAdRewardCallback, OnAdCloseCallback onAdCloseCallback) {
            // Each wrapper is held in a static list so the delegate passed to native code is not
            // garbage-collected before native calls it; it removes itself after its first call. The
            // lists are locked, as native calls the wrappers on its own thread.
            OpenAdResultCallback openResultCallback2 = null;
            if (openResultCallback != null) {
                openResultCallback2 = (bool isSuccess) => {
                    LyThread.runOnAppMainThread(() => {
                        openResultCallback(isSuccess);
                    });
                    // Each wrapper removes itself right after handing off the call, so it serves
                    // only one call.
                    lock (s_openAdResultCallbacks) { s_openAdResultCallbacks.Remove(openResultCallback2); }
                };
                lock (s_openAdResultCallbacks) { s_openAdResultCallbacks.Add(openResultCallback2); }
            }

            OnAdRewardCallback onAdRewardCallback2 = null;
            if (onAdRewardCallback != null) {
                onAdRewardCallback2 = () => {
                    LyThread.runOnAppMainThread(() => {
                        onAdRewardCallback();
                    });
                    lock (s_onAdRewardCallbacks) { s_onAdRewardCallbacks.Remove(onAdRewardCallback2); }
                };
                lock (s_onAdRewardCallbacks) { s_onAdRewardCallbacks.Add(onAdRewardCallback2); }
            }

            OnAdCloseCallback onAdCloseCallback2 = null;
            if (onAdCloseCallback != null) {
                onAdCloseCallback2 = () => {
                    LyThread.runOnAppMainThread(() => {
                        onAdCloseCallback();
                    });
                    lock (s_onAdCloseCallbacks) { s_onAdCloseCallbacks.Remove(onAdCloseCallback2); }
                };
                lock (s_onAdCloseCallbacks) { s_onAdCloseCallbacks.Add(onAdCloseCallback2); }
            }
            BelvoLor_native.Welvabex_Ads_openAd3(adPositionName, openResultCallback2, onAdRewardCallback2, onAdCloseCallback2);
        }
        private static System.Collections.Generic.List<OpenAdResultCallback> s_openAdResultCallbacks = new System.Collections.Generic.List<OpenAdResultCallback>();

        private static System.Collections.Generic.List<OnAdRewardCallback> s_onAdRewardCallbacks = new System.Collections.Generic.List<OnAdRewardCallback>();

        private static System.Collections.Generic.List<OnAdCloseCallback> s_onAdCloseCallbacks = new System.Collections.Generic.List<OnAdCloseCallback>();

        //关闭广告
        public static void closeAd(string adPositionName) {
            BelvoLor_native.Welvabex_Ads_closeAd(adPositionName);
        }
        
        //关闭广告
        public static void closeAllBannerAd() {
            BelvoLor_native.Welvabex_Ads_closeAllBannerAd();
        }

        //加载原生广告
        public static void loadNativeAdData(string adPositionName, int count = 1) {
            BelvoLor_native.Welvabex_Ads_loadNativeAdData(adPositionName, count);
        }

        //当前可获得的原生广告数据的数量
        public static int getLoadedNativeAdDataCount(string adPositionName) {
            return BelvoLor_native.Welvabex_Ads_getLoadedNativeAdDataCount(adPositionName);
        }

        //获得原生广告数据
        public static INativeAdData fetchNativeAdData(string adPositionName) {
            int nativeAdDataId = BelvoLor_native.Welvabex_Ads_fetchNativeAdData(adPositionName);
            // -1 means nothing is loaded, and callers get null. Any other id is wrapped without a
            // check.
            if (nativeAdDataId != -1) {
                return new NativeAdData(nativeAdDataId);
            }
            return null;
        }

        //获得广告位参数
        public static string getAdPositionParam(string adPositionName, string valueName) {
            // Same buffer pattern as NativeAdData, with a capacity of 1024.
            StringBuilder sb = new StringBuilder(1024);
            BelvoLor_native.Welvabex_Ads_getAdPositionParam(adPositionName, valueName, sb, 1024);
            return sb.ToString();
        }

        //获得广告位参数
        public static int getAdPositionParamInt(string adPositionName, string valueName, int defValue = 0) {
            string v = getAdPositionParam(adPositionName, valueName);
            try {
                // int.Parse throws on empty, non-numeric or out-of-range text, and the empty catch
                // turns that into defValue. " 12 " parses to 12, while "3.5" or "" gives defValue.
                return int.Parse(v);
            } catch {

            }
            return defValue;
        }

        //获得可以打开视频广告的数量
        public static int getVideoLimitOpenNum() {
            return BelvoLor_native.Welvabex_Ads_getVideoLimitOpenNum();
        }
    }
}
