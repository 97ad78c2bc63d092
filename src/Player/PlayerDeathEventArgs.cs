/*
 * Data that goes with a player death to the animation, the reaction proxies and the death
 * subscribers.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public class PlayerDeathEventArgs
    {
        /// <summary>
        /// 若角色死于障碍物攻击，根据该向量进行击飞动画
        /// </summary>
        public Vector3 moveDirection;
        public bool IsChangingSlot;
    }
}
