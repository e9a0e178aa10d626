/*
 * Shared base for panel open and close animations: subclasses set the panel and duration, and
 * DestroyPanel removes the panel at once, hooked here to a close tween's completion.
 */
using UnityEngine;

namespace Game.Core.PanelAnimation
{
    /// <summary>
    /// 动画基类
    /// </summary>
    public abstract class PanelAnimationBase
    {
        protected GameObject _panel;
        protected float _duration;

        public abstract void PlayOpen();
        public abstract void PlayClose(bool destroyAfterAnimation);

        protected PanelAnimationBase() { }

        protected void DestroyPanel()
        {
            Object.DestroyImmediate(_panel);
        }
    }
}
