using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.GeneratorRelative;

namespace Cyvezo.InfiniteRunner.Implements
{
    /// <summary>
    /// The game, with the object manager and generator made from its config.
    /// </summary>
    public class RunnerGame : GameAbstract
    {
        private GameEntity mConfig;
        private InfiniteObjectManager mObjectManager;
        private InfiniteObjectGenerator mGenerator;

        public RunnerGame(GameEntity config) : base(config)
        {
            mConfig = config;
        }

        /// <summary>
        /// Made on first use, so a game refused by the constructor never touches the singletons.
        /// </summary>
        protected internal override InfiniteObjectGeneratorAbstract _Generator
        {
            get
            {
                if (mGenerator == null)
                    mGenerator = new InfiniteObjectGenerator(this, mConfig.generatorConfig);
                return mGenerator;
            }
        }

        protected override InfiniteObjectManager ObjectManager
        {
            get
            {
                if (mObjectManager == null)
                    mObjectManager = new InfiniteObjectManager(this, mConfig.managerConfig);
                return mObjectManager;
            }
        }

        /// <summary>
        /// Lays the respawn section under the revived runner.
        /// </summary>
        protected override void onRevive()
        {
            SceneManager.GetInstance().GeneratorDieScene();
        }
    }
}
