/*
 * Holds the warning and dialog windows of the popup panel and shows exactly one of them at a time.
 * It passes the title, content and callback to the chosen window's component.
 */
using System;
using UnityEngine;

namespace Game.Core.PopupMessage
{
    /// <summary>
    /// 弹窗消息面板
    /// </summary>
    public class PopupMessagePanel : MonoBehaviour
    {
        [Header("窗口")]
        public GameObject warningWindow; //错误弹窗窗口

        public GameObject dialogWindow; //确认弹窗窗口

        /// <summary>
        /// 显示错误弹窗
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        public void ShowWarning(string title, string content, Action action = null)
        {
            // Turning one window on and the other off keeps a warning and a dialog from both being
            // visible.
            warningWindow.SetActive(true);
            dialogWindow.SetActive(false);
            warningWindow.GetComponent<WarningWindow>().ShowWarning(title, content, action);
        }

        /// <summary>
        /// 显示对话弹窗
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">正文</param>
        /// <param name="action">回调</param>
        public void ShowDialog(string title, string content, Action<bool> action)
        {
            warningWindow.SetActive(false);
            dialogWindow.SetActive(true);
            // The dialog window must carry a DialogWindow component, which receives the bool
            // callback.
            dialogWindow.GetComponent<DialogWindow>().ShowDialog(title, content, action);
        }
    }
}
