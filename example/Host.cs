// The host's part, as the Unity player and the phone play it: the three scenes and their objects, the user's input,
// the Android side's messages, and one command a line (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Host
{
    // A fresh player at scene 0, its files in a fresh folder, the content server at stubs/server unless WWW_SERVER says otherwise.
    public static void Start()
    {
        // WWW_SERVER is only filled in when unset or empty, so a value given by the caller wins
        // over the folder that Checkout finds.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_SERVER")))
            Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + Path.Combine(Checkout(), "stubs", "server"));
        Player.Reset();
        // Each Start gets a new temporary folder whose name begins with "ar-", so files that one
        // run writes under persistentDataPath are not seen by the next.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("ar-").FullName;
        // Scenes and the log hook are added only while the scene list is empty, so a later Start
        // that finds the list filled does not print every log line twice.
        if (Player.Scenes.Count == 0)
        {
            Application.logMessageReceived += (message, stackTrace, type) => Console.WriteLine("[" + type + "] " + message);
            // The list order gives the scene indices: 0 is About, 1 is Loading and 2 is AR, which
            // is why Load(0) opens the About screen.
            Player.Scenes.Add(("Vuforia-1-About", () => new GameObject("AboutScreen", typeof(AboutScreen))));
            Player.Scenes.Add(("Vuforia-2-Loading", () => new GameObject("Loading", typeof(AsyncSceneLoader))));
            Player.Scenes.Add(("Vuforia-3-AR", BuildARScene));
        }
        SceneManager.Load(0);
    }

    public static string Checkout()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir.TrimEnd('/')) ?? throw new DirectoryNotFoundException("stubs/server");
        return dir;
    }

    static void BuildARScene()
    {
        var arCamera = new GameObject("ARCamera", typeof(VuforiaBehaviour), typeof(CameraConfigureBehaviour), typeof(FrameRateSettings));
        // Passing false keeps the child's local position, rotation and scale instead of
        // recomputing them to hold its world placement.
        new GameObject("Camera", typeof(Camera)).transform.SetParent(arCamera.transform, false);
        new GameObject("IdealAR", typeof(IdealARBehaviour), typeof(DataSetBehaviour), typeof(AssetBundleBehaviour), typeof(VideoManager),
            typeof(IdealMessageReceiver), typeof(IdealMessageSender), typeof(ARDataLoadManager));
        var ui = new GameObject("IdealUI", typeof(CanvasScaler), typeof(STCameraDeviceController));
        new GameObject("CameraImage", typeof(Image)).transform.SetParent(ui.transform, false);
        new GameObject("Recorder", typeof(AudioRecorderIO));
        new GameObject("PhotoButton", typeof(IdealInteractionBehaviour));
    }

    public static void Run(string line)
    {
        // Runs of spaces count as one separator. A missing argument raises
        // IndexOutOfRangeException and a bad number raises FormatException or OverflowException,
        // which Program reports before going on to the next line.
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        switch (a[0])
        {
            case "frames": Player.Frames(int.Parse(a[1])); break;
            // Seconds are parsed with the invariant culture, so "0.5" reads the same under every
            // locale.
            case "wait": Player.Wait(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
            // The key is released and then one frame is run, so the key's Update code sees
            // GetKeyUp during that frame.
            case "key": Input.ReleaseKey(Enum.Parse<KeyCode>(a[1])); Player.Frame(); break;
            case "tap": Input.Click(ScreenPoint(a[1])); Player.Frame(); break;
            // An ended touch with a tap count that defaults to 1, so "touch X 2" delivers a double
            // touch.
            case "touch": Touch(a[1], TouchPhase.Ended, a.Length > 2 ? int.Parse(a[2]) : 1, new Vector2(0, 0)); break;
            case "drag": Touch(a[1], TouchPhase.Moved, 1, new Vector2(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture))); break;
            case "see":
            case "lose":
                // One branch serves both words, and the flag is true only for "see".
                if (!TrackableBehaviour.See(a[1], a[0] == "see")) Console.WriteLine("[Host] no tracked target " + a[1]);
                break;
            case "send":
                // The words after the method name are joined back with single spaces into one
                // string argument, and null is sent when there are none. When the call reports a
                // TargetInvocationException, its inner exception is logged and the run goes on.
                try { Find(a[1]).SendMessage(a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                break;
            case "net":
                // WIFI gives local network, DATA gives carrier data, and any other word gives
                // NotReachable.
                Application.internetReachability = a[1] == "WIFI" ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : a[1] == "DATA" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.NotReachable;
                break;
            case "mic": Microphone.DeviceCount = int.Parse(a[1]); break;
            case "pause": Player.Pause(true); break;
            case "resume": Player.Pause(false); break;
            case "print": Print(Find(a[1])); break;
            default: Console.WriteLine("[Host] unknown command " + a[0]); break;
        }
    }

    /// <summary>
    /// The ArgumentException reaches Program, which prints it and keeps reading commands.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    /// <summary>
    /// Projects the object's world position through the main camera into screen coordinates.
    /// </summary>
    static Vector2 ScreenPoint(string name) => Camera.main.WorldToScreenPoint(Find(name).transform.position);

    static void Touch(string name, TouchPhase phase, int tapCount, Vector2 delta)
    {
        // The touch sits at the object's screen point, and one frame follows so that handlers see
        // it.
        Input.AddTouch(new Touch { position = ScreenPoint(name), phase = phase, tapCount = tapCount, deltaPosition = delta });
        Player.Frame();
    }

    static void Print(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine(go.name + " active=" + go.activeSelf + " position=" + t.position + " rotation=" + t.eulerAngles + " scale=" + t.lossyScale);
        foreach (Component c in go.GetComponents())
        {
            // Collects the public instance fields and the public properties that take no index,
            // keeps only primitive, enum and string values, and drops name and tag. Values are
            // read only when printed, through Get. For example, a float field speed prints as
            // "speed=2".
            var values = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, f.FieldType, Get: (Func<object>)(() => f.GetValue(c))))
                .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => (p.Name, p.PropertyType, Get: (Func<object>)(() => p.GetValue(c)))))
                .Where(v => v.Name != "name" && v.Name != "tag" && (v.Item2.IsPrimitive || v.Item2.IsEnum || v.Item2 == typeof(string)));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", values.Select(v => v.Name + "=" + v.Get())));
        }
    }
}
