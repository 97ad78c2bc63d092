// Plain stand-in of the Unity engine API for running the scripts outside Unity (not Unity's code): coroutines and the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits this many seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) => mSeconds = seconds;
    }

    /// <summary>Resumes after LateUpdate of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class AsyncOperation : YieldInstruction
    {
    }

    /// <summary>A running coroutine: its routine, its owner and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            EndOfFrame,
            Other,
        }

        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal readonly string mName;
        internal bool mDone;
        private Wait mWait;
        private int mFrame;
        private double mUntil;
        private Coroutine mWaiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            mOwner = owner;
            mRoutine = routine;
            mName = name;
        }

        /// <summary>Runs the routine to its next yield and notes what that yield waits for.</summary>
        internal void Advance()
        {
            bool more = false;
            try
            {
                more = !mDone && mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, mOwner);
            }
            if (mDone)
            {
                return;
            }
            if (!more)
            {
                mDone = true;
                // A coroutine waiting on this one goes on at once.
                mWaiter?.Advance();
                return;
            }
            mWait = Wait.Frame;
            mFrame = UnityHost.mFrame + 1;
            switch (mRoutine.Current)
            {
                case WaitForSeconds s:
                    (mWait, mUntil) = (Wait.Seconds, UnityHost.mTime + s.mSeconds);
                    break;
                case WaitForEndOfFrame _:
                    (mWait, mFrame) = (Wait.EndOfFrame, UnityHost.mEndOfFrameDone ? UnityHost.mFrame + 1 : UnityHost.mFrame);
                    break;
                case Coroutine other:
                    WaitOn(other);
                    break;
                case IEnumerator nested:
                    WaitOn(mOwner.StartCoroutine(nested));
                    break;
            }
        }

        private void WaitOn(Coroutine other)
        {
            if (other != null && !other.mDone)
            {
                mWait = Wait.Other;
                other.mWaiter = this;
            }
        }

        /// <summary>Whether it may go on in this phase of the frame (a microsecond of slack absorbs float sums of frame times).</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (mDone || UnityHost.mFrame < mFrame || (mWait == Wait.EndOfFrame) != endOfFrame || mWait == Wait.Other)
            {
                return false;
            }
            return mWait != Wait.Seconds || UnityHost.mTime + 1e-6 >= mUntil;
        }
    }

    /// <summary>NOT Unity API: the host's controls for driving the stand-in engine (frames, input, layers, platform, reset).</summary>
    public static class UnityHost
    {
        private static readonly List<GameObject> mObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> mBehaviours = new List<MonoBehaviour>();
        private static readonly List<Behaviour> mTickers = new List<Behaviour>();
        private static readonly List<Collider> mColliders = new List<Collider>();
        private static readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        private static readonly List<(Object target, double time)> mPendingDestroys = new List<(Object, double)>();
        private static HashSet<(Collider, Collider)> mTouching = new HashSet<(Collider, Collider)>();

        internal static int mFrame;
        internal static bool mEndOfFrameDone = true;
        internal static double mTime;

        /// <summary>NOT Unity API. When false, Debug output is not written to the console (logMessageReceived still fires).</summary>
        public static bool LogToConsole = true;

        internal static void Register(GameObject go) => mObjects.Add(go);
        internal static List<Collider> LiveColliders() => mColliders.FindAll(c => c.IsLive);
        internal static void ScheduleDestroy(Object obj, float delay) => mPendingDestroys.Add((obj, mTime + delay));

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mBehaviours.Add(mb);
            }
            else if (c is Collider col)
            {
                mColliders.Add(col);
            }
            else if (c is Behaviour b && b.Ticks)
            {
                mTickers.Add(b);
            }
        }

        internal static void AddCoroutine(Coroutine co)
        {
            mCoroutines.Add(co);
            co.Advance();
        }

        /// <summary>Stops the coroutines of an object's behaviours, or of one behaviour (only matching ones, if given).</summary>
        internal static void StopCoroutines(GameObject go, MonoBehaviour owner, Predicate<Coroutine> match = null)
        {
            foreach (Coroutine co in mCoroutines)
            {
                if ((owner != null ? co.mOwner == owner : co.mOwner.mGameObject == go) && (match == null || match(co)))
                {
                    co.mDone = true;
                }
            }
        }

        /// <summary>
        /// NOT Unity API. Runs one frame: Start for behaviours not yet started, FixedUpdate (once, with this delta),
        /// trigger checks, Update (preceded by Start for behaviours enabled meanwhile), coroutines waiting on null or
        /// WaitForSeconds, animation and audio, LateUpdate, coroutines waiting on WaitForEndOfFrame, then pending
        /// Destroy calls. Time.deltaTime and Time.unscaledDeltaTime are deltaTime. With a deltaTime of 0 there is no
        /// FixedUpdate or trigger check.
        /// </summary>
        public static void Step(float deltaTime)
        {
            mFrame++;
            mEndOfFrameDone = false;
            Time.SetFrame(deltaTime);
            mTime += Time.deltaTime;
            Input.BeginFrame();
            Compact();

            CallAll(null);
            if (Time.deltaTime > 0f)
            {
                CallAll("FixedUpdate");
                Physics.CheckTriggers(ref mTouching);
            }
            CallAll("Update");
            RunCoroutines(false);
            foreach (Behaviour b in mTickers.ToArray())
            {
                if (b.mLive)
                {
                    b.Tick();
                }
            }
            CallAll("LateUpdate");
            RunCoroutines(true);
            mEndOfFrameDone = true;

            foreach ((Object target, double time) pending in mPendingDestroys.ToArray())
            {
                if (pending.time <= mTime + 1e-6)
                {
                    mPendingDestroys.Remove(pending);
                    Object.DestroyNow(pending.target);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Sends the message to every started live behaviour; Start goes first to live ones not yet started.</summary>
        private static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in mBehaviours.ToArray())
            {
                if (mb.mLive && !mb.mStarted && (message == null || message == "Update"))
                {
                    mb.mStarted = true;
                    Messages.Send(mb, "Start");
                }
                if (message != null && mb.mLive && mb.mStarted)
                {
                    Messages.Send(mb, message);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in mCoroutines.ToArray())
            {
                if (co.Ready(endOfFrame))
                {
                    co.Advance();
                }
            }
        }

        private static void Compact()
        {
            mObjects.RemoveAll(go => go.mDestroyed);
            mBehaviours.RemoveAll(c => c.mDestroyed);
            mTickers.RemoveAll(c => c.mDestroyed);
            mColliders.RemoveAll(c => c.mDestroyed);
            mCoroutines.RemoveAll(co => co.mDone);
        }

        /// <summary>NOT Unity API. Input.GetKeyDown is true for the key during the next Step.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>NOT Unity API. Names a layer as the project's tag manager would (index 3, 6, 7 or 8 to 31).</summary>
        public static void DefineLayer(int index, string name) => LayerMask.Define(index, name);

        /// <summary>NOT Unity API. Sets what Application.platform reports.</summary>
        public static void SetPlatform(RuntimePlatform platform) => Application.mPlatform = platform;

        /// <summary>NOT Unity API. Sends OnApplicationPause(paused) to every enabled behaviour on an active object.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in mBehaviours.ToArray())
            {
                if (mb.mLive)
                {
                    Messages.Send(mb, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>
        /// NOT Unity API. Destroys every object now (OnDisable and OnDestroy are called), drops coroutines, pending
        /// destroys, trigger contacts and keys, and resets Time to zero. Layers, the platform
        /// and PlayerPrefs are kept.
        /// </summary>
        public static void ClearScene()
        {
            for (int pass = 0; pass < 10 && mObjects.Count > 0; pass++)
            {
                foreach (GameObject go in mObjects.ToArray())
                {
                    if (go.transform.mParent == null)
                    {
                        go.DestroyTree();
                    }
                }
                Compact();
            }
            mObjects.Clear();
            mBehaviours.Clear();
            mTickers.Clear();
            mColliders.Clear();
            mCoroutines.Clear();
            mPendingDestroys.Clear();
            mTouching.Clear();
            Input.Clear();
            mFrame = 0;
            mEndOfFrameDone = true;
            mTime = 0;
            Time.Reset();
        }
    }
}
