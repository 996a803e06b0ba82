// Stand-in for the UnityEngine static services: Application, PlayerPrefs, SystemInfo, Time, Screen, Debug, Input,
// Handheld, Physics, Resources, and the Android bridge (a no-op; reached only when UNITY_PLATFORM names Android).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        // UNITY_PLATFORM (a RuntimePlatform name, e.g. Android), else a desktop player.
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out p) ? p : RuntimePlatform.WindowsPlayer;
            }
        }
        /// <summary>
        /// A fixed value: the stub always reports a LAN connection, unlike Unity, which reports the
        /// device's actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always Chinese here, whatever the machine's language; Unity reports the operating
        /// system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Chinese; } }

        // UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/Program.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Program");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        // UNITY_DATA_PATH, else persistentDataPath/Data.
        public static string dataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(persistentDataPath, "Data");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void LoadLevel(string name) { EngineLoop.QueueLoad(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.QueueLoad(name); }
        public static void Quit() { EngineLoop.RequestQuit(); }
    }

    // Kept in PlayerPrefs.json under persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, string[]> prefs;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Forget() { lock (gate) prefs = null; }
        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, string[]>();
                try
                {
                    if (System.IO.File.Exists(File))
                        prefs = JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(File)) ?? prefs;
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + File + ": " + e.Message); }
                return prefs;
            }
        }
        static string Get(string key, string kind)
        {
            lock (gate) return Prefs.TryGetValue(key, out string[] v) && v[0] == kind ? v[1] : null;
        }
        static void Set(string key, string kind, string value)
        {
            // Each Set rewrites the whole JSON file at once; Unity keeps changes in memory until
            // Save or quit.
            lock (gate) { Prefs[key] = new[] { kind, value }; Write(); }
        }
        static void Write() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Prefs)); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "f");
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i", value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
        public static void Save() { lock (gate) Write(); }
    }

    // The machine's id: made on its first use and kept in the file deviceid under persistentDataPath.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "deviceid");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static int frameCount;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and settable here; in Unity width and height are read-only and give
        /// the actual screen size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Debug
    {
        public static void Log(object message) { EngineLoop.Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { EngineLoop.Write("Warning: " + (message ?? "Null")); }
        public static void LogError(object message) { EngineLoop.Write("Error: " + (message ?? "Null")); }
        public static void LogException(Exception e) { EngineLoop.Write("Exception: " + e); }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return EngineLoop.mouse; } }
        public static bool GetKeyDown(KeyCode key) { return EngineLoop.KeyDown(key); }
        /// <summary>
        /// No touch is ever reported, so GetTouch throws for every index; in Unity it throws only
        /// past the current touch count.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs a line; nothing vibrates.
        /// </summary>
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    public static class Physics
    {
        // The ray runs along +z: it hits the nearest active, enabled box collider whose box holds its x, y within distance.
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default(RaycastHit);
            float best = float.MaxValue;
            // Only box colliders are tested and ray.direction is ignored; of the hit, only
            // collider is filled, while Unity also sets point, normal and distance.
            foreach (Object o in Scene.FindAll(typeof(BoxCollider), true))
            {
                var b = (BoxCollider)o;
                Vector3 s = b.transform.lossyScale, c = b.transform.position + Vector3.Scale(s, b.center), h = Vector3.Scale(s, b.size) * 0.5f;
                float z = c.z - Math.Abs(h.z) - ray.origin.z;
                if (!b.enabled || Math.Abs(ray.origin.x - c.x) > Math.Abs(h.x) || Math.Abs(ray.origin.y - c.y) > Math.Abs(h.y)) continue;
                if (z > distance || c.z + Math.Abs(h.z) < ray.origin.z || z >= best) continue;
                best = z;
                hit.collider = b;
            }
            return hit.collider != null;
        }
    }

    // Text files under any Resources folder of the game's sources; blank placeholders for everything else.
    public static class Resources
    {
        static readonly object gate = new object();
        static Dictionary<string, string> index;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Forget() { lock (gate) cache.Clear(); }

        static string SourceRoot()
        {
            string env = Environment.GetEnvironmentVariable("GAME_SOURCE_ROOT");
            if (!string.IsNullOrEmpty(env))
                return System.IO.File.Exists(Path.Combine(env, "src", "Assembly-CSharp.csproj")) ? Path.Combine(env, "src") : env;
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (System.IO.File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj"))) return Path.Combine(d.FullName, "src");
            return null;
        }
        static Dictionary<string, string> Index()
        {
            if (index != null) return index;
            var ix = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string root = SourceRoot();
            if (root != null)
                foreach (string dir in Directory.EnumerateDirectories(root, "Resources", SearchOption.AllDirectories))
                    foreach (string f in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                    {
                        string ext = Path.GetExtension(f).ToLowerInvariant();
                        if (ext == ".meta" || ext == ".cs") continue;
                        string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                        rel = rel.Substring(0, rel.Length - ext.Length);
                        if (!ix.ContainsKey(rel)) ix[rel] = f;
                    }
            return index = ix;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            lock (gate)
            {
                string key = path + "|" + type.FullName;
                if (cache.TryGetValue(key, out Object o) && o) return o;
                o = Make(path, type);
                if ((object)o != null) cache[key] = o;
                return o;
            }
        }
        static Object Make(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Index().TryGetValue(path.TrimStart('/'), out string file);
            if (type == typeof(Object))
            {
                string ext = file == null ? null : Path.GetExtension(file).ToLowerInvariant();
                // A path with no file gives a blank GameObject here (or the type AssetType names),
                // where Unity's Resources.Load returns null.
                if (file == null) type = EngineLoop.AssetType?.Invoke(path) ?? typeof(GameObject);
                else type = ext == ".png" || ext == ".jpg" ? typeof(Texture2D) : ext == ".mp3" || ext == ".wav" || ext == ".ogg" ? typeof(AudioClip) : typeof(TextAsset);
            }
            if (type == typeof(TextAsset))
                return file == null ? null : new TextAsset { name = name, data = System.IO.File.ReadAllBytes(file) };
            if (file != null && (type == typeof(Texture2D) || type == typeof(Texture)))
            {
                var t = new Texture2D(2, 2) { name = name };
                t.LoadImage(System.IO.File.ReadAllBytes(file));
                return t;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g;
                if (cache.TryGetValue(path + "|" + typeof(GameObject).FullName, out Object known) && known) g = (GameObject)known;
                else
                {
                    g = new GameObject(name);
                    g.isAsset = true;
                    Scene.RemoveRoot(g);
                    cache[path + "|" + typeof(GameObject).FullName] = g;
                }
                return typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : g;
            }
            // Sprites, audio clips and materials (even with a file) and textures with no file come
            // back as blank placeholders, where Unity would load the asset or return null.
            return Blank(type, name);
        }
        internal static bool IsBlankable(Type t)
        {
            return t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material);
        }
        internal static Object Blank(Type t, string name)
        {
            Object o = null;
            if (t == typeof(Texture2D) || t == typeof(Texture)) o = new Texture2D(2, 2);
            else if (t == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            else if (t == typeof(AudioClip)) o = new AudioClip();
            else if (t == typeof(Material)) o = new Material();
            if ((object)o != null) o.name = name;
            return o;
        }

        /// <summary>
        /// Unloads nothing; the operation is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var l = Scene.FindAll(type, false);
            lock (gate)
                foreach (Object o in cache.Values)
                {
                    if (!o) continue;
                    if (type.IsInstanceOfType(o) && !l.Contains(o)) l.Add(o);
                    if (o is GameObject g) foreach (Component c in g.GetComponentsInChildren<Component>(true)) if (type.IsInstanceOfType(c) && !l.Contains(c)) l.Add(c);
                }
            return l.ToArray();
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        /// <summary>
        /// Ignores every argument and calls nothing, unlike Unity, which calls into Java.
        /// </summary>
        public void CallStatic(string method, params object[] args) { }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
