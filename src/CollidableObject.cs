/*
 * Base for objects placed on platforms that the player can touch. Orient or SetParent attaches an
 * object to a platform and subscribes it to that platform's deactivation event, so it is
 * deactivated along with the platform; collidableDeactivation removes the subscription. A
 * CollidableTrigger reports contacts through TriggerEnter. TriggerEnter plays the clip and lets
 * the subclass decide whether the contact counts. If it does, repeats are blocked and Score is
 * added unless the type is Monster.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner
{
    public abstract class CollidableObject:InfiniteObject
    {
        public ColliderType ColliderType = ColliderType.Obstacle;  //碰撞体类型
        /// <summary>
        /// Amount subclasses pass on when collected, such as the coin count a CoinObject credits.
        /// </summary>
        public int CollectValue = 1;  //碰撞后获得的分数或者金币
        public AudioClip VoiceClip;
        protected PlatformObject mPlatformParent;
        private int mSlotPositionsMask;  //掩码：这里为1，0，-1（1可碰撞，0无所谓，-1不可碰撞）
        protected int mPlayerLayer;  //玩家层
        /// <summary>
        /// Contacts are ignored while this is false.
        /// </summary>
        protected bool mCanColliderWithPlayer;  //是否可碰撞，true-是
        /// <summary>
        /// Set after an accepted contact so later contacts do nothing. Cleared by deactivation,
        /// Orient and a preset reset.
        /// </summary>
        private bool mHasCollision = false; //是否已发生碰撞

        protected override void _Awake()
        {
            base._Awake();  //调用父类的_Awake方法
            mCanColliderWithPlayer = true;  //可碰撞
            mHasCollision = false;  //还没发生碰撞
        }
        protected override void _Start()
        {
            base._Start();
            mPlayerLayer = IREntry.Instance.LayerManager.PlayerLayer;
        }

        /// <summary>
        /// Sealed so that every collidable reports the Collider main type.
        /// </summary>
        protected sealed override ObjectType _mainType {
            get { return ObjectType.Collider; }
        }

        public int PlayerLayer
        {
            get { return mPlayerLayer; }
        }

        public override void SetParent(PlatformObject platform)
        {
            //先调用父类的方法，设置parent
            base.SetParent(platform);
            mPlatformParent = platform;
            // Removing before adding keeps a single subscription even if this is called twice with
            // the same platform.
            mPlatformParent.OnPlatformDeactivation -= collidableDeactivation;
            mPlatformParent.OnPlatformDeactivation += collidableDeactivation;
        }

        /// <summary>
        /// 当与pool_root上的preset进行了匹配，此时应重新设置参数
        /// </summary>
        public void ResetWhenPresetPlatformReset()
        {
            _resetWhenPresetPlatformReset();
        }
        /// <summary>
        /// Reactivates the object and reopens it for contacts when a pooled preset platform is
        /// reused.
        /// </summary>
        protected virtual void _resetWhenPresetPlatformReset()
        {
            //设置行为
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            //其他重设数值
            mCanColliderWithPlayer = true;
            mHasCollision = false;
        }

        /// <summary>
        /// 摆放对象在平台上
        /// </summary>
        /// <param name="parent">该对象的平台</param>
        /// <param name="position">位置</param>
        /// <param name="rotation">旋转</param>
        public void Orient(PlatformObject parent, Vector3 position, Quaternion rotation)
        {
            // Parented first, so the world pose set below is kept relative to the platform as it
            // moves.
            mTrans.parent = parent.Trans;

            // Only the Y rotation is used: the stored start position is rotated about Y by that
            // angle and added to position. Example: start (1,0,0) at 90 degrees gives an offset of
            // (0,0,-1).
            float rY = rotation.eulerAngles.y;
            float radAngles = rY * Mathf.Deg2Rad;

            Vector3 localPos = Vector3.zero;
            localPos.x = mStartPosition.x * Mathf.Cos(radAngles) + mStartPosition.z * Mathf.Sin(radAngles);
            localPos.y = mStartPosition.y;
            localPos.z = -mStartPosition.x * Mathf.Sin(radAngles) + mStartPosition.z * Mathf.Cos(radAngles);
            localPos += position;

            mTrans.position = localPos;
            // Starts from the stored rotation, then turns it about world Y by the same angle.
            mTrans.rotation = mStartRotation;
            mTrans.Rotate(0, rY, 0, Space.World);

            // Unsubscribe from the old platform before subscribing to the new one, so the old
            // platform's deactivation cannot later remove this object.
            if(mPlatformParent != null)
            {
                mPlatformParent.OnPlatformDeactivation -= collidableDeactivation;
            }
            mPlatformParent = parent;
            mPlatformParent.OnPlatformDeactivation -= collidableDeactivation;
            mPlatformParent.OnPlatformDeactivation += collidableDeactivation;

            mHasCollision = false;
            mCanColliderWithPlayer = true;

            // The subclass hook runs last, after the pose and flags have been reset.
            _orient(parent, position, rotation);
        }
        /// <summary>
        /// 重设参数
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        protected virtual void _orient(PlatformObject parent, Vector3 position, Quaternion rotation)
        {
        }

        //不再用该组件，将对象状态设为未激活并销毁
        protected virtual void collidableDeactivation()
        {
            // Unsubscribes first, so the platform event does not call this again for an object
            // that has been pooled or reused.
            if(mPlatformParent!=null)
            {
                mPlatformParent.OnPlatformDeactivation -= collidableDeactivation;
                mPlatformParent = null;
            }
            mHasCollision = false;
            Deactivate();
        }

        //碰撞发生时执行
        internal void TriggerEnter(Collider playerCollider, CollidableTrigger trigger, Vector3 contactPosition)
        {
            // Ignore contacts when disabled or already accepted.
            if (!mCanColliderWithPlayer ||mHasCollision) return;

            // The clip plays for every contact that passes the check, even if the subclass then
            // rejects it.
            VoiceSourceHelpper.GetInstance().PlayAudioSource(VoiceClip, null, true);
            // A false return leaves the object open for later contacts.
            if (onTriggerEnter(playerCollider, trigger, contactPosition))
                mHasCollision = true;

            // Monsters give no score; everything else gives its score once, on an accepted contact.
            if(mHasCollision && ColliderType != ColliderType.Monster)
                Game.Service.AddCollected(PowerUpOperateType.ScroeAddtion, Score);
        }
        //该方法在TriggerEnter执行后，完成碰撞后设置其行为或者调用触发器监听事件
        protected abstract bool onTriggerEnter(Collider playerCollider, CollidableTrigger trigger, Vector3 contactPosition);
    }
}
