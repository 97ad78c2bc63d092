/*
 * Obsolete trigger. Its player-enter handler is empty, so entering it does nothing, and
 * RequireComponent makes Unity add a Collider.
 */
using System;
using UnityEngine;
using Cyvezo.InfiniteRunner.Player;

namespace Cyvezo.InfiniteRunner
{
    [RequireComponent(typeof(Collider))]
    [Obsolete("取消触发器，采用Wall属性的ObstacleObject替代")]
    public class WallTrigger : BaseTrigger
    {
        protected override void onPlayerEnter(Collider player)
        {

        }
    }
}
