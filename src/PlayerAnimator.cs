/*
 * Provides the same player animation interface through a Mecanim Animator. Most actions fire a
 * named trigger through playOnce. Run and strafe reversal cross-fade straight to a state. Running
 * speed is mapped into the "RunSpeed" blend parameter as a value from 0 to 1. Pausing sets the
 * Animator's speed to 0 through the current game's pause event, which is subscribed in OnEnable
 * and removed in OnDisable.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Player;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// Unity adds an Animator when this component is added in the editor, so the lookup in onAwake
    /// normally succeeds.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class PlayerAnimator : PlayerAnimationAbstract
    {
        private Animator mAnimator;

        public float minRunSpeedInBlendTree = 1f;
        public float maxRunSpeedInBlendTree = 2f;
        public float normalMoveSpeed = 5f;

        protected override void onAwake()
        {
            mAnimator = GetComponent<Animator>();
            if (mAnimator == null)
            {
                Debug.LogError("PlayerAnimator需要Animator组件在同一个GameObjectg");
            }
        }

        private void setRunBlendTreeValue()
        {


        }

        void OnEnable()
        {
            IREntry.Instance.GameManager.CurrentGame.OnPauseGame += GameManager_OnPauseGame;
        }

        void OnDisable()
        {
            IREntry.Instance.GameManager.CurrentGame.OnPauseGame -= GameManager_OnPauseGame;
        }

        public override void Run()
        {
            mAnimator.CrossFade("run", 0.2f);
        }

        public override void SetRunSpeed(float speed)
        {
            float value = 0;
            float level = speed / normalMoveSpeed;

            // A speed outside the blend tree range is logged and ignored, leaving the previous
            // RunSpeed value in place.
            if (level < minRunSpeedInBlendTree)
            {
                Debug.LogError("当前跑步的速度因子小于在Animator的RunBlendTree中设置的最小值，请调整在PlayerController中的ForwardSpeeds或者调整Animator中的值");
                return;
            }
            if (level > maxRunSpeedInBlendTree)
            {
                Debug.LogError("当前跑步的速度因子大于在Animator的RunBlendTree中设置的最大值，请调整在PlayerController中的ForwardSpeeds或者调整Animator中的值");
                return;
            }

            // E.g. with min 1 and max 2, speed 7.5 gives level 1.5 and value 0.5, and speed 10
            // gives level 2 and value 1.
            value = (level - minRunSpeedInBlendTree) / (maxRunSpeedInBlendTree - minRunSpeedInBlendTree);
            mAnimator.SetFloat("RunSpeed", value);
        }

        public override void Strafe(bool right)
        {
            _doStrafe(right);
        }

        void _doStrafe(bool right)
        {
            // The lower-case names are used as state names for IsName and CrossFade; the
            // capitalized name is fired as a trigger through playOnce.
            string triggerName = right ? "right" : "left";
            string reverseTriggerName = right ? "left" : "right";
            string animationStateName = right ? "Right" : "Left";

            // Only layer 0 is checked for a running strafe or jump.
            AnimatorStateInfo infoCurrent = mAnimator.GetCurrentAnimatorStateInfo(0);

            // Reversing mid-strafe starts the new state at mirrored progress, e.g. left at 0.4
            // starts right at 0.6.
            if (infoCurrent.IsName(reverseTriggerName))
            {
                // 如果当前正在左右动作中
                float normalizedTime = 1 - infoCurrent.normalizedTime;
                mAnimator.CrossFade(triggerName, 0.05f, -1, normalizedTime);
            }
            else
            {
                // Strafe input is ignored while the jump state is current.
                if (infoCurrent.IsName("jump"))
                {
                    return;
                }
                else
                {
                    playOnce(animationStateName);
                }
            }
        }

        public override void Jump()
        {
            playOnce("Jump");
        }

        public override bool StartAnim()
        {
            playOnce("start");
            return true;
        }

        public override void Slide()
        {
            playOnce("Slide");
        }

        public override void Idle()
        {
            // Play switches to idle immediately, with no blend.
            mAnimator.Play("idle");
        }

        public override void reset()
        {
            Idle();
        }

        public override void ObstacleCollision(float angle)
        {

        }

        protected override void onDie(PlayerDeathEventArgs args)
        {
            playOnce("Die");
        }

        void GameManager_OnPauseGame(bool paused)
        {
            float playSpeed = paused ? 0 : 1;
            // Animator.speed scales every layer, so 0 freezes all states at once.
            mAnimator.speed = playSpeed;
        }

        /// <summary>
        /// Only sets the trigger; whether a state plays depends on the controller's transitions.
        /// </summary>
        void playOnce(string triggerName)
        {
            mAnimator.SetTrigger(triggerName);
        }

        public override float SlideLength
        {
            get
            {
                // A fixed length is returned instead of one read from a clip.
                return 0.5f;
            }
        }


        public override void Run(float fadeLength)
        {
            // Unlike the parameterless Run, which always uses 0.2, the caller chooses the fade
            // time here.
            mAnimator.CrossFade("run", fadeLength);
        }
    }

}
