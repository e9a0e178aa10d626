// Stand-in for the Unity engine: GameObject, the holder of components in the object tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] private Transform m_Transform;
        private bool m_Active = true;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws a UnityException when a tag not
        /// defined in the Tag Manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), false)
        {
        }

        internal GameObject(string name, Type transformType, bool asset)
        {
            this.name = name;
            this.asset = asset;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (!asset)
            {
                Host.roots.Add(this);
            }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !asset && !destroyed && ActiveInTree;

        internal bool ActiveInTree => m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.ActiveInTree);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_Active != value)
            {
                m_Active = value;
                Host.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            // RequireComponent attributes are not honoured here; Unity also adds the components a
            // type requires.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            if (!asset && c is MonoBehaviour mb)
            {
                Host.behaviours.Add(mb);
                mb.Refresh();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !ActiveInTree)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in m_Transform.children)
            {
                child.gameObject.Collect(list, includeInactive);
            }
        }

        /// <summary>An active object by name, or by path ("a/b", "/root/child").</summary>
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in All(true))
            {
                if (go.name != parts[0] || (rooted && go.transform.parent != null))
                {
                    continue;
                }
                GameObject found = parts.Length == 1 ? go : go.transform.Find(parts[1])?.gameObject;
                if (found != null && found.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return All(true).FindAll(go => go.tag == tag).ToArray();
        }

        /// <summary>Every live object of the scene, roots first then depth first.</summary>
        internal static List<GameObject> All(bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Host.roots.ToArray())
            {
                if (!activeOnly || root.activeSelf)
                {
                    AddTree(root.transform, list, activeOnly);
                }
            }
            return list;
        }

        private static void AddTree(Transform t, List<GameObject> list, bool activeOnly)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                if (!activeOnly || child.gameObject.activeSelf)
                {
                    AddTree(child, list, activeOnly);
                }
            }
        }
    }
}
