// Stand-in for the Unity engine: coroutines and the things a coroutine can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true (a coroutine runs it like a nested IEnumerator).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool atEndOfFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        /// <summary>Runs the routine (and the routines it yields) up to its next wait.</summary>
        internal void Resume()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                int frame = Time.frameCount;
                atEndOfFrame = false;
                switch (y)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        float at = Time.time + w.seconds;
                        ready = () => Time.frameCount > frame && Time.time >= at;
                        break;
                    case WaitForEndOfFrame _:
                        int eof = Host.inEndOfFrame ? frame + 1 : frame;
                        atEndOfFrame = true;
                        ready = () => Time.frameCount >= eof;
                        break;
                    case Coroutine c:
                        ready = () => c.done;
                        break;
                    case AsyncOperation op:
                        ready = () => op.isDone;
                        break;
                    default:
                        ready = () => Time.frameCount > frame;
                        break;
                }
                return;
            }
        }
    }
}
