/*
 * Contract for one running game. It exposes the scene root, camera, data store, service, current
 * player and generator, and accepts IGameListener registrations. Its lifecycle runs through start,
 * pause, game over, revive, restart, reset and dispose, and it raises events that outside code can
 * subscribe to.
 */
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.GeneratorRelative;
using Cyvezo.InfiniteRunner.Service;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner
{
    public interface IGame
    {
        GameObject Root { get; }

        IRunnerCam CamController { get; }

        IGameDAO DAO { get; }

        IGameService Service { get; }

        IPlayer CurrentPlayer { get; }

        void RegListener(IGameListener listener);

        bool IsActive { get; }

        void StartGame(bool fromRestart);

        void GameOver(bool waitForFrame);

        void Reset();

        void Pause(bool pause);

        void RestartGame();

        void Revive();

        void Dispose();

        IGenerator Generator { get; }

        event PauseHandler OnPauseGame;

        event PlayerSpawnHandler OnPlayerSpawn;

        event System.Action OnGameOver;

        event GameStartHandler OnGameStart;

        event System.Action OnDisposed;

        event PowerupHandler PowerupChanged;
    }
}
