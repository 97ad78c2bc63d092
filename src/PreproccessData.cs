/*
 * Serializable pair of a platform preset object and a count, set in the inspector.
 */
using Cyvezo.Common.ObjectPool;
using System;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    [Serializable]
    public class PreproccessData
    {
        public PlatformPresetObjectBase Pobject;
        public int count;
    }
}
