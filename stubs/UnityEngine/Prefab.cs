// Stand-in for the Unity engine: prefabs read from JSON files, and the cloning behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Prefab
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly object Keep = new object();
        private static Dictionary<string, Type> types;

        /// <summary>Reads Resources/path.prefab into an inactive template kept out of the scene; null when there is no file.</summary>
        internal static GameObject Load(string path, Dictionary<string, Object> cache, string key)
        {
            string file = Path.Combine(Host.ResourcesFolder, path + ".prefab");
            if (!File.Exists(file))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                List<(Component, JsonElement)> fields = new List<(Component, JsonElement)>();
                GameObject root = Build(doc.RootElement, null, fields);
                cache[key] = root;
                foreach ((Component c, JsonElement values) in fields)
                {
                    foreach (JsonProperty p in values.EnumerateObject())
                    {
                        SetMember(c, p.Name, p.Value, root, path);
                    }
                }
                return root;
            }
        }

        private static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> fields)
        {
            JsonElement[] comps = e.TryGetProperty("components", out JsonElement list) ? list.EnumerateArray().ToArray() : new JsonElement[0];
            bool rect = comps.Any(c => c.GetProperty("type").GetString() == "RectTransform");
            GameObject go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", rect ? typeof(RectTransform) : typeof(Transform), true);
            if (e.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (e.TryGetProperty("active", out JsonElement active))
            {
                go.SetActive(active.GetBoolean());
            }
            go.transform.Attach(parent, false);
            foreach (JsonElement c in comps)
            {
                string name = c.GetProperty("type").GetString();
                Type type = FindType(name);
                if (type == null)
                {
                    Debug.LogError("Prefab " + go.name + ": no component type " + name);
                    continue;
                }
                Component component = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                if (c.TryGetProperty("fields", out JsonElement values))
                {
                    fields.Add((component, values));
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform, fields);
                }
            }
            return go;
        }

        /// <summary>A component type by full name, or by a short name unique across the loaded assemblies.</summary>
        private static Type FindType(string name)
        {
            if (types == null || !types.ContainsKey(name))
            {
                types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a != typeof(Component).Assembly && !a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                    {
                        continue;
                    }
                    Type[] all;
                    try
                    {
                        all = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        all = ex.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type t in all.Where(t => typeof(Component).IsAssignableFrom(t)))
                    {
                        types[t.FullName] = t;
                        types[t.Name] = types.TryGetValue(t.Name, out Type other) && other != t ? null : t;
                    }
                }
            }
            return types.TryGetValue(name, out Type found) ? found : null;
        }

        private static void SetMember(object target, string name, JsonElement value, GameObject root, string prefab)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, root, prefab));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root, prefab));
                    return;
                }
            }
            Debug.LogError("Prefab " + prefab + ": " + target.GetType().Name + " has no field " + name);
        }

        private static object Convert(JsonElement v, Type type, GameObject root, string prefab)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            if (v.ValueKind == JsonValueKind.String && (typeof(Object).IsAssignableFrom(type) || type.IsInterface))
            {
                string s = v.GetString();
                if (!s.StartsWith("@"))
                {
                    return Resources.Load(s, type);
                }
                GameObject go = s == "@" ? root : root.transform.Find(s.Substring(1))?.gameObject;
                if (go == null)
                {
                    Debug.LogError("Prefab " + prefab + ": no object at " + s);
                    return null;
                }
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (type.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
            }
            if (type == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return System.Convert.ChangeType(v.GetDouble(), type);
            }
            if (type == typeof(Color) || type == typeof(Color32))
            {
                Color c = ReadColor(v);
                return type == typeof(Color) ? c : (object)(Color32)c;
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion))
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).Concat(new float[3]).ToArray();
                Vector3 v3 = new Vector3(f[0], f[1], f[2]);
                return type == typeof(Vector2) ? (Vector2)v3 : type == typeof(Vector3) ? v3 : (object)Quaternion.Euler(v3);
            }
            if (type.IsArray)
            {
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    a.SetValue(Convert(items[i], type.GetElementType(), root, prefab), i);
                }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(Convert(item, type.GetGenericArguments()[0], root, prefab));
                }
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = Activator.CreateInstance(type, true);
                foreach (JsonProperty p in v.EnumerateObject())
                {
                    SetMember(o, p.Name, p.Value, root, prefab);
                }
                return o;
            }
            Debug.LogError("Prefab " + prefab + ": cannot read " + v.GetRawText() + " as " + type.Name);
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        private static Color ReadColor(JsonElement v)
        {
            if (v.ValueKind == JsonValueKind.Array)
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
            }
            string hex = v.GetString().TrimStart('#');
            hex = hex.Length == 6 ? hex + "FF" : hex;
            uint n = System.Convert.ToUInt32(hex, 16);
            return new Color32((byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n);
        }

        /// <summary>Instantiate: copies the hierarchy with its components and field values, then wakes the copy.</summary>
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? place)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = original.Copy();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            copy.name = source.name + "(Clone)";
            foreach (Transform t in copy.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.asset = false;
                foreach (Component c in t.gameObject.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        Host.behaviours.Add(mb);
                    }
                }
            }
            Host.roots.Add(copy);
            copy.transform.Attach(parent, false);
            if (place != null)
            {
                copy.transform.position = place.Value.position;
                copy.transform.rotation = place.Value.rotation;
            }
            else if (worldPositionStays)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            Host.RefreshTree(copy);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType(), true) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            go.transform.Attach(parent, false);
            map[source] = go;
            foreach (Component c in source.components)
            {
                map[c] = c is Transform ? go.transform : go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    // Every instance field not marked [NonSerialized], readonly or const is
                    // copied, private ones included; Unity's Instantiate copies only serialized
                    // fields, so there a private field without [SerializeField] starts at its
                    // default.
                    if (!f.IsNotSerialized && !f.IsInitOnly && !f.IsLiteral)
                    {
                        object value = CopyValue(f.GetValue(from), map, depth);
                        if (value != Keep)
                        {
                            f.SetValue(to, value);
                        }
                    }
                }
            }
        }

        /// <summary>Engine objects inside the copied tree point at their copies, other engine objects are shared;
        /// arrays, lists and [Serializable] classes are copied; anything else keeps the new component's own value.</summary>
        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is Object)
            {
                return v != null && map.TryGetValue(v, out object copy) ? copy : v;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string)
            {
                return v;
            }
            if (depth > 8 || v is Delegate)
            {
                return Keep;
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object item = CopyValue(a.GetValue(i), map, depth + 1);
                    n.SetValue(item == Keep ? a.GetValue(i) : item, i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v)
                {
                    object item = CopyValue(x, map, depth + 1);
                    n.Add(item == Keep ? x : item);
                }
                return n;
            }
            if (t.IsSerializable && !t.FullName.StartsWith("System.") && t.GetConstructor(Members & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Keep;
        }
    }
}
