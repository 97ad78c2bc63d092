/*
 * Lifecycle callbacks. IPlayer and IRunnerCam both extend this interface, and IGame.RegListener
 * accepts any implementation of it.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public interface IGameListener
    {
        void OnGameStart(bool fromRestart);

        void OnGameOver();

        void OnGameReset();

        void OnGamePause(bool pause);

        void OnGameDisposing();

        /// <summary>
        /// 比赛失败
        /// </summary>
        void OnGameFail();

        /// <summary>
        ///比赛重启
        /// </summary>
        void OnGameRevive();
    }
}
