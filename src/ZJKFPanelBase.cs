/*
 * Base component for panels that UICanvasManager drives through IPanel; subclasses supply showing,
 * hiding and a wake-up handler. When the application resumes from pause, the handler runs after
 * two end-of-frame waits, with a null parameter.
 */
using Game.Core.Canvas;
using Game.Core.Event;
using Game.Core.ResourcesBundle;
using System.Collections;
using UnityEngine;


public abstract class ZJKFPanelBase : MonoBehaviour, IPanel
{
    public bool IsOpen { get; set; }

    public abstract void HidePanel(bool destroyAfterAnimation = true);

    public abstract void ShowPanel();

    protected abstract void OnSleepWakeup(EventParameters param);

    protected void Awake()
    {
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)//进入游戏
        {
            StartCoroutine(ResumeZJKF());
        }
    }

    private IEnumerator ResumeZJKF()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        OnSleepWakeup(null);
    }

    protected void OnDestroy()
    {
    }
}
