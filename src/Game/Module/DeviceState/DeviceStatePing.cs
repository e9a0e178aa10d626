/*
 * Shows the round-trip time to the login server's address as colored text plus one of three wifi
 * icons: under 100 ms is green, under 250 is yellow, and anything else is red. Update repaints
 * each frame from the last result. When a Ping finishes, Update stores the time, destroys the ping
 * and schedules the next one a second later, so one ping is sent at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Utils.UGUI;
using Game.Core.Const;

namespace Game.Module.DeviceState
{
    public class DeviceStatePing : MonoBehaviour
    {
        [SerializeField]
        Text pingText;

        [SerializeField]
        Image wifiRed;
        [SerializeField]
        Image wifiYellow;
        [SerializeField]
        Image wifiGreen;

        Ping ping;
        float delayTime;
        string IP = "203.0.113.10";
        string pingStr = string.Empty;
        string color = string.Empty;

        void Start()
        {
            pingText.text = string.Empty;      
            IP = Singleton<Login.LoginModule>.Instance.ServerIPFromHttp;
            SendPing();
        }

        void Update()
        {
            // Any negative time is drawn as 460 ms, which falls in the red band. Before the first
            // result the value is 0, shown in green.
            if (delayTime < 0)
            {
                delayTime = 460;
            }

            pingStr = delayTime.ToString() + "ms";
            if (delayTime < 100)
            {
                color = ColorConst.PingGreen;
                EnableOneImage (wifiGreen);
            }
            else if (delayTime < 250)
            {
                color = ColorConst.PingYellow;
                EnableOneImage (wifiYellow);
            }
            else
            {
                color = ColorConst.PingRed;
                EnableOneImage (wifiRed);
            }
            pingText.text = RichTextUtils.GetColoredString(pingStr, color);

            if (ping != null && ping.isDone)
            {
                delayTime = ping.time;
                ping.DestroyPing();
                ping = null;
                Invoke("SendPing" , 1f);
            }
        }

        void EnableOneImage(Image image)
        {
            wifiRed.enabled = false;
            wifiYellow.enabled = false;
            wifiGreen.enabled = false;
            image.enabled = true;
        }

        void SendPing()
        {
            ping = new Ping(IP);
        }
    }
}
