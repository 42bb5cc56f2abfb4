// Stand-in for Unity's static services: Time, Debug, Application, Screen, Input, PlayerPrefs,
// Resources, JsonUtility and the attributes the game's scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Settable here and fixed at 1/60 until set; in Unity deltaTime is read-only and measured
        /// each frame.
        /// </summary>
        public static float deltaTime { get; set; } = 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class Debug
    {
        static readonly object gate = new object();
        /// <summary>Every line logged, for the host and tests to read.</summary>
        public static readonly List<string> History = new List<string>();

        static void Write(string kind, object message)
        {
            string line = kind + message;
            lock (gate) { History.Add(line); Console.WriteLine(line); }
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// <summary>
        /// Unlike Unity, which writes the exception to the console, this adds no line to History
        /// and hands the exception to Engine.Fail.
        /// </summary>
        public static void LogException(Exception e) { Engine.Fail(e); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, Android, IPhonePlayer, LinuxPlayer, OSXPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string identifier { get; set; } = "com.example.slots";
        /// <summary>
        /// Settable, with a fixed default here; in Unity, platform and internetReachability are
        /// read-only and report the device.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static readonly List<string> OpenedURLs = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "slots");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Unity opens the address in the device's browser, while this only records it in
        /// OpenedURLs and logs it.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("[Application] OpenURL " + url); }

        public static void Quit() { Debug.Log("[Application] Quit"); Engine.Quit(); }

        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadScene(name); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable values here; Unity's Screen.width and height are read-only and follow
        /// the window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>The device: a test or run sets touches, axes and the gyro.</summary>
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static bool isGyroAvailable { get; set; }
        public static Vector3 acceleration { get; set; }
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) { return Axes.TryGetValue(axisName, out var v) ? v : 0f; }

        /// <summary>The keys pressed for the next frame (a test or run presses them); the frame's end lets them go.</summary>
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
    }

    /// <summary>The device's keys the game reads: Escape is a phone's back key.</summary>
    public enum KeyCode { Escape }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        /// <summary>Forgets what was read, so the next read comes from the file (a new process).</summary>
        public static void Reload() { lock (FilePath) values = null; }

        public static bool HasKey(string key) { lock (FilePath) return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (FilePath) return Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            lock (FilePath) return Values.TryGetValue(key, out var v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteKey(string key) { lock (FilePath) Values.Remove(key); Save(); }

        /// <summary>
        /// Every set and delete writes the whole file at once, while Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, string value) { lock (FilePath) Values[key] = value; Save(); }

        public static void Save()
        {
            lock (FilePath) File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.json or .txt beside the program; null when there is none.</summary>
        public static Object Load(string path)
        {
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true });
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class Header : Attribute { public Header(string header) { } }
    public class Space : Attribute { public Space() { } public Space(float height) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        /// <summary>
        /// The build index is passed on as a scene name, unlike Unity, which loads the scene at
        /// that index in the build settings.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex.ToString()); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
    }
}
