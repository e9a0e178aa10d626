/*
 * Overlay that shows one of three loading windows and removes its own canvas when loading ends.
 * ShowLoading hides all three windows, records the type and starts the matching coroutine.
 * CanDispear then either destroys the canvas at once (Normal, Match) or sets canDispear so
 * UpdateFill switches from its slow fake fill to a fast finish before destroying it. Whatever the
 * type, AutoDestroy removes the canvas 20 seconds after Start if nothing else has.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Core.Canvas;
using Game.Core.Const;
using Game.Core.Event;
using DG.Tweening;
using Game.Core.GameData;
using Game.Module;
using Game.Module.Login;

namespace Game.Module.Loading
{
    public class LoadingPanel : MonoBehaviour, IPanel
    {
        [Header("加载类型")]
        public GameObject progressLoading;
        public GameObject normalLoading;
        public GameObject matchLoading;

        [Header("进度条加载")]
        public Text processText;
        public Image fillImage;

        /// <summary>
        /// Set only by CanDispear for the Progress type; both coroutines wait on it before their
        /// fast phase.
        /// </summary>
        private bool canDispear = false;

        private LoadingType currentLoadingType;
        /// <summary>
        /// Seconds the fast phase needs to fill from empty; starting from 40% it takes 0.3 seconds.
        /// </summary>
        private float desiredLoadTime = 0.5f;
        private float maxLoadTime = 10f;
        public bool IsOpen { get; set; }

        void Awake()
        {
            fillImage.fillAmount = 0;

            // The parent canvas, not just this panel, survives scene loads; DestroyLoadingCanvas
            // destroys that same parent.
            DontDestroyOnLoad(transform.parent.gameObject);
        }

        void Start()
        {
            StartCoroutine(AutoDestroy());
        }

        /// <summary>
        /// Destroying the canvas stops this coroutine. If the panel is still alive after 20
        /// seconds, the overlay is removed.
        /// </summary>
        IEnumerator AutoDestroy()
        {
            yield return new WaitForSeconds(20);
            DestroyLoadingCanvas();
        }

        public void UpdateProcess(float process)
        {
            if (currentLoadingType == LoadingType.Progress)
            {
            }
        }

        public void ShowPanel()
        {
        }

        public void HidePanel(bool destroy = true)
        {

        }

        IEnumerator UpdateFill()
        {
            float fillAmount = 0;
            // 伪进度
            while (!canDispear)
            {
                // The fake phase fills at 1/10 per second, so it reaches 100% after 10 seconds and
                // stays there.
                fillAmount = Mathf.Clamp01(fillAmount + 1 / maxLoadTime * Time.deltaTime);
                fillImage.fillAmount = fillAmount;
                int percent = Mathf.RoundToInt(fillAmount * 100);
                processText.text = string.Format("{0}%", percent);
                yield return new WaitForEndOfFrame();
            }
            bool finishFill = false;
            // 加速度
            while (!finishFill)
            {
                // Fast phase: rises at 2 per second, clamped at 1, and leaves the loop on the
                // first frame that reaches 1.
                fillAmount = Mathf.Clamp01(fillAmount + 1 / desiredLoadTime * Time.deltaTime);
                fillImage.fillAmount = fillAmount;
                int percent = Mathf.RoundToInt(fillAmount * 100);
                processText.text = string.Format("{0}%", percent);
                if (fillAmount >= 1)
                {
                    finishFill = true;
                }
                yield return new WaitForEndOfFrame();
            }
            // Reached one frame after the bar first shows 100%.
            DestroyLoadingCanvas();
        }

        public void ShowLoading(LoadingType type)
        {
            LogFramework.LogController.Log(this, type);
            normalLoading.SetActive(false);
            progressLoading.SetActive(false);
            matchLoading.SetActive(false);
            // Stored so CanDispear knows which way to end this loading.
            currentLoadingType = type;
            switch (currentLoadingType)
            {
                case LoadingType.Normal: // 小菊花、计时器等待
                    NormalLoading();
                    break;
                case LoadingType.Match: // 匹配等待
                    // Match data is prepared through GameModuleDataManager before the match window
                    // is turned on.
                    Singleton<Game.GameModule.GameModuleDataManager>.Instance.AutoPersonData();
                    ShowMatchLoaidng();
                    break;
                // Every type other than Normal and Match, including Progress, gets the progress
                // bar.
                default:
                    PanelLoading();
                    break;
            }
        }

        void NormalLoading()
        {
            normalLoading.SetActive(true);
            StartCoroutine(NormalCoroutine());
        }

        void PanelLoading()
        {
            progressLoading.SetActive(true);
            StartCoroutine(UpdateFill());
        }

        void ShowMatchLoaidng()
        {
            matchLoading.SetActive(true);
        }

        public void CanDispear()
        {
            switch (currentLoadingType)
            {
                case LoadingType.Normal:
                case LoadingType.Match:
                    // Stops the coroutines, AutoDestroy included, before destroying the canvas.
                    StopAllCoroutines();
                    DestroyLoadingCanvas();
                    break;
                case LoadingType.Progress:
                    // Progress is not ended here: UpdateFill sees the flag, finishes the bar and
                    // then destroys the canvas.
                    canDispear = true;
                    break;
                default:
                    break;
            }
        }

        IEnumerator NormalCoroutine()
        {
            // 伪进度
            float fillAmount = 0f;
            while (!canDispear)
            {
                yield return new WaitForEndOfFrame();
            }
            bool finishFill = false;
            while (!finishFill)
            {
                // Counts to 1 at 4 per second, so the canvas goes about a quarter second after the
                // flag is set; nothing is drawn from this value.
                fillAmount += 1 / desiredLoadTime * Time.deltaTime * 2f;
                if (fillAmount >= 1)
                {
                    finishFill = true;
                }
                yield return new WaitForEndOfFrame();
            }
            DestroyLoadingCanvas();
        }

        void DestroyLoadingCanvas()
        {
            // Shared end step for every path: the canvas manager and LoadingModule caches are
            // cleared, then the parent canvas that Awake kept alive is destroyed.
            Singleton<UICanvasManager>.Instance.ClearGarbage();
            Singleton<LoadingModule>.Instance.ClearCachedCanvas();
            Destroy(transform.parent.gameObject);
        }
    }
}
