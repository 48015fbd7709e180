// Stands in for the Unity engine: Time, Debug, Application, Screen, Input, Camera, Canvas, attributes and enums.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch _clock = Stopwatch.StartNew();
        static double _last;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
        internal static void Advance()
        {
            double now = _clock.Elapsed.TotalSeconds;
            float d = (float)(now - _last);
            _last = now;
            // No cap is applied here, whereas Unity limits deltaTime to Time.maximumDeltaTime.
            deltaTime = d * timeScale;
            time += deltaTime;
            unscaledTime += d;
            frameCount++;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian,
        Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        static string _path;
        public static string persistentDataPath
        {
            get => _path ??= Dir(Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"));
            // Settable here and defaults to a temporary folder, whereas Unity's persistentDataPath
            // is read-only.
            set { _path = Dir(value); PlayerPrefs._loaded = false; }
        }
        static string Dir(string p) { Directory.CreateDirectory(p); return p; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Only logs the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit()
        {
            EngineLoop.SendToAll("OnApplicationQuit");
            EngineLoop.QuitRequested = true;
        }
    }

    /// <summary>
    /// A fixed, settable value, whereas Unity reports the real screen height and makes it
    /// read-only.
    /// </summary>
    public static class Screen { public static int height { get; set; } = 1920; }

    public enum KeyCode { Return = 13, Escape = 27 }
    public static class Input
    {
        /// <summary>
        /// Always false here, whereas Unity reports real input.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetButtonDown(string name) => false;
    }

    public class UnityException : Exception { }

    public sealed class Camera : Behaviour
    {
        internal static Camera _main;
        /// <summary>
        /// Creates a camera when none is found, whereas Unity returns null when no enabled camera
        /// is tagged MainCamera.
        /// </summary>
        public static Camera main => _main ? _main : (_main = FindObjectOfType<Camera>() ?? new GameObject("Main Camera").AddComponent<Camera>());
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing here, whereas Unity forces layout and canvas updates.
        /// </summary>
        public static void ForceUpdateCanvases() { }
        public float scaleFactor { get; set; } = 1f;
    }
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
    public sealed class CanvasRenderer : Component { }
    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] _types;
        public RequireComponent(Type t) => _types = new[] { t };
        public RequireComponent(Type t, Type t2) => _types = new[] { t, t2 };
    }
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class MultilineAttribute : PropertyAttribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}
