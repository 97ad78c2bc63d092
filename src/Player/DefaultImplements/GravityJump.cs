/*
 * Models a jump as a vertical speed that starts at a fixed value and changes by a constant gravity
 * each frame. Each call returns the vertical distance to move this frame. Jump arms the state. The
 * caller then uses DoFarAwayPlatform while the player is away from a platform and DoNearPlatform
 * while near one. The pending flag lets the first near-platform frames keep rising so the player
 * can leave the ground, and the first near-platform frame after being away ends the jump.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player.DefaultImplements
{
    public class GravityJump : IJumpProcessor
    {
        float mStartJumpSpeed;
        float mJumpGravity;
        IPlayerController mPlayer;

        public GravityJump(IPlayerController player, float startJumpSpeed, float jumpGravity)
        {
            mPlayer = player;
            mStartJumpSpeed = startJumpSpeed;
            mJumpGravity = jumpGravity;
            // Reset runs last, so a new instance starts idle with its landing time set to the
            // moment of construction.
            Reset();
        }

        float mJumpSpeed = 0;
        bool mIsJumping;
        bool mIsJumpPending;
        float mJumpLandTime;

        public void Reset()
        {
            mJumpSpeed = 0;
            mIsJumping = false;
            mIsJumpPending = false;
            mJumpLandTime = Time.time;
        }

        public bool Jump(bool fromTrigger)
        {
            // A start speed of zero or less disables jumping entirely, and false tells the caller
            // that no jump began.
            if (mStartJumpSpeed <= 0)
                return false;

            // Refused while the player reports being in the air or on a slope platform.
            if (mPlayer.IsInAir
             || mPlayer.IsInSlopePlatform)
                return false;

            mJumpSpeed = mStartJumpSpeed;
            mIsJumping = mIsJumpPending = true;

            return true;
        }

        public float DoNearPlatform()
        {
            float dis = 0;
            if (mIsJumping)
            {
                // While pending, the player has not yet been away from the platform, so rising
                // continues here. With start speed 10, gravity -30 and deltaTime 0.02, this frame
                // moves 0.2 and the speed becomes 9.4.
                if (mIsJumpPending)
                {
                    dis = mJumpSpeed * Time.deltaTime;
                    mJumpSpeed += mJumpGravity * Time.deltaTime;
                }
                else
                {
                    // Being near a platform after having been away counts as landing: speed and
                    // the jumping flag are cleared and the landing time is recorded.
                    mJumpSpeed = 0;
                    mIsJumping = false;
                    mJumpLandTime = Time.time;
                }
            }
            return dis;
        }

        public float DoFarAwayPlatform()
        {
            float dis = 0;
            if (mIsJumping)
            {
                // The distance uses the speed from before this frame's gravity update, and the
                // update applies afterwards.
                dis = mJumpSpeed * Time.deltaTime;
                mJumpSpeed += mJumpGravity * Time.deltaTime;

                // The first far-away frame clears pending, so the next DoNearPlatform call lands
                // the jump instead of continuing it.
                if (mIsJumpPending)
                    mIsJumpPending = false;
            }
            return dis;
        }

        public void Pause(bool pause)
        {
        }

        public bool IsJumping
        {
            get { return mIsJumping; }
        }
    }
}
