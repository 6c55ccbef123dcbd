// Stand-in for the Unity engine's static services (Time, Application, Resources, Screen, Input, Debug, Gizmos)
// and the script attributes, written from the callers: time is simulated by Engine.Frame, input is fed by the
// host, output goes through Engine.Log, and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t;
        internal static float dt, real;
        internal static bool inFixed;

        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)t;
        public static float realtimeSinceStartup => real;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            t = 0; dt = real = 0; inFixed = false;
            fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static int levelCount => Engine.scenes.Count;
        /// <summary>
        /// These values are fixed whatever the host runs on: the platform is always WindowsPlayer,
        /// isEditor is always false and isPlaying is always true, where Unity reports the actual
        /// build and run state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        // The load happens at the end of the current frame.
        public static void LoadLevel(int index) => Engine.RequestLoad(index, index);
        public static void LoadLevel(string name) => Engine.RequestLoad(Engine.SceneIndex(name), name);

        internal static void Reset()
        {
            loadedLevel = 0; loadedLevelName = ""; targetFrameRate = -1;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.Prefab(path);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; } = 96;
        public static bool showCursor { get; set; } = true;

        internal static void Reset()
        {
            width = 1024; height = 768; dpi = 96; showCursor = true;
        }
    }

    // The host sets what is held with the Set methods; Frame() takes it as this frame's state, and Down / Up
    // compare it with the previous frame's.
    public static class Input
    {
        static HashSet<object> _next = new(), _now = new(), _before = new();
        static Dictionary<string, float> _nextAxes = new(), _axes = new();

        public static void SetAxis(string axisName, float value) => _nextAxes[axisName] = value;
        public static void SetButton(string buttonName, bool held) => Set(buttonName, held);
        public static void SetKey(KeyCode key, bool held) => Set(key, held);
        public static void SetMouseButton(int button, bool held) => Set(button, held);
        static void Set(object k, bool held)
        {
            if (held) _next.Add(k); else _next.Remove(k);
        }

        /// <summary>
        /// An axis or button the host never set reads as 0 or false here, whereas Unity throws for
        /// a name not set up in its input manager; values also come back exactly as set, with none
        /// of the smoothing Unity can apply.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static bool GetButton(string buttonName) => _now.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => Down(buttonName);
        public static bool GetButtonUp(string buttonName) => Up(buttonName);
        public static bool GetKeyDown(KeyCode key) => Down(key);
        public static bool GetMouseButton(int button) => _now.Contains(button);
        public static bool GetMouseButtonDown(int button) => Down(button);
        static bool Down(object k) => _now.Contains(k) && !_before.Contains(k);
        static bool Up(object k) => !_now.Contains(k) && _before.Contains(k);

        internal static void NextFrame()
        {
            _before = _now;
            _now = new HashSet<object>(_next);
            _axes = new Dictionary<string, float>(_nextAxes);
        }

        internal static void Reset()
        {
            _next.Clear(); _now.Clear(); _before.Clear(); _nextAxes.Clear(); _axes.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) => Engine.Log?.Invoke(Text(message));
        public static void LogWarning(object message, Object context = null) => Engine.Log?.Invoke("Warning: " + Text(message));
        public static void LogError(object message, Object context = null) => Engine.Log?.Invoke("Error: " + Text(message));
        internal static void LogException(Exception e) => LogError(e);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default) { }
        static string Text(object message) => message?.ToString() ?? "Null";
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// This starts as default(Matrix4x4) rather than Unity's identity matrix, though nothing is
        /// drawn with it here.
        /// </summary>
        public static Matrix4x4 matrix { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
