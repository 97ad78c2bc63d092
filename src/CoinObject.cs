/*
 * Rotating coin pickup. When the player or a coin magnet touches it, it credits coins through the
 * game service and reparents itself to the player. It then moves each frame toward a point near
 * the player's centre. On arrival it deactivates and restores the local position recorded in
 * Awake, so it can be reused.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 金币
    /// </summary>
    public class CoinObject : RotationCollidableObject
    {
        /// <summary>
        /// Distance moved per frame during the fly-in, not scaled by time.
        /// </summary>
        public float speedWhenCollecting;
        /// <summary>
        /// 金币离玩家中心的偏移量
        /// </summary>
        public Vector3 offsetToPlayerCenter;

        /// <summary>
        /// Coins actually credited, taken as the change in the coin total, so it reflects what the
        /// service added rather than CollectValue.
        /// </summary>
        private int mCoinValue;
        /// <summary>
        /// 初始位置
        /// </summary>
        private Vector3 mStartLocalPos;
        /// <summary>
        /// 金币收集器layer
        /// </summary>
        private int mCoinMagnetLayer;
        /// <summary>
        /// 是否开始收集动画，播放过一次后将不再播放
        /// </summary>
        private bool mCollected;
        /// <summary>
        /// 收集动画目标位置
        /// </summary>
        private Vector3 mTargetLocalPos;
        /// <summary>
        /// 金币收集器layer
        /// </summary>
        public int CoinMagnetLayer
        {
            get { return mCoinMagnetLayer; }
        }

        protected override void _Awake()
        {
            base._Awake();
            
            mStartLocalPos = mTrans.localPosition;
            mCollected = mCanRotate = false;

            // Values below 1 are raised to 1 with a warning, so the service is never asked to add
            // less than one.
            if(CollectValue < 1)
            {
                Debug.LogWarning(string.Format("CoinObject {0} 的CollectValue={1} 小于了1，，请检查", name, CollectValue));
                CollectValue = 1;
            }
        }
        protected override void _Start()
        {
            base._Start();
            mCoinMagnetLayer = IREntry.Instance.LayerManager.CoinMagnetLayer;
            // The target is in the player's local space, matching the reparenting in
            // onTriggerEnter. It is fixed at Start for the player present then.
            mTargetLocalPos = Game.CurrentPlayer.Controller.LocalCenter + offsetToPlayerCenter;
        }

        protected override void Update()
        {
            base.Update();

            if (!mCollected) return;

            // Equality is reached because MoveTowards returns the target exactly once it is within
            // one step.
            if(mTrans.localPosition != mTargetLocalPos)
            {
                mTrans.localPosition = Vector3.MoveTowards(
                    mTrans.localPosition, mTargetLocalPos, speedWhenCollecting);
            }
            else
            {
                mCollected = false;
                collidableDeactivation();
                mTrans.localPosition = mStartLocalPos;
            }
        }

        protected override bool onTriggerEnter(Collider playerCollider, CollidableTrigger trigger, Vector3 contactPosition)
        {
            // A coin already flying in ignores further contacts and reports no collision.
            if (mCollected) return false;

            int originCount = Game.DAO.Coin;
            Game.Service.AddCollected(PowerUpOperateType.CoinAddtion,CollectValue);
            mCoinValue = Game.DAO.Coin - originCount;

            // Parenting to the player makes the local-space target move along with the player.
            mTrans.parent = Game.CurrentPlayer.Trans;
            mCollected = true;
            // True lets the base class mark the collision and add score.
            return true;
        }
    }
}
