// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using UnityEngine;

namespace Cyvezo.Common.Utilities
{
    /// <summary>
    /// An item of a weighted random pick.
    /// </summary>
    public interface IWeightObject
    {
        int Weight { get; }
    }

    public static class LayerMaskHelper
    {
        /// <summary>
        /// A mask with only the given layers set.
        /// </summary>
        public static int OnlyIncluding(params int[] layers)
        {
            int mask = 0;
            foreach (int layer in layers)
                mask |= 1 << layer;
            return mask;
        }

        public static int OnlyIncluding(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
                mask |= OnlyIncluding(LayerMask.NameToLayer(layerName));
            return mask;
        }
    }

    public static class Utility
    {
        /// <summary>
        /// Point at t on the quadratic Bezier curve p0, p1, p2.
        /// </summary>
        public static Vector3 CalculateBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
        {
            float u = 1 - t;
            return u * u * p0 + 2 * u * t * p1 + t * t * p2;
        }
    }
}
