/*
 * Loads a persistent UI canvas from the Prefabs/UICanvas asset and places instantiated panel
 * prefabs under one of its four layer transforms. Normal-mode panels go into an unordered list.
 * Ordered-mode panels go onto a stack, where showing a new one hides the previous one and
 * BackToLastPanel returns to it. Both collections are emptied when the SceneExit event fires.
 * ThrowOldViewToGarbage moves whole layers under a Garbage child, and ClearGarbage destroys them
 * later.
 */
using Game.Core.Event;
using Game.Core.Resource;
using LogFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Core.Canvas
{
    public class UICanvasManager : Singleton<UICanvasManager>, IManager
    {
        public enum PanelLayer
        {
            MainLayer, ViewLayer, DialogLayer, TipLayer
        }

        public enum PanelMode
        {
            Normal, Order
        }

        #region 变量

        /// <summary>
        /// Root instance of the canvas prefab. It stays null until the load callback in
        /// CheckCanvasExist runs, and every layer field below is filled from it at that moment.
        /// </summary>
        private GameObject uiCanvas;

        private Transform mainLayer;

        private Transform viewLayer;

        private Transform dialogLayer;

        private Transform tipLayer;

        /// <summary>
        /// Holding area for children moved out of the layers by CollectToGarbage; they remain there
        /// until ClearGarbage destroys them.
        /// </summary>
        private Transform garbage;

        /// <summary>
        /// The top of the stack is the panel currently shown; the panels beneath it were hidden
        /// with HidePanel(false).
        /// </summary>
        private Stack<GameObject> orderedPanelStack;

        private List<GameObject> normalPanels;

        #endregion

        #region 构造方法

        /// <summary>
        /// Registering for SceneExit lets the manager forget its tracked panels on each scene
        /// change, and the canvas load starts when the singleton is first built.
        /// </summary>
        public UICanvasManager()
        {
            orderedPanelStack = new Stack<GameObject>();
            normalPanels = new List<GameObject>();

            CheckCanvasExist();
            EventBus.Instance.Register(EventID.SceneExit, OnExitScene);
        }

        #endregion

        public void CheckCanvasExist()
        {
            if (uiCanvas == null)
            {
                ResourcesManager.Instance.LoadAsset("Prefabs/UICanvas", delegate (GameObject go)
                {
                    // Layers are found by exact child name, so a renamed child leaves its field
                    // null and later SetParent calls put panels at the scene root.
                    // DontDestroyOnLoad keeps the canvas and every panel under it across scene
                    // loads.
                    uiCanvas = GameObject.Instantiate(go);
                    uiCanvas.name = "UICanvas";
                    mainLayer = uiCanvas.transform.Find("MainLayer");
                    viewLayer = uiCanvas.transform.Find("ViewLayer");
                    dialogLayer = uiCanvas.transform.Find("DialogLayer");
                    tipLayer = uiCanvas.transform.Find("TipLayer");
                    garbage = uiCanvas.transform.Find("Garbage");
                    GameObject.DontDestroyOnLoad(uiCanvas);
                });
            }
        }

        public void Init()
        {

        }

        #region Show & Close Panels

        /// <summary>
        /// 展示一个面板
        /// </summary>
        /// <param name="panel">管理该面板的脚本</param>
        /// <param name="mode">为普通模式的面板之间不互留记录。为有序模式的面板之间互留记录</param>
        /// <param name="layer">面板所在的层级</param>
        public void ShowPanel(ref GameObject panel, GameObject panelAsset, PanelLayer layer = PanelLayer.ViewLayer, PanelMode mode = PanelMode.Normal,bool CloseAll = false, bool showLoading = false)
        {
            CheckCanvasExist();
            if (panelAsset == null)
            {
                return;
            }
            // The instance is written back through ref before the IPanel check, so a rejected
            // panel still leaves the caller's variable set; after DestroyImmediate, Unity compares
            // it equal to null.
            panel = GameObject.Instantiate(panelAsset);

            if(panel.GetComponent<IPanel>() == null)
            {
                LogController.Log(this, "[UICanvasManager]-ShowPanel() : No IPanel Component " + panel.name);
                GameObject.DestroyImmediate(panel);
                return;
            }
            // Parenting with worldPositionStays false keeps the prefab's local layout relative to
            // its layer.
            switch (layer)
            {
                case PanelLayer.MainLayer:
                    panel.transform.SetParent(mainLayer, false);
                    break;
                case PanelLayer.ViewLayer:
                    panel.transform.SetParent(viewLayer, false);
                    break;
                case PanelLayer.DialogLayer:
                    panel.transform.SetParent(dialogLayer, false);
                    break;
                case PanelLayer.TipLayer:
                    panel.transform.SetParent(tipLayer, false);
                    break;
            }
            // Being the last sibling makes the new panel draw above earlier panels in the same
            // layer.
            panel.transform.SetAsLastSibling();

            switch (mode)
            {
                case PanelMode.Normal:
                    ShowNormalPanel(ref panel);
                    break;
                case PanelMode.Order:
                    ShowOrderedPanel(ref panel);
                    break;
            }
        }

        /// <summary>
        /// Performs the same instantiation and parenting as ShowPanel, but without the IPanel check
        /// or a ShowPanel call, and adds the panel to neither collection, so ClosePanel and
        /// BackToLastPanel never see it. Scale is reset to one after parenting.
        /// </summary>
        public void AddToCanvas(ref GameObject panel, GameObject panelAsset, PanelLayer layer = PanelLayer.ViewLayer)
        {
            CheckCanvasExist();
            if (panelAsset == null)
            {
                return;
            }
            panel = GameObject.Instantiate(panelAsset);
            panel.SetActive(true);
            switch (layer)
            {
                case PanelLayer.MainLayer:
                    panel.transform.SetParent(mainLayer, false);
                    break;
                case PanelLayer.ViewLayer:
                    panel.transform.SetParent(viewLayer, false);
                    break;
                case PanelLayer.DialogLayer:
                    panel.transform.SetParent(dialogLayer, false);
                    break;
                case PanelLayer.TipLayer:
                    panel.transform.SetParent(tipLayer, false);
                    break;
            }
            panel.SetActive(true);
            panel.transform.localScale = Vector3.one;
            panel.transform.SetAsLastSibling();
        }

        private void ShowNormalPanel(ref GameObject panel)
        {
            panel.GetComponent<IPanel>().ShowPanel();
            // The Contains check keeps the list free of duplicates when the same object is shown
            // twice.
            if (!normalPanels.Contains(panel))
            {
                normalPanels.Add(panel);
            }
        }

        private void ShowOrderedPanel(ref GameObject panel)
        {
            //隐藏当前界面
            if (orderedPanelStack.Count > 0)
            {
                // Passing false hides the previous top without the destroy-after-animation flag,
                // so BackToLastPanel can show it again later.
                orderedPanelStack.Peek().GetComponent<IPanel>().HidePanel(false);
            }

            //去掉栈里重复的面板
            if (!orderedPanelStack.Contains(panel))
            {
                orderedPanelStack.Push(panel);
            }

            panel.GetComponent<IPanel>().ShowPanel();
        }

        /// <summary> 关闭某个面板 </summary>
        public void ClosePanel(GameObject panel)
        {
            if (panel == null) { return; }
            // Only normal-mode panels are closed here; a panel on the ordered stack or one added
            // with AddToCanvas is left as it is.
            if (normalPanels.Contains(panel))
            {
                panel.GetComponent<IPanel>().HidePanel();
                normalPanels.Remove(panel);
            }
        }

        /// <summary> 关闭最顶部界面，并返回上一个界面 </summary>
        public void BackToLastPanel()
        {
            // The bottom panel is never popped. With a stack of A, B, C, C is popped and hidden
            // and B is shown again; with only A, nothing is popped and A's ShowPanel is called
            // again.
            if (orderedPanelStack.Count > 1)
            {
                GameObject tempPanel = orderedPanelStack.Pop();
                tempPanel.GetComponent<IPanel>().HidePanel();
            }
            if (orderedPanelStack.Count > 0)
            {
                GameObject tempPanel = orderedPanelStack.Peek();
                LogController.Log(this, "Peek :" + tempPanel.name);
                tempPanel.GetComponent<IPanel>().ShowPanel();
            }
            else
            {
                LogController.Log(this, "[UICanvasManager] Already back to the first panel");
            }
        }

        /// <summary>
        /// 当场景切换的时候清理面板
        /// </summary>
        private void OnExitScene(EventParameters param)
        {
            // Only the references are dropped; the GameObjects stay under the persistent canvas
            // until ThrowOldViewToGarbage moves them out.
            orderedPanelStack.Clear();
            normalPanels.Clear();
        }

        /// <summary>
        /// Destroys every tracked panel immediately; the list and the stack still hold their
        /// entries afterwards.
        /// </summary>
        private void DestoryAllPanels()
        {
            foreach (GameObject panel in normalPanels)
            {
                GameObject.DestroyImmediate(panel);
            }
            foreach (GameObject panel in orderedPanelStack)
            {
                GameObject.DestroyImmediate(panel);
            }
        }
        #endregion


        #region Show Loading Panel

        /// <summary>
        /// 显示加载面板
        /// </summary>
        public void ShowLoadingMask()
        {
            // Only writes a log line; no mask object is created.
            LogController.Log(this, "[ UICanvasManager ] Show Loading Mask");
        }

        /// <summary>
        /// 关闭加载面板
        /// </summary>
        public void CloseLoadingMask()
        {
            // Only writes a log line; no mask object is removed.
            LogController.Log(this, "[ UICanvasManager ] Close Loading Mask");
        }
        #endregion

        /// <summary> Garbage回收面板
        /// 扔到垃圾桶并做标记 
        /// </summary>
        public void ThrowOldViewToGarbage()
        {
            // Before the canvas load callback has run, there are no layers to move.
            if (uiCanvas == null)
            {
                return;
            }
            LogController.Log(this, " ThrowOldViewToGarbage() 移动旧面板到垃圾桶");
            // Every child of all four layers is moved, whether tracked or not; the tracking
            // collections are left unchanged.
            CollectToGarbage(this.mainLayer);
            CollectToGarbage(this.viewLayer);
            CollectToGarbage(this.dialogLayer);
            CollectToGarbage(this.tipLayer);
        }

        /// <summary> 清除垃圾箱内容 </summary>
        public void ClearGarbage()
        {
            // Garbage is null until the canvas has loaded, so nothing can be cleared before then.
            if (garbage == null)
            {
                return;
            }
            ClearChild(garbage);
        }

        /// <summary> 清空所有自节点 </summary>
        private void ClearChild(Transform trans)
        {
            if (trans.childCount > 0)
            {
                // Object.Destroy is deferred to the end of the frame, so childCount and the child
                // indices stay stable while this loop runs.
                for (int i = 0; i < trans.childCount; ++i)
                {
                    if (trans.GetChild(i))
                    {
                        GameObject.Destroy(trans.GetChild(i).gameObject);
                    }
                }
            }
        }

        private void CollectToGarbage(Transform fromTrans)
        {
            // Children are gathered first because SetParent removes a child from fromTrans at
            // once. With children a, b, c, reparenting inside an index loop would move a, shift b
            // to index 0, take c at index 1 and skip b.
            List<Transform> node = new List<Transform>();
            if (fromTrans.childCount > 0)
            {
                for (int i = 0; i < fromTrans.childCount; ++i)
                {
                    if (fromTrans.GetChild(i))
                    {
                        node.Add(fromTrans.GetChild(i));
                    }
                }
            }
            for (int i = 0; i < node.Count; ++i)
            {
                if (node[i])
                {
                    // This SetParent keeps world position, and SetAsLastSibling puts each moved
                    // child after what the garbage already holds.
                    node[i].SetParent(this.garbage);
                    node[i].SetAsLastSibling();
                }
            }
        }
    }
}
