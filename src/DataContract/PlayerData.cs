/*
 * Plain holder for a player's collision count, which Reset sets back to zero.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner.DataContract
{
    public class PlayerData
    {
        private int mCollisionCount;

        public int CollisionCount
        {
            get { return mCollisionCount; }
            set { mCollisionCount = value; }
        }

        public void Reset()
        {
            CollisionCount = 0;
        }
    }
}
