// Stand-in for the Unity engine (time, input, screen, prefs, application, debug, attributes, scenes, analytics, VR, UI), not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class DisallowMultipleComponent : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }
    public class Gyroscope
    {
        public Vector3 rotationRateUnbiased;
    }
    public enum KeyCode
    {
        Escape, BackQuote
    }

    // Touches and keys are set by the host; key edges are taken once a frame.
    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        /// <summary>
        /// Always reports touch support, whatever the host; Unity reports what the device actually
        /// supports.
        /// </summary>
        public static bool touchSupported => true;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && before.Contains(key);

        public static void SetTouches(params Touch[] t) => touches = t;
        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        internal static void NextFrame()
        {
            before.Clear();
            before.UnionWith(now);
            now.Clear();
            now.UnionWith(held);
        }
        internal static void Clear()
        {
            touches = new Touch[0];
            held.Clear();
            NextFrame();
            NextFrame();
            gyro.rotationRateUnbiased = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static Dictionary<string, object> prefs;
        static string loaded;
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null && loaded == path) return prefs;
                loaded = path;
                prefs = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    {
                        var v = Uri.UnescapeDataString(p[2]);
                        prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, inv) : p[0] == "f" ? float.Parse(v, inv) : (object)v;
                    }
                return prefs;
            }
        }
        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        /// <summary>
        /// Every SetInt, SetString and DeleteAll rewrites the file at once, unlike Unity, which
        /// keeps changes in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() => File.WriteAllLines(path, Prefs.Select(p =>
            (p.Value is int ? "i\t" : p.Value is float ? "f\t" : "s\t") + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, inv))));
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static string version = "1.0";
        public static bool isPlaying = true;
        /// <summary>
        /// Platform stays Android unless the host assigns it; Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool quitRequested;
        public static string lastOpenedURL;
        /// <summary>
        /// Quit only logs and sets quitRequested, and OpenURL only logs and stores the address,
        /// where Unity ends the player or opens the address.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); quitRequested = true; }
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); lastOpenedURL = url; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception exception) => LogError(exception);
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }
    public struct Scene { public string name { get; internal set; } }

    // Scenes are builders registered by the host; loading one destroys all objects.
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string active = "";
        internal static AsyncOperation pending;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static Scene GetActiveScene() => new Scene { name = active };
        /// <summary>
        /// Loads synchronously inside the call, while Unity completes LoadScene on the next frame;
        /// an unregistered name throws KeyNotFoundException here instead of Unity's logged error.
        /// </summary>
        public static void LoadScene(string sceneName) => Load(sceneName, new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(string sceneName) => pending = new AsyncOperation { scene = sceneName };

        static void Load(string name, AsyncOperation op)
        {
            EngineLoop.SwitchScene();
            active = name;
            scenes[name]();
            op.isDone = true;
            op.progress = 1;
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Tick()
        {
            var op = pending;
            if (op == null) return;
            if (op.progress < .9f) op.progress = .9f;
            else if (op.allowSceneActivation) { pending = null; Load(op.scene, op); }
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public static class Analytics
    {
        public static List<KeyValuePair<string, IDictionary<string, object>>> recorded = new List<KeyValuePair<string, IDictionary<string, object>>>();
        /// <summary>
        /// Events are kept in recorded and printed, and nothing is sent anywhere, unlike Unity
        /// Analytics.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            recorded.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            Console.WriteLine($"Analytics: {customEventName} {{{string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))}}}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings { public static bool enabled; }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public float fillAmount = 1; }
}

namespace UnityStandardAssets.Utility
{
    using UnityEngine;

    [RequireComponent(typeof(Text))]
    public class FPSCounter : MonoBehaviour
    {
        Text text;
        void Start() => text = GetComponent<Text>();
        void Update() => text.text = Mathf.RoundToInt(1f / Time.unscaledDeltaTime) + " FPS";
    }
}
