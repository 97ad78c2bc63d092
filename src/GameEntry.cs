using System.Collections.Generic;
using System.IO;
using Cyvezo.Common.ObjectPool;
using Cyvezo.InfiniteRunner.DAO.Impl;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Implements;
using Cyvezo.InfiniteRunner.Player;
using Newtonsoft.Json;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// The component the scene starts the game with. The configs come from the JSON shipped in
    /// Config/; the scene's references come from the fields below.
    /// </summary>
    public class GameEntry : MonoBehaviour
    {
        #region scene references
        /// <summary>
        /// Character prefabs, by the character id of IREntryEntity.json.
        /// </summary>
        public List<EditorObjectData> characterPrefabs = new List<EditorObjectData>();
        public List<PowerupControllerAbstract> powerups = new List<PowerupControllerAbstract>();
        public int characterId = 1;
        /// <summary>
        /// A PowerUpType from 0 to 11 is active at the start; -1 for none.
        /// </summary>
        public int startBuffId = -1;

        public GameObject root;
        public CameraController cam;
        public PlayerInputAbstract input;
        public AudioSource bgSource;

        public SpawnPool scenesPool;
        public SpawnPool platformsPool;
        public SpawnPool collidableObjectPool;
        public DifficultyConfig difficultyConfig;
        #endregion

        private void Awake()
        {
            IREntryEntity entryConfig = ReadConfig<IREntryEntity>("IREntryEntity");
            foreach (CharacterEntity character in entryConfig.defaultDaoConfig.characters)
            {
                EditorObjectData data = characterPrefabs.Find(item => item.ID == character.id);
                if (data != null)
                    character.prefab = data.prefab;
            }
            entryConfig.defaultDaoConfig.powerups = powerups;

            new DefaultIREntry(entryConfig).Init();
        }

        private void Start()
        {
            GameEntity gameConfig = ReadConfig<GameEntity>("GameEntity");
            gameConfig.managerConfig.scenesPool = scenesPool;
            gameConfig.managerConfig.platformsPool = platformsPool;
            gameConfig.managerConfig.collidableObjectPool = collidableObjectPool;
            gameConfig.managerConfig.difficultyGroup = difficultyConfig;

            GameDAOConfig daoConfig = ReadConfig<GameDAOConfig>("GameDAOConfig");
            daoConfig.defaultAudio.bgSource = bgSource;

            gameConfig.SetRoot(root);
            gameConfig.SetCam(cam);
            gameConfig.SetInput(input);
            gameConfig.SetGameDAO(new GameDAO(daoConfig));
            gameConfig.SetCharacterId(characterId);
            gameConfig.SetStartBuffId(startBuffId);

            RunnerGame game = ((GameManager)IREntry.Instance.GameManager).CreateGame(gameConfig);
            game.Init();
            // Without a runner (its error is logged by Init) there is no run to start.
            if (game.CurrentPlayer == null)
                return;

            // The first section goes down before the run, so the runner starts on a platform; a
            // Reset would also end the start buff that Init activated.
            game._Generator.spawnObjectRun(false);
            game.StartGame(false);
        }

        /// <summary>
        /// Reads Config/NAME.json, shipped inside this assembly.
        /// </summary>
        public static T ReadConfig<T>(string name)
        {
            using (Stream stream = typeof(GameEntry).Assembly.GetManifestResourceStream("Config." + name + ".json"))
            using (StreamReader reader = new StreamReader(stream))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }
    }
}
