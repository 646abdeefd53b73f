// Stand-in for the Unity engine (objects, components, transforms, MonoBehaviour messages, coroutines, frame loop), not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { DontSave = 52 }
    public enum Space { Self }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal Object owner;
        public virtual string name { get; set; }
        public HideFlags hideFlags;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (ReferenceEquals(a, null) && !Alive(b)) || (ReferenceEquals(b, null) && !Alive(a));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override string ToString() => $"{name} ({GetType().Name})";

        public static void Destroy(Object obj, float t = 0) => EngineLoop.destroyQueue.Add((obj, Time.time + t));
        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject g) g.Kill();
            else if (obj is Component c) c.Kill();
            else if (obj) obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var src = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            var g = Clone(src, parent, map, pairs);
            g.name = src.name + "(Clone)";
            foreach (var c in pairs) CopyFields(c, map[c], map, 0);
            g.self = false;
            g.SetActive(src.self);
            return (T)map[original];
        }

        static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.self = src.self;
            var t = g.transform;
            t.SetParent(parent, false);
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src] = g;
            map[src.transform] = t;
            foreach (var c in src.comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
                pairs.Add(c);
            }
            foreach (var k in src.transform.kids.ToArray()) Clone(k.gameObject, t, map, pairs);
            return g;
        }

        // Copies what Unity serializes: public or [SerializeField] fields of the game's classes, all but
        // [NonSerialized] fields of the stand-in's own classes; references into the copied tree are remapped.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    bool own = t.Assembly == typeof(Object).Assembly;
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(ft) || (ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>))
                        || (!own && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))))
                        continue;
                    f.SetValue(dst, Fix(f.GetValue(src), map, depth));
                }
        }

        static object Fix(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case Array a:
                    var r = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) r.SetValue(Fix(a.GetValue(i), map, depth), i);
                    return r;
                case IList l:
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) n.Add(Fix(e, map, depth));
                    return n;
            }
            var t = v.GetType();
            if (depth < 8 && t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false))
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal bool self = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            EngineLoop.all.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => !destroyed && self && (transform.p == null || transform.p.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Propagate(!was);
        }

        internal void Propagate(bool on)
        {
            foreach (var c in comps.ToArray())
            {
                if (on != activeInHierarchy) return;
                if (on) c.Wake(); else c.Sleep(true);
            }
            foreach (var k in transform.kids.ToArray())
                if (k.gameObject.self && on == activeInHierarchy) k.gameObject.Propagate(on);
        }

        internal void Kill()
        {
            if (destroyed) return;
            if (activeInHierarchy) Propagate(false);
            foreach (var c in comps.ToArray()) c.Kill();
            foreach (var k in transform.kids.ToArray()) k.gameObject.Kill();
            transform.p?.kids.Remove(transform);
            EngineLoop.all.Remove(this);
            destroyed = transform.destroyed = true;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var q in r.types)
                    if (!GetComponent(q)) AddComponent(q);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        IEnumerable<GameObject> Tree(bool inactive) =>
            (inactive || activeInHierarchy ? new[] { this } : new GameObject[0]).Concat(transform.kids.SelectMany(k => k.gameObject.Tree(inactive)));
        IEnumerable<GameObject> Up(bool inactive)
        {
            for (var t = transform; t != null; t = t.p)
                if (inactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Up(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();

        /// <summary>
        /// Matches the whole name only, while Unity's GameObject.Find also accepts a hierarchy path
        /// such as parent/child.
        /// </summary>
        public static GameObject Find(string name) => EngineLoop.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);

        internal virtual void Wake() { }
        internal virtual void Sleep(bool deactivating) { }
        internal virtual void Kill()
        {
            if (destroyed || this is Transform) return;
            Sleep(true);
            if (this is Behaviour b && b.awoken) b.Send("OnDestroy");
            go.comps.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] internal bool awoken, live, started;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!value) Sleep(false);
                else if (gameObject.activeInHierarchy) Wake();
            }
        }

        internal virtual void Send(string message, params object[] args) { }
        internal override void Wake()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (m_Enabled && !live && gameObject.activeInHierarchy) { live = true; Send("OnEnable"); }
        }
        internal override void Sleep(bool deactivating)
        {
            if (live) { live = false; Send("OnDisable"); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            return m;
        }

        internal override void Send(string message, params object[] args)
        {
            var m = Find(GetType(), message);
            if (m == null) return;
            try { m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal override void Sleep(bool deactivating)
        {
            base.Sleep(deactivating);
            if (deactivating) StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { e = routine, owner = this };
            EngineLoop.coroutines.Add(c);
            EngineLoop.Resume(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Find(GetType(), methodName).Invoke(this, value == null ? null : new[] { value }));
        }
        void Stop(Func<Coroutine, bool> match)
        {
            foreach (var c in EngineLoop.coroutines)
                if (c.owner == this && match(c)) c.done = true;
        }
        public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);
        public void StopAllCoroutines() => Stop(c => true);

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => i.b == this && i.m == methodName);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator e;
        internal MonoBehaviour owner;
        internal object wait;
        internal bool done;
        internal int frame, phase;
        internal float until;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (parent == p) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            p?.kids.Remove(this);
            p = parent;
            parent?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var s = parent ? parent.lossyScale : Vector3.one;
                localScale = new Vector3(ws.x / (s.x == 0 ? 1 : s.x), ws.y / (s.y == 0 ? 1 : s.y), ws.z / (s.z == 0 ? 1 : s.z));
            }
            if (was != gameObject.activeInHierarchy) gameObject.Propagate(!was);
        }

        public Vector3 position
        {
            get => p ? p.TransformPoint(localPosition) : localPosition;
            set => localPosition = p ? p.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => p ? p.rotation * localRotation : localRotation;
            set => localRotation = p ? Quaternion.Inverse(p.rotation) * value : value;
        }
        public Vector3 lossyScale => p ? Vector3.Scale(p.lossyScale, localScale) : localScale;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 v)
        {
            v = localPosition + localRotation * Vector3.Scale(localScale, v);
            return p ? p.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (p) v = p.InverseTransformPoint(v);
            v = Quaternion.Inverse(localRotation) * (v - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public Transform root => p ? p.root : this;
        public Transform GetChild(int index) => kids[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/'))
                if (!(t = t.kids.FirstOrDefault(k => k.name == s))) return null;
            return t;
        }
        public Transform FindChild(string n) => Find(n);
        public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
    }

    public static class EngineLoop
    {
        public static float FrameTime = 1f / 30f;
        public static Action<float, float> TweenUpdate;
        public static Action TweenReset;

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour b, string m, float t)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object o, float t)> destroyQueue = new List<(Object, float)>();
        static int frame, phase;

        internal static void Resume(Coroutine c)
        {
            bool more;
            try { more = c.e.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                foreach (var x in coroutines.ToArray())
                    if (x.wait == c && !x.done) Resume(x);
                return;
            }
            var w = c.e.Current;
            if (w is IEnumerator nested) w = c.owner.StartCoroutine(nested);
            c.wait = w;
            c.frame = frame;
            c.phase = phase;
            if (w is WaitForSeconds s) c.until = Time.time + s.seconds;
        }

        static bool Ready(Coroutine c) => c.wait is WaitForEndOfFrame
            ? phase == 2 && !(c.frame == frame && c.phase == 2)
            : phase == 1 && c.frame < frame && c.wait switch
            {
                WaitForSeconds _ => Time.time >= c.until,
                Coroutine n => n.done,
                AsyncOperation a => a.isDone,
                _ => true,
            };

        static void RunCoroutines(int ph)
        {
            phase = ph;
            foreach (var c in coroutines.ToArray())
                if (!c.done && Ready(c)) Resume(c);
            coroutines.RemoveAll(c => c.done);
        }

        static IEnumerable<T> Live<T>() where T : Behaviour => Object.FindObjectsOfType<T>().Where(b => b.live);

        public static void Step()
        {
            frame++;
            Time.frameCount = frame;
            // Every frame lasts exactly FrameTime, scaled by timeScale, while Unity measures the
            // real elapsed time of each frame.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;
            Input.NextFrame();

            var bs = Live<MonoBehaviour>().ToArray();
            foreach (var b in bs)
                if (b.live && !b.started) { b.started = true; b.Send("Start"); }
            // Each frame sends only Start, Update, LateUpdate and camera OnRenderImage; Unity also
            // sends FixedUpdate, which scripts here never receive.
            foreach (var b in bs)
                if (b.live && b.started) b.Send("Update");
            RunCoroutines(1);
            foreach (var i in invokes.Where(i => i.t <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (i.b) i.b.Send(i.m);
            }
            foreach (var a in Live<Animator>()) a.Advance();
            foreach (var b in bs)
                if (b.live && b.started) b.Send("LateUpdate");
            // Tweens advance here, after LateUpdate, whereas DOTween's default update type runs
            // them in the Update phase.
            TweenUpdate?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var cam in Camera.allCameras)
                foreach (var b in cam.GetComponents<MonoBehaviour>())
                    if (b.live) b.Send("OnRenderImage", Camera.screen, null);
            RunCoroutines(2);
            phase = 0;
            foreach (var d in destroyQueue.Where(d => d.t <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                Object.DestroyImmediate(d.o);
            }
            SceneManagement.SceneManager.Tick();
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--) Step();
        }

        public static void Reset()
        {
            foreach (var g in all.Where(g => g.transform.p == null).ToArray()) g.Kill();
            all.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            frame = 0;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Input.Clear();
            AudioListener.pause = false;
            Shader.globals.Clear();
            RenderSettings.Clear();
            SceneManagement.SceneManager.pending = null;
            TweenReset?.Invoke();
        }

        internal static void SwitchScene()
        {
            foreach (var g in all.Where(g => g.transform.p == null).ToArray()) g.Kill();
        }
    }
}
