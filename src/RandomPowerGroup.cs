/*
 * Shows one power-up chosen by weight out of several and forwards platform resets to its child
 * collidables. _Awake makes the choice once, then caches the child CollidableObjects without the
 * group itself; the group's own trigger returns false.
 */
using Cyvezo.Common.Utilities;
using System.Linq;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 蓝钻组  一个格子里有一个随机的道具
    /// </summary>
    public class RandomPowerGroup : CollidableObject
    {
        /// <summary>
        /// 道具
        /// </summary>
        public RandomPowerData[] PowerupArray;

        /// <summary>
        /// 自己包含的道具
        /// </summary>
        private CollidableObject[] mChildren;

        protected override void _Awake()
        {
            base._Awake();
            RandomPowerup();
            //找到自己的子对象  transform有Awake还有Start  两个都可以，但Awake稳妥些
            mChildren = GetComponentsInChildren<CollidableObject>();
            //这里面包含子and自己
            var list = mChildren.ToList();
            // GetComponentsInChildren includes this object's own component, which is removed so
            // resets are not forwarded back to the group.
            if (list.Remove(this))
            {
               
            }
            mChildren = list.ToArray();
           
            for (int i = 0; i < mChildren.Length; i++)
            {
                mChildren[i].SetParent(mChildren[i].transform.parent);
            }
        }

        protected override bool onTriggerEnter(Collider playerCollider, CollidableTrigger trigger, Vector3 contactPosition)
        {
            // The group is never hit itself; its power-ups are.
            return false;
        }

        protected override void _resetWhenPresetPlatformReset()
        {
            base._resetWhenPresetPlatformReset();

            foreach (CollidableObject child in mChildren)
            {
                child.ResetWhenPresetPlatformReset();
            }
        }

        /// <summary>
        /// Unchosen power-ups are scaled to zero rather than disabled, and entries are compared by
        /// reference. Example: with three entries and the second drawn, the first and third get
        /// scale zero and the second scale one.
        /// </summary>
        private void RandomPowerup()
        {
            RandomPowerData data = WeightRandomHelper.GetInstance().GetRandomSingle(PowerupArray.ToList());
            for (int i = 0; i < PowerupArray.Length; i++)
            {
                if (PowerupArray[i] != data)
                {
                    PowerupArray[i].Powerup.transform.localScale = Vector3.zero;
                }
                else
                {
                    PowerupArray[i].Powerup.transform.localScale=Vector3.one;
                }
            }
        }
    }
}
