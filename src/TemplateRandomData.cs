/*
 * RandomData that also holds platform group containers and, on each RodomSpawn, draws one of them
 * by weight and returns its reference ID.
 */
using Cyvezo.Common.Utilities;
using Cyvezo.InfiniteRunner;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Cyvezo.InfiniteRunner
{
    [Serializable]
    public class TemplateRandomData : RandomData
    {
        public PlatformGroupContainer[] PlatformGroup;

        public int RodomSpawn()
        {
            return new RandomContainer().Spawn(PlatformGroup);
        }
    }
}
