/*
 * Coin magnet power-up. It shows an item attached to a node in the player's animation hierarchy
 * and turns on the player's coin magnet collider while it is active. On deactivation it returns
 * the item to its original parent, hides it and turns the collider off.
 */
using Cyvezo.Common.Extensions;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public class CoinMagnetController : PowerupControllerAbstract
    {
        public string attachToPath = "";
        private Transform mAttachTo;

        public Transform item = null;

        private Transform mStartParentOfItem;

        protected override void onAwake()
        {
            base.onAwake ();

            // Requires item to be assigned in the inspector. Its original parent is recorded so
            // deactivation can put it back.
            mStartParentOfItem = item.parent;

            item.gameObject.SetActive(false);
        }

        protected override void onInit()
        {
            base.onInit();

            // The path is resolved under the player's animation root. If it is not found, the
            // error is logged and mAttachTo stays null.
            mAttachTo = Player.AnimationController.Root.Find(attachToPath);
            if (mAttachTo == null)
            {
                LogError(string.Format("磁铁效果控制错误：未找到attackTo的节点，其path={0}",attachToPath));
            }
        }

        /// <summary>
        /// Player must be a PlayerControllerAbstract here, because the collider is reached through
        /// that cast.
        /// </summary>
        protected override void onActivate()
        {
            base.onActivate();

            item.SetParentAndAlign(mAttachTo);
            item.gameObject.SetActive(true);

			(Player as PlayerControllerAbstract).coinMagnetCollider.SetActive (true);
        }

        protected override void onDeactive()
        {
            base.onDeactive();

            item.SetParentAndAlign(mStartParentOfItem);
            item.gameObject.SetActive(false);

			(Player as PlayerControllerAbstract).coinMagnetCollider.SetActive (false);
        }
    }
}
