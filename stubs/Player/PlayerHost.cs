// The Unity player's part for this game: the scene list, the frame loop and the typed commands.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class PlayerHost
{
    // Scene name (LanraVio.ScriptVariable) -> the script on the scene's root object.
    public static readonly Dictionary<string, string> SceneScripts = new Dictionary<string, string>
    {
        { "scene_loading", "Scene_Loading" }, { "scene_login", "Scene_Login" }, { "scene_lobby", "Scene_Lobby" },
        { "scene_tablelist", "Scene_ArenaList" }, { "scene_contestlist", "Scene_ContestList" }, { "scene_table", "Scene_Table" },
        { "scene_guide", "Scene_Guide" }, { "scene_switch", "Scene_Switch" }, { "SlotMachine", "Slot_Machine" },
    };
    // Scene objects the game's code reaches both through a script's field and by a path ("Type.field" or any "field"):
    // the field holds the object at that path, as the scene had it.
    public static readonly Dictionary<string, string> FieldPaths = new Dictionary<string, string>
    {
        { "baseRoot", "UI Root" }, { "Scene_Lobby.mailPanel", "UI Root/MailBoxPanel" }, { "Scene_Lobby.UserinfoGameObject", "UI Root/info" },
        { "UserInfomationPanel.MyFriendPanel", "UI Root/info/MyFriends" }, { "Scene_Lobby.PortraitSelectPanel", "UI Root/PortraitSelectPanel" },
        { "PortaitPanelSelect.GridTransform", "UI Root/PortraitSelectPanel/Scroll View/Grid" }, { "MyFriendsPanel.FriendsGrid", "UI Root/info/MyFriends/Scroll View/Grid" },
        { "MyFriendsPanelTable.FriendsGrid", "UI Root/info/MyFriends/FriendsScrollView/FriendsGrid" },
    };
    public const double FrameSeconds = 1.0 / 30;
    public readonly Assembly Game = Assembly.Load("Assembly-CSharp");

    // Clears the engine's scene and registers the scene list and what the game's Resources folders hold.
    public PlayerHost()
    {
        EngineLoop.Reset();
        EngineLoop.AssetType = AssetType;
        EngineLoop.FieldPath = (c, f) => FieldPaths.TryGetValue(c.GetType().Name + "." + f, out string p) || FieldPaths.TryGetValue(f, out p) ? p : null;
        foreach (var s in SceneScripts)
        {
            string script = s.Value;
            EngineLoop.Scenes[s.Key] = () => Build(script);
        }
        SceneContent.Prefabs();
    }

    // The game loads prefabs from the top folder, prefabs/ and li_zi/, sounds from sound/, text from config/, pictures from the rest.
    public static Type AssetType(string path)
    {
        string dir = path.Contains('/') ? path.Substring(0, path.IndexOf('/')) : "";
        switch (dir)
        {
            case "": case "prefabs": case "li_zi": return typeof(GameObject);
            case "sound": return typeof(AudioClip);
            case "config": return typeof(TextAsset);
            default: return typeof(Texture2D);
        }
    }

    public Type GameType(string name)
    {
        return Game.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name);
    }

    // Every scene has the NGUI root with its camera; the scene script sits on an object of its own name under
    // the root, where its code looks for the UIRoot (the slot machine's and the lobby's on the UI camera, where their scripts look for them).
    void Build(string script)
    {
        var root = new GameObject("UI Root");
        root.AddComponent<UIRoot>();
        var cam = new GameObject("Camera");
        cam.transform.parent = root.transform;
        cam.AddComponent<Camera>();
        cam.AddComponent<UICamera>();
        Type t = GameType(script);
        if (t == null) { Debug.LogError("scene script " + script + " not found"); return; }
        GameObject holder = cam;
        if (script != "Slot_Machine" && script != "Scene_Lobby")
        {
            holder = new GameObject(script);
            holder.transform.parent = root.transform;
        }
        holder.AddComponent(t);
        SceneContent.Add(script, root);
    }

    public bool Quit { get { return quit || EngineLoop.QuitRequested; } }
    bool quit;

    public void Load(string scene) { EngineLoop.LoadScene(scene); }

    // Runs one frame, then sleeps out the rest of the frame's time.
    public void Frame()
    {
        var sw = Stopwatch.StartNew();
        EngineLoop.RunFrame();
        int rest = (int)((FrameSeconds - sw.Elapsed.TotalSeconds) * 1000);
        if (rest > 0) System.Threading.Thread.Sleep(rest);
    }

    // Runs frames until the condition holds (true) or the time is up (false).
    public bool Pump(Func<bool> until, double timeoutSeconds)
    {
        var sw = Stopwatch.StartNew();
        while (true)
        {
            if (until != null && until()) return true;
            if (sw.Elapsed.TotalSeconds >= timeoutSeconds || Quit) return until == null;
            Frame();
        }
    }

    // Runs one typed command and returns what it prints.
    public string Execute(string line)
    {
        List<string> a = Split(line);
        if (a.Count == 0) return "";
        string rest = line.Trim();
        rest = rest.Length > a[0].Length ? rest.Substring(a[0].Length).Trim() : "";
        try
        {
            switch (a[0])
            {
                case "show": return Show(rest.Length > 0 ? Unquote(rest) : null);
                case "set":
                    if (a.Count < 2) return "usage: set PATH TEXT\n";
                    return Set(a[1], a.Count > 2 ? string.Join(" ", a.Skip(2)) : "");
                case "click": return Click(Unquote(rest));
                case "call": return Call(a.Skip(1).ToList());
                case "key":
                    if (a.Count < 2 || !Enum.TryParse(a[1], true, out KeyCode k)) return "error: unknown key " + rest + "\n";
                    EngineLoop.PressKey(k);
                    return "";
                case "mouse":
                    EngineLoop.SetMousePosition(F(a[1]), F(a[2]));
                    return "";
                case "pause": case "resume": EngineLoop.Pause(a[0] == "pause"); return "";
                case "wait": Pump(null, F(a[1])); return "";
                case "quit": quit = true; return "";
                default: return "error: unknown command " + a[0] + "\n";
            }
        }
        catch (Exception e) { return "error: " + (e is TargetInvocationException ? e.InnerException : e) + "\n"; }
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    static string Unquote(string s) { return s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s; }
    static List<string> Split(string line)
    {
        var l = new List<string>();
        var sb = new StringBuilder();
        bool q = false, any = false;
        foreach (char c in line.Trim())
        {
            if (c == '"') { q = !q; any = true; }
            else if (c == ' ' && !q) { if (any) l.Add(sb.ToString()); sb.Clear(); any = false; }
            else { sb.Append(c); any = true; }
        }
        if (any) l.Add(sb.ToString());
        return l;
    }

    // An object by its path from a root, else the first active object whose path ends with it; a last segment
    // "name[n]" is the n-th (from 1) of the same-named children.
    public GameObject Find(string path)
    {
        int br = path.IndexOf('[');
        if (br > 0 && path.EndsWith("]") && int.TryParse(path.Substring(br + 1, path.Length - br - 2), out int n))
        {
            int cut = path.LastIndexOf('/', br);
            GameObject parent = cut > 0 ? Find(path.Substring(0, cut)) : null;
            string name = path.Substring(cut + 1, br - cut - 1);
            return parent == null ? null : parent.transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.name == name).Skip(n - 1).FirstOrDefault();
        }
        GameObject g = EngineLoop.FindExisting(path);
        if (g != null) return g;
        foreach (var kv in EngineLoop.ActiveObjects())
            if (kv.Key == path || kv.Key.EndsWith("/" + path)) return kv.Value;
        return null;
    }

    // Each active object's path with its label, input, sprite, toggle and slider values, (button) and its game scripts.
    public string Show(string under = null)
    {
        var sb = new StringBuilder();
        foreach (var kv in EngineLoop.ActiveObjects())
        {
            if (under != null && !("/" + kv.Key + "/").Contains("/" + under + "/")) continue;
            GameObject g = kv.Value;
            sb.Append(kv.Key);
            if (g.GetComponentIfAny<UILabel>() is UILabel l) sb.Append(" label=").Append(Q(l.text));
            if (g.GetComponentIfAny<UIInput>() is UIInput i) sb.Append(" input=").Append(Q(i.value));
            if (g.GetComponentIfAny<UISprite>() is UISprite s) sb.Append(" sprite=").Append(s.spriteName);
            if (g.GetComponentIfAny<UIToggle>() is UIToggle t) sb.Append(" toggle=").Append(t.value);
            if (g.GetComponentIfAny<UIProgressBar>() is UIProgressBar p) sb.Append(" value=").Append(p.value.ToString("0.##", CultureInfo.InvariantCulture));
            if (g.GetComponentIfAny<UI2DSprite>() is UI2DSprite d && d.sprite2D != null && d.sprite2D.texture != null) sb.Append(" picture=").Append(d.sprite2D.texture.name);
            if (g.GetComponentIfAny<UniWebView>() is UniWebView w && w.visible) sb.Append(" web=").Append(Q(w.html ?? w.url));
            if (g.GetComponentIfAny<UIButton>() != null || g.GetComponentIfAny<UIEventTrigger>() != null) sb.Append(" (button)");
            foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                if (mb.GetType().Assembly == Game) sb.Append(" [").Append(mb.GetType().Name).Append(']');
            sb.Append('\n');
        }
        return sb.ToString();
    }
    static string Q(string s) { return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\""; }

    // Types into the UIInput at PATH (made, as the scene would have held it, when the parent exists) and shows
    // the text in its "Label" child as NGUI's input does; an object with only a UILabel gets the text, a slider the value.
    string Set(string path, string text)
    {
        GameObject g = Find(path);
        int cut = path.LastIndexOf('/');
        if (g == null && cut > 0 && Find(path.Substring(0, cut)) is GameObject parent)
            g = parent.transform.Find(path.Substring(cut + 1)).gameObject;
        if (g == null) return "error: no object " + path + "\n";
        if (g.GetComponentIfAny<UIProgressBar>() is UIProgressBar bar) { bar.value = F(text); return ""; }
        if (g.GetComponentIfAny<UIInput>() == null && g.GetComponentIfAny<UILabel>() is UILabel l) { l.text = text; return ""; }
        UIInput i = g.GetComponent<UIInput>();
        i.value = text;
        g.transform.Find("Label").gameObject.GetComponent<UILabel>().text = i.inputType == UIInput.InputType.Password ? new string('*', text.Length) : text;
        return "";
    }

    // A click as NGUI delivers it: the button's onClick, event trigger and listener, and OnClick to the object's scripts.
    string Click(string path)
    {
        GameObject g = Find(path);
        if (g == null) return "error: no object " + path + "\n";
        if (!g.activeInHierarchy) return "error: " + path + " is not active\n";
        var b = g.GetComponentIfAny<UIButton>();
        var ib = g.GetComponentIfAny<UIImageButton>();
        var col = g.GetComponentIfAny<Collider>();
        if (b != null && !b.isEnabled || ib != null && !ib.isEnabled || col != null && !col.enabled) return "error: " + path + " is disabled\n";
        if (b != null) EventDelegate.Execute(b.onClick);
        if (g.GetComponentIfAny<UIEventTrigger>() is UIEventTrigger tr) EventDelegate.Execute(tr.onClick);
        Type lt = typeof(UIButton).Assembly.GetType("UIEventListener");
        if (lt != null && g.GetComponentIfAny(lt) is Component listener
            && lt.GetField("onClick")?.GetValue(listener) is Delegate d) d.DynamicInvoke(g);
        g.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return "";
    }

    // [PATH] TYPE.METHOD ARG...: the public method of that type's component on the object at PATH, else in the scene (an active one first).
    string Call(List<string> a)
    {
        string path = a.Count > 1 && (a[0].IndexOf('.') < 0 || a[0].Contains('/')) ? a[0] : null;
        GameObject at = path == null ? null : Find(path);
        if (path != null && at == null) return "error: no object " + path + "\n";
        if (path != null) a = a.Skip(1).ToList();
        int dot = a.Count > 0 ? a[0].LastIndexOf('.') : -1;
        if (dot < 1) return "usage: call [PATH] TYPE.METHOD [ARG...]\n";
        Type t = GameType(a[0].Substring(0, dot)) ?? typeof(UIButton).Assembly.GetType(a[0].Substring(0, dot));
        if (t == null) return "error: no type " + a[0].Substring(0, dot) + "\n";
        string name = a[0].Substring(dot + 1);
        var args = a.Skip(1).ToArray();
        MethodInfo m = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
        if (m == null) return "error: no public method " + name + " with " + args.Length + " arguments on " + t.Name + "\n";
        object target = null;
        if (!m.IsStatic)
        {
            var roots = EngineLoop.RootObjects();
            target = at != null ? at.GetComponentIfAny(t) : EngineLoop.ActiveObjects().Select(kv => kv.Value.GetComponentIfAny(t)).FirstOrDefault(c => c != null)
                ?? Resources.FindObjectsOfTypeAll(t).OfType<Component>().FirstOrDefault(c => roots.Contains(c.transform.root.gameObject));
            if (target == null) return "error: no " + t.Name + (at != null ? " on " + path : " in the scene") + "\n";
        }
        var ps = m.GetParameters();
        var vals = new object[args.Length];
        for (int i = 0; i < args.Length; i++) vals[i] = Convert(args[i], ps[i].ParameterType);
        object r = m.Invoke(target, vals);
        if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb) { mb.StartCoroutine(e); return ""; }
        return m.ReturnType == typeof(void) ? "" : (r ?? "null") + "\n";
    }
    object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // Only "1" or "true" (in any case) gives true here, and any other text gives false.
        // System.Convert.ChangeType would accept only "True" or "False" (in any case) and throw on
        // anything else.
        if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
        {
            GameObject g = Find(s) ?? throw new ArgumentException("no object " + s);
            return t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : (object)g.GetComponent(t);
        }
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }
}
