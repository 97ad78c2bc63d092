// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.Common.ObjectPool
{
    /// <summary>
    /// One prefab a pool serves.
    /// </summary>
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
    }

    /// <summary>
    /// Pool of instances of its prefabs. Spawn reuses a despawned instance of the prefab when there
    /// is one; spawned instances sit under the pool and get OnSpawned, despawned ones are hidden
    /// and get OnDespawned.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private Dictionary<Transform, List<Transform>> mDespawned = new Dictionary<Transform, List<Transform>>();
        private Dictionary<Transform, Transform> mPrefabOf = new Dictionary<Transform, Transform>();

        public int PrefabCount
        {
            get { return _perPrefabPoolOptions.Count; }
        }

        public Transform GetPrefab(int index)
        {
            return _perPrefabPoolOptions[index].prefab;
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, prefab.position, prefab.rotation);
        }

        public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            Transform instance = null;
            List<Transform> despawned;
            if (mDespawned.TryGetValue(prefab, out despawned))
            {
                // Instances destroyed from outside are dropped.
                despawned.RemoveAll(t => t == null);
                if (despawned.Count > 0)
                {
                    instance = despawned[despawned.Count - 1];
                    despawned.RemoveAt(despawned.Count - 1);
                }
            }

            if (instance == null)
            {
                instance = Instantiate(prefab, position, rotation);
                instance.SetParent(transform, true);
                mPrefabOf.Add(instance, prefab);
            }
            else
            {
                instance.SetParent(transform, true);
                instance.position = position;
                instance.rotation = rotation;
                instance.gameObject.SetActive(true);
            }
            instance.gameObject.SendMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        /// <summary>
        /// Hides the instance under parent and keeps it for the next Spawn of its prefab.
        /// </summary>
        public void Despawn(Transform instance, Transform parent)
        {
            Transform prefab;
            if (!mPrefabOf.TryGetValue(instance, out prefab))
            {
                Debug.LogError(instance.name + " was not spawned by pool " + name);
                return;
            }
            List<Transform> despawned;
            if (!mDespawned.TryGetValue(prefab, out despawned))
            {
                despawned = new List<Transform>();
                mDespawned.Add(prefab, despawned);
            }
            if (despawned.Contains(instance))
                return;
            instance.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.SetParent(parent, true);
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
        }
    }
}
