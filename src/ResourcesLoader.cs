/*
 * Loads each asset type synchronously with Resources.Load<T> from a path inside a Resources
 * folder. It logs the path when nothing is found and calls the callback before returning, passing
 * null on a miss. ResourcesManager relies on this immediate callback to fill its caches within the
 * same call.
 */
using System;
using UnityEngine;
using LogFramework;

/// <summary>
/// Resources资源加载器
/// </summary>
public class ResourcesLoader : LoaderBase
{
    /// <summary>
    /// 加载Prefab资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<GameObject> action)
    {
        // The path has no file extension, e.g. Prefabs/UI/PopupMessage/PopupMessageTipWindow.
        GameObject res = Resources.Load<GameObject>(assetPath);
        if (res == null)
        {
            LogController.Log(this, "[ResourcesLoader] load Prefab Error : " + assetPath);
        }
        // Called even on a miss, so callers receive null; a null action throws here.
        action.Invoke(res);

    }

    /// <summary>
    /// 加载Clip资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<AudioClip> action)
    {
        AudioClip res = Resources.Load<AudioClip>(assetPath);
        if (res == null)
        {
            LogController.Log(this, "[ResourcesLoader] load Clip Error : " + assetPath);
        }
        action.Invoke(res);
    }

    /// <summary>
    /// 加载Sprite资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<Sprite> action)
    {
        Sprite res = Resources.Load<Sprite>(assetPath);
        if (res == null)
        {
            LogController.Log(this, "[ResourcesLoader] load Sprite Error : " + assetPath);
        }
        action.Invoke(res);
    }

    /// <summary>
    /// 加载贴图
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<Texture> action)
    {
        Texture res = Resources.Load<Texture>(assetPath);
        if (res == null)
        {
            LogController.Log(this, "[ResourcesLoader] load Texture Error : " + assetPath);
        }
        action.Invoke(res);
    }

    /// <summary>
    /// 加载材质
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<Material> action)
    {
        Material res = Resources.Load<Material>(assetPath);
        if (res == null)
        {
            LogController.Log(this, "[ResourcesLoader] load Material Error : " + assetPath);
        }
        action.Invoke(res);
    }
}
