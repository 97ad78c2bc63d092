/*
 * Singleton that indexes the prefabs of a SpawnPool by their SceneObject RealID and spawns scene
 * instances from them. Init must run before Spawn, which looks the ID up, spawns from the pool at
 * the prefab's own position and rotation, and hands the pool to the new instance.
 */
using Cyvezo.Common.ObjectPool;
using UnityEngine;
using System.Collections.Generic;

namespace Cyvezo.InfiniteRunner
{
    public class SceneFactory
    {
        private Dictionary<int, SceneObject> _sceneMap;

        private SpawnPool _pool;

        #region 单例

        private static volatile SceneFactory _instance = null;
        private static readonly object _lockHelper = new object();

        /// <summary>
        /// Double-checked locking on a volatile field creates one instance even if first called
        /// from several threads.
        /// </summary>
        public static SceneFactory GetInstance()
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new SceneFactory();
                    }
                }
            }

            return _instance;
        }

        #endregion 单例

        public SceneFactory()
        {
        }

        private Dictionary<int, SceneObject> SceneMap
        {
            get
            {
                if (_sceneMap == null)
                    _sceneMap = new Dictionary<int, SceneObject>();
                return _sceneMap;
            }
        }

        public void Init(SpawnPool pool)
        {
            _pool = pool;
            for (var i = 0; i < _pool.PrefabCount; i++)
            {
                var so = _pool.GetPrefab(i).GetComponent<SceneObject>();
                // When two prefabs share a RealID, the first one in pool order is kept.
                if (!SceneMap.ContainsKey(so.RealID))
                {
                    SceneMap.Add(so.RealID, so);
                }
            }
        }

        public SceneObject GetSceneByPlatform(int sceneId)
        {
            if (SceneMap.ContainsKey(sceneId))
            {
                return SceneMap[sceneId];
            }
            else
            {
                return null;
            }
        }

        public Transform Spawn(int sceneID)
        {
            SceneObject so = GetSceneByPlatform(sceneID);
            // An unknown ID yields null; SceneManager.GeneratorScene then falls back to its last
            // scene.
            if (so == null) return null;

            Transform t = _pool.Spawn(so.transform, so.transform.position, so.transform.rotation);
            t.GetComponent<SceneObject>().SetPool(_pool);


            return t;
        }
    }
}
