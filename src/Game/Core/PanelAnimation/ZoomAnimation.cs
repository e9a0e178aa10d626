/*
 * Scales a single window from zero to full size on open with an OutBack overshoot, and from full
 * size back to zero on close with InBack, optionally destroying the panel once the shrink
 * completes.
 */
using DG.Tweening;
using LogFramework;
using UnityEngine;

namespace Game.Core.PanelAnimation
{

    /// <summary>
    /// 缩放动画
    /// </summary>
    public class ZoomAnimation : PanelAnimationBase
    {
        private GameObject _window;

        public ZoomAnimation(GameObject panel, GameObject window, float duration = 0.3F)
        {
            this._duration = duration;
            this._panel = panel;
            this._window = window;
        }

        public override void PlayOpen()
        {
            if (_window == null)
            {
                // A missing window only logs; the panel is not activated.
                LogController.Log(this, "[ZoomAnimation] : window == null");
                return;
            }

            if (!_panel.activeSelf)
            {
                _panel.SetActive(true);
            }

            RectTransform rectTransform = _window.GetComponent<RectTransform>();

            Vector3 endPos = Vector3.zero;
            Ease ease = Ease.Linear;
            // Scale is reset to zero first so each open grows from nothing, even if a close was
            // cut short.
            rectTransform.localScale = Vector3.zero;
            endPos = Vector3.one;
            ease = Ease.OutBack;

            rectTransform.DOScale(endPos, _duration).SetEase(ease);
        }

        public override void PlayClose(bool needDestroy)
        {
            RectTransform rectTransform = _window.GetComponent<RectTransform>();

            Vector3 endPos = Vector3.zero;
            Ease ease = Ease.Linear;
            // Close snaps the scale to one before shrinking, so it always covers the full range
            // over the whole duration.
            rectTransform.localScale = Vector3.one;
            endPos = Vector3.zero;
            ease = Ease.InBack;

            Tweener tweener = rectTransform.DOScale(endPos, _duration).SetEase(ease);
            // The panel is destroyed only when the tween completes; a tween killed earlier, as
            // DialogWindow does before reopening, skips this.
            if (needDestroy)
                tweener.OnComplete(DestroyPanel);
        }
    }
}
