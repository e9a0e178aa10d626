namespace Game.Core.NetworkState
{
    using Game.Core.NetworkState;
    using Game.Core.PopupMessage;
    using Game.Core.Scene;
    using UnityEngine;

    public class NetworkStateManager : MonoSingleton<NetworkStateManager>
    {
        private bool hasShow;
        private NetworkReachability currentState;

        private void Start()
        {
            currentState = Application.internetReachability;
            // Polls every 2 seconds, with the first check 2 seconds after Start. The method is
            // found by name, so renaming CheckNet silently stops the polling.
            InvokeRepeating("CheckNet", 2, 2);           
        }

        private void CheckNet()
        {
            // Skipped on the login scene, otherwise every tick while offline would re-enter login.
            if(AppSceneManager.Instance.CurrentSceneType == SceneType.LoginScene)
            {
                return;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Closes the socket and stops the heartbeat while the scene is still the game's.
                ShowReconnect();
                // Goes back to login, then shows the tip (held 0.5 s between fades); the scene change
                // would throw a tip shown before it away with the old panels.
                MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.LoginScene,false);
                Singleton<PopupMessageManager>.Instance.ShowTip("请先联网再游戏",TipPosition.Middle,0.5f);
            }
        }

        private void Update()
        {
        }

        private void ShowReconnect()
        {
            if (AppSceneManager.Instance.CurrentSceneType == SceneType.LoginScene)
            {
                return;
            }
            Game.Core.Net.GameSocket.Instance.CloseSocket();
            Game.Module.ReLogin.ReloginModule.Instance.ShowRelogin(string.Empty);
            hasShow = true;
        }

        public bool IsInWifi()
        {
            // Only LAN reachability counts as Wi-Fi. Carrier data returns false.
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }


    }
}
