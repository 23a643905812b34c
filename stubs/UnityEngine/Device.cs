// Stand-in for Unity's device side: Application, Screen, Input, PlayerPrefs, Debug and WWW. The host
// program sets the device's values (screen, identifier, network) and feeds the input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        public static string identifier = "com.example.cutit";
        public static string version = "1.0";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Set when a script asked the app to quit; the host ends its run.</summary>
        public static bool quitRequested;

        public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }

        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            quitRequested = true;
        }

        [Obsolete]
        public static void LoadLevel(int index)
        {
            Console.WriteLine("[Application] LoadLevel " + index);
            Host.LoadLevel(index);
        }
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public enum KeyCode { None, C, V, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The player's input for the current frame, as the host feeds it.</summary>
    public static class Input
    {
        static bool held, wasHeld, down, up;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        public static readonly List<Touch> touchList = new List<Touch>();

        /// <summary>Host: the finger (mouse button 0) is down or up from the next frame on.</summary>
        public static void SetMouse(Vector3 screenPosition, bool isHeld)
        {
            mousePosition = screenPosition;
            held = isHeld;
        }

        /// <summary>Host: the key goes down during the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            keysThisFrame.Clear();
            keysThisFrame.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            down = up = false;
            keysThisFrame.Clear();
        }

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysThisFrame.Contains(key);
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
    }

    /// <summary>Saved settings, kept in memory; the host names a JSON file they load from and save to.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string file;

        /// <summary>Host: loads the prefs from the file (none yet: empty) and saves to it from now on.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values = path != null && File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value) { values[key] = JsonSerializer.SerializeToElement(value); }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Host: every pref, for the "prefs" command.</summary>
        public static IEnumerable<KeyValuePair<string, JsonElement>> All => values;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    /// <summary>Unity's JSON of plain serializable classes (public fields).</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>A real HTTP GET; with the device offline it fails at once.</summary>
    [Obsolete]
    public class WWW : CustomYieldInstruction
    {
        readonly Task<string> request;
        string failure;

        public WWW(string url)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                failure = "Cannot resolve destination host";
                return;
            }
            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(5) };
            request = client.GetStringAsync(url);
        }

        public bool isDone => request == null || request.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => failure ?? (request.IsCompletedSuccessfully ? null : request.IsCompleted ? request.Exception.InnerException.Message : null);
        public string text => request != null && request.IsCompletedSuccessfully ? request.Result : "";
    }
}
