// Stand-in for the Unity player loop: the frame runner, the scene list, input and a text view of the hierarchy.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Scene name -> builder; Application.LoadLevel(name) runs the builder after clearing the scene.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        // The asset type an untyped Resources.Load(path) stands for when no file holds it (default: a prefab).
        public static Func<string, Type> AssetType;
        // The path from a root of the scene object a script's null public field was set to (null: a blank child named after the field).
        public static Func<Component, string, string> FieldPath;
        // Gives a prefab its game scripts and marks it complete: GetComponent adds no other game script to it or its copies.
        public static void PrefabScripts(GameObject prefab, params Type[] scripts)
        {
            foreach (Type t in scripts) if (prefab.GetComponentIfAny(t) == null) prefab.AddComponent(t);
            prefab.fixedScripts = true;
        }
        public static event Action Quitting;
        public static event Action<string> Logged;
        public static bool QuitRequested { get; private set; }

        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        public static string LevelName { get; private set; } = "";
        internal static Vector3 mouse;
        static readonly object gate = new object();
        static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly List<Action> posted = new List<Action>();
        static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        static double lastFrame = -1;

        internal static void Write(string line)
        {
            Console.WriteLine(line);
            Logged?.Invoke(line);
        }

        // ---- frame ----
        // One frame: input, posted actions, scene loads, Start, FixedUpdate (once), Update, coroutines, Invoke, LateUpdate, destroys.
        // deltaTime is the real time since the last frame (at most 0.1 s) unless given.
        public static void RunFrame() { RunFrame(-1f); }
        public static void RunFrame(float deltaTime)
        {
            double now = clock.Elapsed.TotalSeconds;
            float dt = deltaTime >= 0 ? deltaTime : lastFrame < 0 ? 0.02f : (float)Math.Min(0.1, now - lastFrame);
            lastFrame = now;
            Time.deltaTime = dt;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            lock (gate)
            {
                keysNow.Clear();
                keysNow.UnionWith(keysQueued);
                keysQueued.Clear();
            }
            Action[] todo;
            lock (gate) { todo = posted.ToArray(); posted.Clear(); }
            foreach (Action a in todo) Guard(a);
            DoLoads();

            foreach (MonoBehaviour mb in Scene.ActiveBehaviours())
                if (!mb.started && Scene.Live(mb)) { mb.started = true; Scene.Call(mb, "Start"); }
            foreach (MonoBehaviour mb in Scene.ActiveBehaviours())
                if (mb.started && Scene.Live(mb)) Scene.Call(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Scene.ActiveBehaviours())
                if (mb.started && Scene.Live(mb)) Scene.Call(mb, "Update");
            Scene.RunCoroutines();
            Scene.RunInvokes();
            foreach (MonoBehaviour mb in Scene.ActiveBehaviours())
                if (mb.started && Scene.Live(mb)) Scene.Call(mb, "LateUpdate");
            Scene.FlushDestroys();
            DoLoads();
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Runs an action on the frame thread at the start of the next frame.
        public static void Post(Action action) { lock (gate) posted.Add(action); }

        // Clears the scene, pending work, cached assets, prefs held in memory (they are read again from the file), time and input.
        public static void Reset()
        {
            foreach (GameObject g in Scene.Roots()) Scene.DestroyNow(g);
            Scene.Clear();
            Resources.Forget();
            PlayerPrefs.Forget();
            lock (gate) { loads.Clear(); posted.Clear(); keysQueued.Clear(); keysNow.Clear(); }
            Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
            lastFrame = -1; LevelName = ""; mouse = Vector3.zero; QuitRequested = false;
        }

        // ---- scenes ----
        internal static AsyncOperation QueueLoad(string name)
        {
            var op = new AsyncOperation();
            lock (gate) loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }
        // Loads a scene now: destroys every root object not kept with DontDestroyOnLoad, then builds the scene.
        public static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out Action build)) { Debug.LogError("Level '" + name + "' couldn't be loaded: not in the scene list"); return; }
            Scene.ClearForLoad();
            LevelName = name;
            Guard(build);
        }
        static void DoLoads()
        {
            while (true)
            {
                KeyValuePair<string, AsyncOperation> next;
                lock (gate)
                {
                    if (loads.Count == 0) return;
                    next = loads[0];
                    loads.RemoveAt(0);
                }
                LoadScene(next.Key);
                next.Value.isDone = true;
            }
        }

        internal static void RequestQuit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in Scene.ActiveBehaviours()) Scene.Call(mb, "OnApplicationQuit");
            Quitting?.Invoke();
        }
        // Sends OnApplicationPause(paused) to every active behaviour.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Scene.ActiveBehaviours()) Scene.CallWith(mb, "OnApplicationPause", paused);
        }

        // ---- input ----
        public static void PressKey(KeyCode key) { lock (gate) keysQueued.Add(key); }
        internal static bool KeyDown(KeyCode key) { lock (gate) return keysNow.Contains(key); }
        public static void SetMousePosition(float x, float y) { mouse = new Vector3(x, y, 0); }

        // ---- the scene as text ----
        public static List<GameObject> RootObjects() { return Scene.Roots(); }
        public static string PathOf(GameObject g)
        {
            var sb = new StringBuilder(g.name);
            for (Transform t = g.transform.parent; (object)t != null; t = t.parent) sb.Insert(0, t.gameObject.name + "/");
            return sb.ToString();
        }
        // Every active object with its path, depth first in hierarchy order.
        public static List<KeyValuePair<string, GameObject>> ActiveObjects()
        {
            var l = new List<KeyValuePair<string, GameObject>>();
            foreach (GameObject r in Scene.Roots()) Walk(r, r.name, l);
            return l;
        }
        static void Walk(GameObject g, string path, List<KeyValuePair<string, GameObject>> l)
        {
            if (!g.activeSelf) return;
            l.Add(new KeyValuePair<string, GameObject>(path, g));
            foreach (Transform k in g.transform.kids.ToArray()) Walk(k.gameObject, path + "/" + k.gameObject.name, l);
        }
        // Finds an existing object by path from a root (no blank object is made); null when none.
        public static GameObject FindExisting(string path)
        {
            string[] segs = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0) return null;
            GameObject best = null;
            foreach (GameObject r in Scene.Roots())
            {
                if (r.name != segs[0]) continue;
                GameObject g = r;
                for (int i = 1; i < segs.Length && (object)g != null; i++)
                {
                    GameObject found = null;
                    foreach (Transform k in g.transform.kids)
                        if (k.gameObject.name == segs[i] && ((object)found == null || k.gameObject.activeSelf && !found.activeSelf)) found = k.gameObject;
                    g = found;
                }
                if ((object)g != null && ((object)best == null || g.activeInHierarchy && !best.activeInHierarchy)) best = g;
            }
            return best;
        }
    }
}
