/*
 * Base for input components that listen to the game lifecycle. Each listener callback forwards to
 * an abstract hook, and OnGameStart first captures the current player's controller so subclasses
 * can use Controller from onStartGame on. Reset and disposing are ignored.
 */
using UnityEngine;
using Cyvezo.Common;
using Cyvezo.InfiniteRunner.Player;

namespace Cyvezo.InfiniteRunner
{
    public abstract class PlayerInputAbstract : MonoAbstract, IGameListener, IPlayerInput
    {
        /// <summary>
        /// Null until the first game start and cleared on destroy; fail, revive and pause do not
        /// refresh it.
        /// </summary>
        private IPlayerController mController;

        protected override void onDestroy()
        {
            mController = null;

            base.onDestroy();
        }

        protected abstract void onGameFail();

        protected abstract void onGameRevive();

        protected abstract void onGameOver();

        protected abstract void onStartGame();

        protected abstract void onPauseGame(bool pause);

        /// <summary>
        /// 当前的控制器实例，用于快速操作
        /// </summary>
        protected IPlayerController Controller { get { return mController; } }


        /// <summary>
        /// 使用当前自己的角色控制器以后才对人可通过某些操作注册行为
        /// </summary>
        public abstract bool CanReg{get;}

        /// <summary>
        /// The controller is looked up again on every start, including restarts, so it is current
        /// before onStartGame runs.
        /// </summary>
        void IGameListener.OnGameStart(bool fromRestart)
        {
            mController = IREntry.Instance.GameManager.CurrentGame.CurrentPlayer.Controller;
            onStartGame();
        }

        void IGameListener.OnGameFail()
        {
            onGameFail();
        }

        void IGameListener.OnGameRevive()
        {
            onGameRevive();
        }

        void IGameListener.OnGameOver()
        {
            onGameOver();
        }

        void IGameListener.OnGameReset()
        {
        }

        void IGameListener.OnGamePause(bool pause)
        {
            onPauseGame(pause);
        }

        void IGameListener.OnGameDisposing()
        {
        }
    }
}
