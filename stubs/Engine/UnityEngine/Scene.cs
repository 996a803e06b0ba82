// Stand-in for the engine's scene internals: the root list, component set-up, life-cycle calls by name,
// activation, destruction, Instantiate, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly object gate = new object();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Assembly engine = typeof(Scene).Assembly;
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        [ThreadStatic] static int fillDepth;

        class Inv { public MonoBehaviour mb; public string name; public float at, rate; public bool dead; }

        internal static void Clear()
        {
            lock (gate) { roots.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); }
        }

        // ---- hierarchy ----
        internal static void AddRoot(GameObject g) { lock (gate) if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { lock (gate) roots.Remove(g); }
        internal static List<GameObject> Roots()
        {
            var l = new List<GameObject>();
            lock (gate) foreach (GameObject g in roots) if (!g.isAsset && !g.destroyed) l.Add(g);
            return l;
        }
        internal static List<GameObject> AllInScene()
        {
            var l = new List<GameObject>();
            foreach (GameObject r in Roots()) Walk(r, l);
            return l;
        }
        static void Walk(GameObject g, List<GameObject> l)
        {
            l.Add(g);
            foreach (Transform k in g.transform.kids.ToArray()) Walk(k.go, l);
        }
        internal static List<Object> FindAll(Type t, bool activeOnly)
        {
            var l = new List<Object>();
            foreach (GameObject g in AllInScene())
            {
                if (activeOnly && !g.activeInHierarchy) continue;
                if (t.IsInstanceOfType(g)) l.Add(g);
                foreach (Component c in g.comps) if (t.IsInstanceOfType(c)) l.Add(c);
            }
            return l;
        }
        internal static Transform NewChild(Transform parent, string name)
        {
            var g = new GameObject(name);
            RemoveRoot(g);
            g.transform.parentT = parent;
            parent.kids.Add(g.transform);
            return g.transform;
        }

        // ---- components ----
        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
        }

        internal static Component Add(GameObject go, Type t)
        {
            if (t == typeof(Transform)) return go.transform;
            if (!CanAdd(t)) throw new ArgumentException("Cannot add component of type " + t);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = go;
            go.comps.Add(c);
            if (t.Assembly != engine)
            {
                fillDepth++;
                try { Fill(c); } finally { fillDepth--; }
            }
            if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            return c;
        }

        // What a scene would have set: null public GameObject/component fields get an existing component
        // of a game type from the scene, else a blank child named after the field; arrays start empty.
        static void Fill(Component c)
        {
            bool asset = IsAsset(c.go);
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), true)) continue;
                Type ft = f.FieldType;
                if (ft.IsArray)
                {
                    Type et = ft.GetElementType();
                    if (Fillable(et) && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(et, 0));
                    continue;
                }
                if (!Fillable(ft) || f.GetValue(c) != null || fillDepth > 3) continue;
                string path = asset ? null : EngineLoop.FieldPath?.Invoke(c, f.Name);
                object v = path == null ? Make(c.go, f.Name, ft, asset)
                    : ft == typeof(GameObject) ? GameObject.Find(path) : ft == typeof(Transform) ? GameObject.Find(path).transform : (object)GameObject.Find(path).GetComponent(ft);
                if (v != null) f.SetValue(c, v);
            }
        }
        static bool Fillable(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || Resources.IsBlankable(t);
        }
        static object Make(GameObject go, string name, Type t, bool asset)
        {
            if (t == typeof(GameObject)) return go.transform.Find(name).gameObject;
            if (t == typeof(Transform)) return go.transform.Find(name);
            if (!typeof(Component).IsAssignableFrom(t)) return Resources.Blank(t, name);
            if (t.Assembly != engine && !asset)
                foreach (Object o in FindAll(t, false)) return o;
            if (!CanAdd(t)) return null;
            return go.transform.Find(name).gameObject.GetComponent(t);
        }
        static bool IsAsset(GameObject g) { return g.transform.root.gameObject.isAsset; }
        internal static bool IsGameScript(Type t) { return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != engine; }

        // ---- life cycle ----
        internal static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.en && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            string key = t.FullName + ":" + name + ":" + args;
            lock (methods)
            {
                if (methods.TryGetValue(key, out MethodInfo m)) return m;
                for (Type x = t; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                    foreach (MethodInfo mi in x.GetMethods(Any))
                        if (mi.Name == name && mi.GetParameters().Length == args && !mi.ContainsGenericParameters) { m = mi; break; }
                methods[key] = m;
                return m;
            }
        }

        internal static bool Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            Invoke(mb, m, null);
            return true;
        }

        internal static bool CallWith(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Invoke(mb, m, new[] { value });
                return true;
            }
            return Call(mb, name);
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (now != was) Propagate(g, now);
        }
        static void Propagate(GameObject g, bool now)
        {
            foreach (Component c in g.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (now)
                {
                    if (!mb.awoken) Wake(mb);
                    else if (mb.en) Call(mb, "OnEnable");
                }
                else
                {
                    if (mb.awoken && mb.en) Call(mb, "OnDisable");
                    StopCoroutines(mb);
                }
                if (g.activeInHierarchy != now) return;
            }
            foreach (Transform k in g.transform.kids.ToArray()) if (k.go.selfActive) Propagate(k.go, now);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object o, float t)
        {
            if ((object)o == null) return;
            lock (gate) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }
        internal static void FlushDestroys()
        {
            var due = new List<Object>();
            lock (gate)
                for (int i = doomed.Count - 1; i >= 0; i--)
                    if (doomed[i].Value <= Time.time) { due.Insert(0, doomed[i].Key); doomed.RemoveAt(i); }
            foreach (Object o in due) DestroyNow(o);
        }
        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject g)
            {
                bool act = g.activeInHierarchy;
                if ((object)g.transform.parentT != null) g.transform.parentT.kids.Remove(g.transform); else RemoveRoot(g);
                Kill(g, act);
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of " + o.name);
            else if (o is Component c)
            {
                KillComponent(c, (object)c.go != null && c.go.activeInHierarchy);
                if ((object)c.go != null) c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }
        static void Kill(GameObject g, bool act)
        {
            foreach (Component c in g.comps.ToArray()) KillComponent(c, act);
            g.destroyed = true;
            foreach (Transform k in g.transform.kids.ToArray()) Kill(k.go, act && k.go.selfActive);
        }
        static void KillComponent(Component c, bool act)
        {
            if (c is MonoBehaviour mb)
            {
                if (act && mb.awoken && mb.en) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
                CancelInvokes(mb, null);
            }
            c.destroyed = true;
        }

        // Destroys every root object but those kept with DontDestroyOnLoad.
        internal static void ClearForLoad()
        {
            foreach (GameObject g in Roots()) if (!g.dontDestroy) DestroyNow(g);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object orig, Vector3? pos, Quaternion? rot)
        {
            if ((object)orig == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = orig as GameObject ?? (orig as Component)?.go;
            if ((object)src == null)
            {
                // An object outside any hierarchy is cloned shallowly here, so its reference
                // fields and arrays are shared with the original; Unity copies the serialized data
                // instead.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(orig, null);
                copy.id = new Object().id;
                copy.destroyed = false;
                copy.name = orig.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject dst = CopyTree(src, null, map, pairs);
            dst.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            if (pos.HasValue) dst.transform.position = pos.Value;
            if (rot.HasValue) dst.transform.rotation = rot.Value;
            if (dst.activeInHierarchy) Propagate(dst, true);
            return orig is GameObject ? dst : (Object)map[orig];
        }
        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            d.selfActive = s.selfActive; d.fixedScripts = s.fixedScripts;
            if ((object)parent != null) { RemoveRoot(d); d.transform.parentT = parent; parent.kids.Add(d.transform); }
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.lp = s.transform.lp; d.transform.lr = s.transform.lr; d.transform.ls = s.transform.ls;
            foreach (Component c in s.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = d;
                d.comps.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform k in s.transform.kids) CopyTree(k.go, d.transform, map, pairs);
            return d;
        }
        // Engine and NGUI components copy all their fields; game scripts copy what Unity serializes (public fields).
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool all = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(Any))
                {
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsNotSerialized) continue;
                    // Non-public fields are skipped even where Unity would serialize and copy
                    // them, as it does for private fields marked SerializeField.
                    if (!all && (!f.IsPublic || !Serialized(f.FieldType))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).en = b.en;
        }
        static bool Serialized(Type t)
        {
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out object n) ? n : v;
            // An NGUI event delegate is copied as Unity serializes it: a target inside the copy becomes the copy's.
            if (v is EventDelegate d && d.target != null && map.TryGetValue(d.target, out object to)) return new EventDelegate((MonoBehaviour)to, d.methodName);
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) l.Add(Remap(x, map));
                return l;
            }
            // Any other reference, such as an instance of a serializable plain class, is shared
            // between the original and the copy; Unity gives the copy its own instance.
            return v;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
        {
            var c = new Coroutine { owner = mb };
            if (e == null) { c.done = true; return c; }
            if (mb.destroyed || (object)mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(e);
            lock (gate) coroutines.Add(c);
            c.Step();
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour mb)
        {
            lock (gate) foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
        }
        internal static void RunCoroutines()
        {
            Coroutine[] list;
            lock (gate) { coroutines.RemoveAll(c => c.done); list = coroutines.ToArray(); }
            foreach (Coroutine c in list) if (c.Ready()) c.Step();
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            lock (gate) invokes.Add(new Inv { mb = mb, name = name, at = Time.time + time, rate = rate });
        }
        internal static void CancelInvokes(MonoBehaviour mb, string name)
        {
            lock (gate) foreach (Inv i in invokes) if (ReferenceEquals(i.mb, mb) && (name == null || i.name == name)) i.dead = true;
        }
        internal static void RunInvokes()
        {
            Inv[] list;
            lock (gate) { invokes.RemoveAll(i => i.dead || i.mb.destroyed); list = invokes.ToArray(); }
            foreach (Inv i in list)
            {
                if (i.dead || i.at > Time.time) continue;
                if (i.rate > 0) i.at += Math.Max(i.rate, Time.deltaTime); else i.dead = true;
                if (!Call(i.mb, i.name)) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
            }
        }

        // ---- frame ----
        internal static List<MonoBehaviour> ActiveBehaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (GameObject g in AllInScene())
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps) if (c is MonoBehaviour mb && mb.en && mb.awoken) l.Add(mb);
            return l;
        }
        internal static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.en && mb.go.activeInHierarchy; }
    }
}
