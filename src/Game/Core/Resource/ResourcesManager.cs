/*
 * Loads prefabs, audio clips, sprites, textures and materials by path and caches each kind in its
 * own dictionary keyed by path. Each LoadAsset overload checks its cache first and calls back at
 * once on a hit. On a miss it hands the path to the bundle loader or the Resources loader, stores
 * the result, then calls back. The Resources loader calls back before it returns, so such a
 * request completes within the call. No code here removes cache entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Core.Scene;
using Game.Core.Net;
using LogFramework;
using Game.Core.Event;

namespace Game.Core.Resource
{
    /// <summary>
    /// 资源管理类
    /// </summary>
    public class ResourcesManager : Singleton<ResourcesManager>, IManager
    {
        /// <summary>
        /// Serves requests with fromBundle false; it calls back synchronously through
        /// Resources.Load.
        /// </summary>
        private LoaderBase resourcesLoader;

        /// <summary>
        /// Serves requests with fromBundle true.
        /// </summary>
        private LoaderBase bundleLoader;

        /// <summary>
        /// Maps each asset path to its loaded prefab. The GameObject overload of LoadAsset and
        /// LoadSpriteFromGameobject share this map, so a prefab loaded by either is reused by the
        /// other.
        /// </summary>
        private Dictionary<string, GameObject> cachedGameObjects; //游戏物体缓存

        private Dictionary<string, AudioClip> cachedAudioClips; //音频缓存

        /// <summary>
        /// Separate from cachedGameObjects, so a sprite loaded directly and a sprite read from a
        /// prefab at the same path sit in different dictionaries.
        /// </summary>
        private Dictionary<string, Sprite> cachedSprites; //图片缓存

        private Dictionary<string, Texture> cachedTextures; //贴图缓存

        private Dictionary<string, Material> cachedMaterials; //材质缓存

        /// <summary>
        /// Building the loaders and caches here means the first access to Instance gets a ready
        /// manager. That access also subscribes OnExitScene, once per process.
        /// </summary>
        public ResourcesManager()
        {
            resourcesLoader = new ResourcesLoader();
            bundleLoader = new BundleLoader();
            cachedGameObjects = new Dictionary<string, GameObject>();
            cachedAudioClips = new Dictionary<string, AudioClip>();
            cachedSprites = new Dictionary<string, Sprite>();
            cachedTextures = new Dictionary<string, Texture>();
            cachedMaterials = new Dictionary<string, Material>();

            Singleton<EventBus>.Instance.Register(EventID.SceneExit, OnExitScene);
        }

        public void Init()
        {
            LogController.Log(this, " Init");
        }

        /// <summary>
        /// 加载预制资源
        /// </summary>
        /// <param name="assetPath">资源路径</param>
        /// <param name="callback">加载完毕以后回调</param>
        /// <param name="fromBundle">是否从Bundle包加载</param>
        /// <param name="needCache">是否需要缓存</param>
        public void LoadAsset(string assetPath, System.Action<GameObject> callback = null, bool fromBundle = false, bool needCache = true)
        {
            // A cache hit calls back synchronously. callback defaults to null, which calls nothing
            // back, as for a preload.
            if (cachedGameObjects.Count > 0 && cachedGameObjects.ContainsKey(assetPath))
            {
                callback?.Invoke(cachedGameObjects[assetPath]);
                return;
            }

            if (fromBundle)
            {
                bundleLoader.LoadAsset(assetPath, delegate (GameObject go)
                {
                    // A load that ends after another for the same path stores its prefab again. A
                    // null prefab is also stored, so later lookups of a missing path return null
                    // without reloading. needCache is not consulted.
                    cachedGameObjects[assetPath] = go;
                    callback?.Invoke(go);
                });
            }
            else
            {
                // The Resources loader runs this callback before returning. Example: a first call
                // for a prefab path loads and caches it; a second call for that path hits the
                // cache and gets the same object without calling Resources.Load.
                resourcesLoader.LoadAsset(assetPath, delegate (GameObject go)
                {
                    cachedGameObjects[assetPath] = go;
                    callback?.Invoke(go);
                });
            }
        }

        /// <summary>
        /// Reads the sprite from the SpriteRenderer on a prefab's root object. The prefab itself
        /// goes into cachedGameObjects. The prefab root must have a SpriteRenderer, or GetComponent
        /// returns null and reading .sprite throws.
        /// </summary>
        public void LoadSpriteFromGameobject(string assetPath, System.Action<Sprite> callback = null, bool fromBundle = false, bool needCache = true)
        {
            if (cachedGameObjects.Count > 0 && cachedGameObjects.ContainsKey(assetPath))
            {
                // A cached null prefab throws here when there is a callback.
                callback?.Invoke(cachedGameObjects[assetPath].GetComponent<SpriteRenderer>().sprite);
                return;
            }

            if (fromBundle)
            {
                bundleLoader.LoadAsset(assetPath, delegate (GameObject go)
                {
                    cachedGameObjects[assetPath] = go;
                    // The prefab is cached before the sprite is read, so it stays cached even if
                    // the SpriteRenderer lookup or the callback throws.
                    callback?.Invoke(go.GetComponent<SpriteRenderer>().sprite);
                });
            }
            else
            {
                resourcesLoader.LoadAsset(assetPath, delegate (GameObject go)
                {
                    cachedGameObjects[assetPath] = go;
                    callback?.Invoke(go.GetComponent<SpriteRenderer>().sprite);
                });
            }
        }

        /// <summary>
        /// 加载音频资源
        /// </summary>
        /// <param name="assetPath">资源路径</param>
        /// <param name="callback">加载完毕以后回调</param>
        /// <param name="fromBundle">是否从Bundle包加载</param>
        /// <param name="needCache">是否需要缓存</param>
        public void LoadAsset(string assetPath, System.Action<AudioClip> callback = null, bool fromBundle = false, bool needCache = true)
        {
            // All five overloads share the same optional parameters. A call must therefore pass a
            // typed callback, such as delegate (AudioClip clip), to pick an overload;
            // LoadAsset(path) alone is ambiguous to the compiler.
            if (cachedAudioClips.Count > 0 && cachedAudioClips.ContainsKey(assetPath))
            {
                callback?.Invoke(cachedAudioClips[assetPath]);
                return;
            }

            if (fromBundle)
            {
                bundleLoader.LoadAsset(assetPath, delegate (AudioClip clip)
                {
                    // A null clip from a missing path is cached too.
                    cachedAudioClips[assetPath] = clip;
                    callback?.Invoke(clip);
                });
            }
            else
            {
                resourcesLoader.LoadAsset(assetPath, delegate (AudioClip clip)
                {
                    cachedAudioClips[assetPath] = clip;
                    callback?.Invoke(clip);
                });
            }
        }

        /// <summary>
        /// 加载Sprite资源
        /// </summary>
        /// <param name="assetPath">资源路径</param>
        /// <param name="callback">加载完毕以后回调</param>
        /// <param name="fromBundle">是否从Bundle包加载</param>
        /// <param name="needCache">是否需要缓存</param>
        public void LoadAsset(string assetPath, System.Action<Sprite> callback = null, bool fromBundle = false, bool needCache = true)
        {
            // A cached null sprite counts as a hit, so a missing path goes to the loader once, and
            // later calls get null straight from the cache.
            if (cachedSprites.Count > 0 && cachedSprites.ContainsKey(assetPath))
            {
                callback?.Invoke(cachedSprites[assetPath]);
                return;
            }

            if (fromBundle)
            {
                bundleLoader.LoadAsset(assetPath, delegate (Sprite sprite)
                {
                    cachedSprites[assetPath] = sprite;
                    callback?.Invoke(sprite);
                });
            }
            else
            {
                resourcesLoader.LoadAsset(assetPath, delegate (Sprite sprite)
                {
                    cachedSprites[assetPath] = sprite;
                    callback?.Invoke(sprite);
                });
            }
        }

        /// <summary>
        /// 加载贴图资源
        /// </summary>
        /// <param name="assetPath">资源路径</param>
        /// <param name="callback">加载完毕以后回调</param>
        /// <param name="fromBundle">是否从Bundle包加载</param>
        /// <param name="needCache">是否需要缓存</param>
        public void LoadAsset(string assetPath, System.Action<Texture> callback = null, bool fromBundle = false, bool needCache = true)
        {
            // The Count > 0 test only short-cuts the empty case; ContainsKey alone would give the
            // same answer.
            if (cachedTextures.Count > 0 && cachedTextures.ContainsKey(assetPath))
            {
                callback?.Invoke(cachedTextures[assetPath]);
                return;
            }

            if (fromBundle)
            {
                bundleLoader.LoadAsset(assetPath, delegate (Texture texture)
                {
                    cachedTextures[assetPath] = texture;
                    callback?.Invoke(texture);
                });
            }
            else
            {
                resourcesLoader.LoadAsset(assetPath, delegate (Texture texture)
                {
                    cachedTextures[assetPath] = texture;
                    callback?.Invoke(texture);
                });
            }
        }

        /// <summary>
        /// 加载材质资源
        /// </summary>
        /// <param name="assetPath">资源路径</param>
        /// <param name="callback">加载完毕以后回调</param>
        /// <param name="fromBundle">是否从Bundle包加载</param>
        /// <param name="needCache">是否需要缓存</param>
        public void LoadAsset(string assetPath, System.Action<Material> callback = null, bool fromBundle = false, bool needCache = true)
        {
            // Same flow as the other overloads: cache check, loader chosen by fromBundle, store,
            // then callback.
            if (cachedMaterials.Count > 0 && cachedMaterials.ContainsKey(assetPath))
            {
                callback?.Invoke(cachedMaterials[assetPath]);
                return;
            }

            if (fromBundle)
            {
                bundleLoader.LoadAsset(assetPath, delegate (Material material)
                {
                    cachedMaterials[assetPath] = material;
                    callback?.Invoke(material);
                });
            }
            else
            {
                resourcesLoader.LoadAsset(assetPath, delegate (Material material)
                {
                    cachedMaterials[assetPath] = material;
                    callback?.Invoke(material);
                });
            }
        }

        /// <summary>
        /// AppSceneManager posts SceneExit before each scene load. The body is empty, so all caches
        /// survive scene changes.
        /// </summary>
        private void OnExitScene(EventParameters param)
        {
        }

        public void UnloadRes()
        {
            // Unity keeps assets that script objects still reference, so everything held in the
            // cache dictionaries stays loaded through this call.
            Resources.UnloadUnusedAssets();
        }
    }
}
