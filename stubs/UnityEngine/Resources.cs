// Stand-in for the Unity engine: Resources, loading prefabs and data files from Host.ResourcesFolder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>A prefab (path.prefab) or text (path.txt/.json/.bytes); a sprite, texture, audio clip or
        /// material without a file is a blank placeholder named after the path; anything else missing is null.</summary>
        public static Object Load(string path, Type type)
        {
            lock (cache)
            {
                if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
                {
                    GameObject prefab = Cached("prefab:" + path, () => Prefab.Load(path, cache, "prefab:" + path)) as GameObject;
                    if (prefab != null)
                    {
                        return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
                    }
                }
                if (type == typeof(TextAsset) || type == typeof(Object))
                {
                    return Cached("text:" + path, () => ReadText(path));
                }
                string name = Path.GetFileName(path);
                if (type == typeof(Sprite))
                {
                    return Cached("sprite:" + path, () => Sprite.Blank(name));
                }
                if (type == typeof(Texture) || type == typeof(Texture2D))
                {
                    return Cached("texture:" + path, () => new Texture2D(0, 0) { name = name });
                }
                if (type == typeof(AudioClip))
                {
                    return Cached("audio:" + path, () => new AudioClip { name = name });
                }
                if (type == typeof(Material))
                {
                    return Cached("material:" + path, () => new Material { name = name });
                }
                return null;
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing and returns an operation that is already done, whereas Unity frees
            // unreferenced assets over later frames.
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        private static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out Object o) || o == null)
            {
                o = make();
                if (o != null)
                {
                    cache[key] = o;
                }
            }
            return o;
        }

        private static TextAsset ReadText(string path)
        {
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(Host.ResourcesFolder, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }
}
