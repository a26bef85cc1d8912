// Stand-in for Unity's Application, Debug, Screen, Input, GUI and the Android bridge (AndroidJavaClass / AndroidJavaObject).
// Device actions print a line; the host reads Debug output through Application.logMessageReceived.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum KeyCode { None = 0, Return = 13, Escape = 27, JoystickButton0 = 330 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Application
    {
        static UserAuthorization sAuthorized;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Always Android in this stub, while Unity reports the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        /// <summary>
        /// Settable here so the host can change it, while Unity's persistentDataPath and
        /// internetReachability are read-only.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => Console.WriteLine("[Application] Quit");
        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL " + url);

        // The user says yes.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            Console.WriteLine("[Application] RequestUserAuthorization " + mode);
            sAuthorized |= mode;
            return new AsyncOperation();
        }
        public static bool HasUserAuthorization(UserAuthorization mode) => (sAuthorized & mode) == mode;

        internal static void Log(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), "", LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString(), "", LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString(), "", LogType.Error);
        public static void LogException(Exception e) => Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
    }

    public static class Screen
    {
        static ScreenOrientation sOrientation = ScreenOrientation.Portrait;
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, while Unity reports the real screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static ScreenOrientation orientation
        {
            get => sOrientation;
            set { sOrientation = value; Console.WriteLine("[Screen] orientation " + value); }
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    // The host injects key releases, clicks and touches for the next frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
        static readonly List<Touch> sTouches = new List<Touch>();
        static bool sMouseUp;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => sTouches.Count;
        public static Touch GetTouch(int index) => sTouches[index];
        public static bool GetKeyUp(KeyCode key) => sKeysUp.Contains(key);
        public static bool GetMouseButtonUp(int button) => button == 0 && sMouseUp;

        public static void ReleaseKey(KeyCode key) => sKeysUp.Add(key);
        public static void Click(Vector2 position) { mousePosition = position; sMouseUp = true; }
        // A touch also moves the mouse; one that ends counts as a left click, as Unity does on phones.
        public static void AddTouch(Touch touch)
        {
            sTouches.Add(touch);
            mousePosition = touch.position;
            if (touch.phase == TouchPhase.Ended) sMouseUp = true;
        }
        internal static void Clear() { sKeysUp.Clear(); sTouches.Clear(); sMouseUp = false; }
    }

    public static class GUI
    {
        internal static readonly Dictionary<string, string> sLabels = new Dictionary<string, string>();
        public static void Label(Rect position, string text)
        {
            string key = position.ToString();
            if (sLabels.TryGetValue(key, out string old) && old == text) return;
            sLabels[key] = text;
            Console.WriteLine("[GUI] " + key + " " + text);
        }
        public static string Text(Rect position) => sLabels.TryGetValue(position.ToString(), out string text) ? text : null;
    }

    // Stands in for the app's Android activity: a call prints and is kept.
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        public void Call(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Console.WriteLine("[Android] " + call);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// Ignores the field name and returns a new empty object, while Unity's GetStatic reads the
        /// Java static field; className above is ignored too.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : new() => new T();
    }
}

namespace UnityEngine.Networking { public class UnityWebRequest { } }
namespace UnityEngine.Assertions { public static class Assert { } }
namespace UnityEngine.Video { public class VideoPlayer { } }
