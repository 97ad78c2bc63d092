/*
 * Base for platform preset nodes. It exposes internal entry points that PlatformObject calls to
 * bind a preset to its platform and to reset it. These forward to the abstract hooks that
 * subclasses implement. It also provides a log helper that includes the node and parent names.
 */
using UnityEngine;
using Cyvezo.Common.NestedPrefabs;

namespace Cyvezo.InfiniteRunner
{
    public abstract class PlatformPresetObjectBase : PrefabInstanceObject
    {
        protected abstract void onInitPlatform(PlatformObject platform);
        protected abstract void _resetWhenPresetPlatformReset();

        internal void SetPlatformBelongsTo(PlatformObject platform)
        {
            onInitPlatform(platform);
        }

        internal void ResetWhenPresetPlatformReset()
        {
            _resetWhenPresetPlatformReset();
        }

        /// <summary>
        /// Creates the instance through the base Init without binding to a platform.
        /// </summary>
        public virtual void ManualInit()
        {
            base.Init();
        }
        
        protected void LogError(string error)
        {
            // The parent name is added only when a parent exists.
            string strprefix = transform.parent != null ? "(parent " + transform.parent.name + ")" : "";
            Debug.LogError(string.Format("平台预设节点 {0} {1} Error: {2} ", name, strprefix,error));
        }

    }
}
