// Plain stand-in of the Unity engine API for running the scripts outside Unity (not Unity's code): time, input, logging, settings, rendering, audio, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Frame times; the host advances them in UnityHost.Step.</summary>
    public static class Time
    {
        private static float mTimeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)UnityHost.mTime;
        public static float unscaledTime => (float)UnityHost.mRealtime;
        public static float realtimeSinceStartup => (float)UnityHost.mRealtime;
        public static int frameCount => UnityHost.mFrame;

        /// <summary>FixedUpdate runs once per frame here (with deltaTime), so this is only the configured value.</summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get => mTimeScale;
            set => mTimeScale = value >= 0f ? value : throw new ArgumentException("Time.timeScale can't be negative");
        }

        internal static void SetFrame(float unscaled)
        {
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * mTimeScale;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = 0f;
            mTimeScale = 1f;
        }
    }

    /// <summary>Draws from System.Random; InitState gives a repeatable sequence.</summary>
    public static class Random
    {
        private static System.Random mRandom = new System.Random();

        public static void InitState(int seed) => mRandom = new System.Random(seed);
        public static float value => (float)mRandom.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>From min up to but not including max.</summary>
        public static int Range(int min, int max) => max > min ? mRandom.Next(min, max) : min;
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    /// <summary>Writes to the console and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, "");
        public static void Log(object message, Object context) => Write(LogType.Log, message, "");
        public static void LogWarning(object message) => Write(LogType.Warning, message, "");
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, "");
        public static void LogError(object message) => Write(LogType.Error, message, "");
        public static void LogError(object message, Object context) => Write(LogType.Error, message, "");
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), "");
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), "");
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), "");
        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, object message, string stackTrace)
        {
            string text = message != null ? message.ToString() : "Null";
            if (UnityHost.LogToConsole)
            {
                Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public static class Application
    {
        internal static RuntimePlatform mPlatform = RuntimePlatform.LinuxPlayer;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Set by the host with UnityHost.SetPlatform (LinuxPlayer until then).</summary>
        public static RuntimePlatform platform => mPlatform;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Resources
    {
        /// <summary>Nothing is loaded, so there is nothing to unload.</summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => mValues[key] = value;
        public static void SetFloat(string key, float value) => mValues[key] = value;
        public static void SetString(string key, string value) => mValues[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => mValues.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => mValues.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => mValues.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => mValues.ContainsKey(key);
        public static void DeleteKey(string key) => mValues.Remove(key);
        public static void DeleteAll() => mValues.Clear();

        /// <summary>Nothing to write: the values live in memory.</summary>
        public static void Save()
        {
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
    }

    /// <summary>Keys are pressed and released by the host (UnityHost.PressKey / ReleaseKey).</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> mHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mReleased = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mUp = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => mHeld.Contains(key) || mDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => mDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => mUp.Contains(key);

        internal static void Press(KeyCode key)
        {
            mHeld.Add(key);
            mPressed.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            mHeld.Remove(key);
            mReleased.Add(key);
        }

        /// <summary>Presses and releases since the last frame show up as down and up during this frame.</summary>
        internal static void BeginFrame()
        {
            mDown.UnionWith(mPressed);
            mUp.UnionWith(mReleased);
            mPressed.Clear();
            mReleased.Clear();
        }

        internal static void EndFrame()
        {
            mDown.Clear();
            mUp.Clear();
        }

        internal static void Clear()
        {
            mHeld.Clear();
            mPressed.Clear();
            mReleased.Clear();
            EndFrame();
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }

    /// <summary>A sound asset. NOT Unity API: the host creates it with new and sets name and length (seconds).</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
        public bool isReadyToPlay => true;
    }

    /// <summary>Plays no sound; reports what Unity would (isPlaying, time) as unscaled time passes.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool mPlaying;
        [NonSerialized] private bool mPaused;
        [NonSerialized] private float mTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => mPlaying;
        public float time { get => mTime; set => mTime = value; }

        /// <summary>Plays the clip from the start (nothing without a clip).</summary>
        public void Play()
        {
            mPlaying = clip != null;
            mPaused = false;
            mTime = 0f;
        }

        public void Stop()
        {
            mPlaying = mPaused = false;
            mTime = 0f;
        }

        public void Pause()
        {
            mPaused |= mPlaying;
            mPlaying = false;
        }

        public void UnPause()
        {
            mPlaying |= mPaused;
            mPaused = false;
        }

        /// <summary>A one-shot does not change clip, time or isPlaying.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        /// <summary>Enabling plays when playOnAwake is set; disabling stops.</summary>
        internal override void OnLiveChanged(bool live)
        {
            if (!live)
            {
                Stop();
            }
            else if (playOnAwake)
            {
                Play();
            }
        }

        internal override bool Ticks => true;

        internal override void Tick()
        {
            if (!mPlaying)
            {
                return;
            }
            mTime += Time.unscaledDeltaTime * Math.Abs(pitch);
            float length = clip != null ? clip.length : 0f;
            if (mTime >= length)
            {
                if (loop && length > 0f)
                {
                    mTime %= length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    // Editor and serialization attributes: plain markers here.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    /// <summary>AddComponent adds the listed components first when they are missing, as in Unity.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}
