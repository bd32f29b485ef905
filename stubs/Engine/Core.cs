// Stand-in for the Unity engine's core: objects, components, transforms, the frame loop that the host
// drives (Engine.Step), coroutines, Invoke, messages and scenes. Physics and rendering are not simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null || o.destroyed);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Uses the short type name, so a GameObject prints as "Cube (GameObject)". Unity prints
        /// the full type name, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here a child object, or a component on one, marks its whole root as kept. Unity
            // accepts only root objects or components on them, and warns for a child.
            if (go) go.transform.root.gameObject.persistent = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Engine.Clone(original, null, null, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Engine.Clone(original, position, rotation, parent);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, persistent, template;
        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }
        public GameObject(string name, params Type[] types) : this(name)
        {
            foreach (Type t in types) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy =>
            !destroyed && active && (transform.parent == null ? !template : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            Engine.FillSerialized(c);
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => (c as Object));
        public T[] GetComponents<T>() => components.OfType<T>().Where(c => (c as Object)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            var list = new List<T>(GetComponents<T>());
            foreach (Transform child in transform)
                list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return list.ToArray();
        }

        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.AllGameObjects())
            {
                if (!g.activeInHierarchy || g.name != path[path.Length - 1]) continue;
                Transform t = g.transform;
                int i = path.Length - 2;
                while (i >= 0 && t.parent != null && t.parent.name == path[i]) { t = t.parent; i--; }
                if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return g;
            }
            return null;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // As in Unity, an inactive object's scripts get no message (disabled scripts on an active one do).
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && c && activeInHierarchy) found |= Engine.Call(c, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour && c && t.gameObject.activeInHierarchy) found |= Engine.Call(c, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public bool CompareTag(string t) => go.tag == t;
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            go.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            go.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            object r = m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return r is IEnumerator e ? Engine.StartRoutine(this, e, methodName) : null;
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopRoutines(c => c.owner == this && c.root == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopRoutines(c => c == routine);
        public void StopCoroutine(string methodName) => Engine.StopRoutines(c => c.owner == this && c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopRoutines(c => c.owner == this);

        /// <summary>
        /// The call is made in the first Step whose Time.time has reached the due time. This stub
        /// has no CancelInvoke, InvokeRepeating or IsInvoking, which Unity's MonoBehaviour offers.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time));

        public static void print(object message) => Debug.Log(message);
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTf; set => SetParent(value, true); }
        public Transform root => parentTf == null ? this : parentTf.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTf?.children.Remove(this);
            parentTf = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => parentTf == null ? localPosition : parentTf.TransformPoint(localPosition);
            set => localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTf == null ? localRotation : parentTf.rotation * localRotation;
            set => localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTf == null ? localScale : Vector3.Scale(parentTf.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentTf == null ? v : parentTf.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTf != null) p = parentTf.InverseTransformPoint(p);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
        }

        public void Translate(Vector3 t, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * t : t;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        // Finds a child by name, or by a path of names, among inactive children too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c && c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            if (Engine.echoLog) Console.WriteLine(text);
            Application.RaiseLog(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Listeners always get an empty stack trace here. Unity passes the stack trace of the
        /// logging call.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        // Set UNITY_PERSISTENT_DATA_PATH to keep the data in a folder of your own.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityGame");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Fixed at true. Unity returns false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Only sets the flag that Engine.Run checks, so the process keeps running. Unity closes
        /// the player, and ignores the call in the Editor.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this in-memory dictionary and are lost when the process ends or
        /// Engine.Reset runs. Unity keeps them on disk between runs.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
        /// <summary>
        /// Writes nothing, unlike Unity, which flushes the values to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = System.IO.File.Exists("/etc/machine-id") ? System.IO.File.ReadAllText("/etc/machine-id").Trim() : "";
                return id != "" ? id : Environment.MachineName;
            }
        }
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        /// <summary>
        /// Gives the machine name, while Unity gives the device's hardware model.
        /// </summary>
        public static string deviceModel => Environment.MachineName;
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The attribute is ignored, so AddComponent and Instantiate here never add the required
    /// component. Unity's AddComponent adds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    /// <summary>The host's side of the engine: the frame loop, the object registry, prefabs.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static string pendingScene;
        public static bool quitRequested;
        public static bool echoLog = true;

        internal class Invocation
        {
            public MonoBehaviour owner; public string method; public float at;
            public Invocation(MonoBehaviour o, string m, float at) { owner = o; method = m; this.at = at; }
        }

        public static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g.destroyed).ToList();

        /// <summary>A template object (a prefab): it and its children never run until instantiated.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { template = true };

        /// <summary>Destroys every object (their OnDisable and OnDestroy run) and clears routines, pending calls
        /// and the clock, for a fresh run.</summary>
        public static void Reset()
        {
            bool wasRethrow = rethrow;
            rethrow = false;
            foreach (GameObject g in AllGameObjects()) if (g.transform.parent == null) DestroyNow(g);
            rethrow = wasRethrow;
            objects.Clear(); pendingDestroys.Clear(); routines.Clear(); invokes.Clear();
            pendingScene = null; quitRequested = false;
            SceneManagement.SceneManager.active = new SceneManagement.Scene("");
            Time.time = Time.unscaledTime = Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, OnGUI, then
        /// the deferred destroys and scene load.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in Running(false))
                if (b.isActiveAndEnabled && !b.started && b) { b.started = true; Call(b, "Start", null, out object r); StartRoutineFrom(b, r); }
            // FixedUpdate runs exactly once per Step, whatever dt and Time.fixedDeltaTime are, and
            // Time.deltaTime inside it stays the frame's value. Unity runs FixedUpdate zero or
            // more times a frame in fixedDeltaTime steps, and reports fixedDeltaTime as deltaTime
            // there.
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (Behaviour b in Running(true)) if (b.isActiveAndEnabled && b) Call(b, message);
            foreach (Coroutine c in routines.ToList()) if (!c.done && Ready(c)) Advance(c);
            routines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToList().Where(i => i.at <= Time.time))
            {
                invokes.Remove(i);
                if (!i.owner) continue;
                if (!Call(i.owner, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            // OnGUI is called once per frame with no GUI event. Unity calls it once per GUI event,
            // often several times a frame.
            foreach (string message in new[] { "LateUpdate", "OnGUI" })
                foreach (Behaviour b in Running(true)) if (b.isActiveAndEnabled && b) Call(b, message);
            foreach (var d in pendingDestroys.ToList().Where(d => d.at <= Time.time))
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null) LoadPendingScene();
        }

        public static void Run(int frames, float dt = 1f / 60f)
        {
            for (int i = 0; i < frames && !quitRequested; i++) Step(dt);
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float dt = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step(dt);
            }
            return condition();
        }

        static List<Behaviour> Running(bool started) =>
            AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList())
                .OfType<Behaviour>().Where(b => b.awoken && b.started == started).ToList();

        internal static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && c) Call(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            foreach (Component c in g.components.ToList())
            {
                if (nowActive && !c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled) Call(c, nowActive ? "OnEnable" : "OnDisable");
                if (!nowActive && c is MonoBehaviour m) StopRoutines(r => r.owner == m);
            }
            foreach (Transform child in g.transform)
                if (child.gameObject.active) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform) DestroyNow(child.gameObject);
                bool live = g.activeInHierarchy;
                foreach (Component c in g.components.ToList())
                {
                    if (live && c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
                    if (c.awoken) Call(c, "OnDestroy");
                    c.destroyed = true;
                }
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here. Unity logs an error that this
                // is not permitted.
                if (c is Transform) return;
                if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
            StopRoutines(r => !r.owner);
            invokes.RemoveAll(i => !i.owner);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Finds a method by name on the type or its bases, public or not, as Unity's messages do.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static bool Call(Component target, string name, object arg = null) => Call(target, name, arg, out _);

        // Calls the method by name; false if there is none. An exception in it is logged, as Unity logs
        // it, and the frame goes on.
        internal static bool Call(Component target, string name, object arg, out object result)
        {
            result = null;
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                if (rethrow) throw e.InnerException;
            }
            return true;
        }

        /// <summary>When true, an exception in a script fails the host's call instead of only being logged.</summary>
        public static bool rethrow;

        static void StartRoutineFrom(Behaviour b, object result)
        {
            if (result is IEnumerator e && b is MonoBehaviour m) StartRoutine(m, e, null);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in routines.Where(c => which(c))) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (!c.owner) { c.done = true; return false; }
            if (c.yieldFrame >= Time.frameCount) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    c.done = true;
                    Debug.LogException(e);
                    if (rethrow) throw;
                    return;
                }
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                if (top is CustomYieldInstruction) c.yieldFrame--;
                return;
            }
        }

        internal static void LoadPendingScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in AllGameObjects())
                if (g.transform.parent == null && !g.persistent && !g.template) DestroyNow(g);
            SceneManagement.SceneManager.active = new SceneManagement.Scene(scene);
            SceneManagement.SceneManager.RaiseLoaded();
        }

        // Instantiate: clones the object with its children and components; references inside the
        // original point at the clone's own parts.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            // Only GameObjects and components can be cloned here. Any other Object, such as an
            // AudioClip, fails the cast to Component, while Unity's Instantiate copies such
            // objects too.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, bool isRoot = true)
        {
            var copy = new GameObject(isRoot ? source.name + "(Clone)" : source.name)
            { tag = source.tag, layer = source.layer, active = source.active };
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            map[source] = copy;
            map[st] = ct;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st)
                CloneTree(child.gameObject, map, false).transform.SetParent(ct, false);
            return copy;
        }

        // Unity's serializer never leaves a script's array, list or string field null.
        internal static void FillSerialized(Component c)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (f.IsNotSerialized || f.IsInitOnly && !engineType || !(engineType || serialized)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Values other than Objects, arrays and List<T> are copied by reference. A field
            // holding an instance of a plain serializable class is then shared by the original and
            // the clone, whereas Unity's Instantiate gives the clone its own copy.
            return value;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        public static Scene GetActiveScene() => active;

        /// <summary>Loads at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed.
        /// The host builds the new scene's objects (sceneLoaded tells it when).</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // An additive load does nothing here; Unity loads that scene alongside the open ones.
            // Both overloads accept any scene name, while Unity reports an error for a scene
            // missing from the build settings.
            if (mode == LoadSceneMode.Single) LoadScene(sceneName);
        }
    }
}
