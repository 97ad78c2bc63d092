/*
 * Power-up display that activates a type for a duration, deactivates, resets and pauses.
 */
using Cyvezo.InfiniteRunner.Entity;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.UI
{
    public interface IPowerupUI
    {
        /// <summary>
        /// powerupType is an int, so callers cast PowerUpType values to int before passing them.
        /// </summary>
        void Activate(int powerupType, float duration);

        void Deactive();

        void reset();

        void Pause(bool paused);
    }
}
