// Stand-in for the ad SDK's native side: no ad is ready or opens unless a test sets AdsReady and ads are not switched off; no native ads load.
using System.Collections.Generic;
using System.Text;

namespace welvabex
{
    public static class BelvoLor_native
    {
        private static bool s_adsReady;
        private static bool s_adsOff;
        private static readonly Dictionary<string, AdReadyChangedCallback> s_readyCallbacks = new Dictionary<string, AdReadyChangedCallback>();

        /// <summary>
        /// Banner ads on screen; other ads are closed by the player as soon as they open.
        /// </summary>
        public static readonly List<string> Showing = new List<string>();

        /// <summary>
        /// Test switch: when true every ad position is ready, opens, rewards and closes.
        /// </summary>
        public static bool AdsReady
        {
            get { return s_adsReady; }
            set
            {
                if (s_adsReady == value)
                {
                    return;
                }
                s_adsReady = value;
                foreach (AdReadyChangedCallback callback in new List<AdReadyChangedCallback>(s_readyCallbacks.Values))
                {
                    callback(value);
                }
            }
        }

        public static void Welvabex_Ads_getNativeAdDataValue(int id, string key, StringBuilder sb, int capacity)
        {
            sb.Clear();
        }

        public static void Welvabex_Ads_nativeAdDataOnExposured(int id, string tag)
        {
        }

        public static void Welvabex_Ads_nativeAdDataOnClicked(int id, string tag)
        {
        }

        public static void Welvabex_Ads_destroyNativeAdData(int id)
        {
        }

        public static void Welvabex_Ads_addAdReadyChangedCallback(string adPositionName, AdReadyChangedCallback callback)
        {
            s_readyCallbacks[adPositionName] = callback;
        }

        public static void Welvabex_Ads_removeAdReadyChangedCallback(string adPositionName)
        {
            s_readyCallbacks.Remove(adPositionName);
        }

        public static bool Welvabex_Ads_isAdReady(string adPositionName)
        {
            return s_adsReady && !s_adsOff;
        }

        public static bool Welvabex_Ads_isAdReady2(string adPositionName, string type)
        {
            return s_adsReady && !s_adsOff;
        }

        public static void Welvabex_Ads_switchOnAd()
        {
            s_adsOff = false;
        }

        /// <summary>
        /// Switched off, no ad is ready or opens until ads are switched on again.
        /// </summary>
        public static void Welvabex_Ads_switchOffAd()
        {
            s_adsOff = true;
        }

        public static void Welvabex_Ads_openAd(string adPositionName)
        {
            Welvabex_Ads_openAd3(adPositionName, null, null, null);
        }

        public static void Welvabex_Ads_openAd3(string adPositionName, OpenAdResultCallback openResultCallback, OnAdRewardCallback onAdRewardCallback, OnAdCloseCallback onAdCloseCallback)
        {
            if (!s_adsReady || s_adsOff)
            {
                openResultCallback?.Invoke(false);
                return;
            }
            Showing.Add(adPositionName);
            openResultCallback?.Invoke(true);
            if (adPositionName.Contains("banner"))
            {
                return;
            }
            onAdRewardCallback?.Invoke();
            Showing.Remove(adPositionName);
            onAdCloseCallback?.Invoke();
        }

        public static void Welvabex_Ads_closeAd(string adPositionName)
        {
            Showing.Remove(adPositionName);
        }

        public static void Welvabex_Ads_closeAllBannerAd()
        {
            Showing.RemoveAll(name => name.Contains("banner"));
        }

        public static void Welvabex_Ads_loadNativeAdData(string adPositionName, int count)
        {
            // No native ad ever loads here.
        }

        public static int Welvabex_Ads_getLoadedNativeAdDataCount(string adPositionName)
        {
            return 0;
        }

        public static int Welvabex_Ads_fetchNativeAdData(string adPositionName)
        {
            return -1;
        }

        public static void Welvabex_Ads_getAdPositionParam(string adPositionName, string valueName, StringBuilder sb, int capacity)
        {
            // No position has parameters here.
            sb.Clear();
        }

        public static int Welvabex_Ads_getVideoLimitOpenNum()
        {
            return s_adsReady ? int.MaxValue : 0;
        }
    }
}
