/*
 * Shows a one-button warning that zooms in with a title and content and remembers an optional
 * callback; closing starts the zoom-out that destroys the window, then runs the callback.
 */
namespace Game.Core.PopupMessage
{
    using Game.Core.PanelAnimation;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class WarningWindow : MonoBehaviour
    {
        public GameObject panelRoot;

        [Header("按钮")]
        public Button closeButton;

        [Header("文字")]
        public Text titleText;
        public Text contentText;

        private Action callback;

        private void Awake()
        {
            closeButton.onClick.AddListener(OnWarningCloseClick);
        }

        private void Start()
        {
            
        }

        public void ShowWarning(string title, string content, Action action = null)
        {            
            PanelAnimationBase window = new ZoomAnimation(panelRoot, this.gameObject);
            window.PlayOpen();
            titleText.text = title;
            contentText.text = content;
            callback = action;
        }

        private void OnWarningCloseClick()
        {            
            PanelAnimationBase window = new ZoomAnimation(panelRoot, this.gameObject);
            window.PlayClose(true);

            // The callback runs right after the shrink starts, not when it ends, while the window
            // is still on screen.
            if(callback != null)
            {
                callback();
            }
        }
    }
}
