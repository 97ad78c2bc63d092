using System;
using System.Collections.Generic;
using UnityEngine;
using Cyvezo.Common.Extensions;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// A platform that shows one of several child platforms, chosen at random each time it is
    /// oriented. Each option is instantiated the first time it is picked, placed under the group,
    /// and reused on later picks. Deactivating the group deactivates only the current child.
    /// </summary>
    public class PlatformObjectGroup : PlatformObject
    {
        public List<PlatformObject> platforms;

        PlatformObject[] mPlatformInstances;

        PlatformObject mCurrent;

        bool[] mObjectCanSpawnCache;

        float[] mProbabilityCache;


        /// <summary>
        /// If the list is empty or null, the caches stay unallocated. A null entry stops the loop
        /// after logging, so the remaining slots keep their default values.
        /// </summary>
        protected override void _Awake()
        {
            base._Awake();
            if (platforms == null || platforms.Count == 0)
            {
                Debug.LogError(string.Format("平台组 {0} 的platforms为null或数量=0！", this.name));
                return;
            }

			mPlatformInstances = new PlatformObject[platforms.Count];
            mObjectCanSpawnCache = new bool[platforms.Count];
            mProbabilityCache = new float[platforms.Count];

            for (int i = 0; i < platforms.Count; i++)
            {
                PlatformObject platform = platforms[i];
                if (platform == null)
                {
                    Debug.LogError(string.Format("平台组 {0} 的platforms列表中有null平台！", this.name));
                    return;
                }

                mObjectCanSpawnCache[i] = false;
                mProbabilityCache[i] = 0;
            }
        }

		protected override void _Start ()
		{
		}

        /// <summary>
        /// The group is placed first. The chosen child then gets the same position and rotation, so
        /// its start offset is applied relative to that target.
        /// </summary>
        public void Orient(Vector3 position, Quaternion rotation, ObjectSpawnData spawnData)
		{
			Orient(position, rotation);

            mCurrent = RandomPlatform(spawnData);

			if (mCurrent == null) 
			{
                Debug.LogError(string.Format("平台组 {0} 的没有刷出平台！", this.name));
            }
			else
				mCurrent.Orient(position, rotation);
		}

        /// <summary>
        /// Options that CanSpawn rejects are skipped. The rest share equal cumulative ranges. For
        /// example, with three options where the second is rejected, the total is 2, so the
        /// thresholds are 0.5 for the first and 1 for the third, and a random value of 0.7 picks
        /// the third. Returns null when no option can spawn.
        /// </summary>
        private PlatformObject RandomPlatform(ObjectSpawnData spawnData)
        {
            //1.calc possibilityTotal
            float probabilityTotal = 0;

            for (int i = 0; i < platforms.Count; i++)
            {
                PlatformObject platform = platforms[i];
                // Each option that can spawn here weighs the same.
                mObjectCanSpawnCache[i] = platform.CanSpawn(spawnData);
                mProbabilityCache[i] = 1;

                if (!mObjectCanSpawnCache[i]) continue;

                probabilityTotal += mProbabilityCache[i];
            }

            //2.生成随机值
            if (probabilityTotal == 0) return null;
            float randomValue = UnityEngine.Random.value; // 0>=value<=1

            float probabilityMin = 0;
            float probabilityCurrent = 0;

            for (int i = 0; i < platforms.Count; i++)
            {
                if (!mObjectCanSpawnCache[i]) continue;

                probabilityCurrent = mProbabilityCache[i];

                if (randomValue <= (probabilityMin + probabilityCurrent) / probabilityTotal)
                {
                    if (mPlatformInstances[i] == null)
                    {
                        // It is aligned under this group's transform, and SetParent records the
                        // group as the parent to return to when the child resets.
                        mPlatformInstances[i] = GameObject.Instantiate(platforms[i]);
                        mPlatformInstances[i].transform.SetParentAndAlign(mTrans, true);
                        mPlatformInstances[i].SetParent(this.transform);
                    }
					else
					{
						mPlatformInstances[i].gameObject.SetActive(true);
					}

                    return mPlatformInstances[i];
                }

                probabilityMin = probabilityMin + probabilityCurrent;
            }
            return null;
        }

		/// <summary>
		/// Only the current child is deactivated, and mCurrent is cleared so the next Orient picks
		/// again.
		/// </summary>
		protected override void _Deactivate()
		{
			if (mCurrent != null)
				mCurrent.Deactivate();
			mCurrent = null;
		}

		public PlatformObject GetCurrentPlatform()
		{
			return mCurrent;
		}
    }
}
