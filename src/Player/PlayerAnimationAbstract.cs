/*
 * Base for player animation components. During Awake it finds the PlayerControllerAbstract on the
 * same GameObject and logs an error if there is none. Subclasses implement the animation actions,
 * and the controller reaches the protected onDie hook through the internal OnDie.
 */
using Cyvezo.Common;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public abstract class PlayerAnimationAbstract : MonoAbstract, IPlayerAnimation
    {
        protected IPlayerController mController;
        public Animation animComponent;

        public abstract float SlideLength
        {
            get;
        }

        public abstract void Run();

        public abstract void Run(float fadeLength);



        public abstract void SetRunSpeed(float speed);

        public abstract void Strafe(bool right);

        public abstract void Jump();
        public abstract bool StartAnim();
        public abstract void Slide();
        public abstract void Idle();

        public abstract void reset();

        protected abstract void onDie(PlayerDeathEventArgs args);

        public abstract void ObstacleCollision(float angle);

        protected PlayerAnimationAbstract()
        {
        }


        protected override void onAwake()
        {
            base.onAwake();
            // The controller must sit on the same GameObject. If it is absent, mController stays
            // null and only an error is logged.
            mController = GetComponent<PlayerControllerAbstract>();
            if (mController == null)
            {
                base.LogError("PlayerAnimationAbstract需要PlayerControllerAbstract组件在同一个GameObject");
            }
        }

        /// <summary>
        /// Defaults to mTrans from the base class; subclasses can return a different root.
        /// </summary>
        public virtual Transform Root
        {
            get { return mTrans; }
        }

        /// <summary>
        /// Internal entry point, so code in this assembly can raise the death animation while
        /// subclasses only override onDie.
        /// </summary>
        internal void OnDie(PlayerDeathEventArgs args)
        {
            onDie(args);
        }
    }
}
