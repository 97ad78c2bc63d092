// Plays Unity's part: builds in code the scene and prefabs that the Unity editor would hold.
using System.Collections.Generic;
using Cyvezo.Common;
using Cyvezo.Common.ObjectPool;
using Cyvezo.InfiniteRunner;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Implements;
using Cyvezo.InfiniteRunner.Player;
using Cyvezo.InfiniteRunner.Player.Powerup.Implements;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scene: camera, input, root with its audio sources, pools, difficulty levels and the
    /// entry, built under an inactive holder and then activated, as Unity loads a scene. Prefabs
    /// are kept under an inactive holder of their own.
    /// </summary>
    public class SceneBuilder
    {
        /// <summary>
        /// Layer numbers 8 to 13 sit above Unity's built-in layers 0 to 7 and must stay within
        /// 0..31, the only range GameObject.layer accepts. Build pairs each one with its
        /// LayerManager name before any object is given a layer.
        /// </summary>
        public const int PlatformLayer = 8, PlayerLayer = 9, ObstacleLayer = 10, FloorLayer = 11, WallLayer = 12, CoinMagnetLayer = 13;
        /// <summary>
        /// Six rows of RowLength 5 exactly fill one PlatformLength of 30. The same 30 is the z size
        /// of every platform, scene and floor box.
        /// </summary>
        public const float PlatformLength = 30, RowLength = 5;

        /// <summary>
        /// A platform per string: six rows of three lanes (left, centre, right), five metres apart.
        /// '.' empty, C coin, O obstacle (back to the previous lane), X deadly obstacle, B box, and
        /// power-ups G god mode, 2 ×2 coins, S ×2 score, J super jump, M coin magnet, H HP reply.
        /// </summary>
        public static readonly string[] DefaultTrack =
        {
            "... ... ... ... ... ...",
            ".C. .C. .C. ... .O. ...",
            "C.. C.. .G. ... ..B ...",
            "..C ..C .2. .C. O.O ...",
            ".C. .M. ... CCC .S. ...",
            "... .J. ... X.X ... ...",
        };

        /// <summary>
        /// Stays inactive for good, so prefab components built under it are never woken.
        /// </summary>
        public GameObject Prefabs;
        /// <summary>
        /// Inactive until the caller activates it. Then every scene component gets Awake and
        /// OnEnable together, walking the tree depth first in child order.
        /// </summary>
        public GameObject World;
        public GameEntry Entry;
        public CameraController Cam;
        public KeyboardInput Input;
        public GameObject Root;
        /// <summary>
        /// The runner prefab under Prefabs, registered with the entry as character ID 1.
        /// </summary>
        public GameObject Character;
        /// <summary>
        /// One per track string, in track order, so element i has RealID i + 1.
        /// </summary>
        public List<PlatformObject> PlatformPrefabs = new List<PlatformObject>();

        /// <summary>
        /// Maps a track character to its prefab. It must be filled before any platform is built.
        /// Any character missing from it, '.' included, leaves that cell empty.
        /// </summary>
        private Dictionary<char, GameObject> mCollidables = new Dictionary<char, GameObject>();

        /// <summary>
        /// Defines the layers the project settings would and builds the scene. Levels: the guide
        /// (first platform, scene 1), level 1 (platforms 1-3, scene 1), level 2 (the rest, scene 2);
        /// the respawn section is the first platform. Activate World to start the game.
        /// </summary>
        public static SceneBuilder Build(params string[] track)
        {
            // Each layer number is registered before anything is built, so every layer assignment
            // below already has its LayerManager name.
            UnityHost.DefineLayer(PlatformLayer, LayerManager.PLATFORM_NAME);
            UnityHost.DefineLayer(PlayerLayer, LayerManager.PLAYER_NAME);
            UnityHost.DefineLayer(ObstacleLayer, LayerManager.OBSTACLE_NAME);
            UnityHost.DefineLayer(FloorLayer, LayerManager.FLOOR_NAME);
            UnityHost.DefineLayer(WallLayer, LayerManager.WALL_NAME);
            UnityHost.DefineLayer(CoinMagnetLayer, LayerManager.COIN_MAGNET);

            SceneBuilder builder = new SceneBuilder();
            // Build() with no arguments falls back to DefaultTrack. Any other count of strings
            // gives that many platforms.
            builder.build(track.Length > 0 ? track : DefaultTrack);
            return builder;
        }

        private void build(string[] track)
        {
            // Both holders are switched off before any child exists, so AddComponent below never
            // runs Awake or OnEnable while the scene is being assembled.
            Prefabs = new GameObject("Prefabs");
            Prefabs.SetActive(false);
            World = new GameObject("World");
            World.SetActive(false);

            // Must come before the platform loop, which looks characters up in mCollidables.
            buildCollidables();
            Character = buildCharacter();

            // Camera, input and root
            GameObject camObject = child(World, "Camera", new Vector3(0, 4, 6));
            // Pitch 10 and yaw 180 turn the camera from z = 6 back toward the origin, tilted
            // slightly down.
            camObject.transform.rotation = Quaternion.Euler(10, 180, 0);
            camObject.AddComponent<Camera>();
            camObject.AddComponent<CameraShake>();
            Cam = camObject.AddComponent<CameraController>();
            Cam.inGamePosition = new Vector3(0, 3, -6);
            Cam.inGameRotation = new Vector3(15, 0, 0);
            Cam.smoothMoveTime = 0.1f;
            Cam.onStartSmoothMoveTime = 0.5f;
            Cam.moveSpeed = 0.5f;
            Cam.rotationSpeed = 5;
            Cam.steadyHeight = true;
            Cam.speedStrength = 0.2f;
            Cam.attentuation = 0.5f;

            Input = child(World, "Input", Vector3.zero).AddComponent<KeyboardInput>();
            Root = child(World, "Root", Vector3.zero);
            Root.AddComponent<AudioSource>();
            Root.AddComponent<AudioSource>();
            AudioSource music = child(World, "Music", Vector3.zero).AddComponent<AudioSource>();
            // The clip carries only a name and a 60 second length.
            music.clip = new AudioClip { name = "bgm", length = 60 };
            music.volume = 0.8f;

            // Scenes and platforms
            SpawnPool scenesPool = child(World, "ScenesPool", Vector3.zero).AddComponent<SpawnPool>();
            // Scene prefabs are added as IDs 1 then 2, the SceneID values the levels below refer
            // to.
            scenesPool._perPrefabPoolOptions.Add(new PrefabPool { prefab = buildScene(1).transform });
            scenesPool._perPrefabPoolOptions.Add(new PrefabPool { prefab = buildScene(2).transform });
            SpawnPool platformsPool = child(World, "PlatformsPool", Vector3.zero).AddComponent<SpawnPool>();
            for (int i = 0; i < track.Length; i++)
            {
                // RealID is i + 1, so track[0] is platform 1, matching the 1-based ReferenceIDs in
                // the difficulty data.
                PlatformObject platform = buildPlatform(i + 1, track[i]);
                PlatformPrefabs.Add(platform);
                platformsPool._perPrefabPoolOptions.Add(new PrefabPool { prefab = platform.transform });
            }
            SpawnPool collidablePool = child(World, "CollidablePool", Vector3.zero).AddComponent<SpawnPool>();

            // Difficulty
            GameObject levels = child(World, "Difficulty", Vector3.zero);
            DifficultyConfig difficulty = levels.AddComponent<DifficultyConfig>();
            int last = track.Length;
            // Level 1 takes platforms 1 to split, and level 2 the rest. With 6 strings, split is
            // 3: level 1 gets 1..3 and level 2 gets 4..6. With 2 strings, split equals last, so
            // level 2 falls back to 1..2 in scene 2. With 1 string, both levels are platform 1.
            int split = System.Math.Min(3, last);
            difficulty.GuideDifficulty = level(levels, "Guide", 1, 1, 1);
            // The respawn container hangs straight under Difficulty, outside any template.
            difficulty.DiePlatform = container(levels, "Respawn", 1, 1);
            difficulty.DifficultyGroup = new[]
            {
                level(levels, "Level1", 1, split, 1),
                level(levels, "Level2", split < last ? split + 1 : 1, last, 2),
            };

            // Entry last, so that its Start comes after the others'
            Entry = child(World, "Entry", Vector3.zero).AddComponent<GameEntry>();
            // The character's prefab is the inactive runner under Prefabs, listed as ID 1.
            Entry.characterPrefabs.Add(new EditorObjectData { ID = 1, prefab = Character });
            Entry.powerups.AddRange(buildPowerupControllers());
            Entry.root = Root;
            Entry.cam = Cam;
            Entry.input = Input;
            Entry.bgSource = music;
            Entry.scenesPool = scenesPool;
            Entry.platformsPool = platformsPool;
            Entry.collidableObjectPool = collidablePool;
            Entry.difficultyConfig = difficulty;
        }

        /// <summary>
        /// A GUI key receiver in the scene; set the platform before World is activated, since its
        /// Awake decides whether it listens.
        /// </summary>
        public GUIClickEventReceiver AddClickReceiver(GUIClickType type, KeyCode key)
        {
            // If World is already active, AddComponent runs this receiver's Awake at once, before
            // clickType and keyTrigger are assigned on the next lines.
            GUIClickEventReceiver receiver = child(World, "GUI " + type, Vector3.zero).AddComponent<GUIClickEventReceiver>();
            receiver.clickType = type;
            receiver.keyTrigger = key;
            return receiver;
        }

        #region helpers
        /// <summary>
        /// worldPositionStays false keeps local values, so localPosition is always relative to the
        /// parent whatever the parent's pose. A child of an inactive parent stays inactive in the
        /// hierarchy.
        /// </summary>
        private static GameObject child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>
        /// Every prefab is a direct child of the inactive Prefabs holder, at its origin.
        /// </summary>
        private GameObject prefab(string name)
        {
            return child(Prefabs, name, Vector3.zero);
        }

        /// <summary>
        /// Center and size are in the object's local space; isTrigger separates the pickup and
        /// obstacle volumes from solid ones.
        /// </summary>
        private static BoxCollider box(GameObject go, Vector3 center, Vector3 size, bool isTrigger)
        {
            BoxCollider collider = go.AddComponent<BoxCollider>();
            collider.center = center;
            collider.size = size;
            collider.isTrigger = isTrigger;
            return collider;
        }

        /// <summary>
        /// A level with one template that lays the platforms from first to last in order.
        /// </summary>
        private DifficultyRandomData level(GameObject parent, string name, int first, int last, int sceneId)
        {
            // Builds one template (ReferenceID 1, weight 1) whose groups run from first to last
            // inclusive, each tagged with sceneId. For example, level(..., 1, 3, 1) gives
            // Group1..Group3 with ReferenceIDs 1, 2 and 3. If first is greater than last, the
            // template gets no groups.
            GameObject go = child(parent, name, Vector3.zero);
            DifficultyRandomData data = go.AddComponent<DifficultyRandomData>();
            TemplateRandomData template = child(go, "Template", Vector3.zero).AddComponent<TemplateRandomData>();
            template.ReferenceID = 1;
            template.weight = 1;
            List<PlatformGroupContainer> groups = new List<PlatformGroupContainer>();
            for (int id = first; id <= last; id++)
                groups.Add(container(template.gameObject, "Group" + id, id, sceneId));
            template.PlatformGroup = groups.ToArray();
            data.TemplateGroup = new[] { template };
            return data;
        }

        private PlatformGroupContainer container(GameObject parent, string name, int platformId, int sceneId)
        {
            // A group with a single RandomData entry, both carrying the platform's RealID as
            // ReferenceID and weight 1, so there is only one choice.
            GameObject go = child(parent, name, Vector3.zero);
            PlatformGroupContainer group = go.AddComponent<PlatformGroupContainer>();
            group.ReferenceID = platformId;
            group.weight = 1;
            group.SceneID = sceneId;
            RandomData pick = child(go, "Platform" + platformId, Vector3.zero).AddComponent<RandomData>();
            pick.ReferenceID = platformId;
            pick.weight = 1;
            group.PlatformSingeGroup = new[] { pick };
            return group;
        }
        #endregion

        #region prefabs
        /// <summary>
        /// A scene section: its BoxCollider gives its length; the floor lies two levels below it.
        /// </summary>
        private GameObject buildScene(int id)
        {
            GameObject go = prefab("Scene" + id);
            // Centre y 5 with height 10 spans y 0 to 10, 20 wide and one platform long along z.
            box(go, new Vector3(0, 5, 0), new Vector3(20, 10, PlatformLength), false);
            SceneObject scene = go.AddComponent<SceneObject>();
            scene.RealID = id;
            scene.SceneName = "Scene " + id;
            // The floor box is 0.2 thick with the same 20 by 30 footprint as the scene box.
            GameObject floor = child(child(go, "Ground", Vector3.zero), "Floor", new Vector3(0, -2, 0));
            floor.layer = FloorLayer;
            box(floor, Vector3.zero, new Vector3(20, 0.2f, PlatformLength), false);
            return go;
        }

        private PlatformObject buildPlatform(int id, string rows)
        {
            GameObject go = prefab("Platform" + id);
            go.layer = PlatformLayer;
            // Centre y -0.5 with height 1 puts the top face at y 0. The 6 metre width covers lanes
            // at x = -2, 0 and 2.
            box(go, new Vector3(0, -0.5f, 0), new Vector3(6, 1, PlatformLength), false);
            PlatformObject platform = go.AddComponent<PlatformObject>();
            platform.RealID = id;

            // Groups are split on single spaces, and each is read by its first three characters
            // only. A group shorter than three characters throws IndexOutOfRangeException. Groups
            // past the sixth would place rows beyond the 30 metre platform.
            string[] row = rows.Split(' ');
            for (int r = 0; r < row.Length; r++)
            {
                for (int lane = 0; lane < 3; lane++)
                {
                    GameObject item;
                    if (!mCollidables.TryGetValue(row[r][lane], out item))
                        continue;
                    // Row centre along z. Row 0 sits at -15 + 2.5 = -12.5, and row 2 at -12.5 + 10
                    // = -2.5, where DefaultTrack's third string puts its 'G'.
                    float z = -PlatformLength / 2 + RowLength / 2 + r * RowLength;
                    // Lane 0, 1 and 2 map to x = -2, 0 and 2; the node name joins row and lane,
                    // e.g. "Preset21".
                    GameObject node = child(go, "Preset" + r + lane, new Vector3((lane - 1) * 2, 0, z));
                    // The node keeps a reference to the shared prefab under Prefabs, not a copy.
                    node.AddComponent<PlatformPresetObject>().prefab = item;
                }
            }
            return platform;
        }

        private void buildCollidables()
        {
            GameObject coin = prefab("Coin");
            coin.AddComponent<CoinObject>();
            // GetComponent returns the CoinObject added on the previous line.
            CoinObject coinObject = coin.GetComponent<CoinObject>();
            coinObject.ColliderType = ColliderType.Coin;
            coinObject.rotationSpeed = 5;
            coinObject.speedWhenCollecting = 0.5f;
            coinObject.VoiceClip = new AudioClip { name = "coin", length = 0.3f };
            // A trigger cube of 1 metre centred at y 1, so it spans y 0.5 to 1.5 above the
            // platform top.
            box(coin, new Vector3(0, 1, 0), new Vector3(1, 1, 1), true);
            coin.AddComponent<CoinTrigger>().parent = coinObject;
            mCollidables.Add('C', coin);

            // 'O' and 'X' share one builder and differ only in the trigger type their
            // ObstacleTrigger carries.
            mCollidables.Add('O', obstacle("Obstacle", ObstacleTriggerType.BackToPreviousSlot));
            mCollidables.Add('X', obstacle("DeadlyObstacle", ObstacleTriggerType.Death));

            GameObject chest = prefab("Box");
            BoxCollidableObject boxObject = chest.AddComponent<BoxCollidableObject>();
            boxObject.ColliderType = ColliderType.Box;
            boxObject.GoodsGroup = new[]
            {
                new BoxRandomData { GoodsID = 1, GoodsNum = 100, weight = 3 },
                new BoxRandomData { GoodsID = 2, GoodsNum = 1, weight = 1 },
            };
            // The box's trigger cube rests on the platform top, spanning y 0 to 1.
            box(chest, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), true);
            chest.AddComponent<CollidableTrigger>().parent = boxObject;
            mCollidables.Add('B', chest);

            // Each PowerUpType is used once here, so the prefab names built from the enum, such as
            // "PowerUpGod", stay distinct and no map key repeats. A repeated key would make
            // Dictionary.Add throw.
            mCollidables.Add('G', powerUp(PowerUpType.God));
            mCollidables.Add('2', powerUp(PowerUpType.CoinMultiple_2));
            mCollidables.Add('S', powerUp(PowerUpType.ScroeMultiple_2));
            mCollidables.Add('J', powerUp(PowerUpType.SuperJump));
            mCollidables.Add('M', powerUp(PowerUpType.CoinMagnet));
            mCollidables.Add('H', powerUp(PowerUpType.HPReply));
        }

        private GameObject obstacle(string name, ObstacleTriggerType type)
        {
            GameObject go = prefab(name);
            go.layer = ObstacleLayer;
            ObstacleObject obstacle = go.AddComponent<ObstacleObject>();
            obstacle.ColliderType = ColliderType.Obstacle;
            // A trigger 1.5 wide, 2 tall from y 0 to 2 and 0.5 deep along the run.
            box(go, new Vector3(0, 1, 0), new Vector3(1.5f, 2, 0.5f), true);
            ObstacleTrigger trigger = go.AddComponent<ObstacleTrigger>();
            trigger.parent = obstacle;
            trigger.triggerType = type;
            return go;
        }

        private GameObject powerUp(PowerUpType type)
        {
            // The name is built from the enum member's name, e.g. PowerUpType.SuperJump gives
            // "PowerUpSuperJump".
            GameObject go = prefab("PowerUp" + type);
            PowerUpObject powerUp = go.AddComponent<PowerUpObject>();
            powerUp.ColliderType = ColliderType.PowerUp;
            powerUp.powerUpType = type;
            powerUp.rotationSpeed = 3;
            box(go, new Vector3(0, 1, 0), new Vector3(1, 1, 1), true);
            go.AddComponent<CollidableTrigger>().parent = powerUp;
            return go;
        }

        /// <summary>
        /// The runner: capsule, controller, legacy Animation with every clip PlayerAnimation names,
        /// a coin magnet collider and a ragdoll that stands in for it on death.
        /// </summary>
        private GameObject buildCharacter()
        {
            GameObject go = prefab("Runner");
            go.layer = PlayerLayer;
            // Centre y 1 with height 2 makes the capsule stand from y 0 to 2 on the platform top.
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 1, 0);
            capsule.height = 2;
            capsule.radius = 0.4f;
            Rigidbody body = go.AddComponent<Rigidbody>();
            // A kinematic Rigidbody with every axis frozen, so physics never moves the runner. It
            // is still there because Unity reports trigger contacts only when one side has a
            // Rigidbody.
            body.isKinematic = true;
            body.useGravity = false;
            body.constraints = RigidbodyConstraints.FreezeAll;

            Animation animation = go.AddComponent<Animation>();
            string[] names = { "run", "jump", "slide", "left", "right", "idle", "forward_death", "backward_death", "start" };
            // Lengths pair with names by index. Adding a name without a length at the same index
            // makes lengths[i] throw.
            float[] lengths = { 0.8f, 0.8f, 0.8f, 0.3f, 0.3f, 2f, 1f, 1f, 1.2f };
            for (int i = 0; i < names.Length; i++)
                animation.AddClip(new AnimationClip { name = names[i], length = lengths[i] }, names[i]);
            go.AddComponent<PlayerAnimation>();

            PlayerController controller = go.AddComponent<PlayerController>();
            controller.minRunSpeed = 5;
            controller.jumpCacheTime = 0.3f;
            controller.jumpStartSpeed = 9;
            controller.jumpGravity = -25;
            controller.jumpHeight = 2;
            controller.jumpDuration = 0.8f;
            // The curve goes 0 at t 0, up to 1 at t 0.5, and back to 0 at t 1, a symmetric arc.
            controller.jumpCurve = jumpCurve();
            controller.gravity = -30;
            controller.maxCollisions = 3;
            controller.slowRotationSpeed = 2;
            controller.fastRotationSpeed = 10;
            controller.stumbleSpeedDecrement = 3;
            controller.stumbleDuration = 0.5f;
            controller.slideGravityPlus = -20;
            controller.slideColliderCenterY = 0.5f;

            // Meshes: the runner's and the ragdoll's, with matching bones
            GameObject mesh = child(go, "Mesh", Vector3.zero);
            SkinnedMeshRenderer smr = mesh.AddComponent<SkinnedMeshRenderer>();
            // Hips at y 1 and Head at y 1.7 under Mesh. The ragdoll below repeats these two bone
            // names in the same order.
            smr.bones = new[] { child(mesh, "Hips", new Vector3(0, 1, 0)).transform, child(mesh, "Head", new Vector3(0, 1.7f, 0)).transform };
            controller._renderer = smr;
            GameObject ragdoll = child(go, "Ragdoll", Vector3.zero);
            SkinnedMeshRenderer ragdollSmr = ragdoll.AddComponent<SkinnedMeshRenderer>();
            Transform hips = child(ragdoll, "Hips", Vector3.zero).transform;
            // Only the ragdoll's Hips bone gets a Rigidbody.
            hips.gameObject.AddComponent<Rigidbody>();
            ragdollSmr.bones = new[] { hips, child(ragdoll, "Head", Vector3.zero).transform };
            // The ragdoll is built switched off and the runner's own mesh is left on.
            ragdoll.SetActive(false);
            PlayerRagdollController ragdollController = go.AddComponent<PlayerRagdollController>();
            ragdollController.smr = smr;
            ragdollController.ragdollSMR = ragdollSmr;
            ragdollController.ragdoll = ragdoll;

            GameObject magnet = child(go, "CoinMagnet", new Vector3(0, 1, 0));
            magnet.layer = CoinMagnetLayer;
            // A 7 by 3 by 7 trigger centred at y 1, reaching 3.5 metres to each side and ahead and
            // behind. It starts inactive and is handed to the controller.
            box(magnet, Vector3.zero, new Vector3(7, 3, 7), true);
            magnet.SetActive(false);
            controller.coinMagnetCollider = magnet;
            return go;
        }

        private static AnimationCurve jumpCurve()
        {
            // Each call makes a new curve, so the runner's jump and the super jump never share one
            // AnimationCurve instance.
            return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        }

        /// <summary>
        /// The power-up controllers the IREntry DAO hands out, one prefab per type.
        /// </summary>
        private List<PowerupControllerAbstract> buildPowerupControllers()
        {
            List<PowerupControllerAbstract> list = new List<PowerupControllerAbstract>();
            list.Add(controller<GodModeController>(PowerUpType.God, PowerUpOperateType.Common, 1, 5));
            list.Add(controller<MultipleNumController>(PowerUpType.CoinMultiple_2, PowerUpOperateType.CoinAddtion, 2, 10));
            list.Add(controller<MultipleNumController>(PowerUpType.ScroeMultiple_2, PowerUpOperateType.ScroeAddtion, 2, 10));
            // HP reply reuses MultipleNumController with multiple 1 and duration 1.
            list.Add(controller<MultipleNumController>(PowerUpType.HPReply, PowerUpOperateType.HPAddtion, 1, 1));
            SuperJumpController superJump = controller<SuperJumpController>(PowerUpType.SuperJump, PowerUpOperateType.SuperJump, 1, 10);
            superJump.height = 4;
            superJump.Jumpduration = 1.2f;
            superJump.curve = jumpCurve();
            list.Add(superJump);

            // The magnet controller is built by hand rather than through controller<T>, since it
            // needs the extra item and attachToPath fields. Its MagnetEffect child becomes item.
            GameObject magnet = prefab("CoinMagnetController");
            GameObject item = child(magnet, "MagnetEffect", Vector3.zero);
            CoinMagnetController magnetController = magnet.AddComponent<CoinMagnetController>();
            magnetController.type = PowerUpType.CoinMagnet;
            magnetController.operateType = PowerUpOperateType.CoinMagnet;
            magnetController.duration = 8;
            // "Mesh" is the child name buildCharacter gives the runner's mesh. Renaming one side
            // means renaming the other.
            magnetController.attachToPath = "Mesh";
            magnetController.item = item.transform;
            list.Add(magnetController);
            return list;
        }

        private T controller<T>(PowerUpType type, PowerUpOperateType operateType, int multiple, float duration) where T : PowerupControllerAbstract
        {
            // The prefab name joins the enum name and "Controller", e.g. "GodController", under
            // the inactive Prefabs holder.
            T controller = prefab(type + "Controller").AddComponent<T>();
            controller.type = type;
            controller.operateType = operateType;
            controller.Multiple = multiple;
            controller.duration = duration;
            return controller;
        }
        #endregion
    }
}
