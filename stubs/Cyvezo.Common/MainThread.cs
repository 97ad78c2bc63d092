// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
using System;
using UnityEngine;

namespace Cyvezo.Common
{
    /// <summary>
    /// Lazily created behaviour that runs coroutines for plain classes and passes the host's
    /// application pause on.
    /// </summary>
    public class MainThread : MonoBehaviour
    {
        private static MainThread mInstance;

        public event Action<bool> OnDoApplicationPause = delegate { };

        public static MainThread Instance
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject go = new GameObject("MainThread");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<MainThread>();
                }
                return mInstance;
            }
        }

        private void OnApplicationPause(bool pause)
        {
            OnDoApplicationPause(pause);
        }
    }
}
