// Stand-in for Unity: the host's side of the engine (not a Unity name). It keeps the objects of the loaded
// scenes, runs Unity's frame (input, Start, physics, Update, coroutines, LateUpdate, end-of-frame destroys and
// scene loads), registers scenes by build index and name, and takes keys, the mouse and UI presses.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        internal class SceneDef { internal int index; internal string name; internal System.Action build; }
        static readonly List<SceneDef> defs = new List<SceneDef>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<(Object obj, double time)> pendingDestroy = new List<(Object, double)>();
        static readonly List<(SceneDef def, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(SceneDef, LoadSceneMode, AsyncOperation)>();
        static readonly List<System.Action> pendingPresses = new List<System.Action>();
        internal static bool building;

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool QuitRequested { get; internal set; }
        public static float FrameTime = 0.02f;

        /// <summary>Registers a scene: its build index, name and the builder that makes its objects.</summary>
        public static void AddScene(int buildIndex, string name, System.Action build)
        {
            defs.RemoveAll(d => d.index == buildIndex);
            defs.Add(new SceneDef { index = buildIndex, name = name, build = build });
        }

        /// <summary>Ends every scene and clears the engine's state, scenes stay registered.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); loaded.Clear(); coroutines.Clear(); pendingStart.Clear(); pendingDestroy.Clear(); pendingLoads.Clear(); pendingPresses.Clear();
            Input.held.Clear(); Input.down.Clear(); Input.last.Clear(); Input.mousePosition = Vector3.zero;
            Time.timeScale = 1f; Time.now = Time.unscaledNow = 0; Time.frameCount = 0;
            QuitRequested = false;
        }

        /// <summary>Loads a registered scene at once, replacing the loaded ones.</summary>
        public static void LoadScene(int buildIndex) => Load(Def(buildIndex), LoadSceneMode.Single);

        /// <summary>
        /// A scene that is not registered makes Def throw ArgumentException in this stub. Unity's
        /// SceneManager.LoadScene instead logs an error and loads nothing.
        /// </summary>
        internal static SceneDef Def(int index) => defs.FirstOrDefault(d => d.index == index) ?? throw new System.ArgumentException("Scene with build index " + index + " is not in the build");
        internal static SceneDef Def(string name) => defs.FirstOrDefault(d => d.name == name) ?? throw new System.ArgumentException("Scene '" + name + "' is not in the build");
        internal static void RequestLoad(SceneDef def, LoadSceneMode mode, AsyncOperation op = null) => pendingLoads.Add((def, mode, op));

        static void Load(SceneDef def, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.ToArray()) DestroyNow(go);
                loaded.Clear();
                pendingDestroy.Clear();
            }
            loaded.Add(new Scene(def.name, def.index));
            int first = objects.Count;
            building = true;
            try { def.build(); }
            finally { building = false; }
            foreach (var go in objects.Skip(first).Where(g => g.tr.parent == null).ToArray())
                if (go.activeInHierarchy) Activate(go);
        }

        // ---- the frame ----

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameTime) Frame(FrameTime);
        }

        public static void Frame(float dt)
        {
            Input.BeginFrame();
            Time.frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.unscaledNow += dt;
            RunStarts();
            Physics.Step();
            foreach (var a in pendingPresses.ToArray()) a();
            pendingPresses.Clear();
            Message("Update");
            foreach (var c in coroutines.ToArray())
                if (c.Ready && !c.owner.destroyed) c.Step();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            RunStarts();
            Message("LateUpdate");
            EndOfFrame();
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                    if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; b.Send("Start"); }
            }
        }

        static void Message(string name)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var b in go.components.OfType<Behaviour>().ToArray())
                    if (b.started && b.enabled && !b.destroyed && go.activeInHierarchy) b.Send(name);
            }
        }

        static void EndOfFrame()
        {
            var due = pendingDestroy.Where(p => p.time <= Time.timeAsDouble).ToArray();
            pendingDestroy.RemoveAll(p => p.time <= Time.timeAsDouble);
            foreach (var (obj, _) in due) DestroyNow(obj);
            foreach (var (def, mode, op) in pendingLoads.ToArray())
            {
                if (op != null && !op.Advance()) continue;
                pendingLoads.RemoveAll(p => p.def == def && p.op == op);
                Load(def, mode);
                if (op != null) op.Finish();
            }
        }

        // ---- lifecycle ----

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.timeAsDouble + delay));

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var child in go.tr.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var b in go.components.OfType<Behaviour>()) if (b.awoken) b.Send("OnDestroy");
                foreach (var c in go.components) c.destroyed = true;
                go.tr.parent?.children.Remove(go.tr);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform and logs an error telling you to destroy the game object
                // instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enableCalled) DisableBehaviour(b);
                    b.Send("OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (var g in Hierarchy(go).Where(g => g.activeInHierarchy).ToArray())
                foreach (var b in g.components.OfType<Behaviour>().ToArray()) Wake(b);
        }

        internal static void Wake(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; b.Send("Awake"); }
            if (b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy) EnableBehaviour(b);
        }

        internal static void EnableBehaviour(Behaviour b)
        {
            b.enableCalled = true;
            b.Send("OnEnable");
            if (!b.started) pendingStart.Add(b);
        }

        internal static void DisableBehaviour(Behaviour b)
        {
            b.enableCalled = false;
            b.Send("OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Hierarchy(go).ToArray())
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (b.enableCalled) DisableBehaviour(b);
                    if (b is MonoBehaviour m) StopCoroutines(m, c => true);
                }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject go) =>
            new[] { go }.Concat(go.tr.children.SelectMany(c => Hierarchy(c.gameObject)));

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, System.Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner && which(c)) c.done = true;
        }

        // ---- queries ----

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && g.activeInHierarchy);
        internal static IEnumerable<Component> LiveComponents(bool includeInactive = false) => (includeInactive ? AllObjects : LiveObjects()).SelectMany(g => g.components).Where(c => !c.destroyed);
        internal static IEnumerable<T> Live<T>() => LiveComponents().OfType<T>();

        /// <summary>Every object of the loaded scenes, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects => objects.Where(g => !g.destroyed);
        public static IEnumerable<string> LoadedScenes => loaded.Select(s => s.name);

        // ---- input ----

        public static void SetKey(KeyCode key, bool held)
        {
            // A release counts at once, so a press right after it is a new press.
            if (held) Input.held.Add(key); else { Input.held.Remove(key); Input.last.Remove(key); }
        }
        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        /// <summary>Holds a key for one frame (GetKeyDown and GetKey), then lets it go.</summary>
        public static void Tap(KeyCode key)
        {
            SetKey(key, true);
            Frame(FrameTime);
            SetKey(key, false);
        }

        /// <summary>Queues a UI action for the next frame, before the Updates, as Unity's event system does.</summary>
        internal static void QueuePress(System.Action action) => pendingPresses.Add(action);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        /// <summary>
        /// This stub's Scene carries only a name and a build index. Unity's Scene also has members
        /// such as path, handle, isLoaded and GetRootGameObjects.
        /// </summary>
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Host.loaded.Count == 0 ? default : Host.loaded[0];
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(Host.Def(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Host.RequestLoad(Host.Def(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            Host.RequestLoad(Host.Def(sceneBuildIndex), LoadSceneMode.Single, op);
            return op;
        }
    }
}

namespace UnityEngine
{
    /// <summary>A scene load in the background: progress climbs to 0.9 and waits there until allowSceneActivation.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly Coroutine waiter = new Coroutine();
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal bool Advance()
        {
            // Progress here rises by a fixed 0.3 per call, going 0.3, 0.6, 0.9 over the first
            // three ends of frame, and each of those calls returns false. The load can finish on
            // the fourth end of frame at the earliest. Unity reports the real loading progress
            // instead.
            if (progress < 0.9f) { progress = Mathf.Min(0.9f, progress + 0.3f); return false; }
            return allowSceneActivation;
        }
        internal void Finish()
        {
            progress = 1f;
            isDone = true;
            waiter.done = true;
        }
    }

    public static class Application
    {
        public static void Quit() => Host.QuitRequested = true;
    }
}
