// Stand-in for the Unity engine: the Android Java bridge; there is no Java side, so calls do nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Result<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(fieldName);
        }

        public void Dispose()
        {
        }

        /// <summary>The type's default; a Java object is an empty object whose calls also do nothing.</summary>
        private static T Result<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
