/*
 * Drives the player forward each frame, turns obstacle hits into damage or death, and broadcasts
 * player events. The game calls Init to bind itself and the generator, and then IGameListener
 * callbacks start, pause and reset the run. On a first start, a two-second wait and the start
 * animation play before running begins. Each later Update reads speeds from the game DAO by total
 * distance, lets subclasses adjust forward speed through Move, and advances the generator by the
 * frame distance. Death and reset are sent to reaction proxies and then to event subscribers.
 */
using Cyvezo.Common;
using Cyvezo.Common.Utilities;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.DataContract;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.GeneratorRelative;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    /// <summary>
    /// 玩家控制器接口
    /// </summary>
    public abstract class PlayerControllerAbstract : MonoAbstract, IGameListener, IPlayer, IPlayerController
    {
        public Renderer _renderer;
        public GameObject coinMagnetCollider;
        public GameObject GodEffect;
        public Vector3 GodEffectOffset;
        protected PlayerAnimationAbstract mAnimation;
        PlayerPowerupManager _playerPowerupManager;
        private GameObject _godEffect;

        #region delegates

        public event DeathHandler OnDie
        {
            add { _onDie += value; }
            remove { _onDie -= value; }
        }
        /// <summary>
        /// Starts as an empty lambda, as do the other backing delegates, so it is non-null until
        /// onDestroy clears _onDie and _onReset; the null checks before each invoke cover that
        /// case.
        /// </summary>
        DeathHandler _onDie = (args) => { };

        public event System.Action OnReset
        {
            add { _onReset += value; }
            remove { _onReset -= value; }
        }
        System.Action _onReset = () => { };

        public event System.Action OnStartRun
        {
            add
            {
                _onStartRun += value;
            }
            remove
            {
                _onStartRun -= value;
            }
        }
        System.Action _onStartRun = () => { };

        public event System.Action OnStartPlayAnim
        {
            add
            {
                _onStartPlayAnim += value;
            }
            remove
            {
                _onStartPlayAnim -= value;
            }
        }
        System.Action _onStartPlayAnim = () => { };

        #endregion

        #region 属性
        public IPlayerController Controller
        {
            get { return this; }
        }

        public IPlayerAnimation AnimationController
        {
            get { return mAnimation; }
        }

        List<IPlayerControllerReactionProxy> mProxyList;
        GameAbstract mGame;
        protected InfiniteObjectGeneratorAbstract mGenerator;

        protected int mPlatformLayerMask;

        protected int mFloorLayerMask;

        /// <summary>
        /// Not stored: the player counts as dead whenever the game is inactive, including before
        /// the run starts.
        /// </summary>
        public bool Dead
        {
            get { return !mGame.IsActive; }
        }

        /// <summary>
        /// The DAO value before Move adjusts it; ForwardSpeed holds the value after Move.
        /// </summary>
        public float OriginalForwardSpeed
        {
            get;
            private set;
        }
        public float ForwardSpeed
        {
            get;
            private set;
        }
        //原始水平速度
        public float OriginalHorizontalSpeed
        {
            get;
            private set;
        }
        /// <summary>
        /// Only subclasses set this; this class sets only OriginalHorizontalSpeed.
        /// </summary>
        public float HorizontalSpeed
        {
            get;
            protected set;
        }

        protected CapsuleCollider mCollider;

        #endregion
        /// <summary>
        /// Distance run so far. It is the input to the DAO speed lookups and is set back to 0 in
        /// reset but not in Revive.
        /// </summary>
        float mTotalMoveDistance;
        #region 触发器回调
        public event CollidableObjectOnTrigger CollidableObjectOnTriggerHandler
        {
            add
            {
                _collidableObjectOnTriggerHandler += value;
            }
            remove
            {
                _collidableObjectOnTriggerHandler -= value;
            }
        }
        CollidableObjectOnTrigger _collidableObjectOnTriggerHandler = (args) => { };
        #endregion

        #region 提供给子类的抽象方法
        /// <summary>
        /// Called once per death by triggerDie. The same args object goes to the animation, the
        /// proxies, onDie and OnDie subscribers.
        /// </summary>
        protected abstract PlayerDeathEventArgs CreateDeathArgs();

        #endregion

        #region 提供给子类的参数
        /// <summary>
        /// Death happens when the collision count equals this value right after an increment.
        /// </summary>
        protected abstract int MaxCollisionCount { get; }
        protected abstract PlayerData Data { get; }
        public abstract float HeightToGround { get; }
        #endregion

        #region 从IPlayer接口继承的方法
        public abstract void ChangeSlot(bool right);
        public abstract void ChangeSlot(SlotPosition targetSlot);
        public abstract bool IsChangingSlot { get; }
        public abstract SlotPosition TargetSlot { get; }
        public abstract void Jump(bool fromTrigger);
        public abstract bool IsInAir { get; }
        public abstract bool IsInSlopePlatform { get; }
        public abstract void Slide();
        public abstract bool IsSliding { get; }
        public abstract bool IsJumping { get; }
        public abstract void AdjustSpeedRatio(float ratio);
        public abstract void AdjustSpeedPowerRatio(float ratio);
        public abstract void RecoverSpeed();
        #endregion

        #region 游戏中的功能
        /// <summary>
        /// call before die, check data to know is really die or not
        /// </summary>
        internal void ObstacleCollision(ObstacleObject obstacle, ObstacleTriggerType triggerType, Vector3 contactPosition)
        {
            // Hits while the game is inactive or in god mode return before counting, so they never
            // add to CollisionCount.
            if (!mGame.IsActive)
                return;

            if (mGame.GodMode)
                return;

            // Subscribers hear about every counted hit before the death decision is made.
            if (_collidableObjectOnTriggerHandler != null) _collidableObjectOnTriggerHandler(obstacle);

            // The count rises first. With MaxCollisionCount 3, the first two ordinary hits go to
            // onObstacleCollision and the third triggers death, while a Death-type obstacle kills
            // at once. On the first time in game, every hit takes the onObstacleCollision branch.
            Data.CollisionCount++;
            if (triggerType == ObstacleTriggerType.Death && !DifficultyManager.IsFirstTimeInGame )
            {
                this.triggerDie();
            }
            else if (Data.CollisionCount == MaxCollisionCount && !DifficultyManager.IsFirstTimeInGame )
            {
                this.triggerDie();
            }
            else
                this.onObstacleCollision(obstacle, triggerType, contactPosition);
        }

        /// <summary>
        /// Hook for hits that did not kill the player; empty by default.
        /// </summary>
        protected virtual void onObstacleCollision(ObstacleObject obstacle, ObstacleTriggerType triggerType, Vector3 contactPosition)
        {
        }
        #endregion

        /// <summary>
        /// Like reset, but it keeps mTotalMoveDistance and skips onReset. God is activated only
        /// after powerups are cleared, so the reset does not cancel it.
        /// </summary>
        public void Revive()
        {
            mAnimation.reset();
            _playerPowerupManager.reset();
            mTrans.forward = Vector3.forward;
            Data.Reset();
            PlayerPowerupManager.GetInstance().Active(PowerUpType.God);
            triggerReset();
        }

        public IGame Game { get { return mGame; } }

        protected override void onAwake()
        {
            base.onAwake();
            mTrans.forward = Vector3.forward;
            mAnimation = GetComponent<PlayerAnimationAbstract>();
            if (mAnimation == null)
            {
                this.LogError("PlayerAnimationAbstract未被注册！！");
                // Returning here leaves the powerup manager, the proxy list and mCollider unset.
                return;
            }

            _playerPowerupManager = PlayerPowerupManager.GetInstance();
            // Binds the shared manager to this controller; Init gives the manager a fresh cache
            // and active list.
            _playerPowerupManager.Init(this);

            //取得walkthrough(挂件组件)的触发器
            mProxyList = new List<IPlayerControllerReactionProxy>();

            // Collects only proxies on this GameObject; others can join later through AddProxy.
            var proxyComps = GetComponents<PlayerControllerReactionProxy>();
            if (proxyComps != null && proxyComps.Length > 0)
                mProxyList.AddRange(proxyComps);



            mCollider = GetComponent<CapsuleCollider>();
            if (mCollider == null)
                this.LogError("不含有CapsuleCollider");
            else
            {
                // The god effect is created once, hidden, parented under the player at
                // GodEffectOffset, and later toggled by SetGodEffect. This happens only when a
                // CapsuleCollider exists.
                if(GodEffect!=null) {
                    _godEffect = Instantiate(GodEffect);
                    _godEffect.SetActive(false);
                    _godEffect.transform.parent = this.transform;
                    _godEffect.transform.localPosition = GodEffectOffset;
                }
            }
        }
        /// <summary>
        /// Does nothing when no GodEffect prefab was set.
        /// </summary>
        public void SetGodEffect(bool isActive){
            if(_godEffect!=null) {
                _godEffect.SetActive(isActive);
            }
        }
        protected override void onDestroy()
        {
            base.onDestroy();
            _onDie = null;
            _onReset = null;
        }

        /// <summary>
        /// Sealed, so subclasses change movement through Move and the hooks instead of Update.
        /// </summary>
        protected sealed override void onUpdate()
        {
            base.onUpdate();
            // The countdown that the start sequence in DoStartAnimations uses.
            if (timer > 0)
                timer -= Time.deltaTime;

            if (justStart)
            {
                DoStartAnimations();
            }
            else
            {
                // No movement while the game is inactive, which includes after death.
                if (!Game.IsActive)
                    return;


                #region 移动
                // Speeds depend on distance run. At ForwardSpeed 10 and deltaTime 0.02, zDis is
                // 0.2, which is added to the distance and passed to the generator.
                OriginalHorizontalSpeed = mGame.DAO.GetHorizontalSpeed(this.mTotalMoveDistance);
                OriginalForwardSpeed = mGame.DAO.GetSpeed(this.mTotalMoveDistance);
                ForwardSpeed = Move(OriginalForwardSpeed);

                //动画中的向前运动速度
                mAnimation.SetRunSpeed(ForwardSpeed);

                //管理游戏中的数据
                mGame.DAO.PlayerDAO.Speed = ForwardSpeed;
                float zDis = ForwardSpeed * Time.deltaTime;

                if (!DifficultyManager.IsFirstTimeInGame)
                    mTotalMoveDistance += zDis;

                // The generator advances even on the first time in game, when the distance itself
                // is not counted.
                mGenerator.OnMove(zDis);
                #endregion
            }
        }
        /// <summary>
        /// Must run before game events or updates reach this controller, since they use mGame and
        /// mGenerator. The layer masks include only the platform or floor layer.
        /// </summary>
        internal void Init(GameAbstract game)
        {
            IREntry entry = IREntry.Instance;
            mGame = game;
            mGenerator = mGame._Generator;

            mPlatformLayerMask = LayerMaskHelper.OnlyIncluding(entry.LayerManager.PlatformLayer);
            mFloorLayerMask = LayerMaskHelper.OnlyIncluding(entry.LayerManager.FloorLayer);

            // Subclass hook, called after the game, the generator and the masks are bound.
            onInit();
        }
        public void reset()
        {
            Debug.Log("controllerReset");
            //让控制器回到初始状态并且停止移动
            mAnimation.reset();
            _playerPowerupManager.reset();
            mTrans.forward = Vector3.forward;
            mTotalMoveDistance = 0;
            Data.Reset();

            // onReset runs before triggerReset, so subclass state is restored before proxies and
            // subscribers are told.
            onReset();
            triggerReset();
        }

        protected virtual void onInit()
        {

        }

        protected virtual void onReset()
        {

        }

        #region IGame action

        /// <summary>
        /// A restart starts running at once. A first start instead arms the start sequence with a
        /// 2-second wait and input turned off.
        /// </summary>
        void IGameListener.OnGameStart(bool fromRestart)
        {
            if (fromRestart)
            {
                mAnimation.Run();
                enabled = true;
                onStartGame();
                mGame.ActiveInput(true);
            }
            else
            {
                justStart = true;
                state = 0;
                timer = 2f;
                mGame.ActiveInput(false);
                enabled = true;
            }
        }

        /// <summary>
        /// state 0 waits for the timer before playing the start animation; state 1 waits for the
        /// animation to finish before running.
        /// </summary>
        int state = 0;
        float timer = 0f;
        bool justStart = false;
        private void DoStartAnimations()
        {
            if (state == 0)
            {
                if (timer <= 0)
                {
                    // When StartAnim returns false, timer is 0 and state becomes 1, so the check
                    // below starts the run in this same call.
                    if (mAnimation.StartAnim())
                    {
                        if (_onStartPlayAnim != null)
                        {
                            _onStartPlayAnim();
                        }
                        // Waits for the "start" clip's length minus 0.3 seconds, so a 2-second
                        // clip hands over to running after 1.7 seconds.
                        timer = mAnimation.animComponent.GetComponent<Animation>()["start"].length - 0.3f;
                    }
                    else
                        timer = 0;
                    state = 1;
                }
            }

            // Until this runs, input is switched off again on every frame of the sequence.
            if (timer <= 0 && state == 1)
            {
                mAnimation.Run();
                justStart = false;
                mGame.ActiveInput(true);
                onStartGame();
                if (_onStartRun != null)
                    _onStartRun();
            }
            else
            {
                mGame.ActiveInput(false);
            }
        }

        void IGameListener.OnGameFail()
        {
        }

        void IGameListener.OnGameRevive()
        {
            mAnimation.Run();
        }

        void IGameListener.OnGamePause(bool pause)
        {
            // The default onGamePause disables the component, so onUpdate stops while paused.
            onGamePause(pause);
        }

        void IGameListener.OnGameOver()
        {
            // Game over, disposal and game reset all put the controller fully back to its initial
            // state.
            reset();
        }

        void IGameListener.OnGameDisposing()
        {
            reset();
        }

        void IGameListener.OnGameReset()
        {
            reset();
        }
        protected virtual void onStartGame()
        { }

        protected virtual void onGamePause(bool paused)
        {
            enabled = !paused;
        }
        #endregion

        #region 管理IPlayerControllerReactionProxy

        /// <summary>
        /// 增加一个玩家反应代理
        /// </summary>
        /// <param name="proxy"></param>
        public void AddProxy(IPlayerControllerReactionProxy proxy)
        {
            // mProxyList is created in onAwake, so this needs Awake to have run.
            mProxyList.Add(proxy);
        }
        /// <summary>
        /// 移除一个玩家反应代理
        /// </summary>
        /// <param name="proxy"></param>
        /// <returns></returns>
        public bool RemoveProxy(IPlayerControllerReactionProxy proxy)
        {
            return mProxyList.Remove(proxy);
        }

        #endregion

        /// <summary>
        /// The default keeps the DAO speed. A subclass's return value drives the animation speed,
        /// the DAO speed, the distance and the generator.
        /// </summary>
        protected virtual float Move(float originalForwardSpeed)
        {
            return originalForwardSpeed;
        }

        #region Trigger通知

        /// <summary>
        /// 通知游戏跳行代理被重置了
        /// </summary>
        private void triggerReset()
        {
            // Proxies are notified before OnReset subscribers.
            if (mProxyList != null)
            {
                foreach (IPlayerControllerReactionProxy proxy in mProxyList)
                    proxy.OnReset();
            }
            if (_onReset != null)
                _onReset();
        }

        /// <summary>
        /// 通知游戏跳行代理，角色死亡
        /// </summary>
        private void triggerDie()
        {
            // First-time players cannot die. The order below is: clear powerups, build args,
            // animation, proxies, the subclass hook, disable updates, then subscribers, so
            // subscribers see the component already disabled.
            if (DifficultyManager.IsFirstTimeInGame)
                return;

            _playerPowerupManager.reset();
            var args = CreateDeathArgs();
            mAnimation.OnDie(args);
            //通知相关代理
            if (mProxyList != null)
            {
                foreach (IPlayerControllerReactionProxy proxy in mProxyList)
                    proxy.OnDie(args);
            }
            onDie(args);
            //停止更新
            this.enabled = false;
            //通知相关代理
            if (_onDie != null)
                _onDie(args);
        }

        protected virtual void onDie(PlayerDeathEventArgs args)
        {
        }

        protected void triggerJump()
        {
            if (mProxyList != null)
            {
                foreach (IPlayerControllerReactionProxy proxy in mProxyList)
                    proxy.OnJump();
            }
        }

        protected void triggerSlide()
        {
            if (mProxyList != null)
            {
                foreach (IPlayerControllerReactionProxy proxy in mProxyList)
                    proxy.OnSlide();
            }
        }

        protected void triggerStrafe(bool isRight)
        {
            if (mProxyList != null)
            {
                foreach (IPlayerControllerReactionProxy proxy in mProxyList)
                    proxy.OnStrafe(isRight);
            }
        }

        protected void triggerLanded(float gravitySpeed)
        {
            if (mProxyList != null)
            {
                foreach (IPlayerControllerReactionProxy proxy in mProxyList)
                    proxy.OnLanded(gravitySpeed);
            }
        }

        #endregion

        #region 3D渲染相关

        public Renderer Renderer { get { return _renderer; } }

        /// <summary>
        /// The collider centre in local space; it needs mCollider from Awake.
        /// </summary>
        public Vector3 LocalCenter { get { return mCollider.center; } }

        /// <summary>
        /// Both interface Trans properties return the base transform.
        /// </summary>
        Transform IPlayerController.Trans { get { return base.Trans; } }
        Transform IPlayer.Trans { get { return base.Trans; } }
        #endregion

    }
}
