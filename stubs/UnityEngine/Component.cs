// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get => m_GameObject.name;
            set => m_GameObject.name = value;
        }

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_GameObject.tag == tag;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    (this as MonoBehaviour)?.Refresh();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool onEnabled;
        [NonSerialized] internal bool started;

        /// <summary>Brings Awake/OnEnable/OnDisable in line with the object's active state and enabled flag.</summary>
        internal void Refresh()
        {
            if (destroyed)
            {
                return;
            }
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Send("Awake");
            }
            active = !destroyed && gameObject.activeInHierarchy;
            if (active && enabled && !onEnabled)
            {
                onEnabled = true;
                Send("OnEnable");
            }
            else if (!(active && enabled) && onEnabled)
            {
                onEnabled = false;
                Send("OnDisable");
            }
            if (!active)
            {
                Host.StopCoroutines(this, null);
            }
        }

        /// <summary>Calls the Unity message (a method of that name, private or public) if the script has one.</summary>
        internal void Send(string message, object arg = null)
        {
            MethodInfo m = FindMethod(GetType(), message, arg == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(this, arg == null ? null : new[] { arg });
                if (result is IEnumerator routine)
                {
                    // Any message whose method returns an IEnumerator is started as a coroutine
                    // here, Update included; Unity runs only some messages, such as Start, as
                    // coroutines.
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name, parameters), out MethodInfo found))
                {
                    for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod)
                            {
                                found = m;
                                break;
                            }
                        }
                    }
                    methods[(type, name, parameters)] = found;
                }
                return found;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(this, routine);
        public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(this, routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this, null);

        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Host.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);
    }
}
