// Stand-in for the Unity engine's core services: Time, Input, Debug, Gizmos, GUI, Application, Screen,
// PlayerPrefs (kept in a file), inspector attributes and the Android bridge. Not the engine itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float unscaled;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float time { get; private set; }
        /// <summary>
        /// Sums the dt values passed to BeginFrame, so it follows the host's steps, not the wall
        /// clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaled;
        public static int frameCount { get; private set; }
        internal static bool inFixedStep;
        static float frameDelta;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaled += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }
    }

    public enum KeyCode { None, E, F, Escape, Home, Menu }

    /// <summary>Device stand-in: the host or a test presses keys, buttons, axes and the mouse.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static void Press(string key) { nextDown.Add(key); held.Add(key); }
        public static void Release(string key) { nextUp.Add(key); held.Remove(key); }

        internal static void BeginFrame()
        {
            down.Clear(); down.UnionWith(nextDown); nextDown.Clear();
            up.Clear(); up.UnionWith(nextUp); nextUp.Clear();
        }

        /// <summary>
        /// An axis name never set reads as 0 and comes back unsmoothed; Unity throws for an axis
        /// that isn't set up and smooths keyboard axes.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetKey(KeyCode k) => held.Contains(k.ToString());
        public static bool GetKeyDown(KeyCode k) => down.Contains(k.ToString());
        public static bool GetButtonDown(string b) => down.Contains(b);
        public static bool GetButtonUp(string b) => up.Contains(b);
        public static bool GetMouseButtonDown(int b) => down.Contains("Mouse" + b);
        public static bool GetMouseButtonUp(int b) => up.Contains("Mouse" + b);
    }

    public static class Debug
    {
        public static readonly List<string> log = new List<string>();
        public static void Log(object message) => log.Add(message?.ToString());
        public static void LogError(object message) { log.Add("Error: " + message); Console.Error.WriteLine("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>Immediate-mode labels drawn this frame; the host prints them.</summary>
    public static class GUI
    {
        public static int depth;
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) => labels.Add(text);
    }

    public enum RuntimePlatform { WindowsEditor, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor;
        /// <summary>
        /// Only sets a flag for the host; the program keeps running, while a built Unity player
        /// closes.
        /// </summary>
        public static void Quit() => HostLoop.quitRequested = true;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>Saved values, kept in a file (UNITY_PREFS names it; the default lies in the temp folder).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string path = Environment.GetEnvironmentVariable("UNITY_PREFS") ?? Path.Combine(Path.GetTempPath(), "unity-playerprefs.txt");

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            return values;
        }

        public static void Reload() => values = null;
        public static void DeleteAll() { Values().Clear(); Save(); }
        public static bool HasKey(string key) => Values().ContainsKey(key);
        /// <summary>
        /// Setters touch only the in-memory table, and nothing reaches the file until Save or
        /// DeleteAll; Unity also writes prefs when the application quits.
        /// </summary>
        public static void SetInt(string key, int v) => Values()[key] = v.ToString();
        public static void SetFloat(string key, float v) => Values()[key] = v.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static void SetString(string key, string v) => Values()[key] = v;
        public static int GetInt(string key, int d = 0) => Values().TryGetValue(key, out string s) && int.TryParse(s, out int v) ? v : d;
        public static float GetFloat(string key, float d = 0f) =>
            Values().TryGetValue(key, out string s) && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : d;
        public static string GetString(string key, string d = "") => Values().TryGetValue(key, out string s) ? s : d;
        public static void Save() => File.WriteAllLines(path, Values().Select(kv => kv.Key + "\t" + kv.Value));
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeFieldAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspectorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute
    {
        public Type m_Type;
        public RequireComponentAttribute(Type type) { m_Type = type; }
    }

    /// <summary>Android bridge stand-in: there is no Java side here; calls are recorded.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();
        public AndroidJavaObject(string className, params object[] args) { calls.Add("new " + className); }
        public void Call(string method, params object[] args) => calls.Add(method);
        /// <summary>
        /// Returns default(T), null or 0, where Unity returns what the Java method gave.
        /// </summary>
        public T Call<T>(string method, params object[] args) { calls.Add(method); return default; }
        public T CallStatic<T>(string method, params object[] args) { calls.Add(method); return default; }
        public T GetStatic<T>(string field) { calls.Add(field); return default; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
