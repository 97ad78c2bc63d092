/*
 * Spins a collidable about the Y axis after an optional delay, and stops and restarts the spin as
 * the game pauses and resumes. The waitToRotate coroutine sets mCanRotate, which Update checks
 * each frame.
 */
using System.Collections;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public abstract class RotationCollidableObject : CollidableObject
    {
        /// <summary>
        /// 转速
        /// </summary>
        public float rotationSpeed;

        /// <summary>
        /// 延迟
        /// </summary>
        public float rotationDelay;

        /// <summary>
        /// 如果设置了，就不需要转道具身上了，转设置的这个对象
        /// </summary>
        public Transform rotationRoot;


        protected bool mCanRotate;

        protected override void _Awake()
        {
            base._Awake();
            mCanRotate = false;
        }

        protected override void _Start()
        {
            base._Start();
            // With a speed of zero the coroutine never starts and the object never turns.
            if (rotationSpeed != 0)
            {
                // Started by name so StopCoroutine("waitToRotate") on pause can stop it.
                StartCoroutine("waitToRotate", rotationDelay);
            }
        }

        protected virtual void Update()
        {
            // Turns rotationSpeed degrees each frame, so the turning rate follows the frame rate;
            // rotationRoot, when set, turns instead of this object.
            if (mCanRotate)
            {
                if (rotationRoot != null)
                    rotationRoot.Rotate(0, rotationSpeed, 0);
                else
                    mTrans.Rotate(0, rotationSpeed, 0);
            }
        }

        #region 游戏暂停时停止旋转

        /// <summary>
        /// Subscribed on enable and removed on disable, so only enabled objects react to pause.
        /// </summary>
        private void OnEnable()
        {
            if (Game != null)
            {
                Game.OnPauseGame += GameManager_OnPauseGame;
            }
            else
            {
                Debug.LogError(string.Format("{0} 没有_gameManager", name));
            }
        }

        private void OnDisable()
        {
            if (Game != null)
                Game.OnPauseGame -= GameManager_OnPauseGame;
        }

        /// <summary>
        /// Pausing stops the rotation and a pending delay; resuming restarts the wait with zero
        /// delay, so rotation begins at once.
        /// </summary>
        private void GameManager_OnPauseGame(bool paused)
        {
            if (rotationSpeed != 0)
            {
                if (paused)
                {
                    StopCoroutine("waitToRotate");
                    mCanRotate = false;
                }
                else
                    StartCoroutine("waitToRotate", 0);
            }
        }

        #endregion

        private IEnumerator waitToRotate(float delay)
        {
            // A zero or negative delay sets mCanRotate at once.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            mCanRotate = true;
        }
    }
}
