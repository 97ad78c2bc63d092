// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using System;
using UnityEngine;

namespace Cyvezo.Common
{
    /// <summary>
    /// Keeps one instruction for its cache time. Each Execute hands it to the handler again until
    /// the handler takes it (returns true) or the time runs out.
    /// </summary>
    public class CachedInstruction
    {
        private float mCacheTime;
        private Func<object, bool> mHandler;
        private bool mHasInstruction;
        private object mParam;
        private float mPutTime;

        public CachedInstruction(float cacheTime, Func<object, bool> handler)
        {
            mCacheTime = cacheTime;
            mHandler = handler;
        }

        /// <summary>
        /// Stores the instruction, replacing any earlier one, and starts its cache time.
        /// </summary>
        public void Put(object param)
        {
            mParam = param;
            mPutTime = Time.time;
            mHasInstruction = true;
        }

        public void Execute()
        {
            if (!mHasInstruction)
                return;
            if (Time.time - mPutTime > mCacheTime)
            {
                Clear();
                return;
            }
            if (mHandler(mParam))
                Clear();
        }

        public void Clear()
        {
            mHasInstruction = false;
            mParam = null;
        }
    }
}
