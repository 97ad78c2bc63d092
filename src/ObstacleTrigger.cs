/*
 * A trigger that carries an ObstacleTriggerType for ObstacleObject to pass to the player. At Awake
 * it checks that its parent is an ObstacleObject.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Player;

namespace Cyvezo.InfiniteRunner
{
    public class ObstacleTrigger : CollidableTrigger
    {
        public ObstacleTriggerType triggerType;

        protected override void onAwake()
        {
            base.onAwake();

            ObstacleObject obstacle = parent as ObstacleObject;
            // A wrong parent type is only logged, so the trigger stays active.
            if (obstacle == null)
            {
                Debug.LogError(string.Format("ObstacleTrigger {0} 的parent参数，必须是ObstacleObject类型",this.name));
            }
        }
    }
}
