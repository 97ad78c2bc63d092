/*
 * Drives a lane-based runner character one frame at a time. Move folds forward speed, stumble and
 * speed ratios, curved-platform steering, downward raycasts, gravity and jump-processor height
 * into one displacement applied to the transform, then settles lane-change state and the shadow.
 * Jump requests go through cachedJumpInstructionHandler, and a refused request is put into a
 * CachedInstruction built with that same handler, which Move calls Execute on at the start of
 * every frame. Slide and stumble are timed by WaitToDoCoroutine objects whose finish callbacks
 * clear the flags and restore the collider. onInit must run before _reset or Move, since it builds
 * the coroutines, jump processors and cached instruction they use.
 */
using UnityEngine;
using Cyvezo.Common;
using Cyvezo.InfiniteRunner.Player.DefaultImplements;
using System;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.DataContract;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// mTrans, mCollider, mAnimation, mGenerator and the platform and floor layer masks are not
    /// declared in this class and are used here as given.
    /// </summary>
    public class PlayerController : PlayerControllerAbstract
    {
        /// <summary>
        /// Picks which IJumpProcessor onInit builds as the base jump: Gravity takes jumpStartSpeed
        /// and jumpGravity, Curve takes jumpHeight, jumpDuration, jumpCurve and jumpAdvancedHeight.
        /// </summary>
        public enum JumpMode
        {
            Gravity,
            Curve,
        }

        #region variables defined in Inspector
        /// <summary>
        /// Floor applied in Move after stumble and ratio scaling, so the returned forward speed
        /// never drops below it, even when stumbleSpeedDecrement exceeds the incoming speed.
        /// </summary>
        public float minRunSpeed = 5.0f;
        public float recoverSpeed = 1.0f;
        /// <summary>
        /// jumpCacheTime is handed to the CachedInstruction constructor in onInit together with the
        /// jump handler.
        /// </summary>
        [Header("跳跃")]
        public float jumpCacheTime = 1.0f;
        /// <summary>
        /// Read only in onInit, so changing it at runtime has no effect until the controller is
        /// initialised again.
        /// </summary>
        public JumpMode jumpMode = JumpMode.Gravity;
        #region 曲线跳
        public float jumpDuration = 1.0f;
        public float jumpAdvancedHeight = 0.1f;
        [Header("曲线跳跃相关")]
        public float jumpHeight;
        public AnimationCurve jumpCurve;
        /// <summary>
        /// 地心吸力，越大下落越快
        /// </summary>
        public float jumpGravity;
        #endregion
        #region 重力跳跃相关
        [Header("重力跳跃相关")]
        public float jumpStartSpeed = 10f;
        #endregion
        /// <summary>
        /// 地心吸力，越大下落越快
        /// </summary>
        public float gravity;
        public int maxCollisions;
        /// <summary>
        /// Both are per-call degree steps for RotateTowards, not scaled by deltaTime; Move blends
        /// between them by the remaining angle, a 0° gap using the slow speed and 45° or more the
        /// fast one.
        /// </summary>
        public float slowRotationSpeed;
        public float fastRotationSpeed;
        /// <summary>
        /// stumbleSpeedDecrement is subtracted from forward speed while mIsStumbling; a
        /// stumbleDuration of zero or less makes onObstacleCollision skip stumbling altogether.
        /// </summary>
        [Header("撞击后的设置")]
        public float stumbleSpeedDecrement;
        public float stumbleDuration;
        /// <summary>
        /// Applied to the collider by Slide; stopSlide puts back the values that onAwake saved.
        /// </summary>
        public float slideColliderCenterY = 0.6f;
        public float slideColliderHeight = 1f;
        /// <summary>
        /// slideGravityPlus is added to the gravity speed each airborne sliding frame;
        /// slideDurationDelta lengthens the slide timer beyond the animation's SlideLength.
        /// </summary>
        [Header("下滑相关")]
        public float slideGravityPlus;
        public float slideDurationDelta;

        /// <summary>
        /// Added to the position when Move snaps the player onto a platform; its y is then
        /// overwritten by the hit point.
        /// </summary>
        public Vector3 pivotOffset;
        /// <summary>
        /// Passed to the camera's Shake on every enabled obstacle collision.
        /// </summary>
        public CameraShake.ShakeData obstacleCollisionShake = new CameraShake.ShakeData();

        /// <summary>
        /// shadowPlane is moved every frame to the player's x and z, just above the last ray hit.
        /// </summary>
        [Header("Miscs")]
        public Transform shadowPlane;    // 影子底面

        /// <summary>
        /// Overwritten with Game.CamController in onInit, so an Inspector value does not survive
        /// initialisation.
        /// </summary>
        public IRunnerCam mCamController;
        #endregion

        #region 内部记录变量
        protected override int MaxCollisionCount { get { return maxCollisions; } }
        protected override PlayerData Data { get { return mData; } }

        /// <summary>
        /// 当前道
        /// </summary>
        private SlotPosition mCurrentSlotPos;
        /// <summary>
        /// 目标道
        /// </summary>
        private SlotPosition mTargetSlotPos;

        /// <summary>
        /// 目标角度，默认为开始时的角度
        /// </summary>
        private Quaternion mTargetRot;
        /// <summary>
        /// 目标位置
        /// </summary>
        private Vector3 mTargetPos;
        /// <summary>
        /// Lateral offset of the target slot, the slot's integer value times SlotDistance; a slot
        /// whose value is 1 with SlotDistance 2.5 gives 2.5.
        /// </summary>
        private float mTargetHorizontalPos;
        /// <summary>
        /// Set only in _reset; while false, updateTargetPosition leaves mTargetPos unchanged.
        /// </summary>
        private bool mCanUpdatePosition;

        /// <summary>
        /// A pending request that the next Move consumes by resetting mSpeedAdjustRatio to 1;
        /// AdjustSpeedRatio cancels a pending request.
        /// </summary>
        private bool mRecoverSpeed = false;
        /// <summary>
        /// Filled from Game.DAO in onInit; when min equals max, the run animation speed is set once
        /// to the min there.
        /// </summary>
        private float mMinForwardSpeed;
        private float mMaxForwardSpeed;
        private float mForwardSpeedDelta;

        /// <summary>
        /// 重力方向的速度
        /// </summary>
        private float mGravitySpeed;
        /// <summary>
        /// 未处理的移动量，处理完后会清掉
        /// </summary>
        private Vector3 mCurrentMoveDirection;

        /// <summary>
        /// The base processor comes from jumpMode; mCurrentJumpProcessor is re-chosen on each jump
        /// attempt and may be the SuperJump powerup's processor instead.
        /// </summary>
        private IJumpProcessor mBaseJumpProcessor;
        private IJumpProcessor mCurrentJumpProcessor;
        private CachedInstruction mCachedJumpInstruction;

        private bool mIsSliding;
        private bool mIsStumbling;
        private bool mOnGround;
        /// <summary>
        /// Set on a grounded frame; since the airborne block is skipped that frame, the flag
        /// carries into the first frame off the platform, which then adds no gravity and no floor
        /// clamp before clearing it.
        /// </summary>
        private bool mSkipFrame;

        /// <summary>
        /// 上次碰撞（射线）的HashCode
        /// </summary>
        private int mPrevHitHashCode;
        private int mWallLayer;
        private int mObstacleLayer;
        /// <summary>
        /// Recorded once in onInit and restored by _reset; mStartPosition is also the base for
        /// straight-line target positions.
        /// </summary>
        private Vector3 mStartPosition;
        private Quaternion mStartRotation;
        /// <summary>
        /// Offset from the start position captured when a curve ends, so later straight-line
        /// targets continue from where the curve left the player.
        /// </summary>
        private Vector3 mCurveOffset;

        /// <summary>
        /// 当前停靠的平台
        /// </summary>
        private PlatformObject mPlatformObject;
        /// <summary>
        /// Curve tracking: mCurveTime is -1 when not on a curve, otherwise progress 0..1 along
        /// curveLength; mCurveMoveDistance accumulates forward steps; mCurveDistanceMapIndex is the
        /// current segment.
        /// </summary>
        private float mCurveMoveDistance;
        private float mCurveTime;
        private int mCurveDistanceMapIndex;
        private bool mFollowCurve;

        private WaitToDoCoroutine mSlideCoroutine, mStumbleCoroutine;

        /// <summary>
        /// Move multiplies forward speed by the sum of both ratios, so 1 plus a powerup ratio of
        /// 0.5 scales by 1.5; _reset restores only the adjust ratio.
        /// </summary>
        private float mSpeedAdjustRatio;//这个值加成影响速度
        private float mSpeedPowerupRatio;//这个值加成影响速度，供测试用
        private PlayerData mData;

        /// <summary>
        /// Saved in onAwake from the collider's initial state and restored by stopSlide.
        /// </summary>
        private float mNormalColliderCenterY;
        private float mNormalColliderHeight;

        /// <summary>
        /// Zero while grounded, otherwise the height above the last downward ray hit point.
        /// </summary>
        private float mHeightToGround;//显示离地高度
        #endregion

        #region handler define
        public delegate void ObstacleCollisionHandler(ObstacleObject obstacle, Vector3 position);
        public delegate void PlatformChangeHandler(PlatformObject from, PlatformObject to);
        #endregion

        #region fields
        /// <summary>
        /// Explicit accessors over private delegates that start as empty lambdas, so raising them
        /// needs no subscriber; onDestroy nulls two of them, which is why the raise sites check for
        /// null.
        /// </summary>
        public event ObstacleCollisionHandler OnObstacleCollision
        {
            add { _onObstacleCollision += value; }
            remove { _onObstacleCollision -= value; }
        }

        public event PlatformChangeHandler OnPlatformChanging
        {
            add { onPlatformChanging += value; }
            remove { onPlatformChanging -= value; }
        }

        public event PlayerGuideDelegate PlayerGuideEventHandler
        {
            add { playerGuideEventHandler += value; }
            remove { playerGuideEventHandler -= value; }
        }

        private ObstacleCollisionHandler _onObstacleCollision = delegate { };
        private PlatformChangeHandler onPlatformChanging = delegate { };
        private PlayerGuideDelegate playerGuideEventHandler = delegate { };
        /// <summary>
        /// Set by ReSetToPosition; while true, Move returns 0 and moves nothing, and only another
        /// ReSetToPosition call with false clears it.
        /// </summary>
        private bool isGuideReseting = false;
        #endregion
        #region event handler
        /// <summary>
        /// The base handler always runs; the rest only runs while the component is enabled. The
        /// stumble timer restarts on every hit, so repeated hits extend the slowdown.
        /// </summary>
        protected override void onObstacleCollision(ObstacleObject obstacle, ObstacleTriggerType triggerType, Vector3 contactPosition)
        {
            base.onObstacleCollision(obstacle, triggerType, contactPosition);

            if (!enabled) return;

            if (stumbleDuration > 0)
            {
                mIsStumbling = true;
                mStumbleCoroutine.Reset();
                mStumbleCoroutine.Start();
            }

            mCamController.Shake(obstacleCollisionShake);

            // Zeroing y measures only the horizontal angle, so a hit straight ahead gives 0° and
            // one directly to the side gives 90°.
            Vector3 dir = contactPosition - mTrans.position;
            dir.y = 0;
            dir.Normalize();
            float collisionAngle = Vector3.Angle(mTrans.forward, dir);
            mAnimation.ObstacleCollision(collisionAngle);

            switch (triggerType)
            {
                case ObstacleTriggerType.BackToPreviousSlot:
                    // Calling ChangeSlot with the current slot swaps the pair: with current Center
                    // and target Right, current becomes Right and target becomes Center, so the
                    // player strafes back.
                    if (IsChangingSlot)
                    {
                        ChangeSlot(mCurrentSlotPos);
                    }
                    break;
                case ObstacleTriggerType.Death:
                case ObstacleTriggerType.PassThrough:
                default:
                    break;
            }

            if (_onObstacleCollision != null)
                _onObstacleCollision(obstacle, contactPosition);
        }

        /// <summary>
        /// A positive amount lowers the player; ground state and mHeightToGround are not updated
        /// here.
        /// </summary>
        internal void TransitionHeight(float amount)
        {
            Vector3 pos = mTrans.position;
            pos.y -= amount;
            mTrans.position = pos;
        }

        #endregion

        #region interface implement methods
        #region jump
        /// <summary>
        /// 带参数跳跃，fromTrigger=true的话表示从跳跃板跳起，一旦up到逻辑中，接口同事也支持外部调用
        /// </summary>
        /// <param name="fromTrigger"></param>
        private bool cachedJumpInstructionHandler(object param)
        {
            // param must be a boxed bool, otherwise the cast throws. The processor is re-picked on
            // every attempt: the SuperJump powerup's processor while that powerup is active, the
            // base processor otherwise.
            var fromTrigger = (bool)param;
            if (PlayerPowerupManager.GetInstance().IsActive(PowerUpType.SuperJump))
            {
                mCurrentJumpProcessor = PlayerPowerupManager.GetInstance().GetPowerupController(PowerUpOperateType.SuperJump).GetSuperJumpProcessor();
            }
            else
            {
                mCurrentJumpProcessor = mBaseJumpProcessor;
            }

            // On success a running slide is ended, gravity speed is cleared and the player is
            // snapped down to ground height, and true keeps Jump from caching the request; on
            // failure only a reason is logged and false is returned.
            if (mCurrentJumpProcessor.Jump(fromTrigger))
            {
                if (mIsSliding)
                {
                    // 不是空中
                    mSlideCoroutine.Stop();
                    stopSlide(true);
                }

                mGravitySpeed = 0;  // 跳跃，重置重力作用速度
                // Starting a jump while hovering 0.3 above the last hit lowers y by 0.3 first, so
                // the jump arc starts from the ground.
                if (mHeightToGround > 0)
                {
                    Vector3 pos = mTrans.position;
                    pos.y -= mHeightToGround;
                    mTrans.position = pos;
                    Log(string.Format("起跳时离地高度 {0},立马设置到与地表同高度= {1}", mHeightToGround, pos.y));
                    mHeightToGround = 0;
                }

                mAnimation.Jump(); 
                triggerJump();
                return true;
            }
            else
            {
                string str = string.Empty;
                if (IsInAir)
                {
                    str = "不在地上，还在空中,离地高度=" + mHeightToGround;
                }
                // When both checks hold, the slope reason replaces the airborne one.
                if (IsInSlopePlatform)
                {
                    str = "在斜坡平台上";
                }
                Log("无法跳,原因 " + str);
                return false;
            }
        }
        #endregion
        #endregion

        #region 重写MonoAbstract部分
        protected override void onDestroy()
        {
            // Later raises check for null, so collisions and platform changes after destruction do
            // nothing.
            _onObstacleCollision = null;
            onPlatformChanging = null;

            base.onDestroy();
        }
        #endregion

        #region 重写MoveableAbstract
        /// <summary>
        /// Runs one frame and returns the forward speed used, after the stumble penalty, ratio
        /// scaling and the minRunSpeed floor. Forward motion is written to world z and the lateral
        /// correction toward mTargetPos is added afterwards.
        /// </summary>
        protected override float Move(float originalForwardSpeed)
        {
            if (isGuideReseting)
                return 0;

            // Executed before any movement, so a cached jump is retried against this frame's
            // state.
            mCachedJumpInstruction.Execute();   // 执行跳跃指令

            //INFO:玩家位置的Y轴是Up轴，这个名字是根据玩家前进的方向Forward来判定的
            float forwardSpeed = originalForwardSpeed;
            float deltaTime = Time.deltaTime;
            mCurrentMoveDirection = Vector3.zero;

            // Consumes a RecoverSpeed request once, before the ratio is applied this frame.
            if (mRecoverSpeed)
            {
                mRecoverSpeed = false;
                mSpeedAdjustRatio = 1;
            }
            // 撞到后减速，动作终止后立马还原，无方向
            if (mIsStumbling)
                forwardSpeed -= stumbleSpeedDecrement;

            // 调速，速度缩放
            forwardSpeed *= (mSpeedAdjustRatio + mSpeedPowerupRatio);

            // 确保这里不比最小跑动速度还小
            if (forwardSpeed < minRunSpeed)
                forwardSpeed = minRunSpeed;

            // Example: speed 10, stumble decrement 3 and ratios 1 + 0 give 7, above a minRunSpeed
            // of 5; at deltaTime 0.02 the z step is 0.14.
            mCurrentMoveDirection.z = forwardSpeed * deltaTime;

            // 处理曲线平台
            if (mCurveTime != -1 && mPlatformObject != null)
            {
                // 计算曲线平台
                mCurveTime = Mathf.Clamp01(mCurveMoveDistance / mPlatformObject.curveLength);
                if (mCurveTime < 1 && mFollowCurve)
                {
                    updateTargetPosition(mTrans.eulerAngles.y);

                    // Only the nearer point may advance the segment index; the look-ahead point is
                    // computed without changing state.
                    Vector3 point1 = getCurvePoint(mCurveMoveDistance, true);
                    var dis = mCurveMoveDistance + 2 * mCurrentMoveDirection.z;
                    Vector3 point2 = getCurvePoint(dis, false);
                    // Equal heights keep the facing horizontal.
                    point2.y = point1.y = mTargetPos.y;
                    var forward = (point2 - point1).normalized;

                    mTargetRot = Quaternion.LookRotation(forward);
                    mTrans.forward = forward;
                }
                mCurveMoveDistance += mCurrentMoveDirection.z;
            }

            // Example: a 22.5° gap gives a factor of 0.5, so the step is midway between
            // slowRotationSpeed and fastRotationSpeed.
            if (mTrans.rotation != mTargetRot)
            {
                // Slow rotation when slot difference is small and fast when it's bigger
                float angleInBetween = Quaternion.Angle(mTrans.rotation, mTargetRot);
                float maxAngle = 45;
                float lerpFactor = Mathf.Clamp01(angleInBetween / maxAngle);

                mTrans.rotation = Quaternion.RotateTowards(mTrans.rotation, mTargetRot, Mathf.Lerp(slowRotationSpeed, fastRotationSpeed, lerpFactor));
            }



            float dist = 0;
            // The ray starts at the collider centre and points along the player's down axis, first
            // against platforms and only on a miss against the floor.
            Vector3 origin = mTrans.position + mCollider.center;
            Vector3 dir = -mTrans.up;
            RaycastHit info;
            if (Physics.Raycast(origin, dir, out info, float.PositiveInfinity, mPlatformLayerMask))
            {
                dist = info.distance;
                PlatformObject obj = null;
                // Comparing the hit's hash avoids GetComponent on every frame; the platform is
                // looked up again only when the hash changes.
                if (mPrevHitHashCode != info.GetHashCode())
                {
                    mPrevHitHashCode = info.GetHashCode();
                    obj = info.transform.GetComponent<PlatformObject>();
                    // Handlers receive the old and the new platform, because the event is raised
                    // before mPlatformObject is replaced.
                    if (obj != null && obj != mPlatformObject)
                    {
                        if (onPlatformChanging != null)
                            onPlatformChanging(mPlatformObject, obj);
                        mPlatformObject = obj;
                        checkForCurvedPlatform();
                    }
                }

                // Grounded when the hit is within half the collider height plus 0.0001; a collider
                // of height 2 gives a threshold of 1.0001.
                if (dist <= (mCollider.height / 2) + .0001f)
                {
                    // The fall speed is kept before resetting, so a landing reports how fast the
                    // player came down.
                    float tmpGroundSpeed = mGravitySpeed;
                    bool prevGround = mOnGround;
                    mOnGround = true;   // 已到达地上
                    mGravitySpeed = 0;  // 重力速度重置

                    // A slide is cancelled when the player lands on a sloped platform.
                    if (mIsSliding)
                    {
                        if (mPlatformObject != null)
                        {
                            if (mPlatformObject.slope != PlatformSlope.None)
                            {
                                mSlideCoroutine.Stop();
                                stopSlide(true);
                            }
                        }
                    }
                    // While jumping near a platform the processor decides whether the jump ends;
                    // landing is reported only on the frame mOnGround turns from false to true.
                    if (mCurrentJumpProcessor.IsJumping)
                    {
                        float height = mCurrentJumpProcessor.DoNearPlatform();   // 平台附近的跳跃算法
                        mOnGround = !mCurrentJumpProcessor.IsJumping;
                        if (mOnGround)
                        {
                            if (Game.IsActive)
                            {
                                if (!mIsSliding)
                                    mAnimation.Run();   // 落地，切换动画状态
                            }
                            if (prevGround != mOnGround)
                            {
                                triggerLanded(tmpGroundSpeed);
                            }
                        }
                        else
                        {
                            mCurrentMoveDirection.y += height;
                        }
                    }
                    else
                    {
                        // 要保证在地面时位置精确到地面
                        Vector3 pos = mTrans.position + pivotOffset;
                        pos.y = info.point.y;
                        mTrans.position = pos;
                        if (prevGround != mOnGround)
                            triggerLanded(tmpGroundSpeed);
                    }
                    // 这一帧是在地面上，无需重力
                    mSkipFrame = true;
                    // -1 marks a grounded frame so the airborne block below is skipped.
                    dist = -1;
                }
            }
            else if (Physics.Raycast(origin, dir, out info, float.PositiveInfinity, mFloorLayerMask))
            {
                dist = info.distance;
            }

            // dist is the distance to whatever was hit, or 0 when neither ray hit anything.
            if (dist != -1)
            {
                // 有一个距离，这说明没有碰到上面的平台（地面大概）
                if (mIsSliding)
                    mGravitySpeed += slideGravityPlus * deltaTime;
                if (mCurrentJumpProcessor.IsJumping)
                {
                    // 远离平台，上去
                    float height = mCurrentJumpProcessor.DoFarAwayPlatform();
                    // mGravitySpeed was cleared at jump start, so here it only holds what sliding
                    // has added since.
                    mCurrentMoveDirection.y += height + mGravitySpeed * deltaTime;
                }
                else if (!mSkipFrame)
                {
                    // Gravity adds to the speed and the speed to the step, so a negative gravity
                    // value pulls the player down.
                    mGravitySpeed += gravity * deltaTime;
                    // 这里的位移是可以在地表和平台之间停靠的，但是在Jump的时候，做了一个是否有位移转折头的判断
                    mCurrentMoveDirection.y += mGravitySpeed * deltaTime;
                }

                // A distance of 0 here means neither ray hit, so the current platform is dropped.
                if (!mSkipFrame && dist == 0)
                {
                    // 当前位置低于地面，应该是在修正到地面的时候，平铺撞上障碍，这样裸露在外层了，所以当前检测的平台设置为空
                    mPlatformObject = null;
                }
                if (mSkipFrame)
                    mSkipFrame = false;
                else if (dist != 0 && mTrans.position.y + mCurrentMoveDirection.y < info.point.y)
                {
                    mCurrentMoveDirection.y = info.point.y - mTrans.position.y;
                }
                mOnGround = false;
            }
            // Falling below -10 lifts the player by 10 in this frame and logs a warning.
            if (mTrans.position.y + mCurrentMoveDirection.y < -10f)
            {
                mCurrentMoveDirection.y = 10;
                LogWarning("漏下去了，提升高度10单位");
            }

            // 按目标方向整体位移，速度=横向速度*时间
            float _calX = (mTargetPos.x - mTrans.position.x) * Mathf.Abs(Mathf.Cos(mTargetRot.eulerAngles.y * Mathf.Deg2Rad));
            float _calZ = (mTargetPos.z - mTrans.position.z) * Mathf.Abs(Mathf.Sin(mTargetRot.eulerAngles.y * Mathf.Deg2Rad));
            var originalHorizontalSpeed = this.OriginalHorizontalSpeed;
            this.HorizontalSpeed = originalHorizontalSpeed;
            originalHorizontalSpeed *= deltaTime;
            mCurrentMoveDirection.x += Mathf.Clamp(_calX, -originalHorizontalSpeed, originalHorizontalSpeed);
            mCurrentMoveDirection.z += Mathf.Clamp(_calZ, -originalHorizontalSpeed, originalHorizontalSpeed);

            mTrans.position += mCurrentMoveDirection;
            // The camera gets the same vertical change as the player.
            mCamController.AdjustVerticalOffset(mCurrentMoveDirection.y);


            if (mOnGround)
                mHeightToGround = 0;
            else
                mHeightToGround = (mTrans.position.y - info.point.y);

            // 处理边界情况
            if (mCurrentSlotPos != mTargetSlotPos)
            {
                float epsillon = 0.001f;
                // 从外到内和从内到外移动
                if (Mathf.Abs((int)mCurrentSlotPos - (int)mTargetSlotPos) == 2)
                {
                    bool leftToRight = (int)mTargetSlotPos > (int)mCurrentSlotPos;
                    // 如果满足过了中线，就认为换道完成
                    if (leftToRight)    // left is minus 
                    {
                        if (mTrans.position.x >= 0 || Mathf.Abs(mTrans.position.x) <= epsillon)
                        {
                            mCurrentSlotPos = SlotPosition.Center;
                        }
                    }
                    else
                    {
                        if (mTrans.position.x <= 0 || Mathf.Abs(mTrans.position.x) <= epsillon)
                        {
                            mCurrentSlotPos = SlotPosition.Center;
                        }
                    }
                }
                else
                {
                    // 换道完成认为切换掉对应的Slot
                    if (Mathf.Abs(mTrans.position.x - ((int)mTargetSlotPos * mGenerator.SlotDistance)) <= epsillon)
                    {
                        mCurrentSlotPos = mTargetSlotPos;
                    }
                }
            }

            //处理其他表现
            //处理影子
            if (shadowPlane != null)
            {
                // The 0.001 lift keeps the shadow just above the surface the ray hit.
                shadowPlane.position = new Vector3(mTrans.position.x, info.point.y + 0.001f, mTrans.position.z);
            }

            //逻辑帧不影响死人 ; 游戏停止后，地面的目标能停留空中的就禁用
            if (!Game.IsActive)
            {
                // After the game stops, the component stays enabled only while airborne, so the
                // player finishes falling and then stops updating.
                enabled = IsInAir;
            }
            return forwardSpeed;
        }


        /// <summary>
        /// On a curve, x and z come from the curve point at the current distance; otherwise from
        /// the start position projected by yaw plus mCurveOffset. The slot offset is then added at
        /// right angles to the yaw: at 0° it adds to x, at 90° it subtracts from z.
        /// </summary>
        private void updateTargetPosition(float yAngle)
        {
            if (!mCanUpdatePosition) return;

            float rad = yAngle * Mathf.Deg2Rad;

            if (mCurveTime != -1f && mCurveTime <= 1f && mPlatformObject != null)
            {
                //Follow the curve
                Vector3 p = getCurvePoint(mCurveMoveDistance, true);
                mTargetPos.x = p.x;
                mTargetPos.z = p.z;
            }
            else
            {
                // Stick to the center of our current platform
                // 从地面蔓延到一定距离球结束
                mTargetPos.x = mStartPosition.x * Mathf.Abs(Mathf.Sin(rad));
                mTargetPos.z = mStartPosition.z * Mathf.Abs(Mathf.Cos(rad));

                mTargetPos += mCurveOffset;
            }

            // Offset towards the slot we want to move to
            // 最开始就是固定3各道的，所以在往左右偏移时先计算出来各自的道偏移
            mTargetPos.x += mTargetHorizontalPos * Mathf.Cos(rad);
            mTargetPos.z += mTargetHorizontalPos * -Mathf.Sin(rad);
        }

        /// <summary>
        /// Treats each map entry as the distance at the end of one segment and moves at most one
        /// segment per call. Within the segment it evaluates a quadratic Bezier whose ends are
        /// midpoints of neighbouring control points, except at the first and last control points,
        /// and converts the result to world space. Example: a map of 4 and 10 at distance 7 gives
        /// segment 1 and factor (7-4)/(10-4) = 0.5.
        /// </summary>
        private Vector3 getCurvePoint(float distance, bool updateMapIndex)
        {
            int mapIndex = mCurveDistanceMapIndex;
            float distanceBeforeMap = mPlatformObject.curveIndexDistanceMap[mapIndex];
            if (distance > distanceBeforeMap && mapIndex < mPlatformObject.curveIndexDistanceMap.Count - 1)
            {
                mapIndex++;
                if (updateMapIndex)
                {
                    mCurveDistanceMapIndex = mapIndex;
                }
            }

            // Calculate interpolation factor
            float factor = 0;
            if (mapIndex > 0)
            {
                float distanceAfterMap = mPlatformObject.curveIndexDistanceMap[mapIndex - 1];
                factor = (distance - distanceAfterMap) / (mPlatformObject.curveIndexDistanceMap[mapIndex] - distanceAfterMap);
            }
            else
            {
                factor = distance / mPlatformObject.curveIndexDistanceMap[mapIndex];
            }

            // Calculate points
            factor = Mathf.Clamp01(factor);
            Vector3 p0, p1, p2;
            if (mapIndex == 0)
            {
                p0 = mPlatformObject.controlPoints[mapIndex];
            }
            else
            {
                p0 = (mPlatformObject.controlPoints[mapIndex] + mPlatformObject.controlPoints[mapIndex + 1]) / 2;
            }
            p1 = mPlatformObject.controlPoints[mapIndex + 1];
            if (mapIndex + 2 == mPlatformObject.controlPoints.Count - 1)
            {
                p2 = mPlatformObject.controlPoints[mapIndex + 2];
            }
            else
            {
                p2 = (mPlatformObject.controlPoints[mapIndex + 1] + mPlatformObject.controlPoints[mapIndex + 2]) / 2;
            }
            return mPlatformObject.Trans.TransformPoint(Common.Utilities.Utility.CalculateBezierPoint(p0, p1, p2, factor));
        }

        /// <summary>
        /// A platform with a curve restarts tracking at 0 and follows it only when it is not a left
        /// or right turn. Otherwise, when a curve was in progress, tracking ends: the player faces
        /// the platform's forward and the offset from the start position is kept for straight-line
        /// targets.
        /// </summary>
        private void checkForCurvedPlatform()
        {
            if (mPlatformObject.curveLength > 0f)
            {
                // The chained assignment stores the int 0 into the two floats as well.
                mCurveMoveDistance = mCurveTime = mCurveDistanceMapIndex = 0;
                mFollowCurve = !mPlatformObject.rightTurn && !mPlatformObject.leftTurn;
            }
            else if (mCurveTime > 0f)
            {
                // End of the curve
                mCurveTime = -1;
                mFollowCurve = false;
                Vector3 forward = mPlatformObject.Trans.forward;
                mTargetRot = Quaternion.LookRotation(forward);
                float yRot = mTargetRot.eulerAngles.y * Mathf.Deg2Rad;
                mCurveOffset.x = (mTrans.position.x - mStartPosition.x) * Mathf.Abs(Mathf.Sin(yRot));
                mCurveOffset.z = (mTrans.position.z - mStartPosition.z) * Mathf.Abs(Mathf.Cos(yRot));

                // Avoid a glitch where the player hit a wall and "snap" back
                mTrans.forward = forward;
                updateTargetPosition(mPlatformObject.Trans.eulerAngles.y);
            }
        }
        #endregion
        #region 重写Controller部分
        /// <summary>
        /// The Rigidbody, if any, is forced to be kinematic, gravity-free and fully frozen, since
        /// Move sets the position directly; the collider's normal size is saved for stopSlide.
        /// </summary>
        protected override void onAwake()
        {
            base.onAwake();
            mData = new PlayerData();

            Rigidbody rigid = GetComponent<Rigidbody>();
            if (rigid != null)
            {
                if (rigid.useGravity)
                {
                    LogError("The rigidbody no longer needs to use gravity. Disabling.");
                    rigid.useGravity = false;
                }
                if (!rigid.isKinematic)
                {
                    LogError("The rigidbody should be kinematic. Enabling.");
                    rigid.isKinematic = true;
                }
                if (rigid.constraints != RigidbodyConstraints.FreezeAll)
                {
                    LogError("The rigidbody should freeze all constraints. The PlayerController will take care of the physics.");
                    rigid.constraints = RigidbodyConstraints.FreezeAll;
                }
            }

            // 记录正常状态下碰撞体的高度和位置
            mNormalColliderCenterY = mCollider.center.y;
            mNormalColliderHeight = mCollider.height;
        }

        /// <summary>
        /// Builds everything _reset and Move depend on, then resets and leaves the component
        /// disabled until something enables it.
        /// </summary>
        protected override void onInit()
        {
            base.onInit();

            mCamController = Game.CamController;

            mWallLayer = LayerMask.NameToLayer("Wall");
            mObstacleLayer = LayerMask.NameToLayer("Obstacle");

            // 记录出生位置和角度
            mStartPosition = mTrans.position;
            mStartRotation = mTrans.rotation;

            Game.DAO.GetMinMaxSpeed(out mMinForwardSpeed, out mMaxForwardSpeed);
            mForwardSpeedDelta = mMaxForwardSpeed - mMinForwardSpeed;

            mSlideCoroutine = new WaitToDoCoroutine(this);
            mSlideCoroutine.OnFinish += slideFinish;
            // The slide lasts the slide animation length plus slideDurationDelta.
            mSlideCoroutine.Duration = mAnimation.SlideLength + slideDurationDelta;

            mStumbleCoroutine = new WaitToDoCoroutine(this);
            mStumbleCoroutine.OnFinish += stumbleFinish;
            mStumbleCoroutine.Duration = stumbleDuration;

            if (mForwardSpeedDelta == 0)
                mAnimation.SetRunSpeed(mMinForwardSpeed);

            #region 创建跳处理器
            switch (jumpMode)
            {
                case JumpMode.Gravity:
                    mBaseJumpProcessor = new GravityJump(this, jumpStartSpeed, jumpGravity);
                    break;
                case JumpMode.Curve:
                    mBaseJumpProcessor = new CurveJump(this, jumpHeight, jumpDuration, jumpCurve, jumpAdvancedHeight);
                    break;
                default:
                    break;
            }
            mCurrentJumpProcessor = mBaseJumpProcessor;
            #endregion

            // The same handler serves direct jumps and cached retries.
            mCachedJumpInstruction = new CachedInstruction(jumpCacheTime, cachedJumpInstructionHandler);

            _reset();
            enabled = false;
        }

        protected override void onReset()
        {
            base.onReset();
            _reset();
        }

        /// <summary>
        /// Returns to the spawn pose and clears timers, jump state, the cached jump, flags, curve
        /// tracking and lanes, then recomputes the target. mPrevHitHashCode of -1 forces a fresh
        /// platform lookup on the next ray hit.
        /// </summary>
        private void _reset()
        {
            mTrans.position = mStartPosition;
            mTrans.rotation = mStartRotation;

            mSlideCoroutine.Reset();
            mStumbleCoroutine.Reset();

            // 表示刚开始的地面为默认值
            mGravitySpeed = 0;

            mBaseJumpProcessor.Reset();
            if (mCurrentJumpProcessor != null)
                mCurrentJumpProcessor.Reset();

            mCachedJumpInstruction.Clear();

            mIsSliding = false;
            mIsStumbling = false;
            mOnGround = true;
            // The next ray hit is compared against -1, so the platform is looked up again after a
            // reset.
            mPrevHitHashCode = -1;

            mTargetSlotPos = SlotPosition.Center;   // 玩家初始化的时候就是中间
            mCurrentSlotPos = SlotPosition.Center;
            mTargetHorizontalPos = (int)mCurrentSlotPos * mGenerator.SlotDistance;
            mCanUpdatePosition = true;
            mPlatformObject = null;

            // 复位曲线
            mCurveTime = -1;
            mCurveMoveDistance = 0;
            mCurveDistanceMapIndex = 0;
            mFollowCurve = false;
            mTargetRot = mStartRotation;

            // 重置时就变换朝向属性
            updateTargetPosition(mTargetRot.eulerAngles.y);
            // 初始化时恢复为最初的速度
            mSpeedAdjustRatio = 1;
            // mSpeedPowerupRatio is left as it was.
            mRecoverSpeed = false;
        }
        /// <summary>
        /// Runs a full reset, then overrides only the position and re-enables movement.
        /// </summary>
        public void DieReset(Vector3 Position)
        {
            _reset();
            mTrans.position = Position;
            enabled = true;
        }

        /// <summary>
        /// Moves the player without any reset; passing true freezes Move until called again with
        /// false.
        /// </summary>
        public void ReSetToPosition(Vector3 position, bool isGuide)
        {
            isGuideReseting = isGuide; // 设置是否是教学的原地坐标修改，在教学关卡特殊处理
            mTrans.position = position;
        }

        protected override Cyvezo.InfiniteRunner.Player.PlayerDeathEventArgs CreateDeathArgs()
        {
            // IsChangingSlot is captured from the lane state at the moment of death.
            return new PlayerDeathEventArgs() { moveDirection = mCurrentMoveDirection, IsChangingSlot = mCurrentSlotPos != mTargetSlotPos };
        }

        protected override void onDie(PlayerDeathEventArgs args)
        {
            base.onDie(args);
            mGravitySpeed = 0;
        }

        /// <summary>
        /// Each timer or jump is paused only while active, so timers that are not running are left
        /// alone.
        /// </summary>
        protected override void onGamePause(bool paused)
        {
            if (mIsSliding)
            {
                mSlideCoroutine.Pause(paused);
            }
            if (mIsStumbling)
            {
                mStumbleCoroutine.Pause(paused);
            }
            if (mCurrentJumpProcessor.IsJumping)
            {
                mCurrentJumpProcessor.Pause(paused);
            }
            // 处理基础部分
            base.onGamePause(paused);
        }

        #endregion

        #region Coroutine Handlers
        private void stumbleFinish()
        {
            mIsStumbling = false;
        }

        /// <summary>
        /// Restores the run animation only while the game is active, then ends the slide without
        /// forcing.
        /// </summary>
        private void slideFinish()
        {
            if (Game.IsActive)
            {
                mAnimation.Run();
            }
            stopSlide(false);
        }
        #endregion

        #region methods
        #region Coroutine
        /// <summary>
        /// force plays the run animation when the game is active, for slides cut short by a jump, a
        /// lane change or a slope; both paths restore the saved collider size.
        /// </summary>
        private void stopSlide(bool force)
        {
            if (force)
                if (Game.IsActive)//游戏失败，复活，再继续游戏时，不停会跑，不加这个暂停时候是空方块，动画资源
                    mAnimation.Run();
            mIsSliding = false;
            mCollider.height = mNormalColliderHeight;
            Vector3 center = mCollider.center;
            center.y = mNormalColliderCenterY;
            mCollider.center = center;

        }
        #endregion
        public override void AdjustSpeedRatio(float ratio)
        {
            mSpeedAdjustRatio = ratio;
            mRecoverSpeed = false;
        }

        /// <summary>
        /// Added to the adjust ratio in Move, not multiplied with it.
        /// </summary>
        public override void AdjustSpeedPowerRatio(float ratio)
        {
            mSpeedPowerupRatio = ratio;
        }

        /// <summary>
        /// 变速恢复
        /// </summary>
        public override void RecoverSpeed()
        {
            // Takes effect at the start of the next Move, unless AdjustSpeedRatio runs first and
            // cancels it.
            mRecoverSpeed = true;
        }

        public override void ChangeSlot(bool right)
        {
            // Steps from the target lane, not the current one, and clamps to the outer lanes; at
            // an edge the result equals the target, so the call below returns early.
            SlotPosition tmpSlotPos = (SlotPosition)Mathf.Clamp((int)mTargetSlotPos + (right ? 1 : -1), (int)SlotPosition.Left, (int)SlotPosition.Right);
            ChangeSlot(tmpSlotPos);
        }
        /// <summary>
        /// 主动换道，由用户手动触发，向左或向右
        /// </summary>
        /// <param name="targetSlot"></param>
        public override void ChangeSlot(SlotPosition targetSlot)
        {
            // Repeating the current target does nothing, not even a strafe or guide event.
            if (targetSlot == mTargetSlotPos) return;

            // 滑行情况下换道
            if (mIsSliding)
            {
                mSlideCoroutine.Stop();
                stopSlide(true);
            }

            // 如果目标点小于当前点（-1 vs 0) 走过来是要切左的，所以要判断左右是 < >=
            // 如果是左1到右1，那步子太大，我们指定为左
            bool right = (int)mTargetSlotPos < (int)targetSlot;
            if (Mathf.Abs((int)mCurrentSlotPos - (int)targetSlot) == 2)
            {
                mAnimation.Strafe(right);
            }
            else
            {
                mAnimation.Strafe(right);
            }

            // 如果当前道点同于目标道，那么只需要修改目标点就好
            if (targetSlot == mCurrentSlotPos)
            {
                mCurrentSlotPos = mTargetSlotPos;
            }
            // 然后修改目标点
            mTargetSlotPos = targetSlot;

            // 计算横向偏移
            mTargetHorizontalPos = (int)mTargetSlotPos * mGenerator.SlotDistance;
            updateTargetPosition(mTargetRot.eulerAngles.y);

            // Strafe and guide events fire for every accepted change, including reversals.
            triggerStrafe(right);
            DispatchGuideEvent(right ? PlayerGuideEvent.Run_Right : PlayerGuideEvent.Run_Left);

        }

        public override SlotPosition TargetSlot
        {
            get { return mTargetSlotPos; }
        }

        public SlotPosition CurrentSlot { get { return mCurrentSlotPos; } }

        public override bool IsChangingSlot { get { return mTargetSlotPos != mCurrentSlotPos; } }
        /// <summary>
        /// The guide event fires even when the jump is refused; a refused request is cached for
        /// later frames.
        /// </summary>
        public override void Jump(bool fromTrigger)
        {
            DispatchGuideEvent(PlayerGuideEvent.Run_Up);
            if (!cachedJumpInstructionHandler(fromTrigger))
                mCachedJumpInstruction.Put(fromTrigger);
        }

        public override bool IsInAir { get { return !mOnGround; } }

        /// <summary>
        /// 离地高度
        /// </summary>
        public sealed override float HeightToGround { get { return mHeightToGround; } }

        /// <summary>
        /// 下滑，斜坡平台上、正在滑行或滑行动画长度为0时不滑行，否则做以下处理：
        /// 控制器高度设置为滑行高度；
        /// 播放滑行动画；
        /// 碰撞体即怪物障碍高度设置为滑行高度；
        /// 启动协程，协程结束时播放回奔跑动画
        /// </summary>
        public override void Slide()
        {
            // The guide event fires even when no slide starts.
            DispatchGuideEvent(PlayerGuideEvent.Run_Down);
            // 长度大于0才有下滑
            if (mAnimation.SlideLength > 0 && !mIsSliding && !IsInSlopePlatform)
            {
                mIsSliding = true;

                // 滑行动画播放
                mAnimation.Slide();
                // 设置控制器的碰撞高度和位置为滑行高度
                mCollider.height = slideColliderHeight;
                Vector3 center = mCollider.center;
                center.y = slideColliderCenterY;
                mCollider.center = center;

                // 启动协程，等动画结束以后重新回跑动画
                mSlideCoroutine.Reset();
                mSlideCoroutine.Start();
                
                triggerSlide();
            }
        }

        /// <summary>
        /// 检查是否停留在斜坡平台上，用于下滑判断用，如果是就不能下滑
        /// </summary>
        public override bool IsInSlopePlatform
        {
            get
            {
                if (mPlatformObject != null)
                {
                    return mPlatformObject.slope != PlatformSlope.None;
                }
                return false;
            }
        }

        public override bool IsJumping
        {
            get
            {
                return mCurrentJumpProcessor.IsJumping;
            }
        }

        public override bool IsSliding
        {
            get
            {
                return mIsSliding;
            }
        }

        public void DispatchGuideEvent(PlayerGuideEvent eve)
        {
            // A null check is needed because onDestroy may have cleared other handlers, although
            // this one starts as an empty delegate.
            if (playerGuideEventHandler != null)
                playerGuideEventHandler(eve);
        }
        #endregion
    }
}
