/*
 * Lazy singleton base for plain classes. On first access, Instance builds one T with its
 * parameterless constructor, guarded by a double-checked lock. Managers such as ResourcesManager
 * and PopupMessageManager are reached through it.
 */
using System;
using UnityEngine;

/// <summary>
/// 单例类模板，必须提供一个无参构造函数
/// </summary>
/// <typeparam name="T">单例类型</typeparam>
public class Singleton<T> : IDisposable where T : new()
{
	private static readonly object _lock = new object();

	/// <summary>
	/// Static fields belong to each closed generic type, so Singleton&lt;A&gt; and
	/// Singleton&lt;B&gt; each hold their own instance.
	/// </summary>
	private static T instance = default(T);

    /// <summary>
    /// 单例模式要点3：细化访问器get
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    // Rechecked inside the lock so two threads that both saw null create only one
                    // instance.
                    if (instance == null)
                    {
                        instance = new T();
                    }
                }
            }
            return instance;
        }
    }

    #region IDisposable Support
    public void Dispose()
	{
	}
	#endregion
}
