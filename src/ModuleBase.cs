/*
 * Base for modules that own one panel. InitPanel must run before ShowPanel, since CreatePanel
 * loads whatever _panelPath holds. ShowPanel loads that prefab through ResourcesManager and hands
 * it to UICanvasManager.ShowPanel, which writes the new instance into the panel field by ref. On
 * SceneExit the field is cleared, so the next ShowPanel builds a new panel.
 */
using Game.Core.Canvas;
using Game.Core.Event;
using Game.Core.Resource;
using UnityEngine;

public abstract class ModuleBase 
{
    protected GameObject panel;

    protected string _panelPath;
    protected UICanvasManager.PanelLayer _panelLayer;


    public ModuleBase()
    {
        EventBus.Instance.Register(EventID.SceneExit, OnSceneExit);
    }

    public abstract void Init();

    public void ShowPanel()
    {
        // When the panel already exists, the call does nothing; it does not re-show the panel or
        // bring it to the front.
        if (panel == null)
        {
            CreatePanel();
        }
    }

    public void ClosePanel()
    {
        if (panel != null)
        {
            // The object is destroyed directly rather than through UICanvasManager.ClosePanel, so
            // no HidePanel call runs.
            GameObject.Destroy(panel);
        }
    }

    private void CreatePanel()
    {
        ResourcesManager.Instance.LoadAsset(_panelPath, delegate (GameObject go) 
        {
            // Passing the field by ref lets UICanvasManager assign the instance straight into
            // panel.
            UICanvasManager.Instance.ShowPanel(ref panel, go, _panelLayer);
        });
    }

    protected void InitPanel(string panelPath, UICanvasManager.PanelLayer layer = UICanvasManager.PanelLayer.ViewLayer)
    {
        _panelPath = panelPath;
        _panelLayer = layer;
    }

    private void OnSceneExit(EventParameters param)
    {
        panel = null;
    }
}
