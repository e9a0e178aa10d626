/*
 * Slides each window of a panel in from, or out to, the edge named by its WindowAnchor. The
 * constructor takes the panel, a map from window objects to anchors and a duration. PlayOpen
 * activates the panel and every window, Smooth builds one anchored-position tween per window, and
 * the tweens are joined into a single DOTween sequence so they run together. PlayClose joins the
 * reverse tweens and, if asked, destroys the panel once the whole sequence completes.
 */
using DG.Tweening;
using LogFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Core.PanelAnimation
{

    /// <summary>
    /// 滑块动画
    /// </summary>
    public class SmoothAnimation : PanelAnimationBase
    {
        /// <summary>
        /// Windows to animate with their edge; the dictionary passed in is kept by reference, so
        /// later changes to it affect the next play.
        /// </summary>
        private Dictionary<GameObject, WindowAnchor> windowDic;

        public SmoothAnimation(GameObject panel, Dictionary<GameObject,WindowAnchor> dic, float duration = 0.3F)
        {
            this._panel = panel;
            this._duration = duration;
            windowDic = dic;
        }

        public override void PlayOpen()
        {           
            // An empty map logs and returns before the panel is activated, so nothing is shown.
            if (windowDic.Count <= 0)
            {
                LogController.Log(this, "[SmoothAnimation] : windowDic.Count <= 0");
                return;
            }

            if (!_panel.activeSelf)
            {
                _panel.SetActive(true);
            }

            Sequence sequence = DOTween.Sequence();

            foreach (KeyValuePair<GameObject, WindowAnchor> window in windowDic)
            {
                if (!window.Key.activeSelf)
                {
                    window.Key.SetActive(true);
                }

                Tweener tween = Smooth(window.Key, window.Value, true);
                // Join places each tween at the sequence's start, so all windows slide at the same
                // time rather than one after another.
                sequence.Join(tween);
            }
        }


        public override void PlayClose(bool needDestroy)
        {
            if (windowDic.Count <= 0)
            {
                return;
            }

            Sequence sequence = DOTween.Sequence();
            foreach (KeyValuePair<GameObject, WindowAnchor> window in windowDic)
            {
                Tweener tween = Smooth(window.Key, window.Value, false);
                sequence.Join(tween);
            }

            // The destroy is attached to the sequence, not to one tween, so the panel goes only
            // after every window's tween has finished.
            if (needDestroy)
                sequence.OnComplete(DestroyPanel);
        }

        // 设置动画
        private Tweener Smooth(GameObject window, WindowAnchor anchor, bool open)
        {
            // Each window must carry a RectTransform; positions are read from its rect size and
            // localPosition.
            RectTransform rectTransform = window.GetComponent<RectTransform>();

            Vector3 startPos = Vector3.zero;
            if (open)
            {
                switch (anchor)
                {
                    case WindowAnchor.Left:
                        // Open starts the window one full width or height beyond its edge: a Left
                        // window 400 wide at y 50 starts at (-400, 50) and, with the end set
                        // below, slides to (0, 50).
                        startPos = new Vector2(-rectTransform.rect.width, rectTransform.localPosition.y);
                        break;
                    case WindowAnchor.Right:
                        startPos = new Vector2(rectTransform.rect.width, rectTransform.localPosition.y);
                        break;
                    case WindowAnchor.Top:
                        startPos = new Vector2(rectTransform.localPosition.x, rectTransform.rect.height);
                        break;
                    case WindowAnchor.Bottom:
                        startPos = new Vector2(rectTransform.localPosition.x, -rectTransform.rect.height);
                        break;
                    // An anchor outside the four cases leaves the start at zero.
                    default:
                        break;
                }
                // The start is applied before the tween is built, so the window jumps off its edge
                // and then slides in; closing skips this and tweens from wherever the window is.
                rectTransform.anchoredPosition = startPos;
            }

            Vector2 endPos = Vector2.zero;
            Ease ease = Ease.Linear;
            if (open)
            {
                switch (anchor)
                {
                    case WindowAnchor.Left:
                        // The sliding axis ends at 0 while the other axis keeps its current local
                        // position.
                        endPos = new Vector2(0, rectTransform.localPosition.y);
                        break;
                    case WindowAnchor.Right:
                        endPos = new Vector2(0, rectTransform.localPosition.y);
                        break;
                    case WindowAnchor.Top:
                        endPos = new Vector2(rectTransform.localPosition.x, 0);
                        break;
                    case WindowAnchor.Bottom:
                        endPos = new Vector2(rectTransform.localPosition.x, 0);
                        break;
                    default:
                        break;
                }
                // OutCubic moves fast at first and slows near the end, used for both open and
                // close.
                ease = Ease.OutCubic;
            }
            else
            {
                switch (anchor)
                {
                    case WindowAnchor.Left:
                        // Close reverses open: the end is the same off-edge point an open starts
                        // from.
                        endPos = new Vector2(-rectTransform.rect.width, rectTransform.localPosition.y);
                        break;
                    case WindowAnchor.Right:
                        endPos = new Vector2(rectTransform.rect.width, rectTransform.localPosition.y);
                        break;
                    case WindowAnchor.Top:
                        endPos = new Vector2(rectTransform.localPosition.x, rectTransform.rect.height);
                        break;
                    case WindowAnchor.Bottom:
                        endPos = new Vector2(rectTransform.localPosition.x, -rectTransform.rect.height);
                        break;
                    default:
                        break;
                }
                ease = Ease.OutCubic;
            }

            // The tween is handed back so the caller can join it to a sequence, which then
            // controls its timing.
            return rectTransform.DOAnchorPos(endPos, _duration).SetEase(ease);
        }

    }

}
