/*
 * Relogin panel with a manual window and an automatic one. AutoRelogin calls LoginModule.ReLogin
 * every AppConst.ReloginGap seconds until FinishRelogin sets _isReLoginSuccess. It switches to the
 * manual window when the network drops or after AppConst.ReloginMaxTryCount failed tries. Update
 * keeps watching reachability, forcing the manual window while offline and starting a new loop
 * when the network returns; _isTryReloginning stops Update and ShowRelogin from starting a second
 * loop, and the manual window's button logs out.
 */
using System.Collections;
using Game.Core.Canvas;
using Game.Core.Const;
using Game.Core.GameData;
using Game.Core.PopupMessage;
using Game.Core.Scene;
using Game.Module.Login;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Module.ReLogin
{
    public class ReLoginPanel : MonoBehaviour, IPanel
    {
        public bool IsOpen { get; set; }

        [SerializeField]
        private GameObject manualReloginWindow;

        [SerializeField]
        private GameObject autoReloginWindow;

        [SerializeField]
        private Text autoReloginTip;

        /// <summary>
        /// True from the start of AutoRelogin until the network drops; the try-limit exit leaves it
        /// true, so Update starts no new loop until the network goes down and comes back.
        /// </summary>
        private bool _isTryReloginning = false;
        /// <summary>
        /// Set only by FinishRelogin and reset by ShowRelogin; it is what ends the loop.
        /// </summary>
        private bool _isReLoginSuccess = false;

        public Button comfirmButton;

        public void HidePanel(bool destroyAfterAnimation = true)
        {
            // Destroying the object also ends any coroutine still running on it.
            Destroy(gameObject);
        }

        public void ShowPanel()
        {
        }

        void ToLoginScene()
        {
            MonoSingleton<AppSceneManager>.Instance.EnterScene(SceneType.LoginScene);

        }

        void Awake()
        {
            comfirmButton.onClick.AddListener(OnConfirmClick);
        }

        // Use this for initialization
        void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
            // While offline, the manual window is forced every frame, and the attempt loop ends
            // with the flag, so one new loop starts once the network returns.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // 切换窗口
                ShowManualReLoginWindow();
                StopAllCoroutines();
                _isTryReloginning = false;
                return;
            }
            if (_isTryReloginning)
            {
                return;
            }

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                LogFramework.LogController.Log(this, $"[ReLoginPanel] Update() 网络状态改变，调用自动登录 ");
                StartCoroutine(AutoRelogin());
            }
        }


        public void ShowRelogin(ReLoginType type)
        {
            // Reset so a panel that already succeeded once can run the loop again.
            _isReLoginSuccess = false;
            if (type == ReLoginType.Manual)
            {
                ShowManualReLoginWindow();
                StopAllCoroutines();
            }
            if (type == ReLoginType.Auto)
            {
                ShowAutoReLoginWindow();
                if (!_isTryReloginning)
                {
                    StartCoroutine(AutoRelogin());
                }
                else
                {
                    Debug.LogWarning("[ReloginPanel] ShowRelogin() 已经在尝试自动重连了");
                }
            }
        }

        private void ShowManualReLoginWindow()
        {
            manualReloginWindow.SetActive(true);
            autoReloginWindow.SetActive(false);
        }


        private void ShowAutoReLoginWindow()
        {
            manualReloginWindow.SetActive(false);
            autoReloginWindow.SetActive(true);
        }

        /// <summary>
        /// 尝试重登
        /// </summary>
        /// <returns></returns>
        private IEnumerator AutoRelogin()
        {
            // 尝试重登中
            _isTryReloginning = true;
            int tryCount = 0;
            // The loading panel is shown once per loop, not once per try.
            Singleton<LoginModule>.Instance.ShowLoadingPanel();
            while (!_isReLoginSuccess)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    // 切换窗口
                    ShowManualReLoginWindow();
                    _isTryReloginning = false;
                    break;
                }

                ShowAutoReLoginWindow();
                tryCount++;
                // Each try starts a new connection; success arrives later through LoginSuccess and
                // ReloginModule.FinishRelogin, which stops this coroutine.
                Singleton<LoginModule>.Instance.ReLogin();
                LogFramework.LogController.Log(this, "[ReLoginPanel] 正在尝试第" + tryCount + "次重登");
                autoReloginTip.text = "与服务器连接丢失，正在尝试第" + tryCount + "次重新连接...";
                yield return new WaitForSeconds(AppConst.ReloginGap);
                // Checked after the wait: if the limit is 5, the fifth failed wait opens the
                // manual window, about 5 × ReloginGap seconds after the loop started.
                if (!_isReLoginSuccess)
                {
                    Singleton<PopupMessageManager>.Instance.ShowTip("连接服务器失败", TipPosition.Bottom, 0.5f);
                    if (tryCount >= AppConst.ReloginMaxTryCount)
                    {
                        // 超过5次弹出
                        LogFramework.LogController.Log(this, "[ReLoginPanel] 尝试次数过多，当前共：" + tryCount + "次，弹框让用户退出游戏");
                        ShowManualReLoginWindow();
                        StopAllCoroutines();
                        break;
                    }
                }
            }
        }

        void OnConfirmClick()
        {
            Singleton<LoginModule>.Instance.Logout();
        }

        public void FinishRelogin()
        {
            StopAllCoroutines();
            _isReLoginSuccess = true;
            // Stopping coroutines and setting the flag come before HidePanel destroys this object.
            HidePanel();
        }
    }
}
