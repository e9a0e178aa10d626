/*
 * Login screen: on Start it releases the loading overlay through LoadingModule and wires the login
 * button. The button posts the source and the device's unique identifier to the login URL built
 * from AppConst, and LoginModule.LoginResult handles the reply.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Core.Canvas;
using UnityEngine.UI;
using Game.Core.Const;
using DG.Tweening;
using Game.Core.Event;
using Game.Module.Loading;
using Game.Core.GameData;
using Msg;
using Game.Core.Download;

namespace Game.Module.Login
{
    public class LoginPanel : MonoBehaviour, IPanel
    {
        private GameObject panel;

        public Button loginBtn;

        public void HidePanel(bool destroy = true)
        {
        }

        public void ShowPanel()
        {
        }

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            // Runs when the login panel starts, so the loading overlay is dismissed once this
            // panel is live.
            Singleton<LoadingModule>.Instance.CanDispear();
            loginBtn.onClick.AddListener(LoginBtnClick);
        }

        void LoginBtnClick()
        {
            Dictionary<string, string> paramMap = new Dictionary<string, string>();
            paramMap.Add("source", "xiaomi");
            paramMap.Add("source_id", SystemInfo.deviceUniqueIdentifier);
            // The reply text goes straight to LoginResult, which parses it and moves on to the
            // hall scene on success.
            MonoSingleton<DownloadManager>.Instance.HttpPost(AppConst.OfficalServerIP+AppConst.Url_login, paramMap, Singleton<LoginModule>.Instance.LoginResult);
            paramMap = null;
        }

        private void CloseServerRepair()
        {
        }

        public void DebugTest()
        {
            LogFramework.LogController.Log(this, "测试日志");
        }
    }
}
