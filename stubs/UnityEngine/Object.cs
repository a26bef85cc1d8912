// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
// A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, null) || a.mDestroyed ? ReferenceEquals(b, null) || b.mDestroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static Object Instantiate(Object original)
        {
            // Only a GameObject or a Component can be cloned here, and anything else fails the
            // cast, while Unity also clones assets such as materials and meshes.
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.Clone(null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component comp)
                    foreach (FieldInfo f in Player.Fields(comp.GetType()))
                        if (f.GetValue(comp) is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(comp, copy);
            clone.MakeLive();
            return original is Component ? map[original] : clone;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (t > 0) { Player.sDelayedDestroy.Add((obj, Time.time + t)); return; }
            // Destruction happens at once here, while Unity delays it until after the current
            // Update loop.
            if (obj is GameObject go) go.DestroyTree(true);
            else if (obj is Component c && !c.mDestroyed) { c.mDestroyed = true; c.gameObject.mComponents.Remove(c); Player.Send(c, "OnDestroy"); }
        }

        /// <summary>
        /// The root of a child object is kept here, while Unity keeps only root objects and warns
        /// on a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as GameObject) ?? ((Component)target).gameObject).transform.root.gameObject.mKeep = true;

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).Cast<Object>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are gathered here, so asking for GameObject finds nothing, unlike
            // Unity.
            var found = Player.sObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents).Where(type.IsInstanceOfType).ToArray();
            Array result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActive = true, mKeep, mLive;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (live) { mLive = true; Player.sObjects.Add(this); }
        }

        void Attach(Component c) { c.gameObject = this; mComponents.Add(c); }

        public bool activeSelf => mActive;
        public bool activeInHierarchy => mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => activeSelf; set => SetActive(value); }
        /// <summary>
        /// Only Awake is sent on activation here; neither this nor Behaviour.enabled sends OnEnable
        /// or OnDisable, as Unity does.
        /// </summary>
        public void SetActive(bool value) { mActive = value; if (mLive) AwakeTree(); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (typeof(Transform).IsAssignableFrom(req.m_Type0))
                {
                    if (!req.m_Type0.IsInstanceOfType(transform)) ReplaceTransform((Transform)Activator.CreateInstance(req.m_Type0));
                }
                else if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (mLive && activeInHierarchy) Player.Wake(c);
            return c;
        }

        void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            mComponents[mComponents.IndexOf(old)] = t;
            t.gameObject = this;
            t.CopyFrom(old);
            transform = t;
        }

        public Component GetComponent(Type type) => mComponents.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public Component[] GetComponents() => mComponents.ToArray();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.mChildren.SelectMany(c => c.gameObject.Tree()));

        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            return Player.sObjects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, parts, parts.Length - 1, path.StartsWith("/")));
        }
        static bool Matches(Transform t, string[] parts, int i, bool rooted)
        {
            if (t == null || t.name != parts[i]) return false;
            if (i == 0) return !rooted || t.parent == null;
            return Matches(t.parent, parts, i - 1, rooted);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in mComponents.ToArray())
            {
                // A string value is parsed into a primitive or enum parameter here, which Unity's
                // SendMessage does not do.
                MethodInfo m = Player.Method(c.GetType(), methodName, value == null ? 0 : 1, out object arg, value);
                // A missing receiver is skipped silently here, while Unity's default option logs
                // an error.
                if (m == null) continue;
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
            }
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(name, false) { mActive = mActive };
            map[this] = go; map[transform] = go.transform;
            go.transform.CopyFrom(transform);
            go.transform.SetParent(parent, false);
            foreach (Component c in mComponents.Where(c => !(c is Transform)))
            {
                Component copy = c.Copy();
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in transform.mChildren.ToArray()) child.gameObject.Clone(go.transform, map);
            return go;
        }

        // An object that joins a live object (or is instantiated) enters the scene and wakes up.
        internal void MakeLive()
        {
            foreach (GameObject g in Tree().Where(g => !g.mLive)) { g.mLive = true; Player.sObjects.Add(g); }
            AwakeTree();
        }
        void AwakeTree()
        {
            foreach (GameObject g in Tree().ToArray())
                if (g.activeInHierarchy) foreach (Component c in g.mComponents.ToArray()) Player.Wake(c);
        }

        internal void DestroyTree(bool messages)
        {
            foreach (GameObject g in Tree().ToArray())
            {
                if (g.mDestroyed) continue;
                g.mDestroyed = true;
                Player.sObjects.Remove(g);
                foreach (Component c in g.mComponents)
                {
                    c.mDestroyed = true;
                    if (messages && c.mAwake) Player.Send(c, "OnDestroy");
                }
            }
            if (transform.parent != null) transform.parent.mChildren.Remove(transform);
        }
    }

    public class Component : Object
    {
        internal bool mAwake, mStarted;
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        /// <summary>
        /// Every field is copied here, private and non-serialized ones too, while Unity's
        /// Instantiate copies only serialized fields.
        /// </summary>
        internal virtual Component Copy() { var c = (Component)MemberwiseClone(); c.mAwake = c.mStarted = false; return c; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Player.Start(this, routine);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void CopyFrom(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }
        internal override Component Copy() => throw new InvalidOperationException();

        public Transform parent { get => mParent; set => SetParent(value, true); }
        public Transform root => mParent == null ? this : mParent.root;
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (p != null && p.gameObject.mLive && !gameObject.mLive) gameObject.MakeLive();
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                if ((t = t.mChildren.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public bool IsChildOf(Transform p) => this == p || (mParent != null && mParent.IsChildOf(p));

        public Matrix4x4 localToWorldMatrix => (mParent == null ? Matrix4x4.identity : mParent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);
        public Matrix4x4 worldToLocalMatrix => Matrix4x4.InverseTRS(localPosition, localRotation, localScale) * (mParent == null ? Matrix4x4.identity : mParent.worldToLocalMatrix);

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.localToWorldMatrix.MultiplyPoint(localPosition);
            set => localPosition = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint(value);
        }
        public Quaternion rotation
        {
            get => mParent == null ? localRotation : mParent.rotation * localRotation;
            set => localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
        }
        public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }
}
