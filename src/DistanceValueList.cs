/*
 * Chains DistanceValue segments into a piecewise curve over distance, optionally repeating a tail
 * of the list forever. Init stores each segment's end distance. For a looping list it also copies
 * the segments from LoopBackToIndex onward, shifted to begin at zero. GetValue wraps the distance
 * into that copy when needed and finds a segment with a forward scan that resumes from the last
 * match. Init must run before GetValue on a non-empty list, and Reset rewinds the scan for a new
 * run.
 */
using Cyvezo.InfiniteRunner.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class DistanceValueList
    {
        private DistanceListEntity mEntity;
        private List<DistanceValue> mValues;
        /// <summary>
        /// Each segment wraps its stored entity rather than copying it; a null values list yields
        /// an empty curve.
        /// </summary>
        public DistanceValueList(DistanceListEntity entity)
        {
            mEntity = entity;
            mValues = new List<DistanceValue>();
            if (mEntity.values != null)
            {
                for (int i = 0; i < mEntity.values.Count; ++i)
                {
                    mValues.Add(new DistanceValue(mEntity.values[i]));
                }
            }
        }

        public bool Loop
        {
            get
            {
                return mEntity.loop;
            }
        }

        public int LoopBackToIndex {
            get
            {
                return mEntity.loopBackToIndex;
            }
        }

        #region loop
        List<DistanceValue> _loopedValues;
        /// <summary>
        /// Index where the last segment search succeeded; searches start here, so distances are
        /// expected not to decrease between calls without Reset.
        /// </summary>
        private int _lastEndDistanceIndex;
        int[] _endDistances;
        int[] _loopedEndDistances;
        public void Init()
        {
            _endDistances = new int[mValues.Count];
            _lastEndDistanceIndex = 0;
            for (int i = 0; i < _endDistances.Length; ++i)
            {
                _endDistances[i] = mValues[i].EndDistance;
            }

            if (Loop)
            {
                _loopedValues = new List<DistanceValue>();
                // Example: segments 0–100, 100–200 and 200–300 with LoopBackToIndex 1 give an
                // offset of 100 and looped segments 0–100 and 100–200.
                int offset = mValues[LoopBackToIndex].StartDistance;
                _loopedEndDistances = new int[mValues.Count - LoopBackToIndex];
                for (int i = LoopBackToIndex; i < mValues.Count; ++i)
                {
                    DistanceValue dv = mValues[i];
                    DistanceValue newDv = new DistanceValue(dv.StartDistance - offset, dv.StartValue, dv.EndDistance - offset, dv.EndValue, dv.UseEndDistance);
                    _loopedValues.Add(newDv);
                    _loopedEndDistances[_loopedValues.Count - 1] = _loopedValues[_loopedValues.Count - 1].EndDistance;
                }
            }

        }

        public void Reset()
        {
            _lastEndDistanceIndex = 0;
        }

        /// <summary>
        /// End values count only for segments that use an end distance; an empty list leaves min at
        /// Single.MaxValue and max at Single.MinValue.
        /// </summary>
        public void GetMinMaxValue(out float min, out float max)
        {
            max = Single.MinValue;
            min = Single.MaxValue;
            foreach (DistanceValue dv in mValues)
            {
                if (dv.StartValue > max)
                    max = dv.StartValue;
                if (dv.StartValue < min)
                    min = dv.StartValue;
                if (dv.UseEndDistance)
                {
                    if (dv.EndValue > max)
                        max = dv.EndValue;
                    if (dv.EndValue < min)
                        min = dv.EndValue;
                }
            }
        }

        public float GetValue(float distance)
        {
            if (mValues.Count == 0)
                return 0f;
            bool loop = false;
            if(Loop)
            {
                float realDistance = distance;
                DistanceValue lastDv = mValues[_endDistances.Length - 1];
                // Becomes true once the distance reaches the last segment's end, because the
                // integer quotient is then at least 1.
                loop = (int)(distance / lastDv.EndDistance) > 0;
                if (loop)
                {
                    DistanceValue lastLoopedDv = _loopedValues[_loopedEndDistances.Length - 1];
                    // With the example from Init, distance 350 becomes (350 − 100) % 200 = 50,
                    // which lands in looped segment 0 at the point matching original distance 150.
                    distance = (distance - mValues[LoopBackToIndex].StartDistance) % lastLoopedDv.EndDistance;
                }
                else
                {
                    distance = distance % lastDv.EndDistance;
                }

                // A wrapped distance can fall before the cached search index, so the scan restarts
                // from the first segment.
                if(distance < realDistance)
                {
                    _lastEndDistanceIndex = 0;
                }
            }

            if (loop)
                return _loopedValues[getIndexFromDistance(distance, true)].GetValue(distance);
            else
                return mValues[getIndexFromDistance(distance)].GetValue(distance);
        }

        private int getIndexFromDistance(float distance, bool useLoopedEndDistances = false)
        {
            // Both arrays share one cached index. A distance past every end returns the last
            // segment, which then yields 0 or its start value.
            int[] arr = (useLoopedEndDistances) ? _loopedEndDistances : _endDistances;
            for (int i = _lastEndDistanceIndex; i < arr.Length; ++i)
            {
                if (distance <= arr[i])
                {
                    _lastEndDistanceIndex = i;
                    return i;
                }
            }
            return arr.Length - 1;
        }
        #endregion

    }
}
