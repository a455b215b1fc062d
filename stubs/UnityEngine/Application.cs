// Stand-in for Unity's Application, Time, Resources, TextAsset, PlayerPrefs, Debug, Screen, Input, SystemInfo, LayerMask and script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string persistentDataPath { get { return Engine.SaveFolder; } }
        /// <summary>
        /// This stub always reports a local network, while Unity reports the device's actual
        /// connection, including NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        // The load happens at the end of the current frame.
        public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
        public static void LoadLevel(int index) { LoadLevel(Engine.SceneOrder[index]); }

        // Progress climbs to 0.9 over a few frames, then the load happens and the operation is done.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }

        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class Time
    {
        internal static double t, unscaled;
        internal static float dt = Engine.FrameTime;
        internal static int frame;

        public static float time { get { return (float)t; } }
        public static float deltaTime { get { return dt; } }
        /// <summary>
        /// Here this is fixed to the frame time and is read-only, whereas in Unity fixedDeltaTime
        /// defaults to 0.02 seconds and can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static int frameCount { get { return frame; } }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadAsset(path, null); }
        public static Object Load(string path, Type systemTypeInstance) { return Engine.LoadAsset(path, systemTypeInstance); }
        /// <summary>
        /// This stub unloads nothing and returns an operation that is already done, while Unity's
        /// unload completes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }

    // Kept in playerprefs.json in Engine.SaveFolder: read on first use, written on every change.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string FilePath { get { return Path.Combine(Engine.SaveFolder, "playerprefs.json"); } }

        static Store S
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        internal static void Reload() { store = null; }

        public static string GetString(string key, string defaultValue = "") { return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { S.strings[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.SaveFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } } // a release build
        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogError(object message) { Console.Out.WriteLine("ERROR: " + Text(message)); }
        static string Text(object m) { return m == null ? "Null" : m.ToString(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and density are fixed here to one portrait screen, whereas Unity reports the
        /// device's own values.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
        public static float dpi { get { return 326f; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
    }

    // Keys and acceleration are set by the host: a key set down is down for the next frame
    // and reads as released (GetKeyUp) the frame after.
    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 acceleration { get; private set; }
        public static Gyroscope gyro { get; } = new Gyroscope();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// The name is matched to KeyCode member names, ignoring case, and an unknown name reads as
        /// KeyCode.None, so it is never released. Unity uses its own key names (such as "up") and
        /// throws on an unknown name.
        /// </summary>
        public static bool GetKeyUp(string name) { return GetKeyUp(Key(name)); }
        public static float GetAxis(string axisName) { return 0f; } // no keyboard or gamepad on the device

        public static void SetKeyDown(KeyCode key) { pending.Add(key); }
        public static void SetAcceleration(Vector3 value) { acceleration = value; }

        static KeyCode Key(string name) { return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None; }

        internal static void NextFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
        }

        internal static void Clear()
        {
            pending.Clear(); down.Clear(); up.Clear();
            acceleration = Vector3.zero;
            gyro.enabled = false;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsAccelerometer { get; set; } = true;
    }

    // One layer table, as the project's settings would give it.
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            string[] t = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Racetrack", "Mountain",
                "Player", "AI", "BgUI", "WarehouseBgUI", "WarehouseFgUI", "TopPanel" };
            t.CopyTo(names, 0);
        }

        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    }
}
