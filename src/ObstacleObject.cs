/*
 * A collidable obstacle that reacts only to the player. When a player enters one of its triggers,
 * it counts a block behaviour and passes the trigger's type and contact point to the player's
 * obstacle handling.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Player;

namespace Cyvezo.InfiniteRunner
{
    public class ObstacleObject : CollidableObject
    {
        protected override bool onTriggerEnter(Collider playerCollider, CollidableTrigger trigger, Vector3 contactPosition)
        {
            PlayerControllerAbstract player = playerCollider.gameObject.GetComponent<PlayerControllerAbstract>();
            // Colliders without a PlayerControllerAbstract are ignored, and false is returned.
            if (player == null)
            {
                return false;
            }
            ObstacleTrigger obstacleTrigger = trigger as ObstacleTrigger;

            // The block count goes up by one on each player hit, before the player handles the
            // collision.
            GameBebaviorManager.GetInstance().AddBebaviorCount(BebaviorType.block,1);

            player.ObstacleCollision(this, obstacleTrigger.triggerType,contactPosition);
            return true;
        }
    }
}
