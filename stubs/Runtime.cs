// Stand-in for the engine's runtime services: Time, Application and level loading, Resources,
// PlayerPrefs (kept in a file), Debug (to the console), Input (set by the host), LayerMask, the
// yield instructions and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Time values, level requests, quit and mouse input are fields that the host sets and reads
    /// each frame. The remaining classes keep their data in memory or, for PlayerPrefs, in a file
    /// the host opens.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// Both values are fixed here, so code that branches on running in the editor always takes
        /// the player path.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        /// <summary>Takes effect at the end of the frame, as the engine does.</summary>
        public static void LoadLevel(int index) { EngineHost.RequestLevel(index, null); }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            var operation = new AsyncOperation();
            EngineHost.RequestLevel(index, operation);
            return operation;
        }

        public static void Quit()
        {
            Debug.Log("[Application] Quit()");
            EngineHost.quitRequested = true;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>What the host registered under the path, else a text file under a Resources folder beside the program; null when missing.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (assets.TryGetValue(path, out asset)) return asset as T;
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path + ".txt");
                if (File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
            }
            return null;
        }

        /// <summary>Every loaded object of the type: scene objects, active or not, and assets.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return EngineHost.AllObjects().OfType<T>().ToArray();
        }
    }

    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    /// <summary>Kept in a file, one key a line, so a restart of the program finds them again.</summary>
    public static class PlayerPrefs
    {
        const int MAX_BYTES = 1024 * 1024;
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = Encoding.UTF8.GetString(Convert.FromBase64String(line.Substring(tab + 1)));
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            int size = values.Where(v => v.Key != key).Sum(v => v.Key.Length + v.Value.Length) + key.Length + value.Length;
            if (size > MAX_BYTES) throw new PlayerPrefsException("Could not store preference value: the 1MB limit is reached");
            values[key] = value;
            if (file == null) return;
            // The whole file is rewritten on every SetString, whereas the engine writes
            // preferences to disk only on Save or on quit.
            File.WriteAllLines(file, values.Select(v => v.Key + "\t" + Convert.ToBase64String(Encoding.UTF8.GetBytes(v.Value))));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Log("Exception: " + exception); }
    }

    public static class Input
    {
        static bool down, up, held;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is ever reported and every other button reads false, unlike the engine,
        /// which also tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }

        internal static void Set(Vector2 position, bool press, bool release)
        {
            mousePosition = position;
            down |= press;
            up |= release;
            held = press || held && !release;
        }

        internal static void EndFrame() { down = up = false; }
        internal static void Clear() { down = up = held = false; mousePosition = Vector3.zero; }
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain", "Player", "Enemy" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
