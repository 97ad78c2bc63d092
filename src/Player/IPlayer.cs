/*
 * A player is itself an IGameListener. It exposes its controller, animation and transform, and
 * raises events on death, reset, starting to run and starting its animation.
 */
using System;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public interface IPlayer : IGameListener
    {
        IPlayerController Controller { get; }

        IPlayerAnimation AnimationController { get; }

        Transform Trans { get; }

        event DeathHandler OnDie;

        event System.Action OnReset;

        event System.Action OnStartRun;

        event System.Action OnStartPlayAnim;
    }
}
