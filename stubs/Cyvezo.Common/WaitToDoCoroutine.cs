// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using System;
using System.Collections;
using UnityEngine;

namespace Cyvezo.Common
{
    /// <summary>
    /// Raises OnFinish once Duration seconds have run on its owner, in game or real time. The
    /// count can be paused, reset and stopped.
    /// </summary>
    public class WaitToDoCoroutine
    {
        private MonoBehaviour mOwner;
        private Coroutine mCoroutine;
        private float mElapsed;
        private bool mPaused;

        public event Action OnFinish = delegate { };

        /// <summary>
        /// Seconds to wait.
        /// </summary>
        public float Duration { get; set; }

        /// <summary>
        /// Counts unscaled time when true.
        /// </summary>
        public bool IsRealTime { get; set; }

        public WaitToDoCoroutine(MonoBehaviour owner)
        {
            mOwner = owner;
        }

        /// <summary>
        /// Stops a running count and sets it back to zero.
        /// </summary>
        public void Reset()
        {
            Stop();
            mElapsed = 0;
            mPaused = false;
        }

        /// <summary>
        /// Counts on from the time already run; Reset first to count from zero.
        /// </summary>
        public void Start()
        {
            Stop();
            if (mOwner != null && mOwner.gameObject.activeInHierarchy)
                mCoroutine = mOwner.StartCoroutine(wait());
        }

        public void Stop()
        {
            if (mCoroutine != null && mOwner != null)
                mOwner.StopCoroutine(mCoroutine);
            mCoroutine = null;
        }

        public void Pause(bool pause)
        {
            mPaused = pause;
        }

        public void Dispose()
        {
            Stop();
            OnFinish = null;
            mOwner = null;
        }

        private IEnumerator wait()
        {
            while (mElapsed < Duration)
            {
                yield return null;
                if (!mPaused)
                    mElapsed += IsRealTime ? Time.unscaledDeltaTime : Time.deltaTime;
            }
            mCoroutine = null;
            if (OnFinish != null)
                OnFinish();
        }
    }
}
