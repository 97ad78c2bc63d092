/*
 * Follow camera that stays idle until a game-start event supplies the player. Each LateUpdate it
 * places itself at a player-relative offset and turns with the player's yaw. Game-listener events
 * toggle the active flag. A non-restart start first eases the camera in with fixed per-frame
 * steps, then switches to smooth-damped following. Changes in forward speed push a temporary
 * backward offset that decays over time. Callers can also add a position offset, a vertical drop
 * while airborne, a height nudge, a Z reset or a shake through the CameraShake component.
 */
using UnityEngine;
using Cyvezo.Common;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Player;

namespace Cyvezo.InfiniteRunner
{
    [RequireComponent(typeof(CameraShake))]
    public class CameraController : MonoAbstract, IGameListener, IRunnerCam
    {
        /// <summary>
        /// Offset in the player's local space, turned into a world point with TransformPoint every
        /// frame.
        /// </summary>
        public Vector3 inGamePosition; //camera在游戏中的位置(相对于player)
        public Vector3 inGameRotation; //camera在游戏中的旋转(相对于player)
        /// <summary>
        /// smoothMoveTime is the steady SmoothDamp time. It starts at onStartSmoothMoveTime and
        /// shrinks by deltaTime each frame until it reaches the steady value. Example: 1.0 down to
        /// 0.2 at 60 fps takes about 48 frames.
        /// </summary>
        public float smoothMoveTime, onStartSmoothMoveTime;   //camera移动的阻力/平滑时间
        /// <summary>
        /// Keeps the inspector value of smoothMoveTime while the field itself is overwritten with
        /// the start value.
        /// </summary>
        private float smoothMoveTimeRecord;
        /// <summary>
        /// Step per frame for MoveTowards during the ease-in, not scaled by deltaTime.
        /// </summary>
        public float moveSpeed; //camera 移动速度,与rotationSpeed参数一起使用
        /// <summary>
        /// Degrees per frame for RotateTowards, used both during the ease-in and while following.
        /// </summary>
        public float rotationSpeed;   //camera 旋转速度，与moveSpeed参数一起使用
        public bool steadyHeight = false;  //游戏过程中camera是否需要和player保持同一高度

        /// <summary>
        /// One unit of forward-speed increase pushes the camera speedStrength units back along the
        /// player's local Z.
        /// </summary>
        public float speedStrength = 1f;   //速度加成系数，计算camera位置偏移量
        /// <summary>
        /// SmoothDamp time used to decay the speed-driven offset back to zero.
        /// </summary>
        public float attentuation = 1f; //camera平滑衰减的时间

        private Vector3 mTargetPosition;    //camera的目标位置
        private Vector3 mTargetPosDelta = Vector3.zero;      //默认camera的目标位置与player的距离
        private Vector3 mTargetPosDelta_Attentuation = Vector3.zero;    //因速度变化0camera位置的偏移量
        private Quaternion mTargetRotation;    //camera的目标旋转
        private bool mTransitioning;    //正在缓冲到游戏中

        private bool mGameActive;  //true：游戏开始  false：游戏暂停
        /// <summary>
        /// Built up through AdjustVerticalOffset and subtracted from the camera height only when
        /// steadyHeight is set.
        /// </summary>
        private float mVerticalOffset;  //竖直方向便宜量
        private Vector3 mStartPosition;    //摄像机的起始位置
        private Quaternion mStartRotation;  //摄像机的起始旋转
        private IPlayerController mPlayerController;    //玩家控制器
        private Transform mPlayerTransform;  //玩家Transform
        private float mPauseTime;  //暂停游戏时间
        private CameraShake mShake;  //摄像机震动
        private float mPrevSpeed;

        #region 初始化部分
        /// <summary>
        /// 在Awake()中被调用[由脚本触发Unity自动初始化脚本]
        /// </summary>
        protected override void onAwake()
        {
            base.onAwake();

            // Keep the steady value, then start with the start time that LateUpdate shrinks back
            // down.
            smoothMoveTimeRecord = smoothMoveTime;
            smoothMoveTime = onStartSmoothMoveTime;
            // The start pose recorded here is what reset() restores.
            mStartPosition = mTrans.position;
            mStartRotation = mTrans.rotation;
            mShake = GetComponent<CameraShake>();
            if (mShake == null)
            {
                LogError("需要配置CameraShake组件，否则不支持摄像机震动效果");
                return;
            }
            // Restrict shaking to this object's own camera.
            mShake.cameras.Clear();
            mShake.cameras.Add(GetComponent<Camera>());
        }
        /// <summary>
        /// 在Start()中被调用[由脚本触发Unity自动初始化脚本]
        /// </summary>
        protected override void onStart()
        {
            base.onStart();
            // LateUpdate does nothing until OnGameStart sets mGameActive and replaces this target
            // with inGamePosition.
            mTargetPosition = mTrans.TransformPoint(new Vector3(0,0,-100));
            mTargetRotation = mTrans.rotation;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
        }
        #endregion

        #region 游戏流程控制部分
        // 游戏失败
        void IGameListener.OnGameFail()
        {
            mGameActive = false;
        }
        // 游戏复活
        void IGameListener.OnGameRevive()
        {
            mGameActive = true;
        }

        // 游戏结束
        void IGameListener.OnGameOver()
        {
            mGameActive = false;
        }
        // 开始游戏
        void IGameListener.OnGameStart(bool fromRestart)
        {
            // The player controller and transform are fetched here, so LateUpdate depends on a
            // start event having arrived first.
            mPlayerController = IREntry.Instance.GameManager.CurrentGame.CurrentPlayer.Controller;
            mPlayerTransform = mPlayerController.Trans;

            // On restart the camera snaps straight to its in-game pose. Otherwise mTransitioning
            // makes LateUpdate move it there step by step.
            if (fromRestart)
            {
                mTargetPosition = inGamePosition;
                mTargetRotation.eulerAngles = inGameRotation;
                mTrans.position = mPlayerTransform.TransformPoint(inGamePosition);

                // Keeps inGameRotation's pitch and roll but adds the player's yaw, so the camera
                // faces the way the player runs.
                Vector3 eular = inGameRotation;
                eular.y += mPlayerTransform.eulerAngles.y;

                Quaternion rot = mTrans.rotation;
                rot.eulerAngles = eular;
                mTrans.rotation = rot;
                mTransitioning = false;
            }
            else
            {
                mTargetPosition = inGamePosition;
                mTargetRotation.eulerAngles = inGameRotation;
                mTransitioning = true;
            }

            mGameActive = true;
            // Seeding the previous speed stops the first frame from reading the whole current
            // speed as a jump and pushing the camera back.
            mPrevSpeed = mPlayerController.ForwardSpeed;
        }
        // 游戏关闭
        void IGameListener.OnGameDisposing()
        {
            
        }
        // 游戏暂停
        void IGameListener.OnGamePause(bool pause)
        {
            gamePaused(pause);
        }
        // 游戏重置
        void IGameListener.OnGameReset()
        { }
        #endregion

        #region update
        protected override void onLateUpdate()
        {
            base.onLateUpdate();

            // Nothing moves before start, after a fail or after game over.
            if (!mGameActive) return;

            //1.更新smoothMoveTime的大小
            if (smoothMoveTime > smoothMoveTimeRecord) smoothMoveTime -= Time.deltaTime;
            //执行平滑衰减
            doAttentuation();
            // The base, extra and speed offsets are summed in player space and converted to a
            // world point, so the camera follows both the player's position and its turning.
            Vector3 position = mPlayerTransform.TransformPoint(mTargetPosition + mTargetPosDelta + mTargetPosDelta_Attentuation);
            // Once the player lands, the offset is cleared before it is subtracted, so the camera
            // goes back to normal height from that frame.
            if (steadyHeight && mVerticalOffset > 0)
            {
                //没有着地则清空垂直偏移量
                if (!mPlayerController.IsInAir)
                {
                    mVerticalOffset = 0;
                }
                //在空中的情况，垂直偏移量减掉
                position.y -= mVerticalOffset;
            }
            // Same yaw rule as on restart: the target rotation plus the player's current Y angle.
            Vector3 eular = mTargetRotation.eulerAngles;
            eular.y += mPlayerTransform.eulerAngles.y;
            Quaternion targetRotation = mTrans.rotation;
            targetRotation.eulerAngles = eular;
            // Ease-in mode moves in fixed steps until the camera is within 0.1 units (squared
            // distance 0.01) and 0.01 degrees of the target. Follow mode takes over from the next
            // frame.
            if (mTransitioning)
            {
                bool cameraInPlace = true;
                //检查position
                if ((mTrans.position - position).sqrMagnitude > 0.01f)
                {
                    cameraInPlace = false;
                    mTrans.position = Vector3.MoveTowards(mTrans.position, position, moveSpeed);
                }
                //检查角度
                if (Quaternion.Angle(mTrans.rotation, targetRotation) > 0.01f)
                {
                    cameraInPlace = false;
                    mTrans.rotation = Quaternion.RotateTowards(mTrans.rotation, targetRotation, rotationSpeed);
                }
                mTransitioning = !cameraInPlace;
            }
            else
            {
                Vector3 velocity = Vector3.zero;
                // Follow mode eases the position with SmoothDamp using the current smoothMoveTime.
                mTrans.position = Vector3.SmoothDamp(mTrans.position, position, ref velocity, smoothMoveTime);
                // With steadyHeight while airborne, the height is set exactly to the target, so
                // only X and Z lag behind.
                if (steadyHeight && mPlayerController.IsInAir)
                {
                    Vector3 tmp = mTrans.position;
                    tmp.y = position.y;
                    mTrans.position = tmp;
                }
                mTrans.rotation = Quaternion.RotateTowards(mTrans.rotation, targetRotation, rotationSpeed);
            }
        }
        #endregion

        /// <summary>
        /// 调整视线高低
        /// </summary>
        /// <param name="amount"></param>
        void IRunnerCam.AdjustVerticalOffset(float amount)
        {
            // Offsets accumulate and are clamped at zero. For example, +2 then -3 leaves 0, not
            // -1.
            mVerticalOffset += amount;
            if (mVerticalOffset < 0)
            {
                mVerticalOffset = 0;
            }
        }

        /// <summary>
        /// 摄像机震动，data摄像机震动属性
        /// </summary>
        /// <param name="data"></param>
        public void Shake(CameraShake.ShakeData data)
        {
            mShake.DoShake(data);
        }
        /// <summary>
        /// 调整摄像机位置
        /// </summary>
        /// <param name="posAddition"></param>
        public void AdjustPosition(Vector3 posAddition)
        {
            // Replaces the previous extra offset instead of adding to it. The value is in player
            // space, like inGamePosition.
            mTargetPosDelta = posAddition;
        }

        /// <summary>
        /// 重置摄像机便宜量
        /// </summary>
        public void reset()
        {
            // Restores the pose recorded in onAwake and clears both extra offsets; mTargetPosition
            // and mVerticalOffset are left as they are.
            mTrans.position = mStartPosition;
            mTrans.rotation = mStartRotation;
            mTargetPosDelta = Vector3.zero;
            mTargetPosDelta_Attentuation = Vector3.zero;
        }

        /// <summary>
        /// 调整摄像机高度
        /// </summary>
        /// <param name="amount"></param>
        void IRunnerCam.TransitionHeight(float amount)
        {
            // Moves the camera itself, not its target, so the next LateUpdate eases it back toward
            // the computed target.
            Vector3 position =  mTrans.position;
            position.y -= amount;
            mTrans.position = position;

        }

        #region 平滑效果，角色飞行后摄像机滞后扩散画面
        /// <summary>
        /// 平滑衰减达到拖尾效果
        /// </summary>
        private void doAttentuation()
        {
            // Skipped during the ease-in, so speed changes then neither push the camera nor update
            // mPrevSpeed.
            if (mTransitioning) return;
            float forwardSpeed = mPlayerController.ForwardSpeed;
            float speedDelta = forwardSpeed - mPrevSpeed;
            // Example: speed rising from 10 to 12 with speedStrength 1 adds -2 to local Z, moving
            // the camera 2 units further behind. A drop in speed pulls it forward.
            mTargetPosDelta_Attentuation += new Vector3(0, 0, -speedDelta * speedStrength);
            mPrevSpeed = forwardSpeed;

            Vector3 velocity = Vector3.zero;
            // The offset is then damped toward zero with attentuation as the smooth time, so the
            // lag fades.
            mTargetPosDelta_Attentuation = Vector3.SmoothDamp(mTargetPosDelta_Attentuation, Vector3.zero, ref velocity, attentuation);
        }
        #endregion

        #region 游戏暂停
        /// <summary>
        /// 游戏是否可见
        /// </summary>
        /// <param name="paused"></param>
        private void gamePaused(bool paused)
        {
            if (paused)
            {
                mPauseTime = Time.time;
            }
            // Disabling the component stops LateUpdate from running while paused.
            enabled = !paused;
        }
        #endregion

        /// <summary>
        /// 重设摄像机z为玩家position.z
        /// </summary>
        /// <param name="z"></param>
        public void ResetZ(float z)
        {
            // Sets the world Z directly; follow mode keeps easing from the new spot.
            Vector3 position = mTrans.position;
            position.z = z;
            mTrans.position = position;
        }


    }  
}
