/*
 * MonoBehaviour giving an inspector-set reference ID and weight to weighted picks through
 * read-only properties for IRandomData and IWeightObject; SetParent reparents it.
 */
using System;
using Cyvezo.Common.Utilities;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    [Serializable]
    public class RandomData : MonoBehaviour, IWeightObject, IRandomData
    {
        public int ReferenceID;

        public int weight;

        [HideInInspector]
        public int referenceID
        {
            get { return ReferenceID; }
        }

        [HideInInspector]
        public int Weight
        {
            get { return weight; }
        }

        public void SetParent(Transform parent)
        {
            transform.parent = parent;
        }
    }
}
