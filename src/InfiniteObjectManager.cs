/*
 * Sets up the scene, difficulty, scene factory and platform factory singletons for one game. The
 * constructor binds SceneManager to the game, and the internal Init later feeds the manager config
 * to the other three.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner
{
    public class InfiniteObjectManager : IInfiniteObjectManager
    {

        private GameAbstract mGame;

        private InfiniteObjectManagerEntity mConfig;
        
        public InfiniteObjectManager(GameAbstract game, InfiniteObjectManagerEntity config)
        {
            mGame = game;
            mConfig = config;

            SceneManager.GetInstance().Init(game);
        }

        internal void Init()
        {
            DifficultyManager.GetInstance().Init(mConfig);

            // The platform factory receives the platform pool and the RefreshObjectFrame value. It
            // treats a 0 refresh value as 2.
            SceneFactory.GetInstance().Init(mConfig.scenesPool);

            PlatformFactory.GetInstance().Init(mConfig.platformsPool,mConfig.RefreshObjectFrame);
        }
    }
}
