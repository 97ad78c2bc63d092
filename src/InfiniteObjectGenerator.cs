/*
 * Runner object generator. It connects the game's lifecycle and per-frame movement to the
 * SceneManager singleton, which does the real scene spawning and removal. Each move is passed to
 * SceneManager. While spawns are allowed and this is not the first time in the game, the distance
 * is added to the DAO and to a running meter count that turns whole metres into score. On start it
 * passes the configured spawn and remove distances to SceneManager.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.Common.ObjectPool;
using Cyvezo.InfiniteRunner.DAO.Impl;
using Cyvezo.InfiniteRunner.GeneratorRelative;

namespace Cyvezo.InfiniteRunner
{
    public class InfiniteObjectGenerator : InfiniteObjectGeneratorAbstract
    {
        private GeneratorEntity mConfig;

        private bool mStopObjectSpawns;

        /// <summary>
        /// Holds the fraction of a metre not yet turned into score. It stays below or at 1 between
        /// moves.
        /// </summary>
        public float tempDistance = 0;

        public InfiniteObjectGenerator(GameAbstract game, GeneratorEntity config) : base(game)
        {
            mConfig = config;
            mStopObjectSpawns = false;
        }

        protected override void onInit()
        {
            base.onInit();
        }

        /// <summary>
        /// Reset ends the scene through SceneManager and drops any partial metre, so a new run
        /// starts scoring from zero.
        /// </summary>
        protected override void onReset()
        {
            base.onReset();
            SceneManager.GetInstance().GameOver();
            tempDistance = 0;
        }

        protected override void onReadyFromReset()
        {
            base.onReadyFromReset();
        }

        public override float SlotDistance
        {
            get
            {
                return mConfig.slotDistance;
            }
        }

        public override void OnMove(float moveDistance)
        {
            // Near-zero moves return before anything else, so they neither move the scene nor add
            // distance.
            if (Mathf.Approximately(moveDistance, 0f)) return;

            SceneManager.GetInstance().OnMove(moveDistance);

            if (!mStopObjectSpawns && !DifficultyManager.IsFirstTimeInGame)
            {
                mGame.DAO.AddDistance(moveDistance);
                tempDistance += moveDistance;
                // Distance builds up until it passes 1. Then its whole part is added as score and
                // the rest is kept. For example, 0.6 + 0.6 = 1.2 adds 1 and keeps 0.2.
                if (tempDistance > 1)
                {
                    int meters = Mathf.FloorToInt(tempDistance);
                    mGame.Service.AddCollected(PowerUpOperateType.ScroeAddtion, meters);
                    tempDistance -= meters;
                }
            }
        }

        protected override void onStartGame()
        {
            base.onStartGame();
            VoiceSourceHelpper.GetInstance();
            SceneManager.GetInstance().StartGame();
            // The horizons are copied after StartGame.
            SceneManager.GetInstance().SpawnDis = mConfig.spawnHorizon;
            SceneManager.GetInstance().DestoryDis = mConfig.removeHorizon;
        }

        public override void GameOver()
        {
            SceneManager.GetInstance().GameOver();
        }

        /// <summary>
        /// The activateImmediately flag is not passed on. Spawning is left entirely to
        /// SceneManager.
        /// </summary>
        internal override void spawnObjectRun(bool activateImmediately)
        {
            SceneManager.GetInstance().SpawnObjectRun();
        }
    }
}
