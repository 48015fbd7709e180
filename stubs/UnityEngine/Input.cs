// Stands in for the Unity engine: Input (no touches, mouse or keys), keyboard, location and device helpers.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, A = 97, Mouse0 = 323, Menu = 319 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }
    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
        public float altitude { get; set; }
        public float horizontalAccuracy { get; set; }
        public double timestamp { get; set; }
    }
    public class LocationService
    {
        public bool isEnabledByUser { get; set; }
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get; set; }
        public void Start() => Start(10f, 10f);
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters = 10f) => status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }

    public static class Input
    {
        public static readonly LocationService location = new LocationService();
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new System.ArgumentOutOfRangeException(nameof(index));
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static string inputString => "";
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetKeyUp(string name) => false;
        public static bool GetButton(string name) => false;
        public static bool GetButtonDown(string name) => false;
        public static bool GetButtonUp(string name) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static float GetAxis(string name) => 0f;
        public static float GetAxisRaw(string name) => 0f;
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
        public static bool isSupported => false;
        public static bool visible => false;
        public string text { get; set; } = "";
        public bool active { get; set; }
        public bool done => true;
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false) => new TouchScreenKeyboard { text = text };
    }

    public static class Handheld
    {
        public static int vibrations { get; private set; }
        public static void Vibrate() => vibrations++;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef";
        public static string deviceModel => "Stand-in device";
        public static string deviceName => "Stand-in";
        public static string operatingSystem => "Android OS 7.0";
    }
}
