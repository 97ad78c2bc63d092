/*
 * Callbacks registered through IPlayerController.AddProxy. They report death, reset, jump, slide,
 * strafe direction and landing with its gravity speed.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public interface IPlayerControllerReactionProxy
    {
        void OnDie(PlayerDeathEventArgs deathArgs);

        void OnReset();

        void OnJump();

        void OnSlide();

        void OnStrafe(bool isRight);

        void OnLanded(float gravitySpeed);
    }
}
