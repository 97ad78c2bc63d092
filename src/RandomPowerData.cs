/*
 * Serializable pairing of a power-up transform with its weight, read through Weight so
 * RandomPowerGroup can draw one entry by weight.
 */
using System;
using Cyvezo.Common.Utilities;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    /// <summary>
    /// 随机道具数据
    /// </summary>
    [Serializable]
    public class RandomPowerData : IWeightObject
    {
        public Transform Powerup;
        public int weight;


        public int Weight
        {
            get { return weight; }
        }
    }
}
