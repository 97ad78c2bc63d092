/*
 * Serializable random entry that ties a scene id to a set of platform choices and picks one
 * through RandomContainer.
 */
using System;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    [System.Serializable]
    public class PlatformGroupContainer : RandomData
    {
        public int SceneID;
        public RandomData[] PlatformSingeGroup;

        /// <summary>
        /// A new RandomContainer is made on each call, so nothing carries over between picks.
        /// </summary>
        public int RodomSpawn() {
            return new RandomContainer().Spawn(PlatformSingeGroup);
        }
    }
}
