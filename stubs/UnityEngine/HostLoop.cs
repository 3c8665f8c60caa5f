// Stand-in for the Unity engine's player loop. The example host registers scene builders and steps
// frames; this class runs Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnGUI/OnDisable/OnDestroy
// in Unity's order, coroutines, delayed Destroy, scene loads, trigger/collision messages, and the
// application focus and pause messages (focus at start; Background sends the app away and back).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class HostLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static bool building;
        static string pendingScene;
        static float fixedAccumulator;

        /// <summary>Called once a frame after Update's coroutines, for outside tweens.</summary>
        public static event Action OnFrame;
        /// <summary>Exceptions thrown by scripts; like the engine, the loop logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static Scene activeScene;
        public static bool quitRequested;
        /// <summary>True when the last frame ended by loading a scene, whose Start has not run yet.</summary>
        public static bool sceneLoaded;

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;

        /// <summary>Loads a registered scene at once, as the engine does at start.</summary>
        public static void Start(string sceneName)
        {
            fixedAccumulator = 0f;
            pendingScene = sceneName;
            LoadPending();
            Send("OnApplicationFocus", true);
        }

        /// <summary>Sends the app to the background for a frame and back, as a phone does.</summary>
        public static void Background()
        {
            Send("OnApplicationFocus", false);
            Send("OnApplicationPause", true);
            // The frame in between is a full Step, so FixedUpdate, Update and coroutines still run
            // while paused; a backgrounded Unity player on a phone runs no frames.
            Step();
            Send("OnApplicationPause", false);
            Send("OnApplicationFocus", true);
        }

        static void Send(string message, bool value)
        {
            foreach (MonoBehaviour m in Behaviours()) Call(m, message, value);
        }

        internal static void RequestLoad(string name) => pendingScene = name;

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.isPrefab).ToList();

        /// <summary>Takes an object out of the scene as a prefab: never found, woken or updated; only cloned.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.Subtree()) t.gameObject.isPrefab = true;
            return go;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void ComponentAdded(Component c)
        {
            if (!building && c is MonoBehaviour m && c.gameObject.activeInHierarchy && !c.gameObject.isPrefab) Wake(m);
        }

        internal static void Awaken(IEnumerable<GameObject> gos)
        {
            var list = gos.Where(g => g.activeInHierarchy && !g.isPrefab).ToList();
            foreach (GameObject g in list)
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                    if (!m.awoken && !m.destroyed) { m.awoken = true; Call(m, "Awake"); if (m.enabled && g.activeInHierarchy) Call(m, "OnEnable"); }
        }

        static void Wake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake");
            if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (building || go.isPrefab) return;
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (active) { if (!m.awoken) Wake(m); else if (m.enabled) Call(m, "OnEnable"); }
                else
                {
                    m.StopAllCoroutines();
                    if (m.awoken && m.enabled) Call(m, "OnDisable");
                }
            }
        }

        static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out MethodInfo mi))
            {
                for (Type b = t; b != null && mi == null; b = b.BaseType)
                    mi = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(t, name)] = mi;
            }
            return mi;
        }

        internal static void Call(MonoBehaviour m, string name, object arg = null)
        {
            MethodInfo mi = Method(m.GetType(), name);
            if (mi == null || m.destroyed) return;
            try
            {
                object r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(m, e, null);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        public static void Report(Exception ex)
        {
            Errors.Add(ex);
            Console.Error.WriteLine("Exception: " + ex.GetType().Name + ": " + ex.Message + " " + ex.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        static List<MonoBehaviour> Behaviours() => LiveObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && m.awoken && !m.destroyed).ToList();

        /// <summary>Runs one frame of dt real seconds.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            sceneLoaded = false;
            Time.BeginFrame(dt);
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // At most 20 fixed steps run in one frame, and any time left over stays in
            // fixedAccumulator for later frames; Unity instead caps a frame by
            // Time.maximumDeltaTime. With dt 1/60 and fixedDeltaTime 0.02, the first frame runs
            // none and banks 0.0167, and the second runs one and keeps 0.0133.
            for (int n = 0; fixedAccumulator >= Time.fixedDeltaTime && n < 20; n++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour m in Behaviours()) Call(m, "FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Contacts();
                Time.inFixedStep = false;
            }
            RunStarts();
            foreach (MonoBehaviour m in Behaviours()) if (m.started) Call(m, "Update");
            RunCoroutines(false);
            try { OnFrame?.Invoke(); } catch (Exception ex) { Report(ex); }
            // OnAnimatorIK is called once a frame with layer 0 on every started behaviour whose
            // object has an Animator, whereas Unity calls it only during animation updates for
            // layers with IK Pass turned on.
            foreach (MonoBehaviour m in Behaviours()) if (m.started && m.GetComponent<Animator>() != null) Call(m, "OnAnimatorIK", 0);
            foreach (MonoBehaviour m in Behaviours()) if (m.started) Call(m, "LateUpdate");
            // Labels are cleared once and OnGUI runs once per frame; Unity calls OnGUI several
            // times a frame, once per GUI event such as layout and repaint.
            GUI.labels.Clear();
            foreach (MonoBehaviour m in Behaviours()) if (m.started) Call(m, "OnGUI");
            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            foreach (AsyncOperation op in loads.ToList()) op.Advance();
            LoadPending();
        }

        public static void Frames(int n, float dt = 1f / 60f) { for (int i = 0; i < n; i++) Step(dt); }

        static void RunStarts()
        {
            foreach (MonoBehaviour m in Behaviours()) if (!m.started) { m.started = true; Call(m, "Start"); }
        }

        static void LoadPending()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            sceneLoaded = true;
            foreach (GameObject g in LiveObjects().Where(g => !g.transform.root.gameObject.persistent)) DestroyNow(g);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            contacts.Clear();
            activeScene = new Scene(name, SceneIndex(name));
            building = true;
            // A name never passed to RegisterScene gives index -1, and the list throws
            // ArgumentOutOfRangeException out of Step after the old scene's objects are already
            // gone; Unity logs an error and keeps the current scene.
            try { scenes[SceneIndex(name)].build(); }
            finally { building = false; }
            Awaken(LiveObjects());
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null) return;
            destroyQueue.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Subtree().Reverse())
                {
                    foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>())
                    {
                        m.StopAllCoroutines();
                        if (m.awoken && m.enabled && t.gameObject.activeInHierarchy) Call(m, "OnDisable");
                        if (m.awoken) Call(m, "OnDestroy");
                    }
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour m)
                {
                    m.StopAllCoroutines();
                    if (m.awoken && m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
                    if (m.awoken) Call(m, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(c);
            running.Add(c);
            c.Advance();
            return c;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToList())
                if (!c.done && c.Ready(endOfFrame)) c.Advance();
            running.RemoveAll(c => c.done);
        }

        static void Contacts()
        {
            // Touching is decided by overlapping bounds boxes, not by collider shapes as in Unity,
            // so two sphere colliders whose boxes overlap only at the corners still get Enter
            // messages; wheel colliders take no part.
            var colliders = LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>())
                .Where(c => c.enabled && !(c is WheelCollider)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    var key = (a, b);
                    now.Add(key);
                    string phase = contacts.Contains(key) ? "Stay" : "Enter";
                    Message(a, b, phase);
                }
            foreach (var key in contacts.Where(k => !now.Contains(k) && !k.Item1.destroyed && !k.Item2.destroyed
                                                    && k.Item1.gameObject.activeInHierarchy && k.Item2.gameObject.activeInHierarchy).ToList())
                Message(key.Item1, key.Item2, "Exit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Message(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                object arg = other;
                if (!trigger)
                {
                    Vector3 va = self.attachedRigidbody ? self.attachedRigidbody.velocity : Vector3.zero;
                    Vector3 vb = other.attachedRigidbody ? other.attachedRigidbody.velocity : Vector3.zero;
                    arg = new Collision(other, va - vb);
                }
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (self.gameObject.activeInHierarchy) Call(m, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal bool done;
        object waitOn;
        float until;
        int readyFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner; this.root = root; this.methodName = methodName;
            stack.Push(root);
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(bool endOfFrame)
        {
            if (Time.frameCount < readyFrame) return false;
            switch (waitOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= until;
                case WaitUntil w: return !endOfFrame && w.predicate();
                case Coroutine c: return !endOfFrame && c.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { HostLoop.Report(ex); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                waitOn = cur;
                readyFrame = Time.frameCount + (cur is WaitForEndOfFrame ? 0 : 1);
                if (cur is WaitForSeconds w) until = Time.time + w.seconds;
                if (cur is Coroutine c && c.done) continue;
                if (cur is WaitUntil u && u.predicate()) continue;
                return;
            }
        }
    }
}
