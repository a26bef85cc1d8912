// Stand-in for Unity's WWW, the download cache (Caching), AssetBundle, AssetBundleManifest and Resources.
// A request completes when it is created. The setting WWW_SERVER, when set, replaces the origin of every http(s) URL.
//
// Prefabs (Resources/<name> next to the assemblies) and asset bundles share one plain text format, a line an object:
//   PATH X,Y,Z [SX,SY,SZ] [COMPONENT ...]
// PATH is the object's path from its root ('/' between names, parents first); each root object is an asset named
// by it. X,Y,Z is the local position, SX,SY,SZ the local scale (1,1,1 when left out), COMPONENT a class name.
// A MeshFilter read from the file holds a unit cube mesh. A manifest bundle has lines
//   bundle NAME HASH [DEPENDENCY ...]
// and holds the asset AssetBundleManifest. '#' starts a comment line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone => true;
        public int bytesDownloaded => bytes.Length;
        public string text => Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            this.url = url;
            try { bytes = Fetch(url); }
            catch (Exception e) when (e is IOException || e is HttpRequestException || e is UnauthorizedAccessException || e is System.Threading.Tasks.TaskCanceledException || e is UriFormatException)
            {
                error = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + url : e.Message;
            }
        }

        WWW(string url, byte[] cached) { this.url = url; bytes = cached; }

        static byte[] Fetch(string url)
        {
            if (url.StartsWith("file://")) return File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
            string server = Environment.GetEnvironmentVariable("WWW_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                var uri = new Uri(url);
                url = server.TrimEnd('/') + uri.AbsolutePath;
                if (url.StartsWith("file://")) return Fetch(url);
            }
            using HttpResponseMessage response = sHttp.GetAsync(url).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
            return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
        }

        // The size comes from the PNG header.
        public Texture2D texture => bytes.Length < 24 ? new Texture2D(8, 8) :
            new Texture2D(bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19], bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23]);

        // Read once: every access gives the same bundle, as in Unity.
        AssetBundle mAssetBundle;
        public AssetBundle assetBundle => error == null ? mAssetBundle ??= new AssetBundle(Assets.Read(text), url) : null;

        /// <summary>
        /// The threeD and stream arguments are ignored, while Unity uses them to make the clip 3D
        /// or streamed. Only frequency, length and sample count are set, read through NLayer, so
        /// audio it cannot decode is logged and gives a clip without them.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            var clip = new AudioClip { name = "" };
            try
            {
                using var mp3 = new NLayer.MpegFile(new MemoryStream(bytes));
                clip.frequency = mp3.SampleRate;
                clip.length = (float)mp3.Duration.TotalSeconds;
                clip.samples = (int)(clip.length * clip.frequency);
            }
            catch (Exception e) { Debug.LogError("Can't decode audio " + url + ": " + e.Message); }
            return clip;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => Caching.Load(url, version.ToString());
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => Caching.Load(url, hash.ToString());

        /// <summary>
        /// This is empty here, while Unity's Dispose aborts a download still running and frees the
        /// request.
        /// </summary>
        public void Dispose() { }

        internal static WWW FromCache(string url, byte[] cached) => new WWW(url, cached);
    }

    public static class Caching
    {
        static string Folder => Path.Combine(Application.persistentDataPath, "UnityCache");

        // A copy is kept for each url and version and served again for the same pair.
        internal static WWW Load(string url, string version)
        {
            string key = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url + "\n" + version)));
            string file = Path.Combine(Folder, key);
            if (File.Exists(file)) return WWW.FromCache(url, File.ReadAllBytes(file));
            var www = new WWW(url);
            if (www.error == null) { Directory.CreateDirectory(Folder); File.WriteAllBytes(file, www.bytes); }
            return www;
        }

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            Console.WriteLine("[Caching] cache cleaned");
            return true;
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> mAssets;
        internal AssetBundle(Dictionary<string, Object> assets, string url) { mAssets = assets; name = url.Substring(url.LastIndexOf('/') + 1); }
        public Object LoadAsset(string name) => mAssets.TryGetValue(name, out Object asset) ? asset : null;
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;
    }

    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, string[]> mEntries = new Dictionary<string, string[]>();
        public string[] GetAllAssetBundles() => mEntries.Keys.ToArray();
        public Hash128 GetAssetBundleHash(string assetBundleName) => Hash128.Parse(mEntries[assetBundleName][0]);
        public string[] GetAllDependencies(string assetBundleName) => mEntries[assetBundleName].Skip(1).ToArray();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Dictionary<string, Object>> sLoaded = new Dictionary<string, Dictionary<string, Object>>();
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!sLoaded.TryGetValue(path, out var assets))
                sLoaded[path] = assets = File.Exists(file) ? Assets.Read(File.ReadAllText(file)) : new Dictionary<string, Object>();
            return assets.Values.OfType<T>().FirstOrDefault();
        }
    }

    static class Assets
    {
        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal static Dictionary<string, Object> Read(string text)
        {
            var assets = new Dictionary<string, Object>();
            var objects = new Dictionary<string, GameObject>();
            AssetBundleManifest manifest = null;
            foreach (string raw in text.Split('\n'))
            {
                string[] t = raw.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t[0].StartsWith("#")) continue;
                if (t[0] == "bundle")
                {
                    manifest ??= new AssetBundleManifest { name = "AssetBundleManifest" };
                    manifest.mEntries[t[1]] = t.Skip(2).ToArray();
                    continue;
                }
                int slash = t[0].LastIndexOf('/');
                var go = new GameObject(t[0].Substring(slash + 1), false);
                if (slash < 0) assets[go.name] = go;
                else go.transform.SetParent(objects[t[0].Substring(0, slash)].transform, false);
                objects[t[0]] = go;
                go.transform.localPosition = Vector(t[1]);
                int next = 2;
                if (t.Length > 2 && t[2].Contains(',')) go.transform.localScale = Vector(t[next++]);
                foreach (string component in t.Skip(next))
                {
                    Component c = go.AddComponent(TypeOf(component));
                    if (c is MeshFilter f) f.sharedMesh = Mesh.Cube();
                }
            }
            if (manifest != null) assets[manifest.name] = manifest;
            return assets;
        }

        static Vector3 Vector(string s)
        {
            float[] v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }

        static Type TypeOf(string name)
        {
            if (!sTypes.TryGetValue(name, out Type type))
                sTypes[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)) ?? throw new InvalidDataException("Unknown component " + name);
            return type;
        }
    }
}
