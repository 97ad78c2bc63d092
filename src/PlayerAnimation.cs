/*
 * Drives a legacy Animation component for the player. onAwake finds the component, and onStart
 * sets each named clip's wrap mode and layer: run on 0; strafes, jump, start and slide on 1;
 * deaths on 2; idle on 3. The public methods then cross-fade to those clips as the player moves.
 * onEnable subscribes to the current game's pause event and onDisable removes it, and while paused
 * every clip's speed is held at 0.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Player;

namespace Cyvezo.InfiniteRunner
{
    public class PlayerAnimation : PlayerAnimationAbstract
    {
        private Animation mAnimation;
        private IGame mGame;

        public string runAniName = "run";
        public float normalMoveSpeed = 5f;
        public float minRunSpeed = 1f;
        public float maxRunSpeed = 2f;
        public string jumpAniName = "jump";
        public string slideAniName = "slide";
        public float slideFadeLength = 0;
        public string leftStrafeAniName = "left";
        public string rightStrafeAniName = "right";
        public float normalStrafeSpeed = 10f;
        public string idleAniName = "idle";
        public string death_Forward_AniName = "forward_death";
        public string death_Backward_AniName = "backward_death";
        public string startAniName = "start";


        protected override void onAwake()
        {
            base.onAwake();
            // The inspector value is used if set; otherwise the component is looked up on this
            // object. If none is found, mAnimation stays null and Root returns null.
            if (animComponent == null)
            {
                animComponent = GetComponent<Animation>();
                if (animComponent == null)
                {
                    Debug.LogError("PlayerAnimation组件必须提供Animation组件");
                    return;
                }
            }
            mAnimation = animComponent;
        }

        protected override void onStart()
        {
            base.onStart();

            AnimationState state = mAnimation[runAniName];
            state.wrapMode = WrapMode.Loop;
            state.layer = 0;
            // Run starts at the slowest allowed speed until SetRunSpeed changes it.
            state.speed = minRunSpeed;

            state = mAnimation[leftStrafeAniName];
            state.wrapMode = WrapMode.Once;
            state.layer = 1;

            state = mAnimation[rightStrafeAniName];
            state.wrapMode = WrapMode.Once;
            state.layer = 1;

            state = mAnimation[jumpAniName];
            // ClampForever holds the last jump frame until another clip replaces it, so Jump must
            // rewind before playing again.
            state.wrapMode = WrapMode.ClampForever;
            state.layer = 1;

            state = mAnimation[startAniName];
            state.wrapMode = WrapMode.Once;
            state.layer = 1;

            state = mAnimation[slideAniName];
            state.wrapMode = WrapMode.Once;
            state.layer = 1;

            state = mAnimation[death_Backward_AniName];
            state.wrapMode = WrapMode.ClampForever;
            state.layer = 2;

            state = mAnimation[death_Forward_AniName];
            state.wrapMode = WrapMode.ClampForever;
            state.layer = 2;

            state = mAnimation[idleAniName];
            state.layer = 3;
            state.wrapMode = WrapMode.Loop;
        }

        protected override void onEnable()
        {
            base.onEnable();
            // The game is looked up only once; later enables reuse the cached reference.
            if (mGame == null)
            {
                mGame = IREntry.Instance.GameManager.CurrentGame;
                if (mGame == null)
                {
                    Debug.LogError("PlayerAnimation获取不到GameManager");
                    return;
                }
            }

            // Each enable adds the handler and the matching disable removes it, so repeated
            // enable/disable cycles leave one subscription.
            mGame.OnPauseGame += _gameManager_OnPauseGame;
        }

        protected override void onDisable()
        {
            if (mGame != null)
            {
                mGame.OnPauseGame -= _gameManager_OnPauseGame;
            }
            base.onDisable();
        }

        public override Transform Root
        {
            get
            {
                if (mAnimation == null)
                    return null;
                return mAnimation.transform;
            }
        }

        public override float SlideLength
        {
            get
            {
                return mAnimation[slideAniName].length;
            }
        }

        public override void Run()
        {
            Run(0.05f);
        }

        public override void Run(float fadeLength)
        {
            // StopAll stops the other clips, whatever their layer, as run fades in.
            mAnimation.CrossFade(runAniName, fadeLength, PlayMode.StopAll);
        }

        public override void SetRunSpeed(float speed)
        {
            // E.g. speed 7.5 / 5 gives 1.5, used as is; speed 12 gives 2.4, clamped to 2; speed 3
            // gives 0.6, raised to 1.
            float value = speed / normalMoveSpeed;
            mAnimation[runAniName].speed = Mathf.Clamp(value, minRunSpeed, maxRunSpeed);
        }

        public override void Strafe(bool right)
        {
            // No strafe clip plays while airborne.
            if (mController.IsInAir)
                return;

            // Playback speed follows horizontal speed with no clamp, e.g. 15 / 10 plays both
            // strafe clips at 1.5×.
            float level = mController.HorizontalSpeed / normalStrafeSpeed;
            mAnimation[rightStrafeAniName].speed = level;
            mAnimation[leftStrafeAniName].speed = level;

            float normalizedTime = 0;

            if (right)
            {
                if (mAnimation.IsPlaying(leftStrafeAniName))
                {
                    // 如果当前的动作是向左平移，则平滑过度到向右平移
                    normalizedTime = 1 - mAnimation[leftStrafeAniName].normalizedTime;
                }
                // Reversing mid-strafe mirrors progress: if the left clip is at 0.3, the right
                // clip starts at 0.7. Otherwise it starts at 0.
                mAnimation[rightStrafeAniName].normalizedTime = normalizedTime;
                mAnimation.CrossFade(rightStrafeAniName, 0.05f);
            }
            else
            {
                if (mAnimation.IsPlaying(rightStrafeAniName))
                {
                    // 如果当前的动作是向右平移，则平滑过度到向左平移
                    normalizedTime = 1 - mAnimation[rightStrafeAniName].normalizedTime;
                }

                mAnimation[leftStrafeAniName].normalizedTime = normalizedTime;
                mAnimation.CrossFade(leftStrafeAniName, 0.05f);
            }
        }

        public override void Jump()
        {
            // Rewinding restarts the jump from its first frame even when the clip is held at its
            // clamped end.
            mAnimation.Rewind(jumpAniName);
            mAnimation.CrossFade(jumpAniName, 0.1f);
        }

        public override bool StartAnim()
        {
            // Returns false when there is no start clip, so the caller can skip the start
            // animation.
            if (mAnimation.GetComponent<Animation>()[startAniName] == null)
            {
                return false;
            }
            mAnimation.CrossFade(startAniName, 0.1f);
            return true;
        }

        public override void Slide()
        {
            mAnimation.CrossFade(slideAniName, slideFadeLength);
        }

        public override void Idle()
        {
            mAnimation.CrossFade(idleAniName);
        }

        public override void reset()
        {
            Idle();
        }

        protected override void onDie(PlayerDeathEventArgs args)
        {
            // Only the run clip is stopped here; no death clip is played by this method.
            mAnimation.Stop(runAniName);
        }

        public override void ObstacleCollision(float angle)
        {

        }

        void _gameManager_OnPauseGame(bool paused)
        {
            // Unpausing sets every clip to 1, so run and strafe speeds set earlier stay at 1 until
            // SetRunSpeed or Strafe runs again.
            float playSpeed = paused ? 0 : 1;
            foreach (AnimationState state in mAnimation)
            {
                state.speed = playSpeed;
            }
        }
    }
}
