/*
 * Lays scenes end to end along z ahead of the player and removes them behind, each carrying a
 * platform from the current difficulty container. OnMove drives it: every 2 units it spawns,
 * retires and wakes scenes, then raycasts for the scene under the player to raise
 * SceneChangeEvent. Distance, the far end of the laid track, grows with each scene, and the three
 * queues keep scenes and platforms in z order. Init and StartGame must run first; GameOver empties
 * everything, and GeneratorDieScene inserts a scene under the player and re-lays the track.
 */
using System.Collections.Generic;
using System.Linq;
using Cyvezo.Common.Utilities;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class SceneManager
    {

        protected GameAbstract mGame;
        /// <summary>
        /// Set only in StartGame; while it is null, NeedSpawn always says yes and the destroy, wake
        /// and scene checks do nothing.
        /// </summary>
        protected Transform mPlayerTrans;
        private Queue<PlatformObject> _platformQueue;

        private Queue<PlatformObject> PlatformQueue
        {
            get
            {
                if (_platformQueue == null)
                    _platformQueue = new Queue<PlatformObject>();
                return _platformQueue;
            }
        }


        private Queue<SceneObject> _sceneQueue;

        private Queue<SceneObject> SceneQueue
        {
            get
            {
                if (_sceneQueue == null)
                    _sceneQueue = new Queue<SceneObject>();
                return _sceneQueue;
            }
        }

        /// <summary>
        /// 记录生成场景累计距离
        /// </summary>
        public int Distance;

        private PlatformGroupContainer oldSceneContainer;
        /// <summary>
        /// A scene is laid while the track end is at most SpawnDis ahead of the player, and a
        /// hidden scene is shown once its centre is less than SpawnDis ahead; a scene or platform
        /// is put away once the player is more than DestoryDis past its far edge.
        /// </summary>
        public int SpawnDis = 300;
        public int DestoryDis = 50;

        private float tempMoveDistance = 0f;

        #region 单例

        private static volatile SceneManager _instance = null;
        private static readonly object _lockHelper = new object();

        public static SceneManager GetInstance()
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new SceneManager();
                    }
                }
            }

            return _instance;
        }

        #endregion 单例

        public SceneManager()
        {
        }

        public void Init(GameAbstract game)
        {
            mGame = game;
        }

        internal void StartGame()
        {
            mPlayerTrans = mGame.CurrentPlayer.Trans;
        }

        /// <summary>
        /// Puts the queued scenes and platforms away, clears the queues and resets Distance, so the
        /// next run lays scenes from z = 0 again.
        /// </summary>
        public void GameOver()
        {
            foreach (PlatformObject platform in PlatformQueue)
                platform.Deactivate();
            foreach (SceneObject scene in SceneQueue)
                scene.Deactivate();
            Distance = 0;
            SceneQueue.Clear();
            CacheSceneQueue.Clear();
            PlatformQueue.Clear();
            cacheOldSceneID=-1;
            cheackScene = true;
            DifficultyManager.GetInstance().RestManager();
        }

        public void OnMove(float moveDistance)
        {
            tempMoveDistance += moveDistance;

            // Work runs only after more than 2 units have built up, and the excess is dropped:
            // moves of 0.9 trigger on the third call (2.7) and the count restarts from 0.
            if (tempMoveDistance > 2f)
            {
                tempMoveDistance = 0;
                SpawnObjectRun();
                CheackCurentScene();
            }
        }

        #region 检查侧僵和增加group

        private bool NeedSpawn()
        {
            if (mPlayerTrans == null) return true;
            // Example: track end 400 and player at z 120 leave 280, which is at most 300, so one
            // more scene is laid; only one is laid per call, so a long gap fills over several
            // calls.
            return Distance - mPlayerTrans.position.z <= SpawnDis;
        }

        /// <summary>
        /// Scenes laid hidden, waiting to be shown as the player nears them; only the head is
        /// checked and at most one is shown per call, so they wake in laying order.
        /// </summary>
        private Queue<Transform> CacheSceneQueue = new Queue<Transform>();

        /// <summary>
        /// 检查场景是否需要激活
        /// </summary>
        private void CheackActiveScene()
        {
            if (CacheSceneQueue.Count <= 0) return;
            Transform t = CacheSceneQueue.First();
            if (t == null || mPlayerTrans == null) return;
            float distance = t.position.z - mPlayerTrans.position.z;
            if (distance < SpawnDis)
            {
                CacheSceneQueue.Dequeue().gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// 判断场景是否需要当前帧需要销毁
        /// </summary>
        /// <returns></returns>
        private bool SceneNeedDestory()
        {
            if (SceneQueue.Count <= 0 || mPlayerTrans == null) return false;

            SceneObject so = SceneQueue.ElementAt(0);
            if (so == null) return false;
            // The front scene goes once the player is more than DestoryDis past its far edge:
            // centre 100 and length 60 give a far edge of 130, so at player z 181 (51 past) it is
            // put away.
            return mPlayerTrans.position.z - (so.transform.position.z + so.Size.z / 2f) > DestoryDis;
        }


        /// <summary>
        /// 判断底板是否需要当前销毁
        /// </summary>
        /// <returns></returns>
        private bool PlatformNeedDestory()
        {
            if (PlatformQueue.Count <= 0 || mPlayerTrans == null) return false;

            PlatformObject platform = PlatformQueue.ElementAt(0);
            if (platform == null) return false;
            // Checked on its own, with the platform's own centre and length, apart from the scene
            // check.
            return mPlayerTrans.position.z - (platform.transform.position.z + platform.Size.z / 2f) > DestoryDis;
        }

        #endregion

        internal void SpawnObjectRun()
        {
            // At most one scene is laid, one scene and one platform put away and one hidden scene
            // shown per call.
            if (NeedSpawn())
            {
                //再生成一段
                GeneratorScene();
            }

            if (SceneNeedDestory())
            {
                SceneObject so = SceneQueue.Dequeue();
                so.Deactivate();
            }

            if (PlatformNeedDestory())
            {
                PlatformObject platform = PlatformQueue.Dequeue();
                platform.Deactivate();
            }

            CheackActiveScene();
        }

        /// <summary>
        /// 生成一个场景
        /// </summary>
        public void GeneratorScene(bool useActive=true)
        {
            PlatformGroupContainer container = DifficultyManager.GetInstance().GetPlatformContainer();
            if (container == null) return;
            int plataReferenceID = container.RodomSpawn();
            Transform plat = PlatformFactory.GetInstance().Spawn(plataReferenceID);
            Transform sce = SceneFactory.GetInstance().Spawn(container.SceneID);
            if (sce == null)
            {
                // Before any scene has spawned there is none to fall back to: the platform is put
                // away and nothing is laid.
                if (oldSceneContainer == null)
                {
                    if (plat != null) plat.GetComponent<PlatformObject>().Deactivate();
                    return;
                }
                // The last container whose scene did spawn supplies the scene, while the platform
                // still comes from the new container.
                sce = SceneFactory.GetInstance().Spawn(oldSceneContainer.SceneID);
            }
            else
            {
                oldSceneContainer = container;
            }

            PositionScene(plat, sce,useActive);
        }

        private SceneObject cacheScene;

        /// <summary>
        /// 场景位置管理
        /// </summary>
        /// <param name="plat"></param>
        /// <param name="sce"></param>
        /// <param name="useActive">初始化为true，第二个场景开启为false而不激活</param>
        private void PositionScene(Transform plat, Transform sce,bool useActive=true)
        {
            SceneObject so = sce.GetComponent<SceneObject>();
            // cacheScene holds the first scene ever laid; any later scene with another RealID
            // turns scene checking back on so CheackCurentScene raycasts again.
            if (cacheScene==null)
                cacheScene = so;
            else if(cacheScene.RealID!=so.RealID)
                cheackScene = true;
            SceneQueue.Enqueue(so);
            // With useActive false the scene is neither queued for waking nor hidden below, so it
            // stays as spawned.
            if(useActive) CacheSceneQueue.Enqueue(sce);

            if (plat != null)
            {
                PlatformObject plo = plat.GetComponent<PlatformObject>();
                PlatformQueue.Enqueue(plo);
                // The platform becomes a child of the scene, which lets GetCurentScene climb from
                // a hit floor to the scene.
                plat.parent = sce;

                plo.SceneID = so.RealID;
                plat.localPosition = plo.centerOffset;
            }
           
            

            BoxCollider sceCollider = so.GetComponent<BoxCollider>();
            float size = sceCollider.size.z;
            //位置偏移
            Vector3 originPosition = Vector3.zero;
            // The scene's centre goes half its truncated length past the track end: from Distance
            // 0 a length of 61 puts it at z 30 and moves Distance to 61; a following length of 40
            // lands at 81, Distance 101.
            originPosition.z = Distance + (int) (size / 2);
            sce.position = originPosition;
            // Scenes laid while Distance is 20 or less stay visible; later ones start hidden and
            // are shown by CheackActiveScene.
            if (Distance > 20&&useActive)
                sce.gameObject.SetActive(false);

            Distance += (int) size;
        }

        public void GeneratorDieScene()
        {
            // GetDiePlatform is asked twice, once for the platform and once for the scene ID.
            int platformId = DifficultyManager.GetInstance().GetDiePlatform().RodomSpawn();
            Transform plat = PlatformFactory.GetInstance().Spawn(platformId);
            int sceneId = DifficultyManager.GetInstance().GetDiePlatform().SceneID;
            Transform sce = SceneFactory.GetInstance().Spawn(sceneId);
            OndiePositionScene(plat, sce);
        }

        private void OndiePositionScene(Transform plat, Transform sce)
        {
            SceneObject so = sce.GetComponent<SceneObject>();
            // Queue has no insert, so it is rebuilt through a list; the new platform goes in after
            // the platforms of the scenes before the insert, and of scenes already gone.
            List<SceneObject> sceneList = SceneQueue.ToList();
            // The new scene takes the index of the scene under the player, and that scene and the
            // ones after it move one further along.
            int index = GetInsertIndex(sceneList);
            sceneList.Insert(index, so);
            SceneQueue.Clear();
            for (int i = 0; i < sceneList.Count; i++)
            {
                SceneQueue.Enqueue(sceneList[i]);
            }

            if (plat != null)
            {
                PlatformObject plo = plat.GetComponent<PlatformObject>();
                List<PlatformObject> platformList = PlatformQueue.ToList();
                PlatformQueue.Clear();
                platformList.Insert(platformList.Count(p => sceneList.IndexOf(p.transform.parent.GetComponent<SceneObject>()) < index), plo);
                for (int i = 0; i < platformList.Count; i++)
                {
                    PlatformQueue.Enqueue(platformList[i]);
                }
                platformList.Clear();

                plat.parent = sce;

                plo.SceneID = so.RealID;
                plat.localPosition = plo.centerOffset;
            }

            // All scenes are laid again from z 0 in queue order. Example: A (60) and B (80) with
            // the player inside B give index 1; a new D (40) puts A at 30, D at 80 and B at 140,
            // Distance ending at 180.
            Distance = 0;
            for (int i = 0; i < SceneQueue.Count; i++)
            {
                BoxCollider sceCollider = SceneQueue.ElementAt(i).GetComponent<BoxCollider>();
                float size = sceCollider.size.z;
                //位置偏移
                Vector3 originPosition = Vector3.zero;
                originPosition.z = Distance + (int)(size / 2);
                SceneQueue.ElementAt(i).transform.position = originPosition;

                if (i == index)
                {
                    // The player restarts at the near edge of the inserted platform (of the scene
                    // when no platform spawned), with the camera 5 units behind.
                    var platStart = plat != null ? plat.transform.position.z - plat.GetComponent<BoxCollider>().size.z / 2.0f : Distance;
                    PlayerController player = mGame.CurrentPlayer as PlayerController;
                    if (player != null)
                    {
                        player.DieReset(new Vector3(0, 0, platStart));
                        player.mCamController.ResetZ(player.Trans.position.z - 5);
                    }

                }
                Distance += (int) size;
            }
        }

        /// <summary>
        /// Returns the index of the scene whose z span strictly contains the player; start holds
        /// the far edge and end the near one. A player on a seam or outside every scene gets 0,
        /// putting the new scene first.
        /// </summary>
        private int GetInsertIndex(List<SceneObject> tempSceneList)
        {
            for (int i = 0; i < tempSceneList.Count; i++)
            {
                BoxCollider colliderSize = tempSceneList[i].GetComponent<BoxCollider>();
                float start = colliderSize.size.z / 2 + tempSceneList[i].transform.position.z;
                float end = tempSceneList[i].transform.position.z - colliderSize.size.z / 2;
                if (mPlayerTrans.position.z < start && mPlayerTrans.position.z > end)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Starts as an empty handler and is static, so subscribers are shared by every instance.
        /// </summary>
        private static SceneChangeDelegate sceneChangeEvent = (scene => { });

        public static event SceneChangeDelegate SceneChangeEvent
        {
            add { sceneChangeEvent += value; }
            remove { sceneChangeEvent -= value; }
        }

        public void ExecuteSceneChange(SceneObject scene)
        {
            if (sceneChangeEvent != null)
            {
                sceneChangeEvent(scene);
            }
            // Raising the event turns checking off until PositionScene lays a scene differing from
            // cacheScene or GameOver turns it on.
            cheackScene = false;
        }

        private int cacheOldSceneID = -1;

        private bool cheackScene = true;
        /// <summary>
        /// 这里要射线检测找到场景 和包含它的底板所在的组 现在group已经没有了 
        /// </summary>
        private void CheackCurentScene()
        {
            if (!cheackScene) return;
            SceneObject curentSceneObject = GetCurentScene();
            if (curentSceneObject == null) return;
            // The first scene found after a reset is always announced; afterwards only a change of
            // RealID is.
            if (cacheOldSceneID == -1)
            {
                ExecuteSceneChange(curentSceneObject);
                cacheOldSceneID = curentSceneObject.RealID;
            }
            else
            {
                if (cacheOldSceneID != curentSceneObject.RealID)
                {
                    cacheOldSceneID = curentSceneObject.RealID;
                    ExecuteSceneChange(curentSceneObject);
                }
            }
        }

        private SceneObject GetCurentScene(bool debug = false)
        {
            if (IREntry.Instance == null || IREntry.Instance.LayerManager == null || mPlayerTrans==null)
                return null;
            // Only the floor layer is hit; the ray goes straight down from the player with no
            // length limit.
            int mask = LayerMaskHelper.OnlyIncluding(IREntry.Instance.LayerManager.FloorLayer);
            Vector3 start = mPlayerTrans.position;
            Vector3 dir = -mPlayerTrans.up;
            RaycastHit hit;

            if (Physics.Raycast(start, dir, out hit, Mathf.Infinity, mask))
            {
                if (hit.transform != null)
                {
                    // The SceneObject is taken from the hit transform's grandparent; with no
                    // SceneObject there, the result is null.
                    if (hit.transform.parent.parent != null)
                    {
                        SceneObject scene = hit.transform.parent.parent.GetComponent<SceneObject>();
                        if (scene != null)
                        {
                            return scene;
                        }
                    }
                }
            }

            return null;
        }
    }

}
