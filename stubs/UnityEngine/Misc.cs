// Stand-in for the engine (not the engine itself): time, input, application, resources, JSON, log,
// audio and animation state, and web requests. Nothing here renders or makes a sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)Engine.time;
    }

    public enum KeyCode { Escape, F12, LeftArrow, RightArrow }

    /// <summary>True only in the frame in which the key changed.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// This stub always gives LinuxPlayer, whatever machine runs it, unlike Unity, which
        /// reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>Where saved data goes; the host sets it.</summary>
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Handheld
    {
        /// <summary>
        /// This stub does nothing here, unlike Unity, which vibrates the device on phones.
        /// </summary>
        public static void Vibrate() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    /// <summary>Registered prefabs first, else a text asset from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            Prefab prefab = Engine.FindPrefab(path);
            if (prefab != null) return prefab;
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    /// <summary>Public fields of serializable classes.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes and reads public properties and skips private
        /// [SerializeField] fields, unlike Unity's JsonUtility, which ignores properties and
        /// includes such fields.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogWarning(string message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(string message, Object context) => LogWarning(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since nothing plays here, unlike Unity, where it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// This stub always starts and returns true, unlike Unity, which returns false when there
        /// is no default clip.
        /// </summary>
        public bool Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>A real HTTP request. It is made at once, so isDone is already true when the constructor returns.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null ? client.GetAsync(url).Result
                    : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
            isDone = true;
        }
    }
}
