// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using UnityEngine;

namespace Cyvezo.Common.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// Puts the transform under parent at its origin with no local rotation; resetScale also
        /// sets the local scale back to one.
        /// </summary>
        public static void SetParentAndAlign(this Transform trans, Transform parent, bool resetScale = false)
        {
            trans.SetParent(parent, false);
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            if (resetScale)
                trans.localScale = Vector3.one;
        }
    }
}
