/*
 * Base for components that react to player controller events. The controller collects these from
 * its own GameObject in Awake, or gets them through AddProxy, and calls the explicit interface
 * methods. Each of those forwards to a protected virtual hook that does nothing by default, so
 * subclasses override only the reactions they need.
 */
using Cyvezo.Common;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    /// <summary>
    /// 反应玩家控制器的行为
    /// </summary>
    public abstract class PlayerControllerReactionProxy : MonoAbstract, IPlayerControllerReactionProxy
    {
        public PlayerControllerAbstract playerController;

        protected PlayerControllerReactionProxy()
        {
        }

        protected override void onAwake()
        {
            base.onAwake();
            // A controller assigned in the inspector wins. Otherwise it is looked up on the same
            // GameObject, and an error is logged if both fail.
            if (playerController == null)
            {
                playerController = GetComponent<PlayerControllerAbstract>();
            }
            if (playerController == null)
            {
                this.LogError("PlayerControllerReactionProxy上没有指定PlayerControllerAbstract组件参数");
            }
        }

        /// <summary>
        /// Exposes the controller only through the IPlayerController interface.
        /// </summary>
        protected IPlayerController Controller
        {
            get { return playerController; }
        }

        protected virtual void onDie(PlayerDeathEventArgs deathArgs)
        {
        }
        protected virtual void onReset()
        {
        }

        protected virtual void onJump()
        {
        }
        protected virtual void onSlide()
        {
        }
        protected virtual void onStrafe(bool isRight)
        {
        }
        protected virtual void onLanded(float gravitySpeed)
        {
        }

        #region IPlayerControllerReactionProxy Members

        /// <summary>
        /// The interface methods are explicit, so they are reached only through the interface;
        /// subclasses override the lowercase hooks instead.
        /// </summary>
        void IPlayerControllerReactionProxy.OnDie(PlayerDeathEventArgs deathArgs)
        {
            onDie(deathArgs);
        }

        void IPlayerControllerReactionProxy.OnReset()
        {
            onReset();
        }

        void IPlayerControllerReactionProxy.OnJump()
        {
            onJump();
        }

        void IPlayerControllerReactionProxy.OnSlide()
        {
            onSlide();
        }

        void IPlayerControllerReactionProxy.OnStrafe(bool isRight)
        {
            onStrafe(isRight);
        }

        void IPlayerControllerReactionProxy.OnLanded(float gravitySpeed)
        {
            onLanded(gravitySpeed);
        }

        #endregion
    }
}
