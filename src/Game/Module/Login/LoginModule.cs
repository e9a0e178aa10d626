/*
 * Drives the login flow across HTTP, the game socket and scenes. LoginResult copies the HTTP reply
 * into GameDataManager and enters the hall; once the socket connects, OnSocketConnected has
 * LoginProxy send the socket login, whose reply comes back through LoginSuccess or LoginFail.
 * ReLogin sets _isRepeatLogin so the next LoginSuccess ends the relogin instead of starting a
 * match, and Logout clears it while tearing the session down. Panel references are dropped on
 * every scene exit so Init and ShowLoadingPanel build new ones.
 */
using Game.Core;
using Game.Core.Const;
using Game.Core.Event;
using Game.Core.GameData;
using Game.Core.Net;
using Game.Core.PopupMessage;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.Core.Canvas;
using Game.Module.Loading;
using Game.Module.ReLogin;
using LitJson;
using Msg;
using System.Collections.Generic;
using UnityEngine;
using Game.Module.Hall;
using Google.Protobuf.Collections;
using DG.Tweening;

namespace Game.Module.Login
{
    public class LoginModule : Singleton<LoginModule>,IProxy
    {

        /// <summary>
        /// Filled by UICanvasManager.ShowPanel through a ref parameter once the prefab loads; null
        /// means it must be created again.
        /// </summary>
        private GameObject panel;
        private GameObject loadingPanel;
        private LoginProxy proxy;
        //单例类中  
        private bool _isLoginning;

        public ServerType CurrentServer;
        public Dictionary<ServerType, string> serverIPdic;
        private string _serverIPFromHttp = string.Empty;
        /// <summary>
        /// True between ReLogin and the next LoginSuccess or logout; decides which branch
        /// LoginSuccess takes.
        /// </summary>
        private bool _isRepeatLogin;

        int portFromHttp;

        public bool IsLoginning { get => _isLoginning; }
        public string ServerIPFromHttp { get => _serverIPFromHttp; }
        public bool IsRepeatLogin { get => _isRepeatLogin; }

        uint tempUID;
        int tempSessionID;

        //构造函数中  
        public LoginModule()
        {
            proxy = new LoginProxy();
            // Registered once per instance; the handler nulls the panel fields so Init and
            // ShowLoadingPanel do not reuse references from the previous scene.
            Singleton<EventBus>.Instance.Register(EventID.SceneExit, OnSceneExit);
        }

        private void OnSceneExit(EventParameters param)
        {
            panel = null;
            loadingPanel = null;
        }

        public void SetServerIp(string _ip, int _port)
        {
            _serverIPFromHttp = _ip;
            portFromHttp = _port;
        }

        public void ProxyAddListener()
        {
            proxy.ProxyAddListener();
        }

        public void Init()
        {
            if (panel == null)
            {
                CreatePanel();
            }
        }

        void CreatePanel()
        {
            Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/UI/Login/LoginPanel", (GameObject go) =>
            {
                // The ref lets ShowPanel store the new instance in panel, which Init checks on
                // later calls.
                Singleton<UICanvasManager>.Instance.ShowPanel(ref panel, go, UICanvasManager.PanelLayer.ViewLayer, UICanvasManager.PanelMode.Normal, false);
            });
        }

        public void ShowLoadingPanel()
        {
            if (loadingPanel == null)
            {
                Singleton<ResourcesManager>.Instance.LoadAsset("Prefabs/UI/Login/LoginLoadingPanel", (GameObject go) =>
                {
                    // Uses the tip layer rather than the view layer the login panel uses.
                    Singleton<UICanvasManager>.Instance.ShowPanel(ref loadingPanel, go, UICanvasManager.PanelLayer.TipLayer, UICanvasManager.PanelMode.Normal, false);
                }
         );
            }
        }

        public void CloseLoadingPanel()
        {
            if (loadingPanel != null)
            {
                // Only the object is destroyed; the field itself is cleared on the next scene
                // exit.
                UnityEngine.Object.Destroy(loadingPanel);
            }
        }

        /// <summary>
        /// One relogin try: connects again; the socket's connect sends the login, and LoginSuccess
        /// finishes the relogin.
        /// </summary>
        public void ReLogin()
        {
            // Set before connecting so the login sent once the connection opens is handled as a
            // relogin.
            _isRepeatLogin = true;
            Singleton<GameSocket>.Instance.StartConnect();
        }

        public void SetCurrentServer(ServerType type)
        {
            CurrentServer = type;
        }

        public string GetHttpAddress()
        {
            return "https://" + serverIPdic[CurrentServer];
        }

        /// <summary>
        /// 获取HTTP登录URL
        /// </summary>
        /// <returns></returns>
        public string GetHttpLoginURL()
        {
            return "https://" + serverIPdic[CurrentServer] + "/api/index/login";
        }

        public string GetHttpVerifyCodeURL()
        {
            return "https://" + serverIPdic[CurrentServer] + "/api/index/regcode";
        }

        public string GetHttpRegisterURL()
        {
            return "https://" + serverIPdic[CurrentServer] + "/api/index/reg";
        }

        public void LoginResult(string _result)
        {
            try
            {
                // Code 0 in the envelope means success; data is turned back into JSON and then
                // read as LoginResultObj.
                JsonParent _jp = JsonMapper.ToObject<JsonParent>(_result);
                if (_jp.code == 0)
                {
                    LogFramework.LogController.Log(this, "登陆成功");
                    LoginResultObj _lro = JsonMapper.ToObject<LoginResultObj>(_jp.data.ToJson());
                    // The UserId stored here is what LoginProxy.Login later sends over the socket.
                    Singleton<GameDataManager>.Instance.UserId = _lro.user_id;
                    Singleton<GameDataManager>.Instance.IsNewUser = _lro.is_new;

                    Singleton<GameDataManager>.Instance.LastGame = _lro.last_game;
                    Singleton<GameDataManager>.Instance.PersonaId = _lro.persona_id;
                    Singleton<GameDataManager>.Instance.SkillId = _lro.skill_id;
                    Singleton<GameDataManager>.Instance.UserName = _lro.user_name;
                    Singleton<GameDataManager>.Instance.UserSex = _lro.user_sex;
                    Singleton<GameDataManager>.Instance.UserPhone = _lro.user_phone;
                    Singleton<GameDataManager>.Instance.UserImage = _lro.user_image;
                    Singleton<GameDataManager>.Instance.UserLevel = _lro.user_level;
                    Singleton<GameDataManager>.Instance.UpgradeExp = _lro.user_upgrade_exp;
                    Singleton<GameDataManager>.Instance.NowExp = _lro.user_now_exp;
                    Singleton<GameDataManager>.Instance.Gold = _lro.user_gold;
                    Singleton<GameDataManager>.Instance.Diamond = _lro.user_diamonds;
                    Singleton<GameDataManager>.Instance.RankScore = _lro.rank_score;
                    Singleton<GameDataManager>.Instance.WinTime = _lro.win_time;
                    Singleton<GameDataManager>.Instance.GameTime = _lro.game_time;
                    LogFramework.LogController.Log(this, "登陆成功" + _lro.user_gold);

                    // The loading overlay is released before the hall scene is entered.
                    Singleton<LoadingModule>.Instance.CanDispear();
                    MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.HallScene, false);
                }
                else
                {
                    Singleton<PopupMessageManager>.Instance.ShowTip("登录失败", TipPosition.Middle, 0.5f);
                }
            }
            catch (System.Exception e)
            {
                LogFramework.LogController.LogWorning(this, e);
                Singleton<PopupMessageManager>.Instance.ShowTip("连接服务器失败", TipPosition.Middle, 0.5f);
            }

        }

        /// <summary>
        /// 登陆成功
        /// </summary>
        public void LoginSuccess()
        {
            //进入游戏开启Heart
            MonoSingleton<GameManager>.Instance.StartHeart();
            // A relogin ends here without starting a match; the heartbeat above is restarted in
            // both cases.
            if (_isRepeatLogin)
            {
                _isRepeatLogin = false;
                ReloginModule.Instance.FinishRelogin();
                return;
            }

            Singleton<HallModule>.Instance.StartMatch();
        }

        public void LoginFail()
        {
            // Logout returns to the login scene before the failure tip is shown.
            Logout();
            Singleton<PopupMessageManager>.Instance.ShowTip("登录失败", TipPosition.Middle, 0.5f);
        }

        public void SendHeart()
        {
            proxy.SendHeart();
        }

        public void OnSocketConnected()
        {
            // Login is run on the main thread through Loom, whatever thread this connect
            // notification arrives on.
            Loom.RunAsync(()=> {

                Loom.QueueOnMainThread(()=> {
                    proxy.Login("xiaomi");
                });
            });

        }

        public void Logout()
        {
            CloseLoadingPanel();
            _isRepeatLogin = false;
            // Teardown order: tweens killed, heartbeat stopped, socket closed, then the login
            // scene is entered.
            DOTween.KillAll();
            MonoSingleton<GameManager>.Instance.StopHeart();
            Singleton<GameSocket>.Instance.CloseSocket();
            MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.LoginScene);
        }

        private void PushOfflineLogout()
        {
            // Same teardown as Logout, with the relogin flag cleared before the loading panel is
            // closed.
            _isRepeatLogin = false;
            CloseLoadingPanel();
            DOTween.KillAll();
            MonoSingleton<GameManager>.Instance.StopHeart();
            Singleton<Game.Core.Net.GameSocket>.Instance.CloseSocket();
            MonoSingleton<Game.Core.Scene.AppSceneManager>.Instance.EnterScene(Game.Core.Scene.SceneType.LoginScene);
        }
    }
}
