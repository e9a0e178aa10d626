// Stand-in for the Unity engine: Host, the player's frame loop (lifecycle, coroutines, Invoke, destroys).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<(Object obj, float at)> timedDestroys = new List<(Object, float)>();
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static float fixedTime;
        internal static bool inEndOfFrame;

        /// <summary>Application.persistentDataPath is DataFolder/persistent, streamingAssetsPath DataFolder/streaming.</summary>
        public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int MainThreadId { get; private set; } = Environment.CurrentManagedThreadId;
        /// <summary>What Application.internetReachability answers.</summary>
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool HasQuit { get; private set; }

        static Host()
        {
            SceneManager.Open();
        }

        /// <summary>Runs frames in real time (at Application.targetFrameRate, else 30 a second) until Quit.</summary>
        public static void Run()
        {
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (!HasQuit)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)Math.Min(now - last, 1.0 / 3.0));
                last = now;
                double wait = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30) - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
        }

        /// <summary>Runs `action` at the start of the next frame, on the loop thread. Safe from any thread.</summary>
        public static void Post(Action action)
        {
            posted.Enqueue(action);
        }

        /// <summary>One frame: posted actions, input, scene loading, Start, FixedUpdate, Update, coroutines,
        /// Invoke, LateUpdate, OnGUI, end-of-frame coroutines, then the destroys asked for.</summary>
        public static void Step(float deltaTime)
        {
            MainThreadId = Environment.CurrentManagedThreadId;
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            // Step takes deltaTime as given, and only Run caps it, at a third of a second; Unity
            // clamps every frame's deltaTime, and the FixedUpdate catch-up below, to
            // Time.maximumDeltaTime.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            while (posted.TryDequeue(out Action action))
            {
                Guard(action);
            }
            Input.NextFrame();
            SceneManager.Advance();
            for (int pass = 0; pass < 10 && StartNew(); pass++)
            {
            }
            float frameDelta = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            for (fixedTime += frameDelta; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = frameDelta;
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame here; Unity calls it at least twice a frame, for Layout
            // and Repaint, and again for each input event.
            Broadcast("OnGUI");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            // Destroy requests are carried out here only after LateUpdate, OnGUI and the
            // end-of-frame coroutines; Unity destroys after the current Update loop and before
            // rendering.
            RunDestroys();
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script.</summary>
        public static void Pause(bool paused)
        {
            SendAll("OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationFocus(focused) to every live script.</summary>
        public static void Focus(bool focused)
        {
            SendAll("OnApplicationFocus", focused);
        }

        /// <summary>Sends OnApplicationQuit to every live script and stops Run.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent here, and no object is destroyed; when a Unity player
            // quits it also destroys its objects, so OnDisable and OnDestroy follow.
            HasQuit = true;
            SendAll("OnApplicationQuit", null);
        }

        private static void SendAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.Send(message, arg);
                }
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static bool StartNew()
        {
            bool any = false;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.onEnabled && !mb.started && !mb.destroyed)
                {
                    any = mb.started = true;
                    mb.Send("Start");
                }
            }
            return any;
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.onEnabled && mb.started && !mb.destroyed)
                {
                    mb.Send(message);
                }
            }
        }

        /// <summary>Awake/OnEnable/OnDisable for every script under `go` after its active state changed.</summary>
        internal static void RefreshTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                mb.Refresh();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Resume();
            return c;
        }

        /// <summary>Stops the owner's coroutines: all of them (routine null), or the one started with that IEnumerator or Coroutine.</summary>
        internal static void StopCoroutines(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && (routine == null || c == routine || c.routine == routine))
                {
                    c.done = true;
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.atEndOfFrame == endOfFrame && c.ready())
                {
                    c.Resume();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (MonoBehaviour.FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(i => i.owner == (object)owner && i.method == method);
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                }
                else if (Time.time >= i.time && invokes.Contains(i))
                {
                    // A repeat rate of zero or less makes InvokeRepeating run once here, like
                    // Invoke; Unity throws an exception for such a rate.
                    if (i.rate > 0f)
                    {
                        i.time += i.rate;
                    }
                    else
                    {
                        invokes.Remove(i);
                    }
                    i.owner.Send(i.method);
                }
            }
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (t > 0f)
            {
                timedDestroys.Add((obj, Time.time + t));
            }
            else
            {
                destroyQueue.Add(obj);
            }
        }

        private static void RunDestroys()
        {
            timedDestroys.RemoveAll(d =>
            {
                if (Time.time >= d.at)
                {
                    destroyQueue.Add(d.obj);
                }
                return Time.time >= d.at;
            });
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj.destroyed)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is GameObject go)
            {
                if (go.asset)
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                List<MonoBehaviour> scripts = new List<MonoBehaviour>(go.GetComponentsInChildren<MonoBehaviour>(true));
                scripts.ForEach(Disable);
                scripts.ForEach(Finish);
                go.transform.Attach(null, false);
                roots.Remove(go);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    Finish(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                mb.Send("OnDisable");
            }
            StopCoroutines(mb, null);
        }

        private static void Finish(MonoBehaviour mb)
        {
            CancelInvoke(mb, null);
            if (mb.awoken && !mb.destroyed)
            {
                mb.Send("OnDestroy");
            }
        }
    }
}
