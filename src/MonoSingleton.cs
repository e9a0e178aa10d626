/*
 * Singleton base for MonoBehaviour components. If no component is registered, Instance creates a
 * GameObject named after the type and adds T to it. Awake registers whichever instance wakes, so
 * an instance placed in a scene replaces the reference.
 */
using UnityEngine;

/// <summary>
/// 单例类模板（继承自MonoBehaviour），泛型T必须是继承了MonoSingleton<T>的类，这样就能够使单例类继承自MonoBehaviour需要()
/// </summary>
/// <typeparam name="T"></typeparam>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    /// <summary>
    /// 单例模式要点3：细化访问器get
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[MonoSingleton] [" + typeof(T).Name + "]");
                // AddComponent runs T's Awake immediately, which sets instance to this same
                // component.
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }



    /// <summary>
    /// 单例模式要点4：当第一次使用该单例时，调用的virtual方法（供派生类继承）
    /// </summary>
    protected virtual void Awake()
    {
        // A later Awake overwrites the reference without destroying the earlier object. Subclasses
        // that define Awake must call base.Awake to register.
        instance = this as T;
    }
}
