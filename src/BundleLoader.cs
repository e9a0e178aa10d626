using LogFramework;
using System;
using UnityEngine;

/// <summary>
/// Bundle资源加载器
/// </summary>
public class BundleLoader : LoaderBase
{
    /// <summary>
    /// 加载Prefab资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<GameObject> action)
    {
        // Logs and returns without invoking action, so no caller callback runs on this path. This
        // applies to every overload here.
        LogController.Log(this, "Error,BundleLoader没写完");
    }

    /// <summary>
    /// 加载Clip资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<AudioClip> action)
    {
        LogController.Log(this, "Error,BundleLoader没写完");
    }

    /// <summary>
    /// 加载Sprite资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<Sprite> action)
    {
        LogController.Log(this, "Error,BundleLoader没写完");
    }

    /// <summary>
    /// 加载贴图
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<Texture> action)
    {
        LogController.Log(this, "Error,BundleLoader没写完");
    }

    /// <summary>
    /// 加载材质
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public override void LoadAsset(string assetPath, Action<Material> action)
    {
        LogController.Log(this, "Error,BundleLoader没写完");
    }
}
