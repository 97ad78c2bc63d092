/*
 * Times a powerup component in three steps. Init wires up a real-time countdown coroutine and its
 * finish callback. Activate shows the object and starts the countdown for `duration` plus any
 * carried-over time. When the coroutine raises its OnFinish, subscribers of this OnFinish receive
 * the powerup's `type`. Pause and Deactive pass through to the coroutine, and each public step
 * calls a virtual hook that subclasses override. Init must run before Activate, Pause, Deactive or
 * GetLeftTime, since these all use the coroutine that Init creates.
 */
using Cyvezo.Common;
using UnityEngine;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner.Player
{
    public abstract class PowerupControllerAbstract : MonoAbstract
    {
        /// <summary>
        /// Created in Init and disposed and cleared in onDestroy.
        /// </summary>
        private WaitToDoCoroutine mCoroutine;

        public PowerUpType type;
        public PowerUpOperateType operateType;
        public int IconID;

        public delegate void FinishHandler(PowerUpType powerupType);

        public event FinishHandler OnFinish
        {
            add
            {
                _onFinish += value;
            }
            remove
            {
                _onFinish -= value;
            }
        }
        /// <summary>
        /// Starts as an empty delegate so the event always has a handler; onDestroy sets it to
        /// null, which is why mCoroutine_OnFinish checks for null.
        /// </summary>
        private FinishHandler _onFinish = delegate(PowerUpType parma) { };
        public int Multiple = 2;// 奖励倍数
        public float duration = 10f;//持续时间
        protected float StartTime = 0f;
        protected float CurentTime = 0f;

        protected IPlayer Player { get; private set; }

        public void Init(IPlayer player)
        {
            this.Player = player;
            mCoroutine = new WaitToDoCoroutine(this);
            mCoroutine.IsRealTime = true;
            mCoroutine.OnFinish += mCoroutine_OnFinish;
            onInit();
        }
        protected virtual void onInit()
        {

        }
        protected override void onDestroy()
        {
            _onFinish = null;
            mCoroutine.Dispose();
            mCoroutine = null;
            this.Player = null;
            base.onDestroy();
        }
        void mCoroutine_OnFinish()
        {
            if (_onFinish != null)
                _onFinish(type);
        }
        public void Activate(float left = 0)
        {
            gameObject.SetActive(true);
            // Carried-over time extends the run, e.g. left 3 with duration 10 gives a 13-second
            // countdown.
            mCoroutine.Duration = left + duration;
            mCoroutine.Reset();
            mCoroutine.Start();
            // Recorded so GetLeftTime can measure elapsed time from this moment.
            StartTime = Time.time;
            onActivate();
        }
        public float GetLeftTime()
        {
            CurentTime = Time.time;
            // E.g. activated at Time.time 20 with Duration 13: at 30 this gives 3, and at 35 it
            // gives -2, which is returned as 0.
            float result = StartTime + mCoroutine.Duration - CurentTime;
            return result > 0 ? result : 0;
        }
        protected virtual void onActivate()
        {

        }
        public void Deactive()
        {
            // The coroutine is stopped before the hook runs and before the object is hidden.
            mCoroutine.Stop();
            onDeactive();
            gameObject.SetActive(false);
        }
        protected virtual void onDeactive() { }
        public void Pause(bool pause)
        {
            mCoroutine.Pause(pause);
            onPause(pause);
        }
        protected virtual void onPause(bool pause)
        {

        }


        /// <summary>
        /// Defaults to null; a subclass can return a processor to provide a super jump.
        /// </summary>
        public virtual IJumpProcessor GetSuperJumpProcessor()
        {
            return null;
        }

    }

}
