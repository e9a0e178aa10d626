/*
 * Shows a short text tip that fades in over 0.3 s, holds for the given duration, fades out over
 * 0.3 s and then destroys its own object. The tip's background is first reparented under one of
 * three position anchors. The object is also destroyed a few frames after the application resumes
 * from pause.
 */
using System.Collections;
using DG.Tweening;
using Game.Core;
using Game.Core.Event;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Core.PopupMessage
{
    public class TipWindow : MonoBehaviour
    {
        [Header("文字")]
        public Text tipText;

        [Header("CanvasGroup")]
        public CanvasGroup group;

        Sequence sequence;

        public Transform topTipPos;
        public Transform middleTipPos;
        public Transform bottomTipPos;
        public Transform background;

        /// <summary>
        /// Hold time in seconds between the fades; also used to time self-destruction.
        /// </summary>
        float _duration;



        private void Awake()
        {
        }


        public void ShowTip(string message, TipPosition pos,float duration)
        {
            this._duration = duration;
            UpdateTipPos(pos);
     
            tipText.text = message;
            // Alpha starts at zero so the fade-in is visible from its first frame.
            group.alpha = 0;
            sequence = DOTween.Sequence();
            Tweener fadeIn = group.DOFade(1, 0.3F).SetEase(Ease.OutCubic);
            Tweener fadeOut = group.DOFade(0, 0.3F).SetEase(Ease.InCubic);
            sequence.Append(fadeIn);
            // Order is fade-in, hold, fade-out: with duration 0.5 the sequence lasts 0.3 + 0.5 +
            // 0.3 = 1.1 s.
            sequence.AppendInterval(_duration);
            sequence.Append(fadeOut);

            // Destroys after 3 s, or once the fade-out of a longer hold has ended.
            StartCoroutine(DestroyCoroutine());
        }

        private void OnDestroy()
        {   
        }

        private IEnumerator DestroyCoroutine()
        {
            // Duration 0.5 gives max(3, 1.1) = 3 s; duration 5 gives 5.6 s.
            yield return new WaitForSeconds(System.Math.Max(3, _duration + 0.6f));
            DestroySelf();
        }

        private void DestroySelf()
        {
            Destroy(gameObject);
        }

        void OnApplicationPause(bool pause)
        {
            // Only resuming triggers the removal; pausing does nothing.
            if (!pause)
                StartCoroutine(ResumeZJKF());

        }

        IEnumerator ResumeZJKF()
        {
            // Waits through three end-of-frame points after resume before the tip is removed.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            OnSleepWakeup(null);
        }

        void OnSleepWakeup(EventParameters param)
        {
            DestroySelf();
        }

        private void UpdateTipPos(TipPosition pos)
        {
            switch (pos)
            {
                case TipPosition.Top:
                    // Passing false keeps the background's local transform values, so it sits at
                    // the same offset under the chosen anchor; an unknown position leaves it where
                    // it is.
                    background.SetParent(topTipPos, false);
                    break;
                case TipPosition.Middle:
                    background.SetParent(middleTipPos, false);
                    break;
                case TipPosition.Bottom:
                    background.SetParent(bottomTipPos, false);
                    break;
                default:
                    break;
            }
        }
    }
}
