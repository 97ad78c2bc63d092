/*
 * Camera contract that also listens to game events. It covers setup, vertical offset and height
 * transitions, shaking, and resetting its Z position.
 */
using static Cyvezo.Common.CameraShake;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public interface IRunnerCam : IGameListener
    {
        void Init();

        void AdjustVerticalOffset(float amount);

        void TransitionHeight(float amount);

        void Shake(ShakeData shakeData);

        void ResetZ(float z);
    }
}
