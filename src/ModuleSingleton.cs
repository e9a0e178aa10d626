/*
 * Lazy, lock-guarded singleton base for module data classes built on ModuleBase. On first access,
 * Instance creates one T.
 */
using System;
using UnityEngine;

/// <summary>
/// 模块数据类型单列泛型类
/// </summary>
/// <typeparam name="T">模块数据类</typeparam>
public abstract class ModuleSingleton<T> : ModuleBase, IDisposable where T : new()
{
	private static readonly object _lock = new object();

	protected ModuleSingleton()
	{
	}

    private static T instance = default(T);

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        // The new() constraint requires T to have a public parameterless
                        // constructor, so other code can still call new T() directly.
                        instance = new T();
                    }
                }
            }
            return instance;
        }
    }

    public void Dispose()
	{
	}
}
