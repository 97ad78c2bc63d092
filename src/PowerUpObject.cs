/*
 * Rotating power-up that, when the player touches it, counts a prop behaviour, activates its
 * power-up type, for HPReply also records an HP addition, then deactivates itself and returns
 * true.
 */
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class PowerUpObject : RotationCollidableObject
    {
        public PowerUpType powerUpType;

        protected override bool onTriggerEnter(Collider playerCollider, CollidableTrigger trigger,
            Vector3 contactPosition)
        {
            GameBebaviorManager.GetInstance().AddBebaviorCount(BebaviorType.prop, 1);
            PlayerPowerupManager.GetInstance().Active(powerUpType);
           
            if (powerUpType == PowerUpType.HPReply)
                Game.Service.AddCollected(PowerUpOperateType.HPAddtion, 0);
            collidableDeactivation();

            return true;
        }
    }
}
