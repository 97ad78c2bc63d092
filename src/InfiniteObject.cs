/*
 * Base MonoBehaviour for objects placed in the runner world. In Awake it records the object's
 * start position, rotation and transform. On Deactivate it either returns the object to the
 * SpawnPool set through SetPool or, with no pool, restores it and hides it. Subclasses add
 * behaviour through the _Awake, _Start and _Deactivate hooks instead of Unity's own messages, and
 * report their category through _mainType.
 */
using UnityEngine;
using Cyvezo.Common.ObjectPool;

namespace Cyvezo.InfiniteRunner
{
	public abstract class InfiniteObject : MonoBehaviour
	{
		protected abstract ObjectType _mainType
		{ get; }

		public ObjectType MainType
		{
			get
			{
				return _mainType;
			}
		}

        public int RealID;

        public int Score;

        private Transform mStartParent = null;

        protected SpawnPool mPool;

        protected Transform mTrans;

        public Transform Trans
        {
            get
            {
                return mTrans;
            }
        }

        /// <summary>
        /// Stays -1 until SetLocalIndex is called.
        /// </summary>
        private int mLocalIndex = -1;

        public int LocalIndex
        {
            get
            {
                return mLocalIndex;
            }
        }

        /// <summary>
        /// Nothing shown here assigns this, so it reads -1.
        /// </summary>
        private int mObjectIndex = -1;

        public int ObjectIndex
        {
            get
            {
                return mObjectIndex;
            }
        }

        protected Vector3 mStartPosition;

        protected Quaternion mStartRotation;

        /// <summary>
        /// Resolves through IREntry.Instance on every read, so it needs the entry singleton and a
        /// current game to exist.
        /// </summary>
        protected IGame Game
        {
            get
            {
                return IREntry.Instance.GameManager.CurrentGame;
            }
        }

        internal void SetLocalIndex(int localIndex)
        {
            mLocalIndex = localIndex;
        }

        public void SetPool(SpawnPool poolBelongTo)
        {
            mPool = poolBelongTo;
        }

        /// <summary>
        /// The base allows every spawn. Subclasses override this to reject a spawn based on the
        /// spawn data.
        /// </summary>
        internal virtual bool CanSpawn(ObjectSpawnData spawnData)
        {
            return true;
        }

		public virtual Vector3 Size
		{
			get
			{
				return Vector3.zero;
			}
		}

		#region Deal with Enable having no effect on MonoScript in Unity

		[System.Reflection.ObfuscationAttribute(Exclude = true)]
		void Awake()
		{
            _reSetObject();
            _Awake();
		}

        /// <summary>
        /// Re-reads the start position and rotation from the current transform. If SetParent was
        /// called earlier, it also reattaches the object to that parent. In Awake this only
        /// captures the starting pose.
        /// </summary>
        void _reSetObject()
        {
            mTrans = transform;
            mStartPosition = mTrans.position;
            mStartRotation = mTrans.rotation;
            if (mStartParent != null)
            {
                mTrans.parent = mStartParent;
            }
        }

        protected virtual void _Awake()
		{

		}

		[System.Reflection.ObfuscationAttribute(Exclude = true)]
		void Start()
		{
			_Start();
		}

		protected virtual void _Start()
		{

		}

		#endregion

		/// <summary>
		/// Unlike ChangeParent, this also remembers the parent, so a later deactivation without a
		/// pool reattaches the object to it.
		/// </summary>
		public virtual void SetParent(Transform parent)
		{
            mStartParent = parent;
            ChangeParent(parent);
		}

        public void ChangeParent(Transform parent) 
        {
            // Lets this run before Awake has cached the transform.
            if (mTrans == null) mTrans = transform;
            mTrans.parent = parent;
        }

        public virtual void SetParent(PlatformObject platform)
        {
            SetParent(platform.Trans);
        }

        /// <summary>
        /// The subclass hook runs first, while the object is still active and parented. A pooled
        /// object is then despawned under the pool's own transform. An unpooled object has its
        /// start pose re-read from where it is now and is disabled.
        /// </summary>
        public void Deactivate()
        {
			_Deactivate();
            if (mPool != null)
            {
                mPool.Despawn(mTrans, mPool.transform);
            }
            else
            {
                _reSetObject ();
				gameObject.SetActive(false);
            }
        }

		protected virtual void _Deactivate()
		{

		}
	}
}
