// Part of the stand-in for the Unity engine (not Unity itself): Application, Time, Screen, PlayerPrefs,
// Debug, QualitySettings, SystemInfo, Cursor and WWW, written from the calls the game scripts make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isFocused => true;

        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
        public static void Quit() { Engine.quitRequested = true; }

        // UNITY_PERSISTENT_DATA_PATH, else ~/.config/unity3d/CircleEmpires; created when missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "CircleEmpires");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        private static string _dataPath;

        // The repository's src/Assets, found upwards from the working directory or the program's directory.
        public static string dataPath
        {
            get
            {
                if (_dataPath != null) return _dataPath;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets")))
                            return _dataPath = Path.Combine(d.FullName, "src", "Assets");
                return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
            }
        }

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset() { deltaTime = 0f; time = 0f; frameCount = 0; timeScale = 1f; }
    }

    public static class Screen
    {
        // Like Unity's standalone player, the full-screen mode is kept in the player prefs and is the
        // same at the next start (full screen the first time).
        private const string FullScreenKey = "Screenmanager Is Fullscreen mode";
        private static bool? _fullScreen;

        public static int width => 1920;
        public static int height => 1080;

        public static bool fullScreen
        {
            get => _fullScreen ?? PlayerPrefs.GetInt(FullScreenKey, 1) != 0;
            set { _fullScreen = value; PlayerPrefs.SetInt(FullScreenKey, value ? 1 : 0); }
        }

        internal static void Reset() { _fullScreen = null; }
    }

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; } // set last by SetCursor (the host's `screen` names it)
        internal static Vector2 hotspot;

        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }

        internal static void Reset() { texture = null; hotspot = Vector2.zero; visible = true; }
    }

    public static class QualitySettings
    {
        private static int level;

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Math.Clamp(index, 0, 5);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);

        internal static void Reset() { level = 0; }
    }

    public static class SystemInfo
    {
        // Stable per machine: a SHA-1 of /etc/machine-id (or of the machine name).
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }

        // Like Unity's console: type, message, then the stack (its first 8 lines here).
        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
            string[] stack = exception.StackTrace?.Trim().Split('\n') ?? new string[0];
            for (int i = 0; i < stack.Length && i < 8; i++) Console.Out.WriteLine("  " + stack[i].Trim());
        }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, written through at each change: "kind<TAB>key<TAB>value"
    // per line, kind i(nt), f(loat) or s(tring), with \\, \t, \n, \r escaped.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), v = Unescape(parts[2]);
                    if (parts[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                    else if (parts[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                    else if (parts[0] == "s") values[key] = v;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Reset() { values = null; }

        private static string Escape(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    // Fetches the address in the background; a coroutine yielding it waits until isDone.
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private volatile bool done;

        public string url { get; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone => done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try { text = await client.GetStringAsync(url); }
                catch (Exception e) { error = e.Message; }
                finally { done = true; }
            });
        }
    }
}
