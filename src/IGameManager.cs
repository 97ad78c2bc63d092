/*
 * Exposes the current game and raises events when a game is created or disposed.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public interface IGameManager
    {
        IGame CurrentGame { get; }

        event System.Action OnGameCreated;
        event System.Action OnGameDisposed;
    }
}
