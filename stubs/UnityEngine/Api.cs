// Stand-in for the Unity engine (not Unity): the static services the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => Engine.frame * Engine.FrameStep;
        public static float deltaTime => Engine.FrameStep;
        public static float unscaledTime => time;
        public static float realtimeSinceStartup => time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("EXCEPTION: " + exception);
    }

    /// <summary>Kept in the JSON file that the PLAYERPREFS_PATH environment variable names (default Play.prefs).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path;
        static Dictionary<string, string> Values
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "Play.prefs";
                if (_values == null || path != _path)
                {
                    _path = path;
                    _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return _values;
            }
        }
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllText(_path ?? "Play.prefs", JsonSerializer.Serialize(Values));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public static class Resources
    {
        /// <summary>A registered prefab, or a ScriptableObject read from Resources/&lt;path&gt;.json beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file)) return null;
                var asset = JsonSerializer.Deserialize<T>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
                asset.name = path;
                return asset;
            }
            return Engine.LoadPrefab(path) as T;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void LoadLevel(string name) => LoadLevelAsync(name).allowSceneActivation = true;
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name, allowSceneActivation = true };
            Engine.loads.Add(op);
            return op;
        }
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.Broadcast("OnApplicationQuit");
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool allowSceneActivation { get; set; }
        public bool isDone { get; internal set; }
    }

    public enum SleepTimeout { NeverSleep = -1 }

    public static class Screen
    {
        public static int width = 800, height = 480;
        public static SleepTimeout sleepTimeout;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keyDown == key;
    }

    /// <summary>
    /// A real HTTP GET in the background; HttpClient honours the http_proxy setting. While one is
    /// out, frames keep pace with the clock, so game-time timeouts are real ones.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static int _pending;
        internal static bool Pending => _pending > 0;
        readonly Task<string> _task;
        public WWW(string url)
        {
            System.Threading.Interlocked.Increment(ref _pending);
            _task = client.GetStringAsync(url);
            _task.ContinueWith(t => System.Threading.Interlocked.Decrement(ref _pending));
        }
        public bool isDone => _task.IsCompleted;
        public string error => _task.IsFaulted ? _task.Exception.InnerException.Message : null;
        public string text => _task.IsCompletedSuccessfully ? _task.Result : "";
        public void Dispose() { }
    }

    public class GUIStyle { public int fontSize; }
    public class GUISkin { public GUIStyle button = new GUIStyle(); }
    public class GUILayoutOption { }

    /// <summary>Draws nothing: records the buttons of each OnGUI pass so the host can press one.</summary>
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
        public static bool Button(Rect position, string text) => Engine.GuiButton(text);
    }

    public static class GUILayout
    {
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static bool Button(string text, params GUILayoutOption[] options) => Engine.GuiButton(text);
        public static string TextArea(string text) => Engine.GuiText = text;
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
