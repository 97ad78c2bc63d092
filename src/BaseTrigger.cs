/*
 * Base for trigger volumes that react only to the player. Awake forces the attached collider into
 * trigger mode, and Start caches the player layer from the entry's layer manager. After that, each
 * entering collider whose layer matches is passed to the subclass hook.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 触发器
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public abstract class BaseTrigger : MonoBehaviour
    {
        private int mPlayerLayer;

        void Awake()
        {
            Collider col = gameObject.GetComponent<Collider>();
            if (col == null)
            {
                Debug.LogError(string.Format("Trigger {0} 不含有collider组件", name));
                return;
            }
            // A non-trigger collider would not raise OnTriggerEnter, so the flag is switched on
            // with a warning instead of leaving the trigger silent.
            if (!col.isTrigger)
            {
                Debug.LogWarning(string.Format("Trigger {0} 的collider没有把isTrigger设置为 true", name));
                gameObject.GetComponent<Collider>().isTrigger = true;
            }
        }
        void Start()
        {
            mPlayerLayer = IREntry.Instance.LayerManager.PlayerLayer;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == mPlayerLayer)
            {
                onPlayerEnter(other);
            }
        }
        /// <summary>
        /// Called only for colliders on the cached player layer; subclasses implement the effect.
        /// </summary>
        protected abstract void onPlayerEnter(Collider player);
    }
}
