// Example host: registers the "title" and "main" scenes, runs the frame loop and takes typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Set once per process, so the two scenes and the sceneLoaded handler are added on the first
    /// Start only; later calls to Start reload without registering twice or printing each load
    /// message twice.
    /// </summary>
    static bool registered;
    /// <summary>
    /// Number tokens are parsed and floats printed with the invariant culture, so "0.5" means the
    /// same on every machine locale.
    /// </summary>
    static readonly CultureInfo IC = CultureInfo.InvariantCulture;
    /// <summary>
    /// Call uses these flags so it can find private and static methods as well as public instance
    /// ones.
    /// </summary>
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// Arguments: "--scene name" picks the first scene, and any other argument names a command
    /// file. Without a file, commands come from standard input; for example, "--scene main
    /// cmds.txt" loads "main" and then runs cmds.txt line by line.
    /// </summary>
    public static void Main(string[] args)
    {
        string scene = "title", file = null;
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--scene") scene = args[++i]; else file = args[i];
        // Assigned before Start, so the scene loaded there already uses this prefs file.
        PlayerPrefs.path = "game.prefs";
        Start(scene);
        var input = file == null ? Console.In : new StreamReader(file);
        for (string line; (line = input.ReadLine()) != null;)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // Each command is echoed with "> " and a non-empty result is printed. An error prints
            // "! " and reading goes on; for TargetInvocationException the inner exception is
            // printed, since Call's reflective Invoke wraps the method's own exception in it.
            try { var o = Exec(line); if (o != "") Console.WriteLine(o); }
            catch (Exception e) { Console.WriteLine("! " + (e is TargetInvocationException ? e.InnerException : e)); }
            // Checked after every command, so a quit requested by the game stops reading further
            // lines.
            if (Application.quitRequested) break;
        }
    }

    /// <summary>
    /// Every run starts from the same state: a reset loop, a 1280x720 screen, a 0.5 second default
    /// animator state length and random seed 1. After loading the scene, one Step runs so the scene
    /// has had a frame before the first command.
    /// </summary>
    public static void Start(string scene = "title")
    {
        EngineLoop.Reset();
        Screen.width = 1280; Screen.height = 720;
        Animator.defaultStateLength = 0.5f;
        UnityEngine.Random.InitState(1);
        if (!registered)
        {
            registered = true;
            SceneManager.RegisterScene("title", Scenes.TitleRoom);
            SceneManager.RegisterScene("main", Scenes.MainRoom);
            SceneManager.sceneLoaded += (s, m) => Console.WriteLine("Scene loaded: " + s.name);
        }
        SceneManager.LoadScene(scene);
        EngineLoop.Step();
    }

    public static string Exec(string line)
    {
        // Splits the line into tokens, where quoted text becomes one token without its quotes and
        // anything else splits on whitespace. For example, call Game Say "a b" gives
        // ["call","Game","Say","a b"].
        var a = System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        float F(int i) => float.Parse(a[i], IC);
        switch (a[0])
        {
            case "wait": EngineLoop.Run(F(1)); break;
            // With no names, the screen centre is tapped; otherwise each named object is tapped in
            // turn, each as a full press with zero hold time.
            case "tap": if (a.Length == 1) Press(Centre, 0); foreach (var n in a.Skip(1)) Press(Point(n), 0); break;
            case "hold": Press(Point(a[1]), F(2)); break;
            // drag dx dy [name]: the drag starts at the named object's screen point when a fourth
            // token is given, and at the screen centre otherwise.
            case "drag": Drag(a.Length > 3 ? Point(a[3]) : Centre, new Vector2(F(1), F(2))); break;
            case "pinch": Pinch(F(1)); break;
            case "key":
                var k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1]);
                // When a fourth token is present it is the number of seconds the key stays down;
                // otherwise the key is down for one frame. It is then released and one more frame
                // runs.
                Input.SetKey(k, true); if (a.Length > 3) EngineLoop.Run(F(3)); else EngineLoop.Step();
                Input.SetKey(k, false); EngineLoop.Step(); break;
            case "call": return Call(a[1], a[2], a.Skip(3).ToArray());
            case "show": return Show(a[1]);
            default: throw new Exception("unknown command " + a[0]);
        }
        return "";
    }

    /// <summary>
    /// After Start this is (640, 360).
    /// </summary>
    static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);

    /// <summary>
    /// fingerId defaults to 0; Pinch passes 1 for its second finger.
    /// </summary>
    static Touch TouchAt(Vector2 p, TouchPhase ph, Vector2 d = default, int id = 0) =>
        new Touch { fingerId = id, position = p, deltaPosition = d, phase = ph };

    /// <summary>
    /// Runs exactly one engine frame with these touches; Frame() with no arguments runs a frame
    /// with no touches.
    /// </summary>
    static void Frame(params Touch[] t) { Input.SetTouches(t); EngineLoop.Step(); }

    /// <summary>
    /// A press is a Began frame, then Stationary frames covering s seconds in FrameTime steps, then
    /// an Ended frame and an empty frame. With s = 0 that is three frames; with s = 2 * FrameTime,
    /// the loop runs at t = 0 and t = FrameTime, giving five frames.
    /// </summary>
    static void Press(Vector2 p, float s)
    {
        Frame(TouchAt(p, TouchPhase.Began));
        for (float t = 0; t < s; t += EngineLoop.FrameTime) Frame(TouchAt(p, TouchPhase.Stationary));
        Frame(TouchAt(p, TouchPhase.Ended));
        Frame();
    }

    static void Drag(Vector2 p, Vector2 d)
    {
        Frame(TouchAt(p, TouchPhase.Began));
        // Ten Moved frames each add d / 10 and report it as the delta, so the finger ends at p +
        // d; for example, d = (100, 0) moves 10 pixels per frame.
        for (int i = 0; i < 10; i++) { p += d / 10; Frame(TouchAt(p, TouchPhase.Moved, d / 10)); }
        Frame(TouchAt(p, TouchPhase.Ended));
        Frame();
    }

    static void Pinch(float d)
    {
        // The fingers start a quarter screen width on either side of the centre (320 px at 1280
        // wide). Each of the ten steps moves each finger out by d / 20, so their separation grows
        // by d in total; a negative d pinches them together.
        Vector2 c = Centre, r = new Vector2(Screen.width / 4f, 0), s = new Vector2(d / 20, 0);
        Frame(TouchAt(c - r, TouchPhase.Began), TouchAt(c + r, TouchPhase.Began, default, 1));
        for (int i = 0; i < 10; i++) { r += s; Frame(TouchAt(c - r, TouchPhase.Moved, -s), TouchAt(c + r, TouchPhase.Moved, s, 1)); }
        Frame(TouchAt(c - r, TouchPhase.Ended), TouchAt(c + r, TouchPhase.Ended, default, 1));
        Frame();
    }

    /// <summary>
    /// Aims at the world centre of the object's BoxCollider when it has one, else at its transform
    /// position, projected through Camera.main. Throws when no object has the name.
    /// </summary>
    public static Vector2 Point(string name)
    {
        var go = Find(name) ?? throw new Exception("no object " + name);
        var b = go.GetComponent<BoxCollider>();
        var w = b ? go.transform.TransformPoint(b.center) : go.transform.position;
        return Camera.main.WorldToScreenPoint(w);
    }

    static IEnumerable<GameObject> Tree(Transform t)
    {
        yield return t.gameObject;
        foreach (Transform c in t) foreach (var g in Tree(c)) yield return g;
    }

    /// <summary>
    /// Roots in Scenes.made are included as well as the roots of every Transform that
    /// FindObjectsOfType returns. The Where drops destroyed roots, Distinct removes roots found
    /// both ways, and each remaining root expands to its whole hierarchy, depth first.
    /// </summary>
    public static IEnumerable<GameObject> AllObjects() =>
        Scenes.made.Where(g => g).Concat(Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject))
            .Distinct().SelectMany(g => Tree(g.transform));

    /// <summary>
    /// Matches the exact name or the name plus "(Clone)". OrderBy puts objects active in the
    /// hierarchy first, because false sorts before true. Returns null when nothing matches.
    /// </summary>
    public static GameObject Find(string name) => AllObjects().Where(g => g.name == name || g.name == name + "(Clone)").OrderBy(g => !g.activeInHierarchy).FirstOrDefault();

    static string Call(string name, string method, string[] args)
    {
        var go = Find(name);
        // For a found object, the GameObject itself is tried first, then each component in order;
        // for a name that is not an object, the name is looked up as a type.
        var targets = go ? go.GetComponents<Component>().Cast<object>().Prepend(go) : new object[] { null };
        var type = go ? null : FindType(name);
        foreach (var t in targets)
            foreach (var m in (t?.GetType() ?? type).GetMethods(All).Where(m => m.Name == method))
            {
                var ps = m.GetParameters();
                // True when the last parameter is a params array.
                bool pa = ps.Length > 0 && ps[^1].IsDefined(typeof(ParamArrayAttribute));
                // Skips an overload given too many arguments without params, or fewer than its
                // non-optional parameters (the params array counts as one of those, hence the
                // minus one). For M(int a, params string[] r) called with ["1"], the bound is 2 -
                // 1 = 1, so M is accepted and r is empty.
                if (args.Length > ps.Length && !pa || args.Length < ps.Count(p => !p.IsOptional) - (pa ? 1 : 0)) continue;
                var v = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    if (pa && i == ps.Length - 1)
                    {
                        var et = ps[i].ParameterType.GetElementType();
                        // Math.Max keeps the length at zero when no arguments reach the params
                        // slot.
                        var arr = Array.CreateInstance(et, Math.Max(0, args.Length - i));
                        for (int j = i; j < args.Length; j++) arr.SetValue(Conv(args[j], et), j - i);
                        v[i] = arr;
                    }
                    else v[i] = i < args.Length ? Conv(args[i], ps[i].ParameterType) : ps[i].DefaultValue is DBNull ? null : ps[i].DefaultValue;
                var r = m.Invoke(m.IsStatic ? null : t, v);
                // An IEnumerator result from a MonoBehaviour is started as a coroutine, so
                // coroutine methods actually run over the following frames.
                if (r is IEnumerator e && t is MonoBehaviour mb) mb.StartCoroutine(e);
                // The first overload that fits is the one invoked. A void method yields "", which
                // Main does not print.
                return m.ReturnType == typeof(void) ? "" : Fmt(r);
            }
        throw new Exception("no method " + method + " on " + name);
    }

    /// <summary>
    /// Converts a command token to a parameter type. A token for a Unity object is looked up in
    /// Scenes.assets first, then found by name in the scene. A struct is taken from a public static
    /// property of that name if there is one; otherwise the token is split into comma-separated
    /// floats for a constructor, so "1,2,3" becomes new Vector3(1, 2, 3).
    /// </summary>
    static object Conv(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s);
        if (t == typeof(char)) return s[0];
        if (typeof(Object).IsAssignableFrom(t))
        {
            if (Scenes.assets.TryGetValue(s, out var o)) return o;
            var g = Find(s);
            return t == typeof(GameObject) ? g : g.GetComponent(t);
        }
        if (t.IsValueType && !t.IsPrimitive)
            return t.GetProperty(s, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) ?? Activator.CreateInstance(t, s.Split(',').Select(x => (object)float.Parse(x, IC)).ToArray());
        return Convert.ChangeType(s, t, IC);
    }

    /// <summary>
    /// Decides which field and property types Members prints.
    /// </summary>
    static bool Simple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color) || t == typeof(RaycastHit) || t == typeof(Game.State) || typeof(Object).IsAssignableFrom(t);

    /// <summary>
    /// Floats print with up to three decimals (1/3 prints as "0.333"). Destroyed Unity objects
    /// print as "null", nameless ones print their type name, and a RaycastHit prints its collider.
    /// Game.State prints its Mode, and strings print quoted.
    /// </summary>
    static string Fmt(object v) => v switch
    {
        null => "null",
        float f => f.ToString("0.###", IC),
        Object o => !o ? "null" : o.name == "" ? o.GetType().Name : o.name,
        RaycastHit h => Fmt(h.collider),
        Game.State g => g.Mode.ToString(),
        string s => "\"" + s + "\"",
        _ => Convert.ToString(v, IC)
    };

    /// <summary>
    /// For components whose types come from the engine assembly, only members with these names are
    /// shown.
    /// </summary>
    static readonly string[] Keep = { "enabled", "clip", "isPlaying", "loop", "text", "color", "fillAmount", "fieldOfView", "intensity", "sharedMaterial", "speed", "size" };

    /// <summary>
    /// Looks in the game's assembly by full name, then in the engine assembly under the UnityEngine
    /// namespace, and throws if neither has the type.
    /// </summary>
    static Type FindType(string n) => typeof(Game).Assembly.GetType(n) ?? typeof(Object).Assembly.GetType("UnityEngine." + n) ?? throw new Exception("no object or type " + n);

    static string Show(string name)
    {
        var go = Find(name);
        // When no object has the name, the static members of the type with that name are shown
        // instead.
        if (!go) return name + ":" + Members(null, FindType(name), BindingFlags.Static);
        // The header shows activeSelf/activeInHierarchy, then the world position and the local
        // Euler angles.
        var sb = new System.Text.StringBuilder($"{go.name} active={go.activeSelf}/{go.activeInHierarchy} pos={go.transform.position} rot={go.transform.localEulerAngles}");
        foreach (var c in go.GetComponents<Component>())
            if (!(c is Transform)) sb.Append("\n  " + c.GetType().Name + ":" + Members(c, c.GetType(), BindingFlags.Instance));
        return sb.ToString();
    }

    static string Members(object o, Type type, BindingFlags k)
    {
        var sb = new System.Text.StringBuilder();
        // Walks from the type up to, but not including, Component, so inherited game fields are
        // shown; for a static type, the loop ends at null.
        for (var t = type; t != typeof(Component) && t != null; t = t.BaseType)
        {
            bool stub = o != null && t.Assembly == typeof(Object).Assembly;
            // Fields count when public or [SerializeField]; properties count when public, readable
            // and not indexed.
            foreach (var f in t.GetFields(k | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((!stub || Keep.Contains(f.Name)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Simple(f.FieldType))
                    sb.Append($" {f.Name}={Fmt(f.GetValue(o))}");
            foreach (var p in t.GetProperties(k | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (p.GetIndexParameters().Length == 0 && p.CanRead && Simple(p.PropertyType) && (!stub || Keep.Contains(p.Name)))
                    try { sb.Append($" {p.Name}={Fmt(p.GetValue(o))}"); } catch { }
        }
        return sb.ToString();
    }
}
