/*
 * Holds the player's relative speed and calls triggerUpdated only when a new value differs from
 * the current one.
 */
using Cyvezo.Common.DAO;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.DAO.Impl
{
    public class PlayerDAO : DaoBase, IPlayerDAO
    {
        private float mSpeed = 0;

        /// <summary>
        /// 相对速度(米/秒)
        /// </summary>
        public float Speed
        {
            set
            {
                // Equal values are ignored, so setting 0 twice raises at most one update.
                if (mSpeed != value)
                {
                    mSpeed = value;
                    triggerUpdated();
                }
            }
        }
    }
}
