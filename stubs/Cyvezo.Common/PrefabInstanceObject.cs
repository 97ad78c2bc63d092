// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using UnityEngine;

namespace Cyvezo.Common.NestedPrefabs
{
    /// <summary>
    /// A node that holds an instance of another prefab beneath itself.
    /// </summary>
    public class PrefabInstanceObject : MonoBehaviour
    {
        public GameObject prefab;

        protected GameObject mInstance;

        /// <summary>
        /// Instantiates the prefab under this node into mInstance; nothing happens without a prefab.
        /// </summary>
        public void Init()
        {
            if (prefab == null)
                return;
            mInstance = Instantiate(prefab, transform);
        }
    }
}
