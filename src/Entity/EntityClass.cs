/*
 * Plain data classes for runner configuration, serializable by Unity and by Newtonsoft JSON.
 * Fields marked JsonIgnore hold scene or asset references; JSON never fills them, so other code
 * must assign them. GameEntity also serves as the IGameConfig a game reads at run time. Its public
 * fields come from data, while the selected character, start buff, root, camera, input and DAO sit
 * in private fields. Those are set through its Set methods and exposed only through explicit
 * interface properties.
 */
using Cyvezo.Common.ObjectPool;
using Newtonsoft.Json;
using Cyvezo.InfiniteRunner.Player;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Entity {
    [Serializable]
    public class CharacterEntity
    {
        public int id;
        public string name;
        public string description;
        [JsonIgnore]
        public GameObject prefab;
    }

    [Serializable]
    public class DefaultAudioConfig
    {
        public int minAudioSourceCount;
        public float fadeBgmDuration;

        [JsonIgnore]
        public AudioSource bgSource;
    }

    [Serializable]
    public class DistanceListEntity
    {
        /// <summary>
        /// Ordered segments; DistanceValueList wraps each one as a DistanceValue and searches them
        /// in this order by end distance.
        /// </summary>
        public List<DistanceValueEntity> values = new List<DistanceValueEntity>();
        public bool loop = false; // 是否循环使用整个列表
        public int loopBackToIndex = 0; // 当列表使用尽时，回落到哪个下标
    }

    [Serializable]
    public class DistanceValueEntity {
        public int startDistance;
        public float startValue;
        /// <summary>
        /// When false, the segment holds its start value for every distance from startDistance
        /// onward, whatever endDistance and endValue say.
        /// </summary>
        public bool useEndDistance = false;
        public int endDistance;
        public float endValue;
    }

    [Serializable]
    public class GameEntity : IGameConfig
    {
        public bool godMode;
        public int maxCollisionCount;
        public int maxReviveCount;
        /// <summary>
        /// GameAbstract's AddCollected multiplies each score pickup by this value before applying
        /// the powerup multiple.
        /// </summary>
        public int meterScroe;
        public InfiniteObjectManagerEntity managerConfig;
        public GeneratorEntity generatorConfig;

        /// <summary>
        /// Neither serializer fills private fields under default settings, so these values exist
        /// only after the setters run.
        /// </summary>
        int mSelectedCharacterId;

        GameObject mRoot;
        IRunnerCam mCam;
        IPlayerInput mInput;
        DAO.IGameDAO mGameDao;

        int mStartBuffId;

        public void SetCharacterId(int id)
        {
            mSelectedCharacterId = id;
        }
        int IGameConfig.SelectedCharacterId
        {
            get { return mSelectedCharacterId; }
        }
        public void SetStartBuffId(int id) {
            mStartBuffId = id;
        }
        int IGameConfig.StartBuffId
        {
            get { return mStartBuffId; }
        }
        public void SetRoot(GameObject root)
        {
            mRoot = root;
        }

        /// <summary>
        /// The setter writes the public godMode field, so toggling god mode through a game changes
        /// this config object.
        /// </summary>
        bool IGameConfig.GodMode
        {
            get
            {
                return godMode;
            }
            set{
                godMode = value;
            }
        }
        int IGameConfig.MaxReviveCount
        {
            get { return maxReviveCount; }
        }
        int IGameConfig.MeterScore
        {
            get { return meterScroe; }
        }
        GameObject IGameConfig.Root
        {
            get { return mRoot; }
        }

        Player.IRunnerCam IGameConfig.Cam
        {
            get { return mCam; }
        }

        IPlayerInput IGameConfig.PlayerInput
        {
            get { return mInput; }
        }

        DAO.IGameDAO IGameConfig.DAO
        {
            get { return mGameDao; }
        }
        public void SetCam(IRunnerCam cam) {
            mCam = cam;
        }
        public void SetInput(IPlayerInput input) {
            mInput = input;
        }
        public void SetGameDAO(DAO.IGameDAO dao) {
            mGameDao = dao;
        }
    }

    [Serializable]
    public class GeneratorEntity
    {

        public float slotDistance;
        public int spawnHorizon = 300; // 生成距离为 300 米
        public int removeHorizon = 300; // 回收距离为 300 米
    }

    [Serializable]
    public class InfiniteObjectManagerEntity {
        public int RefreshObjectFrame = 2;

        [JsonIgnore]
        public SpawnPool platformsPool;
        [JsonIgnore]
        public SpawnPool scenesPool;
        [JsonIgnore]
        public DifficultyConfig difficultyGroup;
        [JsonIgnore]
        public SpawnPool collidableObjectPool;
        [JsonIgnore]
        public PreproccessData[] PreproccessGroup;
    }

    [Serializable]
    public class IREntryEntity
    {
        public DAO.Impl.IREntryDAOConfig defaultDaoConfig;
    }

    [Serializable]
    public class SectionSelectionEntity
    {
        public SectionSelectionType sectionSelectionType;
        public bool useSectionTransitions;
        public int startSection;
        public int endSection;
        public DistanceListEntity sectionList;
    }
}
