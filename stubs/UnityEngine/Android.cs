// Stands in for the Unity engine: the Android bridge (calls return default; the push-registration plugin answers with a device id).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public const string DeviceId = "standin-device-0001";
        public AndroidJavaObject(string className, params object[] args) => this.className = className;
        public string className { get; }
        public void CallStatic(string methodName, params object[] args)
        {
            if (className.EndsWith(".GCMRegistration") && (methodName == "RegisterDevice" || methodName == "UnregisterDevice"))
                EngineLoop.Post(() => EngineLoop.SendToAll(methodName == "RegisterDevice" ? "RegisterAndroidDevice" : "UnregisterDevice", DeviceId));
        }
        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Empty here, whereas Unity's Assert offers checks such as IsTrue and AreEqual.
    /// </summary>
    public static class Assert { }
}
