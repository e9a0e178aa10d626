// Stand-in for the DOTween tween plug-in: tweens, sequences and the shortcuts the game calls, run on the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InCubic,
        OutCubic,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    /// <summary>
    /// A tween plays from the frame after it is made: it waits its delay, starts (reading its start
    /// value), moves over its duration in scaled time for each loop, then calls OnComplete.
    /// </summary>
    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        /// <summary>
        /// Tweens here default to Linear, whereas DOTween's default ease is OutQuad, so a tween
        /// without SetEase moves evenly here but slows toward its end in DOTween.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool killed;

        protected Tween()
        {
            DOTween.Add(this);
        }

        internal float Total
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal abstract bool Gone { get; }

        internal abstract void Startup();

        internal abstract void Seek(int loop, float position);

        /// <summary>
        /// Puts the tween at time t from its start (delay included).
        /// </summary>
        internal void Goto(float t)
        {
            if (t < delay || Gone)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float local = t - delay;
            int loop = Math.Max(loops - 1, 0);
            float position = duration;
            if (duration > 0 && (loops < 0 || local < duration * loops))
            {
                loop = (int)(local / duration);
                position = local - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                position = duration - position;
            }
            Seek(loop, position);
        }

        /// <summary>
        /// Moves the tween on by dt; true when it has reached its end.
        /// </summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            Goto(Math.Min(elapsed, Total));
            return elapsed >= Total;
        }

        internal void Finish()
        {
            killed = true;
            DOTween.Remove(this);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Stops the tween; with complete it first jumps to its end and calls OnComplete
        /// (an infinitely looping tween cannot complete and is only stopped).
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete && loops >= 0)
            {
                elapsed = Total;
                Goto(Total);
                if (!killed)
                {
                    Finish();
                }
                return;
            }
            killed = true;
            DOTween.Remove(this);
        }
    }

    /// <summary>
    /// A tween of one value: its start is read by a closure when it starts, which returns the setter
    /// for the eased progress.
    /// </summary>
    public sealed class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        private readonly Func<Action<float>> startup;
        private Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        internal override bool Gone
        {
            get { return !ReferenceEquals(target, null) && target == null; }
        }

        internal override void Startup()
        {
            apply = startup();
        }

        internal override void Seek(int loop, float position)
        {
            apply(Evaluate(duration > 0 ? position / duration : 1));
        }

        private float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    t -= 1;
                    return t * t * t + 1;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// Tweens and callbacks placed on one timeline; the tweens added to it stop playing on their own.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float at;
            public float last = -1;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastAt;
        private float lastPosition = -1;
        private int lastLoop = -1;

        internal Sequence()
        {
        }

        internal override bool Gone
        {
            get { return items.Exists(i => i.tween != null && i.tween.Gone); }
        }

        internal override void Startup()
        {
        }

        private Sequence Put(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
            }
            duration = Math.Max(duration, at + (tween != null ? tween.Total : 0));
            items.Add(new Item { at = at, tween = tween, callback = callback });
            return this;
        }

        public Sequence Append(Tween tween)
        {
            lastAt = duration;
            return Put(duration, tween, null);
        }

        public Sequence Join(Tween tween)
        {
            return Put(lastAt, tween, null);
        }

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            return Put(atPosition, null, callback);
        }

        internal override void Seek(int loop, float position)
        {
            if (loop != lastLoop)
            {
                if (lastLoop >= 0)
                {
                    Move(loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0 : duration);
                    if (loopType == LoopType.Restart)
                    {
                        Move(0);
                        lastPosition = -1;
                    }
                }
                lastLoop = loop;
            }
            Move(position);
        }

        /// <summary>
        /// Moves the timeline to a position: forward in order (firing the callbacks passed),
        /// backward in reverse order so earlier tweens win on a shared value.
        /// </summary>
        private void Move(float to)
        {
            bool back = to < lastPosition;
            for (int n = 0; n < items.Count && !killed; n++)
            {
                Item item = items[back ? items.Count - 1 - n : n];
                if (item.callback != null)
                {
                    if (!back && lastPosition < item.at && item.at <= to)
                    {
                        item.callback();
                    }
                }
                else if (to >= item.at || item.tween.started)
                {
                    float local = Math.Min(Math.Max(to - item.at, 0), item.tween.Total);
                    if (local != item.last)
                    {
                        item.last = local;
                        item.tween.Goto(local);
                    }
                }
            }
            lastPosition = to;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static GameObject updater;

        internal static void Add(Tween tween)
        {
            if (updater == null)
            {
                updater = new GameObject("[DOTween]");
                updater.AddComponent<DOTweenUpdater>();
                UnityEngine.Object.DontDestroyOnLoad(updater);
            }
            tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        /// <summary>
        /// One frame of every playing tween; a tween whose target is destroyed, or that throws, stops.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                try
                {
                    if (tween.Gone)
                    {
                        tween.Kill();
                    }
                    else if (tween.Advance(deltaTime) && !tween.killed)
                    {
                        tween.Finish();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    tween.Kill();
                }
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float start = getter();
                return k => setter(start + (endValue - start) * k);
            });
        }

        internal static void Kill(object target)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween is Tweener tweener && ReferenceEquals(tweener.target, target))
                {
                    tween.Kill();
                }
            }
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = tweens.ToArray();
            foreach (Tween tween in all)
            {
                tween.Kill(complete);
            }
            return all.Length;
        }

        /// <summary>
        /// Jumps every finite tween to its end and removes it; OnComplete is called when withCallbacks.
        /// </summary>
        public static int CompleteAll(bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || tween.loops < 0)
                {
                    continue;
                }
                if (!withCallbacks)
                {
                    tween.onComplete = null;
                }
                tween.Kill(true);
                count++;
            }
            return count;
        }
    }

    internal sealed class DOTweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOKill returns the number of tweens killed and takes a complete flag. This one
        /// returns nothing, never completes, and stops only Tweeners whose target is this same
        /// component.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return k => target.localScale = start + (endValue - start) * k;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Interpolates each Euler angle in a straight line, so a turn from 350 to 10 degrees goes
        /// back 340 degrees through 180. DOTween's default RotateMode.Fast would take the 20-degree
        /// shortest route.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 start = target.localEulerAngles;
                return k => target.localEulerAngles = start + (endValue - start) * k;
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.position.x;
                return k =>
                {
                    Vector3 position = target.position;
                    position.x = start + (endValue - start) * k;
                    target.position = position;
                };
            });
        }

        /// <summary>
        /// Moves along a Catmull-Rom curve from the position at start through the waypoints.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.CatmullRom, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3[] p = new Vector3[path.Length + 1];
                p[0] = target.position;
                path.CopyTo(p, 1);
                return k =>
                {
                    // The resolution and pathMode arguments are ignored, and each segment between
                    // points gets an equal share of the time. DOTween measures the path so that
                    // speed stays even along its length. For example, with two waypoints, k = 0.5
                    // always lands exactly on the first waypoint here, however long each segment
                    // is.
                    int n = p.Length - 1;
                    float f = Math.Clamp(k, 0, 1) * n;
                    int i = Math.Min((int)f, Math.Max(n - 1, 0));
                    float u = f - i;
                    Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[Math.Min(i + 1, n)], d = p[Math.Min(i + 2, n)];
                    target.position = (b * 2f + (c - a) * u + (a * 2f - b * 5f + c * 4f - d) * (u * u) + (b * 3f - a - c * 3f + d) * (u * u * u)) * 0.5f;
                };
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                return k => target.anchoredPosition = start + (endValue - start) * k;
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float start = target.alpha;
                return k => target.alpha = start + (endValue - start) * k;
            });
        }
    }
}
