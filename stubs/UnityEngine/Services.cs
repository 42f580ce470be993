// Stand-in for the Unity engine: time, input, saved prefs, logging, quitting, analytics and scene
// loading, kept plain and in memory for the run.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { Return, Space, X, DownArrow }

    /// <summary>The host presses axes, buttons and keys for the coming frame only.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// An axis set for the frame counts here even at 0, while Unity's anyKeyDown reacts only to
        /// keys and mouse buttons.
        /// </summary>
        public static bool anyKeyDown { get { return axes.Count + buttons.Count + keys.Count > 0; } }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void PressButton(string buttonName) { buttons.Add(buttonName); }
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void Clear() { axes.Clear(); buttons.Clear(); keys.Clear(); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("[log] " + message); }
        public static void LogError(object message) { Engine.Print("[error] " + message); }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Print("[quit]");
            Engine.Quit = true;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.Print("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p =>
                p.Key + "=" + (p.Value is float f ? Engine.Format(f) : p.Value))));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    /// <summary>Loads happen at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return Engine.active; }
    }
}
