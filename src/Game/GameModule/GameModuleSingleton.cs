/*
 * Lazy, lock-guarded singleton base for game modules built on GameModuleBase. On first access,
 * Instance creates one T with its parameterless constructor.
 */
using System;

namespace Game.GameModule
{
    public abstract class GameModuleSingleton<T> : GameModuleBase, IDisposable
        where T : new()
    {
        private static readonly object _lock = new object();

        protected GameModuleSingleton()
        {
        }

        private static T instance = default(T);

        public static T Instance
        {
            get
            {
                // The outer check skips the lock once an instance exists. The inner check stops
                // two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                        {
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
}
