// Stand-in for UnityEngine.Object, Component, Behaviour, GameObject and Transform: the scene hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        internal int id = System.Threading.Interlocked.Increment(ref nextId);
        internal bool destroyed;
        string objName = "";
        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            if (da || db) return da && db;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object o) { Scene.QueueDestroy(o, 0f); }
        public static void Destroy(Object o, float t) { Scene.QueueDestroy(o, t); }
        public static void DestroyObject(Object o) { Scene.QueueDestroy(o, 0f); }
        public static void DestroyObject(Object o, float t) { Scene.QueueDestroy(o, t); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o is Component c ? c.gameObject : null);
            // This stub marks the root of the object's hierarchy, so calling it on a child keeps
            // the whole root alive; Unity applies DontDestroyOnLoad only to root objects and logs
            // a warning for others.
            if ((object)g != null) g.transform.root.gameObject.dontDestroy = true;
        }
        public static Object Instantiate(Object original) { return Scene.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Scene.Clone(original, position, rotation); }
        public static Object[] FindObjectsOfType(Type type) { return Scene.FindAll(type, true).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return (object)go == null ? null : go.transform; } }
        public override string name
        {
            get { return (object)go != null ? go.name : base.name; }
            set { if ((object)go != null) go.name = value; else base.name = value; }
        }
        /// <summary>
        /// Unity's shortcut properties return null when the component is missing; this getter goes
        /// through GetComponent, which may add one.
        /// </summary>
        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
        public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled
        {
            get { return en; }
            set
            {
                if (en == value) return;
                en = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && (object)go != null && go.activeInHierarchy)
                    Scene.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        readonly Transform tr;
        internal bool selfActive = true, dontDestroy, isAsset, fixedScripts;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            Scene.AddRoot(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return selfActive && !destroyed && ((object)tr.parentT == null ? !isAsset : tr.parentT.go.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (value == selfActive) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Scene.ActiveChanged(this, was);
        }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component { return (T)Scene.Add(this, typeof(T)); }
        public Component AddComponent(Type t) { return Scene.Add(this, t); }
        // GetComponent adds the component when the object has none (a scene would have held it).
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            Component c = GetComponentIfAny(t);
            // Unity returns null when nothing matches. Here the lookup adds a component instead,
            // unless the type can't be added or the object has fixedScripts set and the type is a
            // game script.
            if ((object)c == null && Scene.CanAdd(t) && !(fixedScripts && Scene.IsGameScript(t))) c = Scene.Add(this, t);
            return c;
        }
        public T GetComponentIfAny<T>() where T : Component { return (T)GetComponentIfAny(typeof(T)); }
        public Component GetComponentIfAny(Type t)
        {
            foreach (Component c in comps) if (t.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() where T : Component
        {
            var l = new List<T>();
            foreach (Component c in comps) if (c is T x) l.Add(x);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>(false);
            // When the tree has no match, this falls back to GetComponent, which can add a
            // component on this object; Unity returns null instead.
            return all.Length > 0 ? all[0] : GetComponent<T>();
        }
        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> l) where T : Component
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (Component c in g.comps) if (c is T x) l.Add(x);
            foreach (Transform k in g.tr.kids.ToArray()) Collect(k.go, inactive, l);
        }

        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour mb && Scene.CallWith(mb, method, value)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogWarning("SendMessage " + method + " has no receiver on " + name);
        }

        // Finds an object by name, or by a path from a root object; makes a blank one when none exists.
        public static GameObject Find(string path)
        {
            string[] segs = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0) return null;
            if (segs.Length == 1 && !path.StartsWith("/"))
            {
                GameObject found = null;
                foreach (GameObject g in Scene.AllInScene())
                    if (g.name == segs[0]) { if (g.activeInHierarchy) return g; if ((object)found == null) found = g; }
                return found ?? new GameObject(segs[0]);
            }
            GameObject root = null;
            foreach (GameObject g in Scene.Roots())
                if (g.name == segs[0] && ((object)root == null || g.activeInHierarchy && !root.activeInHierarchy)) root = g;
            if ((object)root == null) root = new GameObject(segs[0]);
            return segs.Length == 1 ? root : root.transform.Find(string.Join("/", segs, 1, segs.Length - 1)).gameObject;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (GameObject g in Scene.AllInScene()) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        public bool hasChanged = true;

        internal Transform() { }
        public Transform parent { get { return parentT; } set { SetParent(value); } }
        // Keeps the world position, as Unity's parent setter does.
        void SetParent(Transform p)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (Transform t = p; (object)t != null; t = t.parentT) if (ReferenceEquals(t, this)) return;
            Vector3 wp = position;
            bool was = go.activeInHierarchy;
            if ((object)parentT != null) parentT.kids.Remove(this); else Scene.RemoveRoot(go);
            parentT = p;
            if ((object)p != null) p.kids.Add(this); else Scene.AddRoot(go);
            position = wp;
            hasChanged = true;
            Scene.ActiveChanged(go, was);
        }
        public Transform root { get { Transform t = this; while ((object)t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild(int i) { return kids[i]; }
        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

        // Finds a child by name or '/' path; each missing segment is made as a new blank child.
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string seg in path.Split('/'))
            {
                if (seg.Length == 0) continue;
                if (seg == "..") { cur = cur.parentT ?? cur; continue; }
                Transform next = null;
                foreach (Transform k in cur.kids) if (k.go.name == seg && !k.go.destroyed) { next = k; break; }
                // Unity's Find returns null for a missing child instead.
                cur = next ?? Scene.NewChild(cur, seg);
            }
            return cur;
        }
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 localPosition { get { return lp; } set { lp = value; hasChanged = true; } }
        public Vector3 localScale { get { return ls; } set { ls = value; hasChanged = true; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; hasChanged = true; } }
        public Vector3 lossyScale { get { return (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
        public Vector3 position
        {
            get { return (object)parentT == null ? lp : parentT.TransformPoint(lp); }
            set { localPosition = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return (object)parentT == null ? lr : parentT.rotation * lr; }
            set { localRotation = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Parent rotation is not applied here, so position, its setter and InverseTransformPoint
        /// use only the parent's position and scale; Unity's TransformPoint also rotates the point.
        /// </summary>
        Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
        public void LookAt(Vector3 target, Vector3 up) { rotation = Quaternion.LookRotation(target - position, up); }
    }
}
