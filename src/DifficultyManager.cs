/*
 * Lazily created singleton that hands out platform groups in difficulty order. Init reads the
 * config. Each GetPlatformContainer call returns the next group of the current template, choosing
 * a new template when none is active. On a first-time run that is the guide template; otherwise it
 * is a random template from the current difficulty level, which then advances until it stays at
 * the last level. When a template's groups run out the template is dropped, and the guide is never
 * chosen again by this instance. RestManager starts over from level zero.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 游戏难度控制器
    /// </summary>
    public class DifficultyManager
    {
        public DifficultyManager()
        {
            // 判断是否为第一次进入游戏
            if (PlayerPrefs.GetInt("IsFirstTimeInGame") == 500000)
                IsFirstTimeInGame = false;
            else
                IsFirstTimeInGame = true;
        }
        /// <summary>
        /// 判断是否为第一次进入游戏
        /// </summary>
        public static bool IsFirstTimeInGame = true;

        // 难度配置
        DifficultyConfig _group;
        // 难度组容器
        DifficultyRandomData[] containers;
        // 死亡平台
        private PlatformGroupContainer DiePlatform;
        // 第一次进入游戏时刷新出的场景
        private bool refreashSceneByGuide = true;
        // 场景难度变量
        int difficulty = 0;
        // 随机场景难度组中的索引变量
        int GroupIndex = 0;
        // 单例
        private static volatile DifficultyManager _instance = null;
        // 线程锁
        private static readonly object _lockHelper = new object();
        // 当前模板
        private TemplateRandomData curentTemplate = null;
        // 当前模板对应的组
        private PlatformGroupContainer[] cacheGroups = null;


        /// <summary>
        /// 获取难度管理器实例
        /// </summary>
        /// <returns></returns>
        public static DifficultyManager GetInstance()
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    // Checked again inside the lock so two threads racing here create only one
                    // instance.
                    if (_instance == null)
                    {
                        _instance = new DifficultyManager();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// 引导结束
        /// 设定非第一次进入游戏
        /// </summary>
        public void GuideOver()
        {
            IsFirstTimeInGame = false;
            // Persisting the marker makes later constructions read the flag as false.
            PlayerPrefs.SetInt("IsFirstTimeInGame", 500000);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="config"></param>
        public void Init(Cyvezo.InfiniteRunner.Entity.InfiniteObjectManagerEntity config)
        {
            _group = config.difficultyGroup;
            containers = _group.DifficultyGroup;
            DiePlatform = _group.DiePlatform;
        }

        /// <summary>
        /// 重设难度，场景变量和场景索引
        /// </summary>
        public void RestManager()
        {
            difficulty = 0;
            GroupIndex = 0;
            curentTemplate = null;
            cacheGroups = null;
        }

        /// <summary>
        /// 获取场景难度组模板
        /// </summary>
        /// <returns></returns>
        public PlatformGroupContainer GetPlatformContainer()
        {
            // The index is clamped to the last level before use. Example: with 3 levels,
            // successive templates come from levels 0, 1, 2, 2 and so on.
            if (difficulty >= containers.Length)
            {
                difficulty = containers.Length - 1;
            }

            // 获取当前模板
            if (curentTemplate == null)
            {
                // The guide template does not advance the difficulty.
                if (refreashSceneByGuide && IsFirstTimeInGame)
                {
                    curentTemplate = GetGuideTemplate();
                }
                else
                {
                    curentTemplate = GetTemplate();
                    difficulty++;
                }
            }

            // 解析当前模板
            if (cacheGroups == null && curentTemplate != null)
            {
                cacheGroups = curentTemplate.PlatformGroup;
            }
            return GetRandomPlatform();
        }

        /// <summary>
        /// 获取场景模板
        /// </summary>
        /// <returns></returns>
        public TemplateRandomData GetTemplate()
        {
            DifficultyRandomData container = containers[difficulty].GetComponent<DifficultyRandomData>();
            if (container == null) return null;
            return container.GetTemplate();
        }

        /// <summary>
        /// 获取引导场景模板
        /// </summary>
        /// <returns></returns>
        public TemplateRandomData GetGuideTemplate()
        {
            DifficultyRandomData container = _group.GuideDifficulty.GetComponent<DifficultyRandomData>();
            if (container == null) return null;
            return container.GetTemplate();
        }

        /// <summary>
        /// 从随机数组中获取场景
        /// </summary>
        /// <returns></returns>
        PlatformGroupContainer GetRandomPlatform()
        {

            if (GroupIndex < 0 || GroupIndex >= cacheGroups.Length) return null;

            // Groups come back in array order, one per call.
            PlatformGroupContainer result = cacheGroups[GroupIndex];
            GroupIndex++;
            // 如果GroupIndex已经是数组长度了
            if (GroupIndex == cacheGroups.Length)
            {
                // Dropping the finished template makes the next call choose a new one, and it also
                // turns off the guide path.
                curentTemplate = null;
                cacheGroups = null;
                GroupIndex = 0;
                refreashSceneByGuide = false;
            }
            return result;
        }


        /// <summary>
        /// 获取死亡平台
        /// </summary>
        /// <returns></returns>
        public PlatformGroupContainer GetDiePlatform()
        {
            return DiePlatform;
        }

    }
}
