// Stand-in for the Unity engine (camera, physics casts, renderers, materials, shaders, lights, particles, animator), not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
    public enum FogMode { Linear = 1, ExponentialSquared }
    public enum ColorSpace { Gamma, Linear }
    public enum LightType { Directional, Point }
    public enum LightShadows { None }
    public enum TextureFormat { RGBA32 = 4 }

    public class Camera : Behaviour
    {
        internal static readonly RenderTexture screen = new RenderTexture(1280, 720, 24);
        public float fieldOfView = 60, nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        public static Camera main => Array.Find(allCameras, c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled);

        float TanHalf => (float)Math.Tan(fieldOfView * .5f * Mathf.Deg2Rad);
        static float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            var d = new Vector3((2 * p.x / Screen.width - 1) * TanHalf * Aspect, (2 * p.y / Screen.height - 1) * TanHalf, 1);
            var r = transform.rotation;
            return new Ray(transform.position + r * (d * nearClipPlane), r * d);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (l.z * TanHalf * Aspect) + 1) * .5f * Screen.width, (l.y / (l.z * TanHalf) + 1) * .5f * Screen.height, l.z);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Collider types other than BoxCollider return false here, so SphereCast can only hit
        /// boxes, while Unity casts against every collider shape.
        /// </summary>
        internal virtual bool Cast(Ray ray, float radius, ref RaycastHit hit) => false;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        // The sphere is cast as a ray against the box grown by the radius, in the box's own space.
        internal override bool Cast(Ray ray, float radius, ref RaycastHit hit)
        {
            var t = transform;
            var o = t.InverseTransformPoint(ray.origin);
            var d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            var s = t.lossyScale;
            // Growing each axis by the radius leaves square corners and edges where a true swept
            // sphere has rounded ones, so casts passing close to a box corner can hit here where
            // Unity reports a miss.
            var e = size * .5f + new Vector3(radius / Mathf.Abs(s.x), radius / Mathf.Abs(s.y), radius / Mathf.Abs(s.z));
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i] - center[i];
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (Mathf.Abs(oi) > e[i]) return false;
                    continue;
                }
                float a = (-e[i] - oi) / d[i], b = (e[i] - oi) / d[i];
                if (a > b) (a, b) = (b, a);
                if (a > tin) { tin = a; axis = i; }
                tout = Mathf.Min(tout, b);
            }
            if (tin > tout || tin < 0 || tin > hit.distance) return false;
            var n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1 : 1;
            n = (t.rotation * n).normalized;
            hit = new RaycastHit { collider = this, distance = tin, normal = n, point = ray.GetPoint(tin) - n * radius };
            return true;
        }
    }

    public static class Physics
    {
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && c.gameObject.layer != 2) c.Cast(ray, radius, ref hitInfo);
            if (hitInfo.collider) return true;
            hitInfo = default;
            return false;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        internal Shader() { }
        /// <summary>
        /// An unknown name creates and caches a new Shader instead of returning null as Unity does,
        /// so Find never gives null.
        /// </summary>
        public static Shader Find(string name) => found.TryGetValue(name, out var s) ? s : found[name] = new Shader { name = name };
        public static void SetGlobalTexture(string name, Texture value) => globals[name] = value;
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static Texture GetGlobalTexture(string name) => globals.TryGetValue(name, out var v) ? v as Texture : null;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) && v is float f ? f : 0;
        public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out var v) && v is Color c ? c : default;
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var v) ? v : default;
    }

    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public class Texture3D : Texture
    {
        public int depth;
        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipChain) { this.width = width; this.height = height; this.depth = depth; }
    }
    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public static class Graphics
    {
        public static Material lastMaterial;
        public static int lastPass;
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null);
        /// <summary>
        /// Draws nothing; it only records the material and pass in lastMaterial and lastPass.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { lastMaterial = mat; lastPass = pass; }
    }

    public class Mesh : Object { public Vector2[] uv = new Vector2[0]; }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh
        {
            get
            {
                if (!sharedMesh || sharedMesh.owner != this)
                    sharedMesh = new Mesh { name = sharedMesh ? sharedMesh.name + " Instance" : "", uv = sharedMesh ? sharedMesh.uv : new Vector2[0], owner = this };
                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];

        // Like Unity, reading material(s) gives this renderer its own copy the first time.
        Material Own(int i)
        {
            var m = mats[i];
            if (m && m.owner != this) mats[i] = m = new Material(m) { name = m.name + " (Instance)", owner = this };
            return m;
        }
        public Material material { get => mats.Length > 0 ? Own(0) : null; set => sharedMaterial = value; }
        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
        public LightType type = LightType.Point;
        public LightShadows shadows;
        public int cullingMask = -1;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static FogMode fogMode;
        public static float fogDensity, fogStartDistance, fogEndDistance;
        static RenderSettings() => Clear();
        internal static void Clear()
        {
            fog = false;
            fogColor = new Color(.5f, .5f, .5f);
            fogMode = FogMode.ExponentialSquared;
            fogDensity = .01f;
            fogStartDistance = 0;
            fogEndDistance = 300;
        }
    }

    public static class QualitySettings { public static ColorSpace activeColorSpace = ColorSpace.Gamma; }
    public static class SystemInfo { public static int graphicsShaderLevel = 50; public static bool supports3DTextures = true; }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>
    /// Emits no particles; isPlaying is true only after Play and before Stop, and then only while
    /// looping or within duration seconds of the start.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 5;
        [NonSerialized] bool playing;
        [NonSerialized] float start;
        public bool isPlaying => playing && (loop || Time.time - start < duration);
        public float time { get => Time.time - start; set => start = Time.time - value; }
        public void Play() { if (!isPlaying) start = Time.time; playing = true; }
        public void Stop() => playing = false;
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string n) => n == name || n == "Base Layer." + name;
    }

    // Plays no clips: the current state's normalized time runs with Time.deltaTime * speed over defaultStateLength.
    public class Animator : DirectorPlayer
    {
        public static float defaultStateLength = 1;
        public float speed = 1;
        [NonSerialized] string state;
        [NonSerialized] float normalizedTime;
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = stateName;
            this.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
        }
        /// <summary>
        /// Jumps straight to a state named after the trigger, whereas in Unity a trigger is a
        /// parameter that transitions consume.
        /// </summary>
        public void SetTrigger(string name) => Play(name);
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { name = state, normalizedTime = normalizedTime, length = defaultStateLength };
        internal void Advance()
        {
            normalizedTime += Time.deltaTime * speed / defaultStateLength;
            time += Time.deltaTime * speed;
        }
    }
}

namespace UnityEngine.Experimental.Director
{
    public class DirectorPlayer : Behaviour
    {
        [NonSerialized] internal double time;
        public void SetTime(double time) => this.time = time;
        public double GetTime() => time;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
