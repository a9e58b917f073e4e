// Stand-in for Unity's player loop: frames, lifecycle messages, destruction, scene loads and the main-thread context.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly List<GameObject> held = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Action> atEndOfFrame = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int assetDepth, holdDepth;
        static MainThreadContext context = new MainThreadContext();
        internal static bool inEndOfFrame;
        internal static string pendingScene;

        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested;
        public static string LastOpenedURL;
        public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToArray();

        /// <summary>Raised by Reset, which stands for a new start of the program: stand-ins drop what only a running process keeps.</summary>
        public static event Action Resetting;

        public static void Reset()
        {
            Resetting?.Invoke();
            // Scene objects and prefabs are only marked destroyed, with no OnDisable or OnDestroy
            // sent, unlike a Unity shutdown, which sends both.
            foreach (GameObject g in objects.Concat(prefabs.Values))
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear(); prefabs.Clear(); doomed.Clear(); held.Clear(); invokes.Clear(); atEndOfFrame.Clear();
            Coroutine.running.Clear();
            assetDepth = holdDepth = 0;
            pendingScene = null; inEndOfFrame = false;
            QuitRequested = false; LastOpenedURL = null;
            Time.elapsed = Time.unscaledElapsed = 0; Time.frameCount = 0; Time.timeScale = 1;
            Input.down.Clear(); Input.pending.Clear();
            SceneManager.active = new Scene("");
            Camera.fallback = null;
            context = new MainThreadContext();
            InstallContext();
            PlayerPrefs.Reload();
        }

        static void InstallContext()
        {
            context.thread = Thread.CurrentThread;
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }
        public static void RunSeconds(float s) => RunFrames((int)Math.Ceiling(s / Time.Step - 1e-4));

        public static void Frame()
        {
            InstallContext();
            Time.frameCount++;
            // Each frame adds the fixed Time.Step, scaled by timeScale, unlike Unity, which
            // measures real frame time.
            Time.elapsed += Time.Step * Time.timeScale;
            Time.unscaledElapsed += Time.Step;
            Input.down.Clear();
            Input.down.UnionWith(Input.pending);
            Input.pending.Clear();
            context.Pump();
            for (int round = 0; round < 10; round++)
            {
                var fresh = Behaviours(b => !b.started).ToList();
                if (fresh.Count == 0) break;
                foreach (Behaviour b in fresh)
                {
                    if (b.started || !b.onEnabled || b.destroyed) continue;
                    b.started = true;
                    if (Call(b, "Start", null, false) is System.Collections.IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e);
                }
            }
            // Each frame sends only Update and LateUpdate. FixedUpdate, OnGUI and the rendering
            // messages never run, unlike in Unity.
            Message("Update");
            foreach (var i in invokes.ToArray())
            {
                if (i.at > Time.elapsed + 1e-6 || !invokes.Remove(i)) continue;
                if (i.owner) Call(i.owner, i.method, null, false);
            }
            Coroutine.Run(false);
            Message("LateUpdate");
            inEndOfFrame = true;
            try
            {
                Coroutine.Run(true);
                foreach (Action a in atEndOfFrame.ToArray()) a();
                atEndOfFrame.Clear();
                foreach (var d in doomed.ToArray())
                    if (d.at <= Time.elapsed + 1e-6 && doomed.Remove(d)) DestroyNow(d.obj);
                if (pendingScene != null) LoadPendingScene();
            }
            finally { inEndOfFrame = false; }
            Input.down.Clear();
        }

        static IEnumerable<Behaviour> Behaviours(Func<Behaviour, bool> which) =>
            objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.comps.ToArray()).OfType<Behaviour>().Where(b => b.onEnabled && !b.destroyed && which(b));

        static void Message(string name)
        {
            foreach (Behaviour b in Behaviours(b => b.started).ToList())
                if (b.onEnabled && !b.destroyed) Call(b, name, null, false);
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            builders[path] = build;
            prefabs.Remove(path);
        }
        internal static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject g) && g != null) return g;
            return builders.TryGetValue(path, out Func<GameObject> build) ? prefabs[path] = Asset(build) : null;
        }
        internal static T Asset<T>(Func<T> build)
        {
            assetDepth++;
            try { return build(); }
            finally { assetDepth--; }
        }

        public static void PressKey(KeyCode k) => Input.pending.Add(k);

        public static void SetPaused(bool paused)
        {
            Broadcast(paused ? "OnApplicationFocus" : "OnApplicationPause", false);
            Broadcast(paused ? "OnApplicationPause" : "OnApplicationFocus", true);
        }
        static void Broadcast(string name, bool value)
        {
            foreach (Component c in objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.ToArray()))
                if (!c.destroyed) Call(c, name, value, true);
        }

        internal static void Register(GameObject g)
        {
            g.isAsset = assetDepth > 0;
            if (!g.isAsset) objects.Add(g);
        }

        // Builds objects as a scene file holds them: Awake/OnEnable run once build returns, in creation order,
        // for what is then active (as does the sceneLoaded handler and Instantiate).
        public static void Build(Action build)
        {
            Hold();
            try { build(); }
            finally { Release(); }
        }

        // Lifecycle: objects touched while held get their messages on release.
        internal static void Hold() => holdDepth++;
        internal static void Release()
        {
            if (--holdDepth > 0) return;
            List<GameObject> list = held.SelectMany(Subtree).Distinct().OrderBy(g => g.GetInstanceID()).ToList();
            held.Clear();
            foreach (GameObject g in list) Sync(g, false);
        }
        internal static void Touch(GameObject g, bool deep = true)
        {
            if (holdDepth > 0) held.Add(g);
            else Sync(g, deep);
        }
        static void Sync(GameObject g, bool deep)
        {
            if (g.destroyed || g.isAsset) return;
            foreach (Component c in g.comps.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && g.activeInHierarchy)
                {
                    c.awoken = true;
                    Call(c, "Awake", null, false);
                }
                if (!(c is Behaviour b)) continue;
                bool want = b.on && !b.destroyed && g.activeInHierarchy;
                if (want == b.onEnabled) continue;
                b.onEnabled = want;
                Call(b, want ? "OnEnable" : "OnDisable", null, false);
            }
            if (!g.activeInHierarchy) Coroutine.Stop(c => c.owner.gameObject == g);
            if (deep) foreach (Transform k in g.transform.kids.ToArray()) Sync(k.gameObject, true);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!doomed.Exists(d => ReferenceEquals(d.obj, obj))) doomed.Add((obj, Time.elapsed + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            GameObject root = obj as GameObject;
            var parts = root != null ? Subtree(root).SelectMany(g => g.comps).ToList() : obj is Component one ? new List<Component> { one } : new List<Component>();
            foreach (Behaviour b in parts.OfType<Behaviour>().Where(b => b.onEnabled).ToList())
            {
                b.onEnabled = false;
                Call(b, "OnDisable", null, false);
            }
            foreach (Component c in parts.Where(c => c.awoken)) Call(c, "OnDestroy", null, false);
            obj.destroyed = true;
            foreach (Component c in parts)
            {
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
                if (c is Transform t) { t.gameObject.destroyed = true; objects.Remove(t.gameObject); }
            }
            root?.transform.Attach(null);
            Coroutine.Stop(r => r.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }
        static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.kids.ToArray().SelectMany(k => Subtree(k.gameObject)));

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
            doomed.RemoveAll(d => d.obj.destroyed);
            SceneManager.active = new Scene(name);
            Build(SceneManager.RaiseLoaded);
        }

        // Calls a message by name on any visibility through the class chain; exceptions are logged as Unity does.
        internal static object Call(object target, string name, object arg, bool withArg)
        {
            MethodInfo m = (withArg ? Method(target.GetType(), name, 1) : null) ?? Method(target.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }
        internal static bool Send(object target, string name, object arg, bool withArg)
        {
            if ((withArg ? Method(target.GetType(), name, 1) : null) == null && Method(target.GetType(), name, 0) == null) return false;
            Call(target, name, arg, withArg);
            return true;
        }
        static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argc && !mi.ContainsGenericParameters);
            return methods[(type, name, argc)] = found;
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            internal Thread thread;
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == thread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
            public override SynchronizationContext CreateCopy() => this;
            internal void Pump()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var work); n--)
                {
                    try { work.Item1(work.Item2); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
