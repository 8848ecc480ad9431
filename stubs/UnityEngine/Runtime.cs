// Stand-in for Unity's runtime services: Time, Debug, PlayerPrefs (in memory, saved to the file
// named by PLAYERPREFS), Application, Screen, RenderSettings, AudioListener, Random, Resources and
// SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeDouble, fixedAccumulator;
        internal static bool inFixedStep;
        static float scaledDelta;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        public static float time => (float)timeDouble;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime => Engine.FrameTime;

        internal static void Advance(float dt)
        {
            frameCount++;
            scaledDelta = dt * timeScale;
            timeDouble += scaledDelta;
        }

        internal static void Reset()
        {
            timeDouble = fixedAccumulator = 0; scaledDelta = 0; frameCount = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; inFixedStep = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log.Add("Warning: " + message);
        public static void LogError(object message) => Engine.Log.Add("Error: " + message);
        /// <summary>
        /// These draw nothing, unlike Unity's DrawRay, which draws a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = Load();

        static Dictionary<string, object> Load()
        {
            var d = new Dictionary<string, object>();
            string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return d;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string v = Uri.UnescapeDataString(p[2]);
                d[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
            }
            return d;
        }

        public static void Save()
        {
            string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
            if (string.IsNullOrEmpty(file)) return;
            File.WriteAllLines(file, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" +
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        /// <summary>
        /// Only logs the URL; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static int sleepTimeout;
        /// <summary>
        /// The fullscreen argument is ignored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class RenderSettings
    {
        public static float fogEndDistance = 300;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed 0 gives the same sequence on every run, unlike Unity, which seeds
        /// differently each launch, until InitState is called.
        /// </summary>
        static System.Random rng = new System.Random(0);
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        /// <summary>
        /// NextDouble stays below 1, so max is never returned, whereas Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static float value => (float)rng.NextDouble();
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) ? o : null;
        public static Object Load(string path, Type type) => Load(path) is Object o && type.IsInstanceOfType(o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(int buildIndex) => Engine.LoadScene(buildIndex);
        public static void LoadScene(string name)
        {
            int i = Engine.SceneIndex(name);
            // An unknown name is silently ignored here, where Unity reports an error.
            if (i >= 0) Engine.LoadScene(i);
        }

        /// <summary>Progress rises to 1 over a few frames, then the scene loads; an unknown scene never finishes.</summary>
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            int i = Engine.SceneIndex(name);
            if (i >= 0) Engine.loading.Add((op, i));
            return op;
        }
    }
}
