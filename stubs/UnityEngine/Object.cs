// Stand-in for the Unity engine: Object, the base of engine objects (null rules, Destroy, Instantiate).
using System;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object Copy() => (Object)MemberwiseClone();

        private static bool IsNull(Object o) => (object)o == null || o.destroyed;

        /// <summary>Destroyed at the end of the frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                Host.DestroyLater(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Host.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // There is no root check here: Unity keeps only root GameObjects and warns for others,
            // while this stub marks any GameObject, child or not.
            if (go != null)
            {
                go.keepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Prefab.Clone(original, null, true, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Prefab.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Prefab.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Prefab.Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Prefab.Clone(original, parent, true, (position, rotation));
        public static Object Instantiate(Object original) => Prefab.Clone(original, null, true, null);
        public static Object Instantiate(Object original, Transform parent) => Prefab.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Prefab.Clone(original, null, true, (position, rotation));
    }
}
