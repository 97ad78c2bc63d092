/*
 * Coin-specific trigger. It forwards a contact to its CoinObject when the other collider is on
 * either the player layer or the coin magnet layer, passing a zero contact position.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 专门用于金币和吸铁石的CollidableTrigger
    /// 实现了玩家或者吸铁石对金币收集的逻辑
    /// </summary>
    public class CoinTrigger : CollidableTrigger
    {
        private CoinObject _parent;

        protected override void onAwake()
        {
            base.onAwake();

            // The parent must be a CoinObject, since its CoinMagnetLayer is read on every contact.
            _parent = parent as CoinObject;
            if (_parent == null)
            {
                Debug.LogError(string.Format("CoinTrigger {0} 的parent参数，必须是CoinObject类型", name));
            }
        }

        protected override void _OnTriggerEnter(Collider other)
        {
            int otherLayer = other.gameObject.layer;
            if (otherLayer == _parent.PlayerLayer || otherLayer == _parent.CoinMagnetLayer)
            {
                parent.TriggerEnter(other, this, Vector3.zero);
            }
        }
    }
}
