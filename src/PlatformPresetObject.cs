/*
 * A preset node on a platform that creates a prefab instance once, takes its CollidableObject and
 * parents it under this node. On later rebinds the existing instance is reattached, and on reset
 * the call is passed on to the collidable.
 */
using UnityEngine;
using Cyvezo.Common.NestedPrefabs;

namespace Cyvezo.InfiniteRunner
{
    public class PlatformPresetObject : PlatformPresetObjectBase
    {
        private CollidableObject mInstanceCollidableObj;

        protected override void onInitPlatform(PlatformObject platform)
        {
            if (mInstance == null)
            {
                // The first call builds the instance through the base Init. If no instance
                // results, or it has no CollidableObject, an error is logged and nothing is
                // parented.
                base.Init();

                if (mInstance == null)
                {
                    LogError("无法生成实例对象，请检查！！！");
                    return;
                }

                mInstanceCollidableObj = mInstance.GetComponent<CollidableObject>();

                if (mInstanceCollidableObj == null)
                {
                    LogError("生成的实例对象不含有CollidableObject组件");
                    return;
                }

                mInstanceCollidableObj.SetParent(transform);
            }
            else
            {
                // Reuse path: the collidable is looked up again and reattached in case it was
                // moved away.
                mInstanceCollidableObj = mInstance.GetComponent<CollidableObject>();
                if (mInstanceCollidableObj != null)
                    mInstanceCollidableObj.SetParent(transform);
            }
        }

        protected override void _resetWhenPresetPlatformReset()
        {
            if(mInstanceCollidableObj != null)
            {
                mInstanceCollidableObj.ResetWhenPresetPlatformReset();
            }
        }
    }
}
