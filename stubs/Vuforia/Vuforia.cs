// Stand-in for the Vuforia SDK: its start-up callbacks, camera focus, recommended frame rate, the object tracker and
// its data sets, and tracking. There is no camera: the host says which physical target the camera sees or loses
// (TrackableBehaviour.See), by trackable name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaARController
    {
        Action mInitialized, mStarted;
        Action<bool> mPaused;
        internal bool mIsInitialized, mIsStarted;
        public static VuforiaARController Instance { get; internal set; } = new VuforiaARController();

        // A callback registered after the event runs at once.
        public void RegisterVuforiaInitializedCallback(Action callback) { if (mIsInitialized) callback(); else mInitialized += callback; }
        public void RegisterVuforiaStartedCallback(Action callback) { if (mIsStarted) callback(); else mStarted += callback; }
        public void RegisterOnPauseCallback(Action<bool> callback) => mPaused += callback;

        internal void Initialize()
        {
            Console.WriteLine("[Vuforia] initialized");
            mIsInitialized = true; mInitialized?.Invoke();
            mIsStarted = true; mStarted?.Invoke();
        }
        internal void Pause(bool paused) => mPaused?.Invoke(paused);
    }

    // On the AR camera object: Vuforia initializes one frame after it starts.
    public class VuforiaBehaviour : MonoBehaviour
    {
        int mInitFrame = -1;
        void Awake()
        {
            VuforiaARController.Instance = new VuforiaARController();
            TrackerManager.Instance = new TrackerManager();
            VuforiaManager.Instance.ARCameraTransform = transform;
        }
        void Start() => mInitFrame = Time.frameCount + 1;
        void Update() { if (Time.frameCount == mInitFrame) VuforiaARController.Instance.Initialize(); }
        void OnApplicationPause(bool paused) => VuforiaARController.Instance.Pause(paused);
    }

    public class VuforiaManager
    {
        public static VuforiaManager Instance { get; } = new VuforiaManager();
        public Transform ARCameraTransform { get; internal set; }
    }

    public static class VuforiaRuntimeUtilities
    {
        /// <summary>
        /// This is fixed at false, while Vuforia's returns true when the scene runs in play mode in
        /// the Unity editor.
        /// </summary>
        public static bool IsPlayMode() => false;
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }
        public static CameraDevice Instance { get; } = new CameraDevice();
        public FocusMode Mode { get; private set; }
        /// <summary>
        /// Every mode is accepted and true returned, while Vuforia returns false for a mode the
        /// camera does not support.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            Mode = mode;
            Console.WriteLine("[Vuforia] focus " + mode);
            return true;
        }
    }

    public class VuforiaRenderer
    {
        public enum FpsHint { NONE = 0, NO_VIDEOBACKGROUND = 1, POWER_EFFICIENCY = 2, FAST = 4 }
        public static VuforiaRenderer Instance { get; } = new VuforiaRenderer();
        // The phone's answer: 30 fps, 60 when asked for speed.
        public int GetRecommendedFps(FpsHint flags) => (flags & FpsHint.FAST) != 0 ? 60 : 30;
    }

    public static class VuforiaUnity
    {
        public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }
    }

    public class TrackerManager
    {
        readonly ObjectTracker mObjectTracker = new ObjectTracker();
        public static TrackerManager Instance { get; internal set; } = new TrackerManager();
        public T GetTracker<T>() where T : Tracker => mObjectTracker as T;
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; }
        public bool Start() { IsActive = true; Console.WriteLine("[Vuforia] tracker start"); return true; }
        public void Stop() { IsActive = false; Console.WriteLine("[Vuforia] tracker stop"); }
    }

    public class ObjectTracker : Tracker
    {
        internal readonly List<DataSet> mActive = new List<DataSet>();
        public DataSet CreateDataSet() => new DataSet();
        public bool ActivateDataSet(DataSet dataSet)
        {
            if (!mActive.Contains(dataSet)) mActive.Add(dataSet);
            Console.WriteLine("[Vuforia] activate " + dataSet.Path);
            return true;
        }
        public bool DeactivateDataSet(DataSet dataSet)
        {
            Console.WriteLine("[Vuforia] deactivate " + dataSet.Path);
            return mActive.Remove(dataSet);
        }
    }

    public interface Trackable { string Name { get; } int ID { get; } }
    public interface ImageTarget : Trackable { }
    public interface ObjectTarget : Trackable { }

    class Target : ImageTarget, ObjectTarget
    {
        public string Name { get; set; }
        public int ID { get; set; }
    }

    public class DataSet
    {
        static int sNextId;
        readonly List<Trackable> mTrackables = new List<Trackable>();
        public string Path { get; private set; }
        public IEnumerable<Trackable> GetTrackables() => mTrackables;

        // Reads the data set XML and needs the .dat beside it; one object per target, as Vuforia creates them.
        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            // The storage type is ignored and the path is taken as a file path. Vuforia resolves
            // the path by storage type, such as relative to StreamingAssets for
            // STORAGE_APPRESOURCE.
            if (!File.Exists(path) || !File.Exists(System.IO.Path.ChangeExtension(path, ".dat"))) return false;
            XElement[] targets;
            try { targets = XDocument.Load(path).Descendants().Where(e => e.Name.LocalName == "ImageTarget" || e.Name.LocalName == "ObjectTarget").ToArray(); }
            catch (XmlException) { return false; }
            Path = path;
            foreach (XElement e in targets)
            {
                var target = new Target { Name = (string)e.Attribute("name"), ID = ++sNextId };
                mTrackables.Add(target);
                var go = new GameObject(target.Name);
                TrackableBehaviour tb = e.Name.LocalName == "ImageTarget" ? go.AddComponent<ImageTargetBehaviour>() : go.AddComponent<ObjectTargetBehaviour>();
                tb.mTrackable = target; tb.mDataSet = this;
            }
            return true;
        }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }
        internal Trackable mTrackable;
        internal DataSet mDataSet;
        readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();
        public Trackable Trackable => mTrackable;
        public string TrackableName => mTrackable?.Name;
        public Status CurrentStatus { get; private set; }
        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => mHandlers.Add(handler);

        // The host's part: the camera starts or stops seeing a physical target. Only targets of an active data set,
        // while the tracker runs, are tracked; a tracked target is placed in front of the AR camera.
        public static bool See(string trackableName, bool seen)
        {
            var tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            bool any = false;
            foreach (TrackableBehaviour tb in FindObjectsOfType<TrackableBehaviour>())
            {
                if (tb.TrackableName != trackableName || !tracker.IsActive || !tracker.mActive.Contains(tb.mDataSet)) continue;
                any = true;
                Status previous = tb.CurrentStatus;
                tb.CurrentStatus = seen ? Status.TRACKED : Status.NO_POSE;
                if (seen)
                {
                    Transform cam = VuforiaManager.Instance.ARCameraTransform;
                    tb.transform.position = cam.position + cam.rotation * Vector3.forward * 2;
                    tb.transform.rotation = cam.rotation * Quaternion.Euler(-90, 0, 0);
                }
                foreach (ITrackableEventHandler handler in tb.mHandlers.ToArray()) handler.OnTrackableStateChanged(previous, tb.CurrentStatus);
            }
            return any;
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        public ImageTarget ImageTarget => (ImageTarget)mTrackable;
    }

    public class ObjectTargetBehaviour : TrackableBehaviour
    {
        public ObjectTarget ObjectTarget => (ObjectTarget)mTrackable;
    }

    public class TurnOffBehaviour : MonoBehaviour { }
    public class WordAbstractBehaviour : MonoBehaviour { }
}
