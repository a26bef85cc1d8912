// Stand-in for the Unity player: the frame loop, messages called by name, coroutines, game time and scene loading.
// The host (the example, the tests) drives it through Player's public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    /// <summary>
    /// Without keepWaiting here, a coroutine that yields one resumes on the next frame like any
    /// unrecognised value, while Unity waits until keepWaiting turns false.
    /// </summary>
    public class CustomYieldInstruction : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal float mWakeTime;
        internal bool mEndOfFrame, mDone;
        internal Coroutine mWaitFor;
    }

    public static class Player
    {
        public const float FrameTime = 1 / 60f;
        internal static List<GameObject> sObjects = new List<GameObject>();
        internal static List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static List<(Object, float)> sDelayedDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

        // The build list: scene names with the code that builds each scene's objects.
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();

        // A new player process: every object dropped without its messages, time and input back to zero.
        public static void Reset()
        {
            foreach (GameObject go in sObjects.ToArray()) go.DestroyTree(false);
            sCoroutines = new List<Coroutine>();
            sDelayedDestroy = new List<(Object, float)>();
            Time.frameCount = 0;
            Input.Clear();
            Microphone.DeviceCount = 1; Microphone.End(null);
            AndroidJavaObject.Calls.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.targetFrameRate = -1;
            GUI.sLabels.Clear();
            SceneManager.Reset();
        }

        static bool sInFrame;

        /// <summary>
        /// No FixedUpdate is ever sent, and OnGUI runs once a frame here, while Unity calls it
        /// several times a frame, once per GUI event.
        /// </summary>
        public static void Frame()
        {
            sInFrame = true;
            foreach (Component c in Live())
                if (!c.mStarted && Enabled(c)) { c.mStarted = true; Send(c, "Start"); }
            foreach (Component c in Live()) if (c.mStarted && Enabled(c)) Send(c, "Update");
            Resume(false);
            foreach (Component c in Live()) if (c.mStarted && Enabled(c)) Send(c, "LateUpdate");
            foreach (Component c in Live()) if (c.mStarted && Enabled(c)) Send(c, "OnGUI");
            Resume(true);
            foreach (var d in sDelayedDestroy.Where(d => d.Item2 <= Time.time).ToList()) { sDelayedDestroy.Remove(d); Object.Destroy(d.Item1); }
            Input.Clear();
            SceneManager.LoadPending();
            Time.frameCount++;
            sInFrame = false;
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        public static void Pause(bool paused)
        {
            foreach (Component c in Live()) Send(c, "OnApplicationPause", paused);
        }

        static Component[] Live() => sObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents).ToArray();
        static bool Enabled(Component c) => !c.mDestroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static void Wake(Component c)
        {
            if (c.mAwake) return;
            c.mAwake = true;
            Send(c, "Awake");
        }

        // Calls a message by name, private methods of base classes too; an error is logged, as Unity does.
        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!sMethods.TryGetValue(key, out MethodInfo m)) sMethods[key] = m = Method(c.GetType(), message, args.Length, out _, null);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, args.Length == 0 ? null : args);
                if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static MethodInfo Method(Type type, string name, int argCount, out object arg, object value)
        {
            arg = value;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != name || ps.Length != argCount) continue;
                    if (argCount == 0) return m;
                    Type p = ps[0].ParameterType;
                    if (value == null || p.IsInstanceOfType(value)) return m;
                    if (value is string s && (p.IsPrimitive || p.IsEnum))
                    {
                        arg = p.IsEnum ? Enum.Parse(p, s) : Convert.ChangeType(s, p, System.Globalization.CultureInfo.InvariantCulture);
                        return m;
                    }
                }
            return null;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { mOwner = owner };
            co.mStack.Push(routine);
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        // Resumes the coroutines whose wait is over: after Update, or at the end of the frame.
        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mDone) continue;
                if (co.mOwner == null || !co.mOwner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (co.mEndOfFrame != endOfFrame || co.mWakeTime > Time.time + 1e-4f || (co.mWaitFor != null && !co.mWaitFor.mDone)) continue;
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.mEndOfFrame = false; co.mWaitFor = null; co.mWakeTime = Time.time + (sInFrame ? FrameTime : -FrameTime) / 2;
            while (co.mStack.Count > 0)
            {
                IEnumerator e = co.mStack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
                if (!more) { co.mStack.Pop(); continue; }
                switch (e.Current)
                {
                    case IEnumerator nested: co.mStack.Push(nested); continue;
                    case Coroutine other: co.mWaitFor = other; return;
                    case WaitForSeconds w: co.mWakeTime = Time.time + w.mSeconds; return;
                    case WaitForEndOfFrame _: co.mEndOfFrame = true; co.mWakeTime = Time.time; return;
                    default: return;
                }
            }
            Finish(co);
        }

        static void Finish(Coroutine co) { co.mDone = true; sCoroutines.Remove(co); }
    }

    public static class Time
    {
        /// <summary>
        /// Time moves only with frames, each exactly 1/60 s whatever targetFrameRate says, while
        /// Unity measures scaled real time.
        /// </summary>
        public static float time => frameCount * Player.FrameTime;
        public static int frameCount { get; internal set; }
        public static float deltaTime => Player.FrameTime;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene sActive = new Scene { buildIndex = -1 };
        static int sPending = -1;

        internal static void Reset() { sActive = new Scene { buildIndex = -1 }; sPending = -1; }
        public static Scene GetActiveScene() => sActive;

        public static void LoadScene(string sceneName) => LoadScene(Player.Scenes.FindIndex(s => s.name == sceneName));
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Player.Scenes.Count)
            {
                Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            sPending = sceneBuildIndex;
        }

        // A scene loads at the end of the frame that asked for it; the host loads the first one at once.
        internal static void LoadPending()
        {
            if (sPending < 0) return;
            int index = sPending;
            sPending = -1;
            foreach (GameObject go in Player.sObjects.Where(g => g.transform.parent == null && !g.mKeep).ToArray()) go.DestroyTree(true);
            sActive = new Scene { name = Player.Scenes[index].name, buildIndex = index };
            Debug.Log("[Scene] " + sActive.name);
            Player.Scenes[index].build();
        }

        public static void Load(int sceneBuildIndex) { LoadScene(sceneBuildIndex); LoadPending(); }
    }
}
