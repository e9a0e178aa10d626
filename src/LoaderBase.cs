using System;
using UnityEngine;

/// <summary>
/// 资源加载基类
/// </summary>
public abstract class LoaderBase
{
    /// <summary>
    /// 加载Prefab资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public abstract void LoadAsset(string assetPath, Action<GameObject> action);

    /// <summary>
    /// 加载Clip资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public abstract void LoadAsset(string assetPath, Action<AudioClip> action);

    /// <summary>
    /// 加载Sprite资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public abstract void LoadAsset(string assetPath, Action<Sprite> action);

    /// <summary>
    /// 加载贴图
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public abstract void LoadAsset(string assetPath, Action<Texture> action);

    /// <summary>
    /// 加载材质
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="action">回调</param>
    public abstract void LoadAsset(string assetPath, Action<Material> action);
}
