/*
 * Entry point for reconnecting. NetworkStateChangeToAvalible does nothing while logging in or on
 * the login scene; otherwise it shows the relogin panel, stops the heartbeat, closes the socket
 * and starts the panel's automatic relogin. FinishRelogin passes success on to the panel, and
 * ShowRelogin simply returns to the login scene.
 */
using Game.Core;
using Game.Core.Canvas;
using Game.Core.Net;
using Game.Core.Resource;
using Game.Core.Scene;
using Game.Module.Login;
using UnityEngine;

namespace Game.Module.ReLogin
{
    public class ReloginModule : ModuleSingleton<ReloginModule>
    {
        public override void Init()
        {
            InitPanel("Prefabs/UI/ReLogin/ReLoginPanel", UICanvasManager.PanelLayer.TipLayer);
        }


        public void ShowRelogin(string content="")
        {
            //中转
            Loom.RunAsync(() => {
                Loom.QueueOnMainThread(()=> {
                    MonoSingleton<GameManager>.Instance.StopHeart();
                    MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.LoginScene);
                });
            });
        }

        static System.Action oo;
        static System.Action op;

        /// <summary>
        /// 有网络时尝试登陆
        /// </summary>
        public void NetworkStateChangeToAvalible()
        {
            LogFramework.LogController.Log(this, "[ReLoginModule] NetworkStateChangeToAvalible() 网络状态切换到有网络，尝试自动登录");
            if (Singleton<LoginModule>.Instance.IsLoginning)
            {
                Debug.LogWarning("[ReLoginModule] NetworkStateChangeToAvalible() 正在登录中，不执行自动重登");
                return;
            }
            if (MonoSingleton<AppSceneManager>.Instance.CurrentSceneType == SceneType.LoginScene)
            {
                Debug.LogWarning("[ReLoginModule] NetworkStateChangeToAvalible() 当前是登录场景LoginScene，不执行自动重登");
                return;
            }
            ShowPanel();
            MonoSingleton<GameManager>.Instance.StopHeart();
            // Heartbeat and socket are stopped before the automatic relogin begins, and each of
            // its tries opens a new connection through LoginModule.ReLogin.
            Singleton<GameSocket>.Instance.CloseSocket();

            panel.GetComponent <ReLoginPanel>().ShowRelogin(ReLoginType.Auto);
        }

        public void FinishRelogin()
        {
            // No panel means no relogin is showing, so there is nothing to finish.
            if (panel == null)
            {
                return;
            }

            panel.GetComponent<ReLoginPanel>().FinishRelogin();
        }

        internal void Ceshi()
        {
           
        }
    }

}
