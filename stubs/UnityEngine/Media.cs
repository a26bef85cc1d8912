// Stand-in for Unity's audio, microphone, textures, webcam, meshes, colliders, physics ray casts, cameras and UI parts.
// No sound, camera or renderer: plain state, real lengths, sizes, meshes and ray hits; device actions print a line.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get; internal set; }
        public int frequency { get; internal set; }
        public bool isReadyToPlay => true;
    }

    // Plays for the clip's length in game time.
    public class AudioSource : Behaviour
    {
        float mStart, mOffset;
        bool mPlaying;
        AudioClip mClip;
        // A new clip stops the one that plays, as in Unity.
        public AudioClip clip { get => mClip; set { if (value != mClip) { mPlaying = false; mOffset = 0; } mClip = value; } }
        /// <summary>
        /// playOnAwake is only stored here: nothing plays the clip when the object wakes, while
        /// Unity starts it on enable.
        /// </summary>
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => mPlaying && clip != null && mOffset + Time.time - mStart < clip.length;

        public void Play()
        {
            if (clip == null) return;
            if (!mPlaying && (mOffset <= 0 || mOffset >= clip.length)) mOffset = 0;
            mPlaying = true; mStart = Time.time;
            Console.WriteLine("[Audio] play " + clip.name);
        }
        public void Pause()
        {
            if (!isPlaying) return;
            mOffset += Time.time - mStart; mPlaying = false;
            Console.WriteLine("[Audio] pause " + clip.name);
        }
        public void Stop()
        {
            if (isPlaying) Console.WriteLine("[Audio] stop " + clip.name);
            mPlaying = false; mOffset = 0;
        }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip.length);
        }
    }

    public static class Microphone
    {
        static AudioClip sClip;
        static float sStart;
        static bool sLoop;
        // How many microphones the phone has: the host sets it.
        public static int DeviceCount { get; set; } = 1;
        public static string[] devices => Enumerable.Range(0, DeviceCount).Select(i => "Microphone " + i).ToArray();

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (DeviceCount == 0) return null;
            sClip = new AudioClip { name = "Microphone", length = lengthSec, samples = lengthSec * frequency, frequency = frequency };
            sStart = Time.time; sLoop = loop;
            Console.WriteLine("[Microphone] start " + lengthSec + " s at " + frequency + " Hz");
            return sClip;
        }
        public static bool IsRecording(string deviceName) => sClip != null && (sLoop || Time.time - sStart < sClip.length);
        /// <summary>
        /// With loop set, the position stops at the clip's end here, while Unity's wraps back to
        /// the start of the buffer.
        /// </summary>
        public static int GetPosition(string deviceName) => sClip == null ? 0 : (int)Math.Round(Math.Min(Time.time - sStart, sClip.length) * sClip.frequency);
        public static void End(string deviceName)
        {
            if (sClip != null) Console.WriteLine("[Microphone] end");
            sClip = null;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        byte[] mPixels;
        /// <summary>
        /// The format and mipChain arguments are ignored here: every texture holds three bytes per
        /// pixel and encodes to PNG without alpha, while Unity keeps an RGBA32 texture's alpha.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            mPixels = new byte[width * height * 3];
        }
        internal Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }

        // No renderer: the screen reads as blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++) { z.WriteByte(0); z.Write(mPixels, y * width * 3, width * 3); }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width); BigEndian(header, 4, height);
            header[8] = 8; header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
            }
            BigEndian(b, data.Length + 8, (int)~crc);
            s.Write(b);
        }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    // The phone's one camera.
    public class WebCamTexture : Texture
    {
        readonly string mDevice;
        readonly int mFps;
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera 0" } };
        public bool isPlaying { get; private set; }
        /// <summary>
        /// The requested size becomes the width and height at once here, while Unity reports a
        /// small placeholder size until the camera delivers frames, and then the size the device
        /// chose.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            mDevice = deviceName; width = requestedWidth; height = requestedHeight; mFps = requestedFPS;
        }
        public void Play() { isPlaying = true; Console.WriteLine("[Camera] play " + mDevice + " " + width + "x" + height + " at " + mFps + " fps"); }
        public void Stop() { if (isPlaying) Console.WriteLine("[Camera] stop " + mDevice); isPlaying = false; }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int subMeshCount { get; private set; } = 1;

        internal static Mesh Cube()
        {
            var v = new Vector3[8];
            for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
            return new Mesh
            {
                name = "Cube", vertices = v,
                triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 }
            };
        }

        // Joins the meshes, each moved by its instance's matrix; an empty instance is skipped, as Unity warns and does.
        // Unmerged, each instance is a submesh of its own.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            var v = new System.Collections.Generic.List<Vector3>();
            var t = new System.Collections.Generic.List<int>();
            foreach (CombineInstance c in combine.Where(c => c.mesh != null))
            {
                t.AddRange(c.mesh.triangles.Select(i => i + v.Count));
                v.AddRange(c.mesh.vertices.Select(p => c.transform.MultiplyPoint(p)));
            }
            vertices = v.ToArray();
            triangles = t.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : combine.Count(c => c.mesh != null);
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Reading mesh gives the shared mesh itself here, while Unity hands back the filter's own
        /// copy on first access.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class MeshRenderer : Behaviour
    {
        Material mOwn;
        public Material[] sharedMaterials { get; set; } = { new Material { name = "Default-Material" } };
        public Material sharedMaterial => sharedMaterials.FirstOrDefault();
        // Gives this renderer its own copy of its material.
        public Material material => mOwn ??= (Material)(sharedMaterials[0] = new Material { name = sharedMaterial?.name + " (Instance)", mainTexture = sharedMaterial?.mainTexture });
        internal override Component Copy() { var c = (MeshRenderer)base.Copy(); c.sharedMaterials = (Material[])sharedMaterials.Clone(); c.mOwn = null; return c; }
    }

    public abstract class Collider : Component
    {
        internal abstract bool LocalBox(out Vector3 min, out Vector3 max);

        // The ray is moved into the collider's local space, where its box is axis aligned.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!gameObject.activeInHierarchy || !LocalBox(out Vector3 min, out Vector3 max)) return false;
            Matrix4x4 w2l = transform.worldToLocalMatrix;
            Vector3 o = w2l.MultiplyPoint(ray.origin), d = w2l.MultiplyVector(ray.direction);
            // With near starting at 0, a ray whose origin lies inside the box hits at distance 0
            // here, while Unity reports no hit from inside a collider.
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
                float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b)); far = Math.Min(far, Math.Max(a, b));
                if (near > far) return false;
            }
            hitInfo = new RaycastHit { collider = this, distance = near, point = ray.origin + ray.direction * near };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        internal override bool LocalBox(out Vector3 min, out Vector3 max) { min = Vector3.one * -0.5f; max = Vector3.one * 0.5f; return true; }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// The mesh's bounding box stands for the mesh here, so rays hit the box and not the
        /// triangles, unlike Unity.
        /// </summary>
        internal override bool LocalBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            if (sharedMesh == null || sharedMesh.vertices.Length == 0) return false;
            min = sharedMesh.vertices.Aggregate(Vector3.Min); max = sharedMesh.vertices.Aggregate(Vector3.Max);
            return true;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Raycast(ray, out RaycastHit hit, maxDistance) && hit.distance < hitInfo.distance) hitInfo = hit;
            return hitInfo.collider != null;
        }
    }

    // One plain perspective projection shared by both directions; screen y grows upwards.
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        /// <summary>
        /// The first enabled camera is taken here, while Unity picks the enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
        float Scale => (float)Math.Tan(fieldOfView * Math.PI / 360) / (Screen.height / 2f);

        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position, transform.rotation * new Vector3((pos.x - Screen.width / 2f) * Scale, (pos.y - Screen.height / 2f) * Scale, 1));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + p.x / p.z / Scale, Screen.height / 2f + p.y / p.z / Scale, p.z);
        }
    }

    public class CanvasRenderer : Component
    {
        public Texture texture { get; private set; }
        public void SetTexture(Texture texture) { this.texture = texture; }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 sizeDelta { get; set; }
        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public class Image : Behaviour
    {
        public RectTransform rectTransform => (RectTransform)transform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; }
    }
}
