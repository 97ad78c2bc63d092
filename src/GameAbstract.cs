/*
 * Base class for one running game. It refuses to construct while IREntry already has a current
 * game, registers the camera, input and spawned player as listeners, and drives the start, fail,
 * revive, game-over, reset and pause flow. Each flow method updates state, notifies listeners in
 * registration order, calls a protected hook and then raises the public event. Init must run once
 * after construction, and Dispose tears everything down. The object also acts as IGameService,
 * turning pickups into coins and score.
 */
using Cyvezo.Common;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.GeneratorRelative;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public abstract class GameAbstract : IGame, IGameService
    {
        /// <summary>
        /// Every event starts with an empty handler, so it is non-null until Dispose clears it; the
        /// null checks before raising cover the disposed state.
        /// </summary>
        public event PauseHandler OnPauseGame = delegate { };
        public event PlayerSpawnHandler OnPlayerSpawn = delegate { };
        public event Action OnGameOver = delegate { };
        public event GameStartHandler OnGameStart = delegate { };
        public event PowerupHandler PowerupChanged = delegate { };

        public event Action OnDisposed = delegate { };

        public void AddOnDisposedEvent(bool isAdd, Action _onDisposed)
        {
            if (isAdd)
                OnDisposed += _onDisposed;
            else
                OnDisposed -= _onDisposed;
        }

        /// <summary>
        /// On refusal only mInitFailed is set, and config, camera, input and listeners stay null;
        /// Init and Dispose then return at once.
        /// </summary>
        protected GameAbstract(IGameConfig config)
        {
            mInitFailed = false;
            mGameFailed = false;
            IREntry daoEntry = IREntry.Instance;
            if (daoEntry.GameManager.CurrentGame != null)
            {
                mInitFailed = true;
                CyvezoDebug.LogError("跑酷系统中已经存在一个游戏，无法再注册一个新的游戏");
                return;
            }


            mConfig = config;
            mCam = config.Cam;
            mPlayerInput = config.PlayerInput;

            mListenerList = new List<IGameListener>();
            // A missing camera or input adds a null entry, and the listener loops throw.
            mListenerList.Add(mCam);
            mListenerList.Add(mPlayerInput);
        }

        /// <summary>
        /// mActive is true between a start or revive and a fail or game over; mGameFailed makes
        /// GameFail act once per run and gates Revive; only Pause sets mPaused.
        /// </summary>
        bool mInitFailed;

        bool mActive;
        bool mPaused;
        bool mGameFailed;
        IGameConfig mConfig;

        List<IGameListener> mListenerList;
        IRunnerCam mCam;
        IPlayerInput mPlayerInput;
        IAudioManager mAudio;
        Player.PlayerControllerAbstract mPlayer;

        protected internal abstract InfiniteObjectGeneratorAbstract _Generator { get; }
        protected abstract InfiniteObjectManager  ObjectManager{get;}

        /// <summary>
        /// The object manager and camera initialise before the generator, the player spawns after
        /// them, and onInit runs last; if the character prefab lookup fails, mPlayer stays null.
        /// </summary>
        public void Init()
        {
            if (mInitFailed)
                return;
            mAudio = CreateAudioManager();
            MainThread.Instance.OnDoApplicationPause += this.OnDoApplicationPause;
            ObjectManager.Init();
            mCam.Init();
            _Generator.Init();
            spawnCharacter();

            onInit();
        }
        protected virtual void onInit()
        {
        }

        /// <summary>
        /// Call this only once. The listener list is nulled here, so a second call throws. A game
        /// refused at construction has nothing to dispose.
        /// </summary>
        public void Dispose()
        {
            if (mInitFailed)
                return;
            // The subclass hook runs first, while listeners, config and player are still in place.
            onDispose();
            mActive = false;
            MainThread.Instance.OnDoApplicationPause -= this.OnDoApplicationPause;
            foreach (IGameListener listener in mListenerList)
            {
                listener.OnGameDisposing();
            }

            // Events are nulled so that later raises pass through the null checks and do nothing;
            // PowerupChanged keeps its subscribers.
            mListenerList.Clear();
            mListenerList = null;
            OnPauseGame = null;
            OnPlayerSpawn = null;
            OnGameStart = null;
            OnGameOver = null;

            // mConfig is cleared only when a root existed.
            if (mConfig.Root != null)
            {
                UnityEngine.Object.DestroyImmediate(mConfig.Root);
                mConfig = null;
            }

            if (mPlayer != null)
            {
                UnityEngine.Object.DestroyImmediate(mPlayer.gameObject);
                mPlayer = null;
            }

            // Unloading and collecting after the destroys lets assets used only by the root and
            // the player be freed.
            Resources.UnloadUnusedAssets();
            GC.Collect();

            if (OnDisposed != null)
                OnDisposed();
            OnDisposed = null;
        }
        protected virtual void onDispose()
        {
        }

        /// <summary>
        /// The base hook frees unused assets at every start; an override that skips
        /// base.onStartGame loses this.
        /// </summary>
        protected virtual void onStartGame(bool fromRestart)
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        protected virtual void onPauseGame(bool pause)
        {
        }

        protected virtual void onGameOver()
        {
        }

        protected virtual void onReset()
        { 
            
        }

        protected virtual IAudioManager CreateAudioManager()
        {
            var newInstance = new Implements.AudioManager(this);
            newInstance.Init();
            return newInstance;
        }

        #region IGame接口
        public IGenerator Generator
        {
            get { return _Generator; }
        }
        public bool GodMode {
            get
            {
                return mConfig.GodMode;
            }
            set
            {
                mConfig.GodMode =  value;
            }
        }
        public GameObject Root
        {
            get { return mConfig.Root; }
        }
        public IGameDAO DAO
        {
            get { return mConfig.DAO; }
        }
        public IGameService Service
        {
            get { return this; }
        }
        public IPlayer CurrentPlayer
        {
            get { return mPlayer; }
        }
        public IRunnerCam CamController
        {
            get { return mCam; }
        }
        public void RegListener(IGameListener listener)
        {
            mListenerList.Add(listener);
        }

        public bool IsActive
        {
            get { return mActive; }
        }
        /// <summary>
        /// Order: DAO totals reset, the generator starts and reads the player's transform, then
        /// listeners, hook and event run, and a fresh behaviour-count session begins.
        /// </summary>
        public void StartGame(bool fromRestart)
        {
            mActive = true;
            mGameFailed = false;
            this.DAO.Reset();
            _Generator.StartGame();
            foreach (IGameListener listener in mListenerList)
            {
                listener.OnGameStart(fromRestart);
            }
            onStartGame(fromRestart);
            if (OnGameStart != null)
                OnGameStart(fromRestart);
            GameBebaviorManager.GetInstance().Startup();
        }
        /// <summary>
        /// Acts once per run: a second death, or a death after game over, is ignored.
        /// </summary>
        public void GameFail()
        {
            if (mGameFailed)
                return;
            if (!mActive)
                return;
            mActive = false;
            mGameFailed = true;
            foreach (IGameListener listener in mListenerList)
            {
                listener.OnGameFail();
            }
            onGameFail();
        }
        protected virtual void onGameFail()
        { 
            
        }
        /// <summary>
        /// mActive drops at once. The generator and behaviour counting also stop at once, even when
        /// waitForFrame defers the listeners, hook and event to the end of the frame.
        /// </summary>
        public void GameOver(bool waitForFrame)
        {
            mActive = false;

            if (waitForFrame)
            {
                MainThread.Instance.StartCoroutine(waitForFrameGameOver());
            }
            else
            {
                foreach (IGameListener listener in mListenerList)
                {
                    listener.OnGameOver();
                }
                onGameOver();
                if (OnGameOver != null)
                    OnGameOver();
            }
            _Generator.GameOver();
            GameBebaviorManager.GetInstance().Terminate();
        }
        /// <summary>
        /// Listeners hear the new state before mPaused changes, and the same value can be sent
        /// twice in a row.
        /// </summary>
        public void Pause(bool pause)
        {
            foreach (IGameListener listener in mListenerList)
            {
                listener.OnGamePause(pause);
            }
            onPauseGame(pause);
            mPaused = pause;
            if (OnPauseGame != null)
                OnPauseGame(pause);
        }
        public void RestartGame()
        {
            Reset();
            StartGame(true);
        }
        /// <summary>
        /// A paused game is first unpaused and ended immediately. Then the DAO, generator and
        /// listeners reset, and the generator is readied and runs a spawn pass before the subclass
        /// hook.
        /// </summary>
        public void Reset()
        {
            if (mPaused)
            {
                Pause(false);
                GameOver(false);
            }
            mGameFailed = false;
            this.DAO.Reset();
            _Generator.Reset();
            foreach (IGameListener listener in mListenerList)
            {
                listener.OnGameReset();
            }
            _Generator.ReadyFromReset();
            _Generator.spawnObjectRun(false);

            onReset();
        }
        /// <summary>
        /// Only a failed game can revive; the player revives before the DAO and listeners are told.
        /// </summary>
        public void Revive()
        {
            if (!mGameFailed)
                return;
            mActive = true;
            mGameFailed = false;
            mPlayer.Revive();
            this.DAO.Revive();
            foreach (IGameListener listener in mListenerList)
            {
                listener.OnGameRevive();
            }
            onRevive();
        }
        protected virtual void onRevive()
        { 
        }
        #endregion

        #region 内部工具方法/事件处理
        private void spawnCharacter()
        {
            IREntry daoEntry = IREntry.Instance;
            int characterId = mConfig.SelectedCharacterId;
            int startBuffId = mConfig.StartBuffId;
            // A previous player is removed from the listeners and destroyed, so only one player
            // stays registered.
            if (mPlayer != null)
            {
                mListenerList.Remove(mPlayer);
                UnityEngine.Object.DestroyObject(mPlayer.Trans.gameObject);
                mPlayer = null;
            }
            GameObject prefab = daoEntry.DAO.GetCharacterPrefab(characterId).prefab;
            if (prefab == null)
            {
                Debug.LogError(string.Format("数据库中不存在id={0}的角色prefab", characterId));
                return;
            }

            Player.PlayerControllerAbstract pc = prefab.GetComponent<Player.PlayerControllerAbstract>();
            if (pc == null)
            {
                Debug.LogError(string.Format("数据库中id={0}的角色prefab不含有PlayerController组件", characterId));
                return;
            }
            // Instantiating the component clones its whole prefab GameObject and returns the
            // copy's component.
            pc = UnityEngine.Object.Instantiate(pc);

            // Registered as a listener before its Init, so the player receives flow events from
            // the first start onward.
            mListenerList.Add(pc);
            pc.Init(this);
            mPlayer = pc;
            mPlayer.OnDie += this.mPlayer_OnDie;
            if (OnPlayerSpawn != null)
                OnPlayerSpawn(mPlayer);

            // Ids outside the range from 0 up to PowerUpType._num are ignored, so a negative id
            // means no starting buff.
            if (startBuffId < (int)Entity.PowerUpType._num && startBuffId >= 0)
            {
                PlayerPowerupManager.GetInstance().Active((Entity.PowerUpType)startBuffId);
            }
        }

        private void mPlayer_OnDie(PlayerDeathEventArgs args)
        {
            GameFail();
        }

        private IEnumerator waitForFrameGameOver()
        {
            yield return new WaitForEndOfFrame();
            // A game disposed in the meantime has no listeners left to tell.
            if (mListenerList != null)
                GameOver(false);
        }

        /// <summary>
        /// While the game is paused through Pause, these notifications are ignored, so a false
        /// value cannot unpause it. Otherwise only the hook and event fire, and listeners and
        /// mPaused stay unchanged.
        /// </summary>
        private void OnDoApplicationPause(bool pause)
        {
            if (mPaused)
                return;
            onPauseGame(pause);
            if (OnPauseGame != null)
                OnPauseGame(pause);
        }
        #endregion

        #region IGameService Interface
        /// <summary>
        /// Coins: value 5 at multiple 1.5 adds 7 after truncation. Score is value times MeterScore
        /// times the multiple, so 2 at 10 and 2 adds 40, but nothing is added the first time in
        /// game. HP takes its amount from the powerup manager and ignores value. The event fires
        /// for every type, carrying 0 when nothing was added.
        /// </summary>
        void IGameService.AddCollected(Entity.PowerUpOperateType type, int value)
        {
            float multiple = 1f;
            int added = 0;
            switch (type)
            {
                case Entity.PowerUpOperateType.CoinAddtion:
                    multiple = PlayerPowerupManager.GetInstance().GetRideMultiple(type);
                    added = (int)(value * multiple);
                    DAO.AddCoin(added);
                    break;
                case Entity.PowerUpOperateType.ScroeAddtion:
                    if (DifficultyManager.IsFirstTimeInGame)
                    {
                        break;
                    }
                    value = value * mConfig.MeterScore;
                    multiple = PlayerPowerupManager.GetInstance().GetRideMultiple(type);
                    added = (int)(value * multiple);
                    DAO.AddScore(added);
                    break;
                case Entity.PowerUpOperateType.HPAddtion:
                    added = PlayerPowerupManager.GetInstance().GetNumerical(type, true);
                    
                    break;
            }

            if (PowerupChanged != null)
            {
                PowerupChanged(type, added);
            }
        }
        /// <summary>
        /// With MaxReviveCount 1, revival is allowed at 0 revives and refused after 1.
        /// </summary>
        bool IGameService.CanRevive
        {
            get 
            {
                if(DAO.RevivedCount < mConfig.MaxReviveCount)
                    return true;
                else
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Only the input listener is told, with the flag inverted; mPaused and the other listeners
        /// stay unchanged.
        /// </summary>
        public void ActiveInput(bool active)
        {
            mPlayerInput.OnGamePause(!active);
        }
    }
}
