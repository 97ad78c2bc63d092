/*
 * Jump processor that turns an AnimationCurve into per-frame upward speed. Jump starts a jump when
 * allowed. The player controller then calls DoNearPlatform while close to the ground and
 * DoFarAwayPlatform while airborne, and each returns the height gained this frame. A jump first
 * counts as pending. It stays pending until the first airborne frame, and landing after that ends
 * it.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player.DefaultImplements
{
    public class CurveJump : IJumpProcessor
    {
        float mHeight;
        float mTime;
        AnimationCurve mCurve;

        float mStartAdvanceHeight;

        IPlayerController mPlayer;

        bool mIsJumping;
        /// <summary>
        /// True from Jump until the first airborne frame. A frame near the ground with this cleared
        /// means the player has landed.
        /// </summary>
        bool mIsJumpPending;

        float mCurrentSpeed;
        float mCurrentTime;
        float mPrevCurveValue;

        public CurveJump(IPlayerController player ,float height , float time , AnimationCurve curve ,float startAdvanceHeight)
        {
            mPlayer = player;
            mHeight = height;
            mTime = time;
            mCurve = curve;
            mStartAdvanceHeight = startAdvanceHeight;

            Reset();
        }

        public void Reset()
        {
            mIsJumping = false;
            mCurrentTime = 0;
            mPrevCurveValue = 0;
        }

        /// <summary>
        /// Refused when the height or time is not positive, when on a slope, or when already
        /// airborne higher than mStartAdvanceHeight. Below that height an airborne jump is allowed
        /// to start early.
        /// </summary>
        public bool Jump(bool fromTrigger)
        {
            if(mHeight <= 0 || mTime <= 0)
            {
                Debug.LogWarning("曲线跳跃设置中，跳跃高度<=0或者跳跃时间<=0");
                return false;
            }

            if (mPlayer.IsInSlopePlatform)
                return false;

            if (mPlayer.IsInAir && mPlayer.HeightToGround > mStartAdvanceHeight)
                return false;

            mCurrentTime = 0;

            mIsJumping = mIsJumpPending = true;
            mPrevCurveValue = 0;

            mCurrentSpeed = 0;

            return true;
        }

        public void Pause(bool pause)
        {

        }

        public bool IsJumping
        {
            get
            {
                return mIsJumping;
            }
        }

        /// <summary>
        /// 人物在地面上时。
        /// </summary>
        /// <returns></returns>
        public float DoNearPlatform()
        {
            float addSpeed = 0;
            if (mIsJumping)
            {
                if (mIsJumpPending)
                {
                    doFrame();
                    addSpeed = mCurrentSpeed;
                }
                else
                {
                    mIsJumping = false;
                }
            }
            return addSpeed;
        }

        /// <summary>
        /// Advances the jump and clears pending, so later near-ground frames are treated as a
        /// landing.
        /// </summary>
        public float DoFarAwayPlatform()
        {
            float addSpeed = 0;
            if (mIsJumping)
            {
                doFrame();
                addSpeed = mCurrentSpeed;

                if (mIsJumpPending)
                    mIsJumpPending = false;
            }

            return addSpeed;
        }

        /// <summary>
        /// Speed is the curve's change since the last frame, scaled by height. For example, with
        /// height 2 and values 0.3 then 0.5, it adds 0.4. Past the end of the jump time,
        /// mCurrentSpeed keeps its previous value.
        /// </summary>
        void doFrame()
        {
            mCurrentTime += Time.deltaTime;
            float timeNormalize = mCurrentTime / mTime;
            if (timeNormalize > 1)
            {
                return;
            }

            float curveValue = mCurve.Evaluate(timeNormalize);
            mCurrentSpeed = (curveValue - mPrevCurveValue) * mHeight;

            mPrevCurveValue = curveValue;
        }
    }
}
