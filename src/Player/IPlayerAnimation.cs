/*
 * Player animation contract: run (optionally with a fade length), strafe, jump, slide, idle and
 * obstacle-hit reactions. It also sets the run speed, gives the slide length, and has a StartAnim
 * step that returns a bool.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.DAO;

namespace Cyvezo.InfiniteRunner.Player
{
    public interface IPlayerAnimation
    {
        Transform Root { get; }

        float SlideLength { get; }

        void Run();

        void Run(float fadeLength);

        void SetRunSpeed(float speed);

        void Strafe(bool right);

        void Jump();

        bool StartAnim();

        void Slide();

        void Idle();

        void reset();

        void ObstacleCollision(float angle);
    }
}
