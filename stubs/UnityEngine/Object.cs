// Stand-in for Unity: Object, GameObject, Component, Behaviour and MonoBehaviour, with Unity's null rules,
// Instantiate, Destroy, the Find functions, messages by name and coroutines. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity's object life with plain C# objects: each GameObject enters Host's list when it
    /// is built and keeps its components in its own list, destroyed objects compare equal to null,
    /// messages are found by name through reflection on the script's classes below Behaviour, and a
    /// coroutine is a stack of enumerators that Step advances once its wait has ended.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)] public class SerializeField : System.Attribute { }
    [System.AttributeUsage(System.AttributeTargets.Field)] public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : System.Attribute
    {
        public System.Type m_Type0;
        /// <summary>
        /// Only one required type is taken here; Unity's attribute also has constructors for two
        /// and three types, kept in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        [SerializeField] string m_Name = "";
        internal bool destroyed;
        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other == null ? IsNull(this) : other is Object o && this == o;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj, float delay = 0f)
        {
            if ((object)obj != null) Host.ScheduleDestroy(obj, delay);
        }

        public static T FindObjectOfType<T>() where T : Object => Host.Live<T>().FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => Host.LiveComponents(includeInactive).OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live<T>().ToArray();
        public static Object[] FindObjectsOfType(System.Type type)
        {
            var found = Host.LiveComponents().Where(type.IsInstanceOfType).ToArray();
            var array = System.Array.CreateInstance(type, found.Length);
            System.Array.Copy(found, array, found.Length);
            return (Object[])array;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The new instance is named after its class here; in Unity, CreateInstance leaves the name
        /// empty, and its T needs no public parameterless constructor.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        internal bool activeSelfFlag = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            Host.objects.Add(this);
        }
        public Transform transform => tr;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            bool after = activeInHierarchy;
            if (!before && after) Host.Activate(this);
            else if (before && !after) Host.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(System.Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)System.Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy && !Host.building) Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(System.Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in t.children) Collect(child, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public bool CompareTag(string tag) => this.tag == tag;

        internal void Send(string message, params object[] args)
        {
            foreach (var b in components.OfType<Behaviour>().ToArray()) b.Send(message, args);
        }

        /// <summary>
        /// Compares the whole name here; Unity's Find also reads a name that contains '/' as a path
        /// down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.LiveObjects().FirstOrDefault(g => g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that no object carries gives null here, whatever the string; Unity throws a
        /// UnityException when the tag is not defined in its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.LiveObjects().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.LiveObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(System.Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public bool CompareTag(string tag) => go.CompareTag(tag);
    }

    /// <summary>A component that can be enabled; it gets Unity's messages by name (Awake, Start, Update, ...).</summary>
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, enableCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (go == null || !awoken || !go.activeInHierarchy) return;
                if (value) Host.EnableBehaviour(this); else Host.DisableBehaviour(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;

        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(System.Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }
        internal bool Has(string message) => FindMethod(GetType(), message) != null;

        internal object Send(string message, params object[] args)
        {
            var m = FindMethod(GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (System.ArgumentException e) { Debug.LogException(e); }
            return null;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = (IEnumerator)Send(methodName, value);
            return routine == null ? null : Host.StartCoroutine(this, routine, methodName);
        }
        /// <summary>
        /// Any coroutine is marked done here, whichever behaviour started it; in Unity it must be
        /// stopped on the MonoBehaviour that started it.
        /// </summary>
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(string methodName) => Host.StopCoroutines(this, c => c.methodName == methodName);

        /// <summary>
        /// Runs here as a coroutine that calls the method by name, with no CancelInvoke or
        /// IsInvoking to stop or query it; Unity keeps Invoke calls apart from coroutines.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));
        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Send(methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: a stack of enumerators, resumed once a frame when its wait is over.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double waitUntil;
        internal Coroutine waitFor;
        internal int lastFrame = -1;

        internal bool Ready => !done && Time.frameCount > lastFrame && Time.timeAsDouble >= waitUntil && (waitFor == null || waitFor.done);

        internal void Step()
        {
            lastFrame = Time.frameCount;
            waitFor = null;
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: waitUntil = Time.timeAsDouble + w.seconds; break;
                    case Coroutine c: waitFor = c; break;
                    case AsyncOperation op: waitFor = op.waiter; break;
                }
                return;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => System.Console.WriteLine("Error: " + message);
        public static void LogException(System.Exception exception) => System.Console.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    public static class Time
    {
        internal static double now, unscaledNow;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)now;
        public static double timeAsDouble => now;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(held.Except(last));
            last.Clear();
            last.UnionWith(held);
        }
    }
}
