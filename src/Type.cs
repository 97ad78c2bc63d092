/*
 * Shared enums, delegates and one spawn record for the runner. The enums name behaviours, collider
 * kinds, object kinds, obstacle responses, platform slopes, section selection modes, GUI clicks,
 * lane offsets and player guide moves. The delegates fix the callback signatures that IGame events
 * and player code use. ObjectSpawnData groups the section and layout values kept while objects
 * spawn.
 */
using UnityEngine;
using Cyvezo.Common;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.Common.Utilities;
using Cyvezo.InfiniteRunner.UI;
using Cyvezo.InfiniteRunner.DAO;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.GeneratorRelative;
using Cyvezo.InfiniteRunner.Service;

namespace Cyvezo.InfiniteRunner
{
    public enum BebaviorType
    {
        block,
        prop,
        kill_goblin,
    }

    public enum ColliderType
    {
        Obstacle = 1,
        PowerUp = 2,
        Coin = 3,
        [Header("陷阱1")]
        Trap01 = 4,
        [Header("陷阱2")]
        Trap02 = 5,
        [Header("陷阱3")]
        Trap03 = 6,
        [Header("陷阱4")]
        Trap04 = 7,
        [Header("半碰撞")]
        HObstacle = 8,
        [Header("松散完全碰撞")]
        LObstacle = 9,
        [Header("悬挂障碍物")]
        DObstacle = 10,
        Monster = 11,//怪物
        Box = 12,//尸体宝箱

        /// <summary>
        /// Equals 13 because the values start at 1, so it is one more than the real count; an array
        /// sized by it leaves index 0 unused.
        /// </summary>
        _num,//结束标记
    }

    public enum ObjectType
    {
        Platform,
        Scene,
        Collider,
        /// <summary>
        /// Set to 10, which leaves 3 to 9 unassigned, so it is not one past Collider.
        /// </summary>
        Last = 10,
    }

    public enum ObstacleTriggerType
    {
        PassThrough,
        BackToPreviousSlot,
        Death
    }

    public enum PlatformSlope
    {
        None,
        Up,
        Down
    }

    public enum SectionSelectionType
    {
        ProbabilityRandom,
        ProbabilityLoop,
        Linear,
        None
    }


    /// <summary>
    /// 游戏画面事件
    /// </summary>
    public enum GUIClickType
    {
        StartGame,
        Restart,
        MainMenu,
        MainMenuRestart,
        Pause,
        Resume,
    }


    /// <summary>
    /// Same parameter as IGameListener.OnGameStart, so a listener's method can be subscribed
    /// directly to IGame.OnGameStart.
    /// </summary>
    public delegate void GameStartHandler(bool fromRestart);

    public delegate void GameBebaviorDelegate(BebaviorType type, int curentCount);

    /// <summary>
    /// Matches IGameListener.OnGamePause in the same way.
    /// </summary>
    public delegate void PauseHandler(bool paused);

    /// <summary>
    /// data is untyped, so each handler must cast it to suit the PowerUpOperateType it receives.
    /// </summary>
    public delegate void PowerupHandler(PowerUpOperateType type, object data);

    public delegate void PlayerSpawnHandler(IPlayer player);

    public delegate void SceneChangeDelegate(UnityEngine.Object scene);

    /// <summary>
    /// 横行相对于当前的阶段
    /// </summary>
    public enum SlotPosition
    {
        /// <summary>
        /// The explicit -1, 0 and +1 make a cast to int a signed direction: Left steps minus one
        /// and Right plus one.
        /// </summary>
        Left = -1,
        Center = 0,
        Right = +1
    }

    /// <summary>
    /// 相对生成的记录
    /// </summary>
    public struct ObjectSpawnData
    {
        /// <summary>
        /// 上一个最大场景
        /// </summary>
        public float largestScene;

        /// <summary>
        /// 是否使用宽缓冲区
        /// </summary>
        public bool useWidthBuffer;

        public int platformAvailableSlotPositions;

        public int section;

        /// <summary>
        /// 是否切换部分
        /// </summary>
        public bool sectionTransition;

        public int prevSection;
    }
}

namespace Cyvezo.InfiniteRunner.Player
{
    /// <summary>
    /// 玩家引导
    /// </summary>
    public enum PlayerGuideEvent
    {
        Run_Left,
        Run_Right,
        Run_Up,
        Run_Down,
        Run_At
    }

    public delegate void PlayerGuideDelegate(PlayerGuideEvent guideEvent);

    public delegate void PowerupActiveDelegate(PowerupControllerAbstract controller);
    //控制外部的相关碰撞器的调度程序
    public delegate void CollidableObjectOnTrigger(CollidableObject obj);
}
