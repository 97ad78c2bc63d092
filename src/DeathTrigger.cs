/*
 * Obsolete trigger that keeps BaseTrigger's player-layer filtering, but its handler does nothing.
 * Its attribute points to lethal ObstacleObject instead.
 */
using System;
using UnityEngine;
using Cyvezo.InfiniteRunner.Entity;
namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 对象的致命性触发器
    /// 实现玩家致死的逻辑
    /// </summary>
    [Obsolete("取消触发器，采用致死的ObstacleObject替代")]
    [RequireComponent(typeof(Collider))]
    public class DeathTrigger : BaseTrigger
    {
        protected override void onPlayerEnter(Collider player)
        {
            
        }
    }
}
