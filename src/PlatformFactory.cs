/*
 * Lazily created singleton that spawns platforms from a SpawnPool by RealID. Init must run first.
 * It scans every prefab in the pool and records each PlatformObject under its RealID. Spawn then
 * takes the registered prefab's transform from the pool and gives the new instance the pool and a
 * refresh frame count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cyvezo.Common.ObjectPool;
using Cyvezo.Common.Extensions;

namespace Cyvezo.InfiniteRunner
{
    public class PlatformFactory
    {
        #region 单例

        private static volatile PlatformFactory _instance = null;
        private static readonly object _lockHelper = new object();

        /// <summary>
        /// Double-checked locking. The volatile field together with the second null check inside
        /// the lock ensures only one instance is created when several threads call this.
        /// </summary>
        public static PlatformFactory GetInstance()
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    { 
                        _instance = new PlatformFactory();
                    }
                }
            }
            return _instance;
        }
        public PlatformFactory()
        {
        }
        #endregion

        private Dictionary<int, PlatformObject> _platformMap;
        private Dictionary<int, PlatformObject> PlatformMap
        {
            get
            {
                if (_platformMap == null)
                    _platformMap = new Dictionary<int, PlatformObject>();

                return _platformMap;
            }
        }
        private SpawnPool _pool;
        int refreshObjectFrame;

        public void Init(SpawnPool pool, int _refreshObjectFrame)
        {
            _pool = pool;
            // A configured value of 0 falls back to 2.
            refreshObjectFrame = _refreshObjectFrame == 0 ? 2 : _refreshObjectFrame;
            // Prefabs that are missing or have no PlatformObject are logged and skipped.
            for (int i = 0; i < _pool._perPrefabPoolOptions.Count; i++)
            {
                Transform prefab = _pool.GetPrefab(i);
                if (prefab == null)
                {
                    Debug.LogError("this Index ["+i+"]is null in PlatformPool");
                    continue;
                }
                else
                {
                    PlatformObject platform = prefab.GetComponent<PlatformObject>();
                    if (platform == null)
                    {
                        Debug.LogError("this Index ["+i + "]is null in PlatformPool");
                        continue;
                    }
                    else
                    {
                        // When two prefabs share a RealID, the first one in pool order is kept and
                        // later ones are ignored.
                        if (!PlatformMap.ContainsKey(platform.RealID))
                        {
                            PlatformMap.Add(platform.RealID, platform);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An unknown id returns null without touching the pool.
        /// </summary>
        public Transform Spawn(int id)
        {
            if (!PlatformMap.ContainsKey(id))
                return null;
            Transform tempTran = _pool.Spawn(PlatformMap[id].transform);
            SetInfo(tempTran);
            return tempTran;
        }

        /// <summary>
        /// The pool is set on each spawn so a later Deactivate returns the platform to this pool.
        /// The platform's preset objects are refreshed for reuse.
        /// </summary>
        private void SetInfo(Transform platform)
        {
            var po = platform.GetComponent<PlatformObject>();
            if (po != null)
            {
                po.SetPool(_pool);
                po.RefreashObjects(refreshObjectFrame);
            }
        }
    }
}
