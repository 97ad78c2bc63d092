/*
 * Process-wide singleton that counts gameplay behaviours by type during one game session and
 * forwards every addition to subscribers. GameAbstract calls Startup at game start, which replaces
 * the counts with an empty map. It calls Terminate at game over, after which AddBebaviorCount does
 * nothing. Subscribers survive across sessions because only the map is reset.
 */
using System.Collections.Generic;

namespace Cyvezo.InfiniteRunner
{
    public class GameBebaviorManager
    {
        #region 线程安全的单例模式
        private static volatile GameBebaviorManager _instance = null;
        private static readonly object _lockHelper = new object();
        /// <summary>
        /// Double-checked locking; the volatile field keeps another thread from seeing a partly
        /// built instance.
        /// </summary>
        public static GameBebaviorManager GetInstance()
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new GameBebaviorManager();
                    }
                }
            }
            return _instance;
        }
        #endregion

        private Dictionary<BebaviorType, int> BebaviorCountMap;

        public void Startup()
        {
            BebaviorCountMap = new Dictionary<BebaviorType, int>();
        }

        public void Terminate()
        {
            BebaviorCountMap = null;
        }

        private GameBebaviorDelegate gameBebaviorHandler = delegate { };

        public event GameBebaviorDelegate GameBebaviorHandler
        {
            add { gameBebaviorHandler += value; }
            remove { gameBebaviorHandler -= value; }
        }

        /// <summary>
        /// Handlers receive the increment, not the running total: two default calls for one type
        /// store 2 but dispatch 1 each time.
        /// </summary>
        public void AddBebaviorCount(BebaviorType type, int count = 1)
        {
            if (BebaviorCountMap == null)
                return;
            if (!BebaviorCountMap.ContainsKey(type))
            {
                BebaviorCountMap.Add(type, count);
            }
            else
            {
                BebaviorCountMap[type] += count;
            }

            DispenseBebavior(type, count);
        }

        private void DispenseBebavior(BebaviorType type, int count )
        {
            if (gameBebaviorHandler != null)
            {
                gameBebaviorHandler(type, count);
            }
        }
    }
}
