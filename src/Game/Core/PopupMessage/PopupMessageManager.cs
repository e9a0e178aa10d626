/*
 * Shows short tips and modal warning or dialog popups by loading UI prefabs through
 * ResourcesManager and parenting them under UICanvasManager layers. ShowTip destroys the previous
 * tracked tip before loading a new one. ShowWarning and ShowDialog share one panel instance. The
 * first of them to run creates the panel on its own layer, and later calls reuse it while it
 * exists. Both hand off to PopupMessagePanel, which switches between its two windows.
 */
using Game.Core.Canvas;
using Game.Core.Resource;
using System;
using UnityEngine;

namespace Game.Core.PopupMessage
{
    /// <summary>
    /// 弹窗消息管理类
    /// </summary>
    public class PopupMessageManager : Singleton<PopupMessageManager>, IManager
    {
        private GameObject panel; //弹窗窗口

        private string panelPath = "Prefabs/UI/PopupMessage/PopupMessagePanel";

        /// <summary>
        /// The tip most recently created by ShowTip; the next ShowTip destroys it before loading a
        /// replacement.
        /// </summary>
        private GameObject tempTip;
        public PopupMessageManager()
        {
        }

        public void ShowTip(string message, TipPosition pos = TipPosition.Middle, float duration = 0.5f)
        {
            if (tempTip != null)
            {
                GameObject.Destroy(tempTip);
            }
            string path = "Prefabs/UI/PopupMessage/PopupMessageTipWindow";
            Singleton<ResourcesManager>.Instance.LoadAsset(path, delegate (GameObject go)
            {
                GameObject temp = null;
                // AddToCanvas assigns the created instance to temp through the ref parameter, and
                // the next line relies on that.
                Singleton<UICanvasManager>.Instance.AddToCanvas(ref temp, go, UICanvasManager.PanelLayer.TipLayer);

                temp.GetComponent<TipWindow>().ShowTip(message, pos, duration);
                // Stored only after the tip is shown, so the next ShowTip call can find and
                // destroy it.
                tempTip = temp;
            });
        }

        /// <summary>
        /// 显示错误弹窗
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        public void ShowWarning(string title, string content, Action action = null)
        {
            // Reuses the panel when it exists; otherwise it loads the prefab and AddToCanvas
            // stores the new instance straight into the panel field through ref.
            if (panel == null)
            {
                Singleton<ResourcesManager>.Instance.LoadAsset(panelPath, delegate (GameObject go)
                {
                    Singleton<UICanvasManager>.Instance.AddToCanvas(ref panel, go, UICanvasManager.PanelLayer.TipLayer);
                    panel.GetComponent<PopupMessagePanel>().ShowWarning(title, content, action);
                });
            }
            else
            {
                panel.GetComponent<PopupMessagePanel>().ShowWarning(title, content, action);
            }
        }

        /// <summary>
        /// 显示对话弹窗
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="callback">回调</param>
        public void ShowDialog(string title, string content, Action<bool> callback)
        {
            if (panel == null)
            {
                Singleton<ResourcesManager>.Instance.LoadAsset(panelPath, delegate (GameObject go)
                {
                    // DialogLayer applies only when the panel is created here; a panel first
                    // created by ShowWarning stays on TipLayer for dialogs too.
                    Singleton<UICanvasManager>.Instance.AddToCanvas(ref panel, go, UICanvasManager.PanelLayer.DialogLayer);
                    panel.GetComponent<PopupMessagePanel>().ShowDialog(title, content, callback);
                });
            }
            else
            {
                panel.GetComponent<PopupMessagePanel>().ShowDialog(title, content, callback);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
        }
    }
}
