/*
 * Base class for object generators driven by GameAbstract, which calls the internal Init,
 * StartGame, Reset, ReadyFromReset and spawnObjectRun. Each of these wrappers forwards to an
 * overridable hook. StartGame caches the current player's transform for subclasses, so the player
 * must be spawned first.
 */
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.GeneratorRelative
{
    public abstract class InfiniteObjectGeneratorAbstract : IGenerator
    {
        public event OnSectionChangeHandler OnSectionChange = delegate { };

        protected GameAbstract mGame;
        protected Transform mPlayerTrans;
        protected InfiniteObjectGeneratorAbstract(GameAbstract game)
        {
            mGame = game;
        }
        internal void Init()
        {
            onInit();
        }

        protected virtual void onInit()
        {
        }

        #region 接口

        public abstract float SlotDistance
        {
            get;
        }


        #endregion


        internal void StartGame()
        {
            mPlayerTrans = mGame.CurrentPlayer.Trans;
            onStartGame();
        }


        /// <summary>
        /// Public and called directly by GameAbstract.GameOver, even when listener notification is
        /// deferred a frame.
        /// </summary>
        public virtual void GameOver()
        {
        }


        public abstract void OnMove(float moveDistance);

        protected virtual void onStartGame()
        {
        }

        internal void Reset()
        {
            onReset();
        }
        protected virtual void onReset()
        {
        }
        internal void ReadyFromReset()
        {
            onReadyFromReset();
        }
        protected virtual void onReadyFromReset()
        {
        }
        /// <summary>
        /// GameAbstract.Reset calls this with false, right after ReadyFromReset.
        /// </summary>
        internal abstract void spawnObjectRun(bool activateImmediately);
    }
}
