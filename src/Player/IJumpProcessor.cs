/*
 * Contract for jump handling: Jump returns a bool, the jump state can be paused or reset, and two
 * platform checks each return a float.
 */
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.Entity;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public interface IJumpProcessor
    {
        bool Jump(bool fromTrigger);

        void Pause(bool pause);

        void Reset();

        bool IsJumping { get; }

        float DoNearPlatform();

        float DoFarAwayPlatform();
    }
}
