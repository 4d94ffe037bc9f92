// Stand-in for the engine's bridge to Android Java classes: each call prints what it would call.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className)
        {
            ClassName = className;
        }

        protected string ClassName { get; }

        public T GetStatic<T>(string fieldName)
        {
            Console.WriteLine($"Android: {ClassName}.{fieldName}");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(ClassName + "." + fieldName) : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine($"Android: {ClassName}.{methodName}({string.Join(", ", args)})");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            // Always gives default(T), whereas Unity returns what the Java method returned.
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
