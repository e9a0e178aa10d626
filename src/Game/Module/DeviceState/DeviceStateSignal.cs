using UnityEngine;
using UnityEngine.UI;

namespace Game.Module.DeviceState
{
    public class DeviceStateSignal : MonoBehaviour
    {
        [SerializeField]
        Image wifiRed;
        [SerializeField]
        Image wifiYellow;
        [SerializeField]
        Image wifiGreen;

        void Start()
        {
            EnableOneImage(wifiGreen);
            UpdateWifiState();
            InvokeRepeating("UpdateWifiState", 1f, 1f);
        }

        void UpdateWifiState()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                EnableOneImage(wifiRed);
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                int signalValue = -1;

#if UNITY_ANDROID
                signalValue = Singleton<Core.DeviceInfo.DeviceInfoManager>.Instance.GetAndroidSingalStrength();
#endif

                if (signalValue == -1 || signalValue == 1)
                {
                    EnableOneImage(wifiRed);
                }
                if (signalValue == 2 || signalValue == 3)
                {
                    EnableOneImage(wifiYellow);
                }
                if (signalValue == 4 || signalValue == 5)
                {
                    EnableOneImage(wifiGreen);
                }
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                int signalValue = -1;

#if UNITY_ANDROID
                signalValue = Singleton<Core.DeviceInfo.DeviceInfoManager>.Instance.GetAndroidWifiStrength();
#endif

                if (signalValue == -1 || signalValue == 1)
                {
                    EnableOneImage(wifiRed);
                }
                if (signalValue == 2 || signalValue == 3)
                {
                    EnableOneImage(wifiYellow);
                }
                if (signalValue == 4 || signalValue == 5)
                {
                    EnableOneImage(wifiGreen);
                }
            }
        }

        void EnableOneImage(Image image)
        {
            wifiRed.enabled = false;
            wifiYellow.enabled = false;
            wifiGreen.enabled = false;
            image.enabled = true;
        }

        void OnDisable()
        {
            CancelInvoke("UpdateWifiState");
        }

        void OnDestroy()
        {
            CancelInvoke("UpdateWifiState");
        }
    }
}
