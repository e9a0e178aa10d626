/*
 * Singleton that owns one loading overlay. ShowLoading creates the overlay canvas the first time,
 * from a prefab whose first child holds LoadingPanel, and reuses it afterwards. ChangeProgress and
 * CanDispear forward to that panel, and ClearCachedCanvas destroys every canvas created so far.
 * isLoading is raised by ShowLoading and lowered by CanDispear.
 */
using Game.Core.Resource;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Module.Loading
{
    public class LoadingModule : Singleton<LoadingModule>
    {
        private GameObject loadingCanvas;
        private GameObject loadingPanel;
        private List<GameObject> cachedCanvas;
        public bool isLoading;

        public LoadingModule()
        {
            cachedCanvas = new List<GameObject>();
        }

        public void ShowLoading(LoadingType type)
        {
            isLoading = true;
            // After ClearCachedCanvas destroys the canvas, Unity's overloaded == makes this test
            // true again, so the next call loads a new canvas.
            if (loadingCanvas == null)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UI/Loading/LoadingCanvas", go =>
                {
                    loadingCanvas = GameObject.Instantiate(go);
                    loadingPanel = loadingCanvas.transform.GetChild(0).gameObject;
                    loadingPanel.GetComponent<LoadingPanel>().ShowLoading(type);
                    cachedCanvas.Add(loadingCanvas);
                }, false, true);
            }
            else
            {
                loadingPanel.GetComponent<LoadingPanel>().ShowLoading(type);
            }
        }

        public void ChangeProgress(float _progress)
        {
            // Needs the load in ShowLoading to have finished, since loadingPanel is null before
            // that.
            loadingPanel.GetComponent<LoadingPanel>().UpdateProcess(_progress);
        }

        public void CanDispear()
        {
            isLoading = false;
            // When no overlay has been created yet, this only lowers isLoading, so error handlers
            // can call it at any time.
            if (loadingPanel != null)
            {
                loadingPanel.GetComponent<LoadingPanel>().CanDispear();
            }
        }

        public void ClearCachedCanvas()
        {
            if (cachedCanvas.Count > 0)
            {
                for (int i = 0; i < cachedCanvas.Count; i++)
                {
                    // Skips entries already destroyed, which Unity's bool conversion reports as
                    // false.
                    if (cachedCanvas[i])
                    {
                        GameObject.Destroy(cachedCanvas[i]);
                    }
                }
            }
            cachedCanvas.Clear();
        }
    }
}
