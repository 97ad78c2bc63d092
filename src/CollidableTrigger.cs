/*
 * Collider-side relay for a CollidableObject. When something on the player layer enters, it
 * computes a contact point and calls the parent's TriggerEnter, passing itself. Subclasses can
 * widen which layers count by overriding _OnTriggerEnter, as CoinTrigger does.
 */
using UnityEngine;
using System.Reflection;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 与碰撞对象紧密交互的触发器
    /// 仅触发parent的OnTriggerEnter并传入参数
    /// </summary>
    public class CollidableTrigger : MonoBehaviour
    {
        /// <summary>
        /// 所属碰撞器
        /// </summary>
        public CollidableObject parent;

        [Obfuscation(Exclude = true)]
        void Awake()
        {
            onAwake();
        }

        protected virtual void onAwake()
        {
            // A missing parent is only logged here; OnTriggerEnter then ignores every contact.
            if(parent == null)
            {
                Debug.LogError(string.Format("CollidableTrigger {0} 必须被设置parent参数", name));
            }
        }

        [Obfuscation(Exclude = true)]
        void OnTriggerEnter(Collider other)
        {
            if (parent == null)
            {
                return;
            }
            _OnTriggerEnter(other);
        }

        protected virtual void _OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == parent.PlayerLayer)
            {
                // The contact point is the point on the player's bounds closest to this trigger's
                // position.
                TriggerParent(other, other.ClosestPointOnBounds(transform.position));
            }
        }
        protected void TriggerParent(Collider player, Vector3 contactPosition)
        {
            if (parent != null)
            {
                parent.TriggerEnter(player, this, contactPosition);
            }
        }
    }
}
