// Stand-in for the rest of UnityEngine that the game's scripts call: Time, Input, Debug,
// PlayerPrefs (kept in a file under Application.persistentDataPath), Application, Screen, Handheld,
// audio, Animator, Camera, renderer and material, Sprite and JsonUtility. Nothing is drawn or heard:
// audio sources and the animator record what they were asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
        public static float timeScale = 1f;
    }

    public enum KeyCode { Space, Escape, O, Y }

    public static class Input
    {
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        internal static void Clear() { mouseDown = false; keys.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception e)
        {
            Host.Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.LastIndexOf('\t');
                        if (tab > 0 && int.TryParse(line.Substring(tab + 1), out int v)) values[line.Substring(0, tab)] = v;
                    }
                return values;
            }
        }

        /// <summary>What is saved, for the host to show.</summary>
        public static IReadOnlyDictionary<string, int> All => Values;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>Set by the environment variable UNITY_PERSISTENT_DATA_PATH, else a folder in the user's data.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Handheld
    {
        /// <summary>How many times the phone was asked to vibrate.</summary>
        public static int Vibrations { get; private set; }
        public static void Vibrate() { Vibrations++; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        /// <summary>Every clip heard from this source, its own clip included, in order.</summary>
        public readonly List<AudioClip> Heard = new List<AudioClip>();
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        bool Audible => enabled && gameObject.activeInHierarchy;
        public void Play()
        {
            if (!Audible) return;
            isPlaying = true;
            isPaused = false;
            if (clip != null) Heard.Add(clip);
        }
        public void Pause() { if (isPlaying) isPaused = true; isPlaying = false; }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void PlayOneShot(AudioClip shot) { if (Audible && shot != null) Heard.Add(shot); }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last asked for.</summary>
        public string State { get; private set; }
        public void Play(string stateName) { State = stateName; }
    }

    public class Camera : Behaviour { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException(e.Message, e); }
        }
    }

    /// <summary>Stand-in for the Java bridge: there is no Java VM here, so every use throws.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { throw new InvalidOperationException("No Java VM: " + className); }
        public void Call(string methodName, params object[] args) { throw new InvalidOperationException("No Java VM"); }
        public T Call<T>(string methodName, params object[] args) { throw new InvalidOperationException("No Java VM"); }
        public T GetStatic<T>(string fieldName) { throw new InvalidOperationException("No Java VM"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
