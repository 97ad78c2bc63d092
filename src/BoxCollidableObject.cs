/*
 * Collidable box reward. On player contact it draws one entry by weight from its configured group,
 * appends it to the game's box list and deactivates itself.
 */
using System;
using System.Linq;
using UnityEngine;
namespace Cyvezo.InfiniteRunner
{
    public class BoxCollidableObject : CollidableObject
    {


        public BoxRandomData[] GoodsGroup;


        /// <summary>
        /// Returning true marks the contact as accepted, so the base class blocks repeats and adds
        /// Score once.
        /// </summary>
        protected override bool onTriggerEnter(Collider playerCollider, CollidableTrigger trigger, Vector3 contactPosition)
        {
            // 添加寶箱奖励到寶箱列表里
            Game.DAO.AddBoxList(GetRandom());
            collidableDeactivation();
            return true;
        }

        /// <summary>
        /// Picks one entry through the weighted random helper, using each entry's Weight.
        /// </summary>
        public BoxRandomData GetRandom()
        {

            return WeightRandomHelper.GetInstance().GetRandomSingle<BoxRandomData>(GoodsGroup.ToList());
        }
    }

    [Serializable]
    public class BoxRandomData : Cyvezo.Common.Utilities.IWeightObject
    {

        public int GoodsID;
        public int GoodsNum;
        /// <summary>
        /// Exposed through Weight for the weighted random helper.
        /// </summary>
        public int weight;


        public int Weight
        {
            get { return weight; }
        }
    }
}
