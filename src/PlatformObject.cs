/*
 * A runner platform. At Awake it caches its BoxCollider size and the PlatformPresetObjectBase
 * children below it. Orient places the platform for a given world position and yaw and then
 * rebinds and resets every preset child, so a reused platform starts fresh. Subscribers to
 * OnPlatformDeactivation are called when the platform is deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cyvezo.Common.NestedPrefabs;

namespace Cyvezo.InfiniteRunner
{
    public class PlatformObject : InfiniteObject
    {
        [HideInInspector]
        public int SceneID;
		public Vector3 centerOffset; 

		public bool leftTurn;
		public bool rightTurn;

		public PlatformSlope slope;
        public int collidablePositions;

		[HideInInspector]
        public List<Vector3> controlPoints = new List<Vector3>();
        [HideInInspector]
        public List<float> curveIndexDistanceMap = new List<float>();
        [HideInInspector]
        public float curveLength;

        /// <summary>
        /// Starts as an empty delegate, so invoking it needs no subscriber.
        /// </summary>
        private Action onPlatformDeactivation = () => { };

        private bool isRefreashObject = false;
        private int count = 0;

        public event Action OnPlatformDeactivation
        {
            add
            {
                onPlatformDeactivation += value;
            }
            remove
            {
                onPlatformDeactivation -= value;
            }
        }
        
		private PlatformPresetObjectBase[] mPresetObjects;
		private int mPresetObjectsIndex = 0;

		/// <summary>
		/// Stays Vector3.zero when there is no BoxCollider, so Size then matches the base default.
		/// </summary>
		private Vector3 mSize;

		protected override void _Awake()
		{
			base._Awake();

			BoxCollider boxColl = GetComponent<BoxCollider>();
			if(boxColl != null)
				mSize = boxColl.size;

			// Collected once. Preset children added later are not refreshed.
			mPresetObjects = GetComponentsInChildren<PlatformPresetObjectBase> ();
            GC.SuppressFinalize(this);

        }

        protected sealed override ObjectType _mainType
		{
			get
			{
                return ObjectType.Platform;
			}
		}

		public override Vector3 Size
		{
			get
			{
				return mSize;
			}
		}

		/// <summary>
		/// Rotates the recorded start position about the Y axis by the target yaw, then offsets it
		/// by position. For example, a start of (1,0,0) with a yaw of 90 becomes (0,0,-1) before
		/// the offset. The rotation is reset to the start rotation and then turned by the yaw in
		/// world space, so repeated calls do not build up rotation.
		/// </summary>
		public void Orient(Vector3 position, Quaternion rotation)
		{
			Vector3 pos = Vector3.zero;
			float rtY = rotation.eulerAngles.y;
            float angle = rtY * Mathf.Deg2Rad;
			pos.Set(mStartPosition.x * Mathf.Cos(angle) + mStartPosition.z * Mathf.Sin(angle),
					mStartPosition.y, 
					-mStartPosition.x * Mathf.Sin(angle) + mStartPosition.z * Mathf.Cos(angle));

            pos += position;

			Trans.position = pos;
			Trans.rotation = mStartRotation;
			Trans.Rotate(0, rtY, 0, Space.World);

            RefreashObjects();
		}

        public void RefreashObjects(int frameCount = 2)
        {
            for (int i = 0; i < mPresetObjects.Length; i++)
            {
                _refreashObject(i);
            }
        }
        
        /// <summary>
        /// Indices out of range return false. Otherwise the preset is bound to this platform and
        /// then reset, in that order.
        /// </summary>
        private bool _refreashObject(int index)
        {
            if (index < 0 || index >= mPresetObjects.Length) return false;
            
            mPresetObjects[index].SetPlatformBelongsTo(this);
            mPresetObjects[index].ResetWhenPresetPlatformReset();
            return true;
        }
        
        protected override void _Deactivate()
		{
			base._Deactivate ();

			if(onPlatformDeactivation != null)
			{
				onPlatformDeactivation();
			}
		}
	}
}
