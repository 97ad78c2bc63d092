using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner.Implements
{
    /// <summary>
    /// The IR entry the game starts with; its game manager holds the current game.
    /// </summary>
    public class DefaultIREntry : IREntry
    {
        private GameManager mGameManager = new GameManager();

        public DefaultIREntry(IREntryEntity config) : base(config)
        {
        }

        public override IGameManager GameManager
        {
            get { return mGameManager; }
        }
    }
}
