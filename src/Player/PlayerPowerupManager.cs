/*
 * Tracks the player's powerups through one shared instance. Init binds it to a player, creates a
 * "Powerups" object under the player to hold controller instances, and subscribes to game pause.
 * Active lazily instantiates one controller per type from the prefab the entry DAO returns, caches
 * it, and keeps it in the active list while running. Controllers signal the end through OnFinish,
 * which deactivates them. Queries over the active list multiply values or take one-shot values by
 * operation type.
 */
using System.Collections.Generic;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.Entity;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public class PlayerPowerupManager
    {
        private IGame mGame;
        /// <summary>
        /// One cached controller per type, kept across activations; mActivedList holds the ones
        /// currently running.
        /// </summary>
        Dictionary<PowerUpType, PowerupControllerAbstract> mControllerDic;
        public List<PowerupControllerAbstract> mActivedList;
        Transform mControllersRoot;
        IIREntryDAO mEntryDao;

        public PlayerPowerupManager()
        {
        }

        private static volatile PlayerPowerupManager _instance = null;
        private static readonly object _lockHelper = new object();

//Double-LockChecked 以更好的保证线程安全性,解决并发带来的问题
        public static PlayerPowerupManager GetInstance() //public ,由外界调用
        {
            if (_instance == null)
            { //第一个 if 判断：避免不必要的锁定，解决并发性能问题
                lock (_lockHelper)  //线程1
                { //解决并发安全性的问题
                    if (_instance == null)
                    { //为了在线程 1 (睡眠) 的过程中线程 2 对单例对象的误操作
                        _instance = new PlayerPowerupManager();
                    }
                }
            }
            return _instance;
        }

        protected IPlayer Player
        {
            get; private set;
        }

        /// <summary>
        ///     初始化玩家状态管理器
        /// </summary>
        /// <param name="player"></param>
        public void Init(IPlayer player)
        {
            // Each Init starts with an empty cache and an empty active list.
            mControllerDic = new Dictionary<PowerUpType, PowerupControllerAbstract>();
            mActivedList = new List<PowerupControllerAbstract>();
            Player = player;
            mEntryDao = IREntry.Instance.DAO;
            mGame = IREntry.Instance.GameManager.CurrentGame;
            mGame.OnPauseGame += onPauseGame;
            mControllersRoot = new GameObject("Powerups").transform;
            mControllersRoot.parent = Player.Trans;
        }

        public void reset()
        {
            // Deactivates every running controller but keeps it cached for reuse.
            for (int i = 0; i < mActivedList.Count; i++)
            {
                var item = mActivedList[i];
                item.Deactive();
            }
            mActivedList.Clear();
        }

        public void Deactive(PowerUpType powerupType)
        {
            // Does nothing for a type that was never activated.
            if (mControllerDic.ContainsKey(powerupType))
            {
                PowerupControllerAbstract controller = mControllerDic[powerupType];
                mActivedList.Remove(controller);
                controller.Deactive();
            }
        }

        private void Deactive(PowerupControllerAbstract controller)
        {
            // Used by GetNumerical to consume a controller; a null controller is ignored.
            if (controller == null)
                return;
            mActivedList.Remove(controller);
            controller.Deactive();
        }

        public bool IsActive(PowerUpType powerupType)
        {
            for (int i = 0; i < mActivedList.Count; i++)
            {
                if (mActivedList[i].type == powerupType)
                {
                    return true;
                }
            }
            return false;
        }

        public void Active(PowerUpType powerupType)
        {
            PowerupControllerAbstract controller = null;

            // God and SuperGod exclude each other: activating either first deactivates any active
            // God or SuperGod, including the same type. For these two, the remaining-time branch
            // below is therefore never taken.
            if (powerupType == PowerUpType.God || powerupType == PowerUpType.SuperGod)
            {
                if (PlayerPowerupManager.GetInstance().IsActive(PowerUpType.God))
                {
                    PlayerPowerupManager.GetInstance().Deactive(PowerUpType.God);
                }

                if (PlayerPowerupManager.GetInstance().IsActive(PowerUpType.SuperGod))
                {
                    PlayerPowerupManager.GetInstance().Deactive(PowerUpType.SuperGod);
                }
            }

            // The first activation of a type instantiates its prefab at the root's origin,
            // initialises it with the player and subscribes to OnFinish. If there is no prefab,
            // nothing activates and no event fires.
            if (!mControllerDic.TryGetValue(powerupType, out controller))
            {
                var item = Get(powerupType);
                if (item == null)
                    return;
                var eff = Object.Instantiate(item);
                controller = eff.GetComponent<PowerupControllerAbstract>();
                controller.Trans.parent = mControllersRoot;
                controller.Trans.localPosition = Vector3.zero;
                controller.Init(Player);
                controller.OnFinish += controller_OnFinish;
                mControllerDic.Add(powerupType, controller);
            }
            // A controller that is already running passes its remaining time to Activate; a newly
            // added one passes 0.
            float leftTime = 0;
            if (!mActivedList.Contains(controller))
                mActivedList.Add(controller);
            else
                leftTime = controller.GetLeftTime();
            controller.Activate(leftTime);

            // Fires once per successful activation, with the activated controller.
            if (_powerupActiveHander != null)
            {
                _powerupActiveHander(controller);
            }
        }

        private void controller_OnFinish(PowerUpType powerupType)
        {
            Deactive(powerupType);
        }
        
        /// <summary>
        /// The product of Multiple over all active controllers with this operation type, or 1 if
        /// there are none. For example, active values of 2 and 3 give 6.
        /// </summary>
        public float GetRideMultiple(PowerUpOperateType powerupType)
        {
            int multiple = 1;
            for (int i = 0; i < mActivedList.Count; i++)
            {
                if (mActivedList[i].operateType == powerupType)
                {
                    multiple *= mActivedList[i].Multiple;

                }
            }
            return multiple;
        }
		
		/// <summary>
		/// Returns the Multiple of the first active match, or 0 if there is none. By default it
		/// also deactivates that controller, consuming it.
		/// </summary>
		public int GetNumerical(PowerUpOperateType powerupType , bool isDestory = true)
        {
            for (int i = 0; i < mActivedList.Count; i++)
            {
                if (mActivedList[i].operateType == powerupType)
                {
                    var result = mActivedList[i].Multiple;
                    if (isDestory)
                        Deactive(mActivedList[i]);
                    return result;
                }
            }
            return 0;
        }		

        /// <summary>
        /// The first active controller with this operation type, or null.
        /// </summary>
        public PowerupControllerAbstract GetPowerupController(PowerUpOperateType powerupType)
        {
            for (int i = 0; i < mActivedList.Count; i++)
            {
                if (mActivedList[i].operateType == powerupType)
                {
                    return mActivedList[i];
                }
            }
            return null;
        }

        private GameObject Get(PowerUpType powerupType)
        {
            return mEntryDao.GetPowerup(powerupType);
        }

        virtual protected void onPauseGame(bool paused)
        {
            // Pause state goes to every active controller; controllers that are cached but not
            // running are left alone.
            if (mActivedList.Count == 0)
                return;

            for (int i = 0; i < mActivedList.Count; i++)
            {
                mActivedList[i].Pause(paused);
            }
        }
        /// <summary>
        /// Starts as an empty lambda, so the handler is never null before any subscriber is added.
        /// </summary>
        private PowerupActiveDelegate _powerupActiveHander = (args) => { };

        public event PowerupActiveDelegate PowerupActiveHander
        {
            add
            {
                _powerupActiveHander += value;
            }
            remove
            {
                _powerupActiveHander -= value;
            }
        }
    }
}
