// Stand-in for the UnityEngine built-in components and assets (Camera, Renderer, Collider, AudioSource, Animation,
// ParticleSystem, Texture2D, Sprite, AudioClip, TextAsset, Material), attributes and enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319
    }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public class Camera : Behaviour
    {
        public float orthographicSize = 1f;
        public int cullingMask = -1;
        public static Camera main
        {
            get
            {
                // With no camera tagged MainCamera, this stub falls back to the first camera
                // found, unlike Unity, which returns null.
                Camera first = null;
                foreach (Object o in Scene.FindAll(typeof(Camera), true))
                {
                    if (((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
                    if ((object)first == null) first = (Camera)o;
                }
                return first;
            }
        }
        // Orthographic mapping: the screen's height spans 2 * orthographicSize world units around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Every camera is treated as orthographic and unrotated here, while Unity uses the
            // camera's real projection and rotation.
            float k = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1)); }
    }

    public class Material : Object
    {
        public int renderQueue = 3000;
    }

    public class Renderer : Component
    {
        Material shared;
        /// <summary>
        /// With no material set, this stub makes and keeps a new one, unlike Unity, which returns
        /// null.
        /// </summary>
        public Material sharedMaterial { get { return shared ?? (shared = new Material()); } set { shared = value; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }

    public class AudioClip : Object
    {
        public float length;
    }

    // Plays nothing; isPlaying holds for the clip's length (or until Stop when looping).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        bool playing;
        float startedAt;
        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < ((object)clip == null ? 0f : clip.length)); } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
    }

    public class AnimationState
    {
        public float length = 1f, time;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState this[string name]
        {
            get
            {
                // An unknown name adds a new state of length 1 here, unlike Unity, which returns
                // null.
                if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
                return s;
            }
        }
    }

    public class Animator : Behaviour { }

    // Emits nothing; isPlaying holds for duration seconds after Play.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        bool playing;
        float startedAt;
        public bool isPlaying { get { return playing && Time.time - startedAt < duration; } }
        public void Play() { playing = true; startedAt = Time.time; }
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
            return Px[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Px[y * w + x] = c; }
        public Color[] GetPixels() { return (Color[])Px.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != w * h) throw new ArgumentException("Array size must be at least width*height");
            px = (Color[])colors.Clone();
        }
        /// <summary>
        /// Does nothing here, while Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        // Keeps the bytes and reads the size from a PNG header; pixels are not decoded.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            px = null;
            // Only PNG gives true here; JPG data, which Unity decodes, counts as a failure.
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                w = BE(bytes, 16, 4); h = BE(bytes, 20, 4); format = TextureFormat.RGBA32;
                return true;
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
        /// <summary>
        /// The pivot is dropped here, while Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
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
