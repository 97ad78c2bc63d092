// Plain stand-in of the Unity engine API for running the scripts outside Unity (not Unity's code): time, input, logging, settings, rendering, audio, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Frame times; the host advances them in UnityHost.Step.</summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)UnityHost.mTime;

        internal static void SetFrame(float unscaled)
        {
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = 0f;
        }
    }

    /// <summary>Draws from System.Random.</summary>
    public static class Random
    {
        private static System.Random mRandom = new System.Random();

        public static float value => (float)mRandom.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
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
        WindowsPlayer = 2,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        LinuxPlayer = 13,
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
        public static int GetInt(string key, int defaultValue = 0) => mValues.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void DeleteAll() => mValues.Clear();
    }

    public enum KeyCode
    {
        Return = 13,
        M = 109,
        N = 110,
        P = 112,
        R = 114,
        S = 115,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    /// <summary>Keys are pressed by the host (UnityHost.PressKey).</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> mPressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> mDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => mDown.Contains(key);

        internal static void Press(KeyCode key)
        {
            mPressed.Add(key);
        }

        /// <summary>Presses since the last frame show up as down during this frame.</summary>
        internal static void BeginFrame()
        {
            mDown.UnionWith(mPressed);
            mPressed.Clear();
        }

        internal static void EndFrame()
        {
            mDown.Clear();
        }

        internal static void Clear()
        {
            mPressed.Clear();
            EndFrame();
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class Camera : Behaviour
    {
    }

    /// <summary>A sound asset. NOT Unity API: the host creates it with new and sets name and length (seconds).</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
        public bool isReadyToPlay => true;
    }

    /// <summary>Plays no sound; reports what Unity would (isPlaying) as unscaled time passes.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool mPlaying;
        [NonSerialized] private float mTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => mPlaying;

        /// <summary>Plays the clip from the start (nothing without a clip).</summary>
        public void Play()
        {
            mPlaying = clip != null;
            mTime = 0f;
        }

        public void Stop()
        {
            mPlaying = false;
            mTime = 0f;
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
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>AddComponent adds the listed components first when they are missing, as in Unity.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
