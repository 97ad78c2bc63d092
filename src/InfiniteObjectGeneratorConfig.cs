/*
 * Inspector fields for the generator's spawn horizon, remove horizon and slot distance.
 */
using UnityEngine;
using Cyvezo.InfiniteRunner.Entity;

namespace Cyvezo.InfiniteRunner
{
    public class InfiniteObjectGeneratorConfig : MonoBehaviour
    {
        public float spawnHorizon;

        public float removeHorizon;

        public float slotDistance;
    }
}
