using System;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner.Implements
{
    /// <summary>
    /// Creates the game and holds it as the current game until it is disposed.
    /// </summary>
    public class GameManager : IGameManager
    {
        private IGame mCurrentGame;

        public event Action OnGameCreated = delegate { };
        public event Action OnGameDisposed = delegate { };

        public IGame CurrentGame
        {
            get { return mCurrentGame; }
        }

        /// <summary>
        /// The game is current as soon as it is constructed, before its Init spawns the character.
        /// While a game exists GameAbstract refuses the new one, and it does not become current.
        /// </summary>
        public RunnerGame CreateGame(GameEntity config)
        {
            bool refused = mCurrentGame != null;
            RunnerGame game = new RunnerGame(config);
            if (refused)
                return game;

            mCurrentGame = game;
            game.OnDisposed += game_OnDisposed;
            OnGameCreated();
            return game;
        }

        private void game_OnDisposed()
        {
            mCurrentGame = null;
            OnGameDisposed();
        }
    }
}
