// Replacement of the maker's common library (Cyvezo.Common), written from its callers in src/.
// Not the original code: only the members the game calls, doing what their names and callers ask.
using UnityEngine;

namespace Cyvezo.Common
{
    /// <summary>
    /// MonoBehaviour base: caches the transform before onAwake and turns Unity's messages into
    /// overridable hooks.
    /// </summary>
    public abstract class MonoAbstract : MonoBehaviour
    {
        protected Transform mTrans;

        public Transform Trans
        {
            get { return mTrans; }
        }

        #region Unity messages
        private void Awake()
        {
            mTrans = transform;
            onAwake();
        }

        private void Start()
        {
            onStart();
        }

        private void OnEnable()
        {
            onEnable();
        }

        private void OnDisable()
        {
            onDisable();
        }

        private void Update()
        {
            onUpdate();
        }

        private void LateUpdate()
        {
            onLateUpdate();
        }

        private void FixedUpdate()
        {
            onFixedUpdate();
        }

        private void OnDestroy()
        {
            onDestroy();
        }
        #endregion

        #region hooks
        protected virtual void onAwake()
        {
        }

        protected virtual void onStart()
        {
        }

        protected virtual void onEnable()
        {
        }

        protected virtual void onDisable()
        {
        }

        protected virtual void onUpdate()
        {
        }

        protected virtual void onLateUpdate()
        {
        }

        protected virtual void onFixedUpdate()
        {
        }

        protected virtual void onDestroy()
        {
        }
        #endregion

        #region log
        protected void Log(string message)
        {
            Debug.Log(message, this);
        }

        protected void LogWarning(string message)
        {
            Debug.LogWarning(message, this);
        }

        protected void LogError(string message)
        {
            Debug.LogError(message, this);
        }
        #endregion
    }
}
