// Stand-in for Unity's Time, Input (keys set by the host), Debug (lines on standard output), Application and
// PlayerPrefs (kept in a file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static float time => s_Time;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_FrameTime += deltaTime;
            s_Time = s_FrameTime;
        }
        internal static void BeginFixed()
        {
            inFixedTimeStep = true;
            fixedTime += fixedDeltaTime;
            s_Time = fixedTime;
            s_SavedDelta = deltaTime;
            deltaTime = fixedDeltaTime;
        }
        static float s_SavedDelta;
        internal static void EndFixed()
        {
            inFixedTimeStep = false;
            deltaTime = s_SavedDelta;
            s_Time = s_FrameTime;
        }
        internal static void Reset()
        {
            s_Time = s_FrameTime = fixedTime = unscaledTime = deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

        /// <summary>The host presses (true) or releases (false) a key; it counts from the next frame.</summary>
        public static void SetKey(KeyCode key, bool held) { if (held) s_Held.Add(key); else s_Held.Remove(key); }

        /// <summary>The host moves the pointer over an object (null: over none); the input module sends it the
        /// pointer's exit and enter.</summary>
        public static void SetPointerOver(GameObject over) => pointerOver = over;
        internal static GameObject pointerOver;

        internal static void BeginFrame()
        {
            s_Down = new HashSet<KeyCode>(s_Held.Except(s_Prev));
            s_Up = new HashSet<KeyCode>(s_Prev.Except(s_Held));
            s_Prev.Clear();
            s_Prev.UnionWith(s_Held);
        }
        internal static void Reset() { s_Held.Clear(); s_Prev.Clear(); s_Down.Clear(); s_Up.Clear(); pointerOver = null; }

        public static bool GetKey(KeyCode key) => s_Prev.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool anyKeyDown => s_Down.Count > 0;
        /// <summary>
        /// Mouse buttons always read as not pressed here, unlike Unity, which reports the real
        /// mouse state.
        /// </summary>
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        static float Axis(KeyCode pos, KeyCode posAlt, KeyCode neg, KeyCode negAlt) =>
            (GetKey(pos) || GetKey(posAlt) ? 1f : 0f) - (GetKey(neg) || GetKey(negAlt) ? 1f : 0f);
        /// <summary>
        /// An axis name not listed here gives 0. Unity throws an ArgumentException for an axis that
        /// is not set up in its input manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow),
            _ => 0f,
        };
        /// <summary>
        /// A button name not listed here gives false, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName switch
        {
            "Submit" => GetKeyDown(KeyCode.Return) || GetKeyDown(KeyCode.Space),
            "Cancel" => GetKeyDown(KeyCode.Escape),
            _ => false,
        };
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string message)
        {
            string line = type switch
            {
                LogType.Warning => "Warning: " + message,
                LogType.Log => message,
                _ => "Error: " + message,
            };
            Engine.Print(line);
            Application.RaiseLog(message, type);
        }
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}" + (at == null ? "" : $" ({at})"));
        }
        /// <summary>
        /// Both draw calls do nothing here, whereas Unity draws the line or ray in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace passed to listeners is always empty here, while Unity passes one with
        /// each message.
        /// </summary>
        internal static void RaiseLog(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);

        /// <summary>Set by Quit(); the host ends its loop when it sees it.</summary>
        public static bool QuitRequested { get; set; }
        public static event Action quitting;
        public static void Quit() { QuitRequested = true; quitting?.Invoke(); }

        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder named by GAME_DATA_PATH, else "userdata" under the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_File;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_File != file)
                {
                    s_File = file;
                    s_Values = File.Exists(file)
                        ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }
        /// <summary>
        /// Every set writes the file at once here. Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static string Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        internal static void Reload() => s_Values = null;

        public static void SetInt(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllText(s_File ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), Newtonsoft.Json.JsonConvert.SerializeObject(Values));
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// This class is empty here, unlike Unity's Assert, which has methods such as IsTrue and
    /// AreEqual.
    /// </summary>
    public static class Assert
    {
    }
}
