/*
 * Maps a travelled distance to a number using one segment. The result is zero before the start
 * distance, the constant start value when no end distance is used, and otherwise a linear blend
 * from the start value to the end value across the span. Its values live in a DistanceValueEntity,
 * either built from the five constructor arguments or shared with a passed-in entity.
 */
using Cyvezo.InfiniteRunner.Entity;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class DistanceValue
    {
        private DistanceValueEntity mEntity;
        public DistanceValue(int startDis, float startV, int endDis, float endV, bool useEndDis)
        {
            mEntity = new DistanceValueEntity();
            mEntity.startDistance = startDis;
            mEntity.startValue = startV;
            mEntity.useEndDistance = useEndDis;
            mEntity.endDistance = endDis;
            mEntity.endValue = endV;
        }

        /// <summary>
        /// Keeps the given entity itself rather than a copy, so later edits to that entity change
        /// this segment's results.
        /// </summary>
        public DistanceValue(DistanceValueEntity entity)
        {
            mEntity = entity;
        }

        public int StartDistance
        {
            get
            {
                return mEntity.startDistance;
            }
        }
        public float StartValue
        {
            get
            {
                return mEntity.startValue;
            }
        }
        public int EndDistance
        {
            get
            {
                return mEntity.endDistance;
            }
        }
        public float EndValue
        {
            get
            {
                return mEntity.endValue;
            }
        }

        public bool UseEndDistance {
            get
            {
                return mEntity.useEndDistance;
            }
        }

        /// <summary>
        /// Example with start 100→2 and end 300→6: distance 50 gives 0, distance 200 gives t 0.5
        /// and value 4, and distance 350 gives 0. Without an end distance, 350 gives 2. Equal start
        /// and end distances return the start value, so the division is never by zero.
        /// </summary>
        public float GetValue(float distance)
        {
            if (distance < StartDistance || (UseEndDistance && distance > EndDistance))
                return 0.0f;
            else if (StartDistance == EndDistance || !UseEndDistance)
                return StartValue;
            else
            {
                float t = (distance - StartDistance) / (EndDistance - StartDistance);
                if (t > 1)
                    t = 1;
                return Mathf.Lerp(StartValue, EndValue, t);
            }
        }
    }
}
