// The host side of the engine stand-in: the frame loop, the lifecycle of objects and behaviours,
// Invoke and coroutine scheduling, the animators' transitions, deferred destroys, scene and resource
// registries. Unity has no public API for these; tests and the start drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal sealed class Invocation { public MonoBehaviour target; public string method; public double due; public float repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<(AsyncOperation op, int index)> loading = new List<(AsyncOperation, int)>();
        internal static int? pendingScene;
        internal static Scene activeScene = new Scene(-1, "");
        /// <summary>True while a scene is being built: objects get no messages until it is done.</summary>
        internal static bool building = true;

        /// <summary>Everything Debug.Log, print, errors and the device calls wrote, in order.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>
        /// Every frame here lasts exactly this long, so deltaTime is fixed at 1/60 s, whereas in
        /// Unity it follows the real frame rate. For example, Run(0.5) steps round(0.5 / 0.01667) =
        /// 30 frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static void Reset()
        {
            foreach (var g in objects.ToList()) MarkDestroyed(g);
            objects.Clear(); pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear();
            scenes.Clear(); resources.Clear(); loading.Clear();
            pendingScene = null; activeScene = new Scene(-1, "");
            building = true; QuitRequested = false;
            Time.Reset(); PlayerPrefs.DeleteAll(); Log.Clear();
            Screen.width = 1280; Screen.height = 720; Screen.sleepTimeout = 0;
            AudioListener.volume = 1; RenderSettings.fogEndDistance = 300;
            // The random generator restarts from seed 0 on each reset, so every run draws the same
            // numbers. Unity seeds it differently at each start-up.
            Random.InitState(0); axes.Clear();
            ResetPhysics(); ResetInput();
        }
        // Hooks the other parts of the stand-in fill: the physics step (PhysicsWorld.cs) and the
        // touch screen (Touch.cs).
        static partial void ResetPhysics();
        static partial void ResetInput();
        static partial void PhysicsStep();
        static partial void InputPhase();
        static partial void EndOfFrameInput();

        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>The on-screen joystick: sets the virtual axes "Horizontal" and "Vertical".</summary>
        public static void Stick(float h, float v) { axes["Horizontal"] = h; axes["Vertical"] = v; }
        public static float GetVirtualAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        /// <summary>Declares a transition of the animator's controller (an asset in Unity): from the state `from`
        /// (null: any state) to `to` when the bool `boolName` has `value`; the animator takes it after Update.</summary>
        public static void Transition(Animator animator, string from, string to, string boolName, bool value) =>
            animator.transitions.Add((from, to, boolName, value));
        public static void RegisterResource(string path, Object obj)
        {
            if (obj is GameObject g) MarkAsset(g);
            resources[path] = obj;
        }

        /// <summary>Takes an object out of the scene as a prefab: no messages, not found, kept across loads.</summary>
        public static GameObject MarkAsset(GameObject g)
        {
            g.isAsset = true;
            objects.Remove(g);
            foreach (Transform c in g.transform.children) MarkAsset(c.gameObject);
            return g;
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0 && !QuitRequested; n--) Step();
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Step()
        {
            if (building) FinishBuilding();
            Time.Advance(FrameTime);
            ForEachBehaviour(b => { if (!b.started) { b.started = true; Message(b, "Start"); } });
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEachBehaviour(b => Message(b, "FixedUpdate"));
                PhysicsStep();
                Time.inFixedStep = false;
            }
            InputPhase();
            // Step itself sends no LateUpdate. Unity calls LateUpdate every frame after Update and
            // the animation pass.
            ForEachBehaviour(b => { if (b.started) Message(b, "Update"); });
            foreach (var i in invokes.Where(i => i.due <= Time.timeDouble).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed || i.repeat < 0) invokes.Remove(i);
                else i.due += Math.Max(i.repeat, 1e-4f);
                if (!i.target.destroyed) Call(i.target, i.method, null);
            }
            foreach (var co in coroutines.ToList())
                if (!co.done && Ready(co)) Resume(co);
            foreach (var a in Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>()).ToList())
                if (a.enabled) a.Follow();
            foreach (var co in coroutines.ToList())
                if (!co.done && co.wait is WaitForEndOfFrame) Resume(co);
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                DestroyNow(list);
            }
            foreach (var (op, index) in loading.ToList())
            {
                // A load here always takes four frames, whatever the scene, with progress going
                // 0.25, 0.5, 0.75, 1. In Unity both the time and the progress steps follow the
                // actual loading work. If another scene is already pending, the operation waits at
                // progress 1 with isDone still false.
                op.progress = Math.Min(1f, op.progress + 0.25f);
                if (op.progress >= 1 && pendingScene == null) { pendingScene = index; loading.Remove((op, index)); op.isDone = true; }
            }
            if (pendingScene is int scene) LoadNow(scene);
            EndOfFrameInput();
        }

        static void ForEachBehaviour(Action<MonoBehaviour> act)
        {
            foreach (var g in objects.ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!b.destroyed && b.awoken && b.enabledValue && g.activeInHierarchy) act(b);
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.resumeFrame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.timeDouble >= co.resumeTime - 1e-6;
                case WaitUntil w: return w.predicate();
                case WaitForEndOfFrame _: return false;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal static void Resume(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e, co.owner, co.method ?? "coroutine"); more = false; }
            if (co.done) return;
            if (!more) { Finish(co); return; }
            co.wait = co.routine.Current;
            co.resumeFrame = Time.frameCount + 1;
            if (co.wait is WaitForSeconds s) co.resumeTime = Time.timeDouble + s.seconds;
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (var co in coroutines.Where(c => which(c)).ToList()) Finish(co);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed);

        internal static void Register(GameObject g)
        {
            if (g.isAsset || objects.Contains(g)) return;
            objects.Add(g);
            foreach (Transform c in g.transform.children) Register(c.gameObject);
            if (!building && g.transform.parent == null && g.activeInHierarchy) Activate(g);
        }

        internal static void ComponentAdded(Component c)
        {
            if (building || c.go.isAsset || !c.go.activeInHierarchy || !(c is MonoBehaviour b)) return;
            Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabledValue && !b.destroyed && b.go.activeInHierarchy) Message(b, "OnEnable");
        }

        static void Activate(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Wake(b);
            foreach (Transform c in g.transform.children.ToList())
                if (c.gameObject.activeSelfValue) Activate(c.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            foreach (var ps in g.components.OfType<ParticleSystem>()) ps.SwitchedOff();
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(c => c.owner == (object)b);
                if (b.awoken && b.enabledValue) Message(b, "OnDisable");
            }
            foreach (Transform c in g.transform.children.ToList())
                if (c.gameObject.activeSelfValue) Deactivate(c.gameObject);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (building || g.isAsset || g.destroyed) return;
            if (nowActive) Activate(g); else Deactivate(g);
        }

        internal static void EnabledChanged(Behaviour c, bool value)
        {
            if (building || c.go.isAsset || !c.go.activeInHierarchy || !(c is MonoBehaviour b)) return;
            if (value) Wake(b);
            else if (b.awoken) Message(b, "OnDisable");
        }

        static void FinishBuilding()
        {
            building = false;
            foreach (var g in objects.ToList())
                if (g.transform.parent == null && g.activeInHierarchy) Activate(g);
        }

        static void LoadNow(int index)
        {
            pendingScene = null;
            DestroyNow(objects.Where(g => g.transform.parent == null).Cast<Object>().ToList());
            invokes.Clear(); coroutines.Clear();
            activeScene = new Scene(index, scenes[index].name);
            building = true;
            scenes[index].build();
            FinishBuilding();
        }

        internal static void LoadScene(int index)
        {
            if (scenes.ContainsKey(index)) pendingScene = index;
            else Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
        }

        internal static int SceneIndex(string name)
        {
            foreach (var s in scenes) if (s.Value.name == name) return s.Key;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return -1;
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

        /// <summary>Destroys now, as the end of a frame does: OnDisable, then OnDestroy, then fake null.</summary>
        static void DestroyNow(List<Object> list)
        {
            var gos = list.OfType<GameObject>().Where(g => !g.destroyed).ToList();
            // Transforms are silently left out of a destroy. Unity also refuses to destroy a
            // Transform, but it logs an error telling the caller to destroy the GameObject
            // instead.
            var comps = list.OfType<Component>().Where(c => !c.destroyed && !(c is Transform)).ToList();
            var behaviours = gos.SelectMany(Tree).Distinct().SelectMany(g => g.components.OfType<MonoBehaviour>())
                .Concat(comps.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
            foreach (var b in behaviours)
                if (b.enabledValue && b.go.activeInHierarchy) Message(b, "OnDisable");
            foreach (var b in behaviours) Message(b, "OnDestroy");
            foreach (var c in comps) { c.destroyed = true; c.go.components.Remove(c); }
            foreach (var g in gos) { g.transform.Attach(null); MarkDestroyed(g); }
            foreach (var o in list) if (!(o is GameObject) && !(o is Component)) o.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            foreach (var t in Tree(g).ToList())
            {
                t.destroyed = true;
                objects.Remove(t);
                foreach (var c in t.components) c.destroyed = true;
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Sends a message: calls the named method if the behaviour has it; a Start that
        /// returns IEnumerator runs as a coroutine.</summary>
        internal static void Message(MonoBehaviour b, string name, params object[] args)
        {
            if (b.destroyed) return;
            var result = Call(b, name, args);
            if (result is IEnumerator e && name == "Start") b.StartCoroutine(e);
        }

        /// <summary>Calls a method by name whatever its access; errors are logged, as Unity logs them.</summary>
        internal static object Call(MonoBehaviour b, string name, object[] args, bool catchErrors = true)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            args = args ?? Array.Empty<object>();
            if (ps.Length != args.Length) args = ps.Select((p, i) => i < args.Length ? args[i] : null).ToArray();
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) when (catchErrors)
            {
                LogException(e.InnerException, b, name);
                return null;
            }
        }

        static void LogException(Exception e, MonoBehaviour b, string where) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + " in " + b.GetType().Name + "." + where + "\n" + e.StackTrace);
    }
}
