/*
 * Collidable that groups child collidables. On Awake it collects every CollidableObject below it
 * except itself, and a preset reset of the group cascades to each child. Contacts on the group
 * itself never count.
 */
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class CollidableObjectGroup:CollidableObject
    {
        public ColliderType colliderType;

        private CollidableObject[] mChildren;  //障碍

        protected sealed override void _Awake()
        {
            base._Awake();
            mChildren=GetComponentsInChildren<CollidableObject>();
            // GetComponentsInChildren includes this object's own component, so it is removed from
            // the list.
            System.Collections.Generic.List<CollidableObject> children = new System.Collections.Generic.List<CollidableObject>(mChildren);


            children.Remove(this);
            mChildren = children.ToArray();

            foreach (CollidableObject child in mChildren)
            {
                child.SetParent(child.transform.parent);
            }
        }
        /// <summary>
        /// Returning false means the group never marks a collision or adds score itself.
        /// </summary>
        protected override bool onTriggerEnter(Collider playerCollider, CollidableTrigger trigger, Vector3 contactPosition)
        {
            return false;
        }

        protected override void _resetWhenPresetPlatformReset()
        {
            base._resetWhenPresetPlatformReset();
            foreach (CollidableObject child in mChildren)
            {
                child.ResetWhenPresetPlatformReset();//对所有子元素执行重设方法
            }
        }
    }
}
