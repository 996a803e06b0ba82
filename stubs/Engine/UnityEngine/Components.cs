// Stand-in for the UnityEngine built-in components and assets (Camera, Renderer, Collider, AudioSource, Animation,
// ParticleSystem, Texture2D, Sprite, AudioClip, TextAsset, Material), attributes and enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 1f, fieldOfView = 60f, nearClipPlane = -10f, farClipPlane = 10f, depth;
        public int cullingMask = -1;
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in Scene.FindAll(typeof(Camera), true))
                {
                    var c = (Camera)o;
                    if (c.tag == "MainCamera") return c;
                    if ((object)first == null) first = c;
                }
                return first;
            }
        }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        // Orthographic mapping: the screen's height spans 2 * orthographicSize world units around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float k = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / k + Screen.width / 2f, (w.y - c.y) / k + Screen.height / 2f, w.z - c.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(o, Vector3.forward);
        }
    }

    public class Material : Object
    {
        public int renderQueue = 3000;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { if ((object)source != null) { renderQueue = source.renderQueue; color = source.color; mainTexture = source.mainTexture; name = source.name; } }
    }

    public class Renderer : Component
    {
        Material shared, own;
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial { get { return shared ?? (shared = new Material()); } set { shared = value; own = null; } }
        public Material material { get { return own ?? (own = new Material(sharedMaterial)); } set { own = value; } }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
        bool playing;
        float startedAt;
        public bool isPlaying
        {
            get { return playing && (loop || Time.time - startedAt < ((object)clip == null ? 0f : clip.length)); }
        }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public class AnimationState
    {
        public string name;
        public float length = 1f, time, speed = 1f, weight = 1f;
        public bool enabled;
        public float normalizedTime { get { return time / length; } set { time = value * length; } }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        string current;
        float startedAt;
        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        public bool Play() { return Play((object)clip == null ? "default" : clip.name); }
        public bool Play(string name) { current = name; startedAt = Time.time; this[name].enabled = true; return true; }
        public void Stop() { current = null; }
        public void Stop(string name) { if (current == name) current = null; }
        public bool isPlaying { get { return current != null && Time.time - startedAt < this[current].length; } }
        public bool IsPlaying(string name) { return current == name && isPlaying; }
    }
    public class AnimationClip : Object { public float length = 1f; }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public void Play(string stateName) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop, playOnAwake = true;
        bool playing;
        float startedAt;
        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playing = false; }
        public void Clear() { }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        int w, h;
        Color[] px;
        byte[] data;
        public TextureFormat format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; this.format = format; }
        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }
        Color[] Px { get { return px ?? (px = new Color[Math.Max(0, w * h)]); } }
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return Color.clear;
            return Px[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Px[y * w + x] = c; }
        public Color[] GetPixels() { return (Color[])Px.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != w * h) throw new ArgumentException("Array size must be at least width*height");
            px = (Color[])colors.Clone();
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public byte[] GetRawData() { return data; }
        // Keeps the bytes and reads the size from a PNG or JPEG header; pixels are not decoded.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            px = null;
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                w = BE(bytes, 16, 4); h = BE(bytes, 20, 4); format = TextureFormat.RGBA32;
                return true;
            }
            if (bytes.Length > 4 && bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                for (int i = 2; i + 9 < bytes.Length;)
                {
                    if (bytes[i] != 0xFF) { i++; continue; }
                    int m = bytes[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = BE(bytes, i + 5, 2); w = BE(bytes, i + 7, 2); format = TextureFormat.RGB24;
                        return true;
                    }
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                    i += 2 + BE(bytes, i + 2, 2);
                }
            }
            w = h = 8;
            return false;
        }
        static int BE(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | b[at + i]; return v; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
    }

    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public byte[] bytes { get { return data; } }
    }
}
