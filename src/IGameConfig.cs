/*
 * Settings a game reads: a writable GodMode flag, the revive limit, MeterScore, the root object,
 * camera, input source, data store, selected character id and start buff id.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.DAO;

namespace Cyvezo.InfiniteRunner
{
    public interface IGameConfig
    {
        bool GodMode { get; set; }

        int MaxReviveCount { get; }

        int MeterScore { get; }

        GameObject Root { get; }

        IRunnerCam Cam { get; }

        IPlayerInput PlayerInput { get; }

        IGameDAO DAO { get; }

        int SelectedCharacterId { get; }

        int StartBuffId { get; }
    }
}
