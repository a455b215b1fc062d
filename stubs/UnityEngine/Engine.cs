// Stand-in host API (not Unity's): the frame loop, scenes, prefabs and message dispatch that Unity's player would run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Each frame advances time by exactly this step, scaled by timeScale for game time, unlike
        /// Unity, where deltaTime is the measured length of the previous frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        public static readonly string[] SceneOrder =
        {
            "PreLoadingScene_Fake", "PreLoadingScene", "MainMenuScene", "SelectingScene", "GameScene_USA",
            "GameScene_Japan", "GameScene_Switzerland", "GameScene_Britain", "GameScene_Russia", "BonusLevel",
        };

        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string SaveFolder = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SAVE_DIR"))
            ? Path.Combine(Directory.GetCurrentDirectory(), "save") : Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        public static bool QuitRequested;

        /// <summary>Once a frame, after Update and before LateUpdate.</summary>
        public static event Action Updating;
        /// <summary>At the end of Reset, for stand-ins holding static state.</summary>
        internal static event Action Resetting;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static readonly List<GameObject> objects = new List<GameObject>(); // scene objects, creation order
        internal static readonly List<Component> comps = new List<Component>();    // their components, creation order
        internal static int suppress, assetDepth; // >0: no messages (scene build, copy); >0: new objects are assets
        static string pendingLevel;
        static AsyncOperation pendingOp;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

        public static List<GameObject> Roots()
        {
            var l = new List<GameObject>();
            foreach (GameObject g in objects) if (!g.destroyed && g.tr.p is null) l.Add(g);
            return l;
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(Math.Round(seconds / FrameTime, 4));
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.frame++;
            Time.unscaled += FrameTime;
            Time.dt = FrameTime * Time.timeScale;
            Time.t += Time.dt;
            Input.NextFrame();
            for (int i = 0; i < comps.Count; i++)
            {
                Component c = comps[i];
                if (c.on && !c.started && !c.destroyed) { c.started = true; Call(c, "Start"); }
            }
            // FixedUpdate and the physics step run once per frame whenever timeScale is above
            // zero, with Time.deltaTime as the step. Unity instead runs FixedUpdate zero or more
            // times a frame at its fixed timestep. At timeScale 0.5 this gives two 0.01 s steps
            // over two frames, where Unity gives one 0.02 s step.
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Each("Update");
            Resume(false);
            if (Time.timeScale > 0) FireInvokes();
            if (Updating != null)
                foreach (Action a in Updating.GetInvocationList())
                    try { a(); } catch (Exception e) { Debug.LogError(e); }
            Each("LateUpdate");
            Resume(true);
            foreach (var d in destroys.ToArray())
                if (d.due <= Time.t + 1e-5) { destroys.Remove(d); DestroyNow(d.obj, true); }
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
            routines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.dead);
            if (pendingLevel != null)
            {
                // An asynchronous load gains a fixed 0.3 of progress per frame, capped at 0.9,
                // before the scene is built, unlike Unity, where progress follows the actual
                // loading work.
                if (pendingOp != null && pendingOp.progress < 0.9f) pendingOp.progress = Math.Min(0.9f, pendingOp.progress + 0.3f);
                else
                {
                    string level = pendingLevel;
                    AsyncOperation op = pendingOp;
                    pendingLevel = null;
                    pendingOp = null;
                    Load(level);
                    if (op != null) { op.progress = 1f; op.isDone = true; }
                }
            }
        }

        static void Each(string message)
        {
            foreach (Component c in comps.ToArray())
                if (c.started && c.on && !c.destroyed) Call(c, message);
        }

        internal static void RequestLoad(string name, AsyncOperation op) { pendingLevel = name; pendingOp = op; }

        static void Load(string name)
        {
            foreach (GameObject g in Roots()) if (!g.kept) DestroyNow(g, true);
            Application.loadedLevelName = name;
            // A registered scene that is not listed in SceneOrder still loads, but reports
            // loadedLevel -1. Unity only loads scenes that have a build index.
            Application.loadedLevel = Array.IndexOf(SceneOrder, name);
            suppress++;
            try
            {
                if (scenes.TryGetValue(name, out Action build)) build();
                else Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            }
            catch (Exception e) { Debug.LogError(e); }
            finally { suppress--; }
            foreach (Component c in comps.ToArray())
                if (!c.destroyed && !c.awake && c.go.activeInHierarchy) { c.awake = true; Call(c, "Awake"); }
            foreach (Component c in comps.ToArray()) Sync(c);
            foreach (Component c in comps.ToArray())
                if (!c.destroyed && c.go.activeInHierarchy) Call(c, "OnLevelWasLoaded", true, Application.loadedLevel);
        }

        // Brings one component's Awake/OnEnable/OnDisable in line with its object's state.
        internal static void Sync(Component c)
        {
            if (suppress > 0 || c.destroyed || c.go.isAsset) return;
            bool act = c.go.activeInHierarchy;
            if (act && !c.awake) { c.awake = true; Call(c, "Awake"); }
            bool want = act && !c.destroyed && (!(c is Behaviour b) || b.en);
            if (want && !c.on) { c.on = true; Call(c, "OnEnable"); }
            else if (!want && c.on) { c.on = false; Call(c, "OnDisable"); }
            if (!act && c is MonoBehaviour m) StopRoutines(m, co => true);
        }

        internal static void SyncTree(GameObject g)
        {
            if (suppress > 0) return;
            foreach (Transform t in g.tr.All())
                foreach (Component c in t.go.comps.ToArray()) Sync(c);
        }

        internal static IEnumerable<Object> Live(Type type)
        {
            bool wantObject = typeof(GameObject).IsAssignableFrom(type);
            if (wantObject)
            {
                foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.activeInHierarchy) yield return g;
            }
            else
                foreach (Component c in comps.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) yield return c;
        }

        internal static void DestroyLater(Object obj, float delay) { destroys.Add((obj, Time.t + delay)); }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (Object.Dead(obj)) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            var gone = new List<Component>();
            if (obj is GameObject g)
            {
                foreach (Transform t in g.tr.All()) gone.AddRange(t.go.comps);
                if (!(g.tr.p is null)) { g.tr.p.kids.Remove(g.tr); g.tr.p = null; }
            }
            else if (obj is Component one) gone.Add(one);
            else { obj.destroyed = true; return; }
            if (messages)
            {
                foreach (Component c in gone) if (c.on && !c.destroyed) { c.on = false; Call(c, "OnDisable"); }
                foreach (Component c in gone) if (c.awake && !c.destroyed) Call(c, "OnDestroy");
            }
            foreach (Component c in gone) { c.destroyed = true; c.go.destroyed |= obj is GameObject; }
            if (obj is Component x) x.go.comps.Remove(x);
        }

        // Message lookup: the most-derived method of that name first, private ones included; a
        // method without parameters also takes a message that carries an argument.
        static readonly Dictionary<(Type, string, bool), (MethodInfo, int)> methods = new Dictionary<(Type, string, bool), (MethodInfo, int)>();

        internal static (MethodInfo method, int args) Lookup(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name, hasArg), out var r)) return r;
            for (Type t = type; r.Item1 == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (n == 1 && hasArg)) { r = (m, n); break; }
                }
            methods[(type, name, hasArg)] = r;
            return r;
        }

        // Calls a message on one component; an exception is printed, as Unity does, and the loop goes on.
        internal static bool Call(Component c, string name, bool hasArg = false, object arg = null)
        {
            var (m, n) = Lookup(c.GetType(), name, hasArg);
            if (m == null) return false;
            try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, n == 0 ? null : new[] { arg }, null); }
            catch (Exception e) { Debug.LogError(e); }
            return true;
        }

        public static void Broadcast(string name, bool hasArg = false, object arg = null)
        {
            foreach (Component c in comps.ToArray())
                if (!c.destroyed && c.go.activeInHierarchy) Call(c, name, hasArg, arg);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) found = t;
            }
            return types[name] = found;
        }

        internal static Object LoadAsset(string path, Type type)
        {
            string key = path + "|" + type;
            if (assets.TryGetValue(key, out Object a) && a) return a;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            foreach (string ext in new[] { ".json", ".txt", ".bytes", "" })
            {
                string file = Path.Combine(ResourcesFolder, path + ext);
                if (File.Exists(file) && (type == null || type.IsAssignableFrom(typeof(TextAsset))))
                    return assets[key] = new TextAsset { name = last, text = File.ReadAllText(file) };
            }
            if (type == null || type.IsAssignableFrom(typeof(GameObject)))
            {
                assetDepth++;
                suppress++;
                try
                {
                    GameObject g = prefabs.TryGetValue(path, out Func<GameObject> build) ? build() : null;
                    // An unknown path still yields a fresh empty GameObject named after the last
                    // path segment, unlike Unity's Resources.Load, which returns null for a
                    // missing asset.
                    if (g == null) g = new GameObject();
                    g.name = last;
                    return assets[key] = g;
                }
                finally { assetDepth--; suppress--; }
            }
            if (!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            // Other asset types with no file behind them are created empty through their
            // constructor, where Unity's Resources.Load would return null.
            a = (Object)Activator.CreateInstance(type, true);
            a.name = last;
            return assets[key] = a;
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.tr.p is null) DestroyNow(g, false);
            foreach (Object a in assets.Values) if (a is GameObject g) DestroyNow(g, false); else if (a != null) a.destroyed = true;
            objects.Clear();
            comps.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            assets.Clear();
            pendingLevel = null;
            pendingOp = null;
            suppress = assetDepth = 0;
            QuitRequested = false;
            Time.frame = 0;
            Time.t = Time.unscaled = 0;
            Time.dt = FrameTime;
            Time.timeScale = 1f;
            Input.Clear();
            SystemInfo.supportsAccelerometer = true;
            PlayerPrefs.Reload();
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
            Resetting?.Invoke();
        }
    }
}
