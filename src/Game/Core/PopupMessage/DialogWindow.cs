namespace Game.Core.PopupMessage
{
    using DG.Tweening;
    using Game.Core.PanelAnimation;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class DialogWindow : MonoBehaviour
    {
        public GameObject panelRoot;

        [Header("按钮")]
        public Button confirmButton;
        public Button cancelButton;

        [Header("文字")]
        public Text titleText;
        public Text contentText;

        private Action<bool> dialogAction;

        /// <summary>
        /// Listeners are added once in Awake, so each instance has one handler per button.
        /// </summary>
        private void Awake()
        {
            confirmButton.onClick.AddListener(OnConfirmClick);
            cancelButton.onClick.AddListener(OnCancelClick);
        }

        private void Start()
        {
            
        }

        public void ShowDialog(string title,string content,Action<bool> action)
        {            
            // This object is scaled while panelRoot is activated and, on close, destroyed. A close
            // still playing is stopped first, so it does not destroy the dialog shown now.
            transform.DOKill();
            PanelAnimationBase window = new ZoomAnimation(panelRoot, this.gameObject);
            window.PlayOpen();
            titleText.text = title;
            contentText.text = content;
            dialogAction = action;
        }

        private void OnConfirmClick()
        {
            // The action is taken once, so a second tap while the window closes runs nothing. The
            // callback runs before the close animation starts.
            Action<bool> action = dialogAction;
            dialogAction = null;
            if (action == null)
            {
                return;
            }
            action(true);
            // A dialog the callback showed reuses this window, which then stays open.
            if (dialogAction != null)
            {
                return;
            }
            PanelAnimationBase window = new ZoomAnimation(panelRoot, this.gameObject);
            // Destroys panelRoot after the shrink, so a dialog instance is used once.
            window.PlayClose(true);
        }

        private void OnCancelClick()
        {           
            Action<bool> action = dialogAction;
            dialogAction = null;
            if (action == null)
            {
                return;
            }
            action(false);
            if (dialogAction != null)
            {
                return;
            }
            PanelAnimationBase window = new ZoomAnimation(panelRoot, this.gameObject);
            window.PlayClose(true);
        }


    }
}
