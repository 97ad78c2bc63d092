// Plain stand-in of the Unity engine API for running the scripts outside Unity (not Unity's code): animation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        ClampForever = 8,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    /// <summary>A clip asset. NOT Unity API: the host creates it with new and sets name and length (seconds).</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// One clip on an Animation component. While enabled (playing) its time runs on by deltaTime * speed; Once
    /// (or Default) stops it at the end of the clip. A copy made by Instantiate keeps name and clip only, as
    /// Unity's copy does.
    /// </summary>
    [Serializable]
    public sealed class AnimationState
    {
        private string mName = "";
        private AnimationClip mClip;
        [NonSerialized] internal float mFadeSpeed;

        internal AnimationState()
        {
        }

        internal AnimationState(AnimationClip clip, string name)
        {
            mClip = clip;
            mName = name;
        }

        public string name { get => mName; set => mName = value; }
        public float length => mClip != null ? mClip.length : 0f;
        [field: NonSerialized] public float speed { get; set; } = 1f;
        [field: NonSerialized] public int layer { get; set; }
        [field: NonSerialized] public WrapMode wrapMode { get; set; }
        [field: NonSerialized] public float time { get; set; }
        [field: NonSerialized] public float weight { get; set; }
        [field: NonSerialized] public bool enabled { get; set; }

        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        internal void Stop()
        {
            enabled = false;
            time = weight = mFadeSpeed = 0f;
        }

        internal void Advance(float deltaTime)
        {
            if (!enabled)
            {
                return;
            }
            if (mFadeSpeed != 0f)
            {
                weight = Mathf.Clamp01(weight + mFadeSpeed * deltaTime);
                if (weight == 0f && mFadeSpeed < 0f)
                {
                    Stop();
                    return;
                }
                mFadeSpeed = weight == 1f && mFadeSpeed > 0f ? 0f : mFadeSpeed;
            }
            time += deltaTime * speed;
            if ((wrapMode == WrapMode.Once || wrapMode == WrapMode.Default) && time >= length)
            {
                Stop();
            }
        }
    }

    /// <summary>The legacy Animation component: named states, played and cross-faded by name.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> mStates = new List<AnimationState>();

        /// <summary>The state with that name, or null.</summary>
        public AnimationState this[string name] => mStates.Find(s => s.name == name);
        public bool IsPlaying(string name) => this[name]?.enabled == true;
        public void Stop(string name) => this[name]?.Stop();
        public IEnumerator GetEnumerator() => mStates.ToArray().GetEnumerator();

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("AddClip: the clip is null", this);
                return;
            }
            mStates.RemoveAll(s => s.name == newName);
            mStates.Add(new AnimationState(clip, newName));
        }

        public void Rewind(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.time = 0f;
            }
        }

        /// <summary>Plays at full weight and stops the others (same layer or all); a playing state is not rewound.</summary>
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = Start(animation, mode, 0f);
            if (state != null)
            {
                state.weight = 1f;
                state.mFadeSpeed = 0f;
            }
            return state != null;
        }

        /// <summary>Fades the state in over fadeLength seconds and the others (same layer or all) out.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (fadeLength <= 0f)
            {
                Play(animation, mode);
            }
            else if (Start(animation, mode, fadeLength) is AnimationState state)
            {
                state.mFadeSpeed = 1f / fadeLength;
            }
        }

        /// <summary>Enables the state; the others in scope are stopped, or faded out over fadeLength.</summary>
        private AnimationState Start(string animation, PlayMode mode, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!", this);
                return null;
            }
            foreach (AnimationState other in mStates)
            {
                if (other != state && other.enabled && (mode == PlayMode.StopAll || other.layer == state.layer))
                {
                    if (fadeLength > 0f)
                    {
                        other.mFadeSpeed = -1f / fadeLength;
                    }
                    else
                    {
                        other.Stop();
                    }
                }
            }
            state.enabled = true;
            return state;
        }

        internal override bool Ticks => true;

        internal override void Tick()
        {
            foreach (AnimationState state in mStates.ToArray())
            {
                state.Advance(Time.deltaTime);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string mName;

        public float normalizedTime { get; internal set; }

        /// <summary>True for the state's name or its "Base Layer." path.</summary>
        public bool IsName(string name) => name == mName || name == "Base Layer." + mName;
    }

    /// <summary>
    /// Mecanim without a controller graph: the current state is the last one played or cross-faded, and a
    /// trigger switches to the state of the same name. Every state lasts one second (there are no clips).
    /// </summary>
    public class Animator : Behaviour
    {
        private const float StateLength = 1f;
        private readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
        private string mState = "";
        [NonSerialized] private float mStateTime;

        public float speed { get; set; } = 1f;
        public void SetFloat(string name, float value) => mFloats[name] = value;
        public float GetFloat(string name) => mFloats.TryGetValue(name, out float v) ? v : 0f;

        /// <summary>The trigger is used up at once by switching to the state of that name.</summary>
        public void SetTrigger(string name) => Play(name);

        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
            => Play(stateName, layer, normalizedTime);

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            mState = stateName;
            mStateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * StateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { mName = mState, normalizedTime = mStateTime / StateLength };
        }

        internal override bool Ticks => true;
        internal override void Tick() => mStateTime += Time.deltaTime * speed;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    /// <summary>
    /// Keys with tangents, evaluated as Unity does: a cubic Hermite between neighbouring keys (a straight line
    /// when the tangents equal the slope), clamped before the first and after the last key.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] mKeys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public Keyframe[] keys
        {
            get => (Keyframe[])mKeys.Clone();
            set
            {
                mKeys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
                Array.Sort(mKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            if (mKeys.Length == 0)
            {
                return 0f;
            }
            int i = Array.FindIndex(mKeys, k => k.time >= time);
            if (i <= 0)
            {
                return mKeys[i < 0 ? mKeys.Length - 1 : 0].value;
            }
            Keyframe a = mKeys[i - 1], b = mKeys[i];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }
}
