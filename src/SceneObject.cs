/*
 * A pooled scene whose Size is its BoxCollider's size, read once in _Awake. Orient places it at a
 * position turned about Y, and OnSpawned hides every renderer on the first spawn when
 * CommonSettings.InRemoteWorkStation is set.
 */
using Game.Config;
using Cyvezo.Common;
using Cyvezo.InfiniteRunner;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class SceneObject : InfiniteObject
    {
        public string SceneName;

        public string Description;

        private Vector3 mSize;

        protected override ObjectType _mainType
        {
            get { return ObjectType.Scene; }
        }

        public override Vector3 Size
        {
            get { return mSize; }
        }

        protected override void _Awake()
        {
            base._Awake();
            BoxCollider col = GetComponent<BoxCollider>();
            // Without a BoxCollider, Size stays zero.
            if (col != null)
                mSize = col.size;
        }

        /// <summary>
        /// Cleared on the first OnDespawned, so renderers are hidden only on an instance's first
        /// spawn.
        /// </summary>
        private bool mNewInstance = true; //是否新创建的

        public void Orient(Vector3 position, Quaternion rotation)
        {
            Vector3 origin = Vector3.zero;
            float degree = rotation.eulerAngles.y;
            float radian = degree * Mathf.Deg2Rad;
            // mStartPosition is turned about Y by the rotation's y angle and then offset by
            // position; for 90 degrees, (1, 0, 0) becomes (0, 0, -1).
            origin.Set(mStartPosition.x * Mathf.Cos(radian) + mStartPosition.z * Mathf.Sin(radian),
                mStartPosition.y, -mStartPosition.x * Mathf.Sin(radian) + mStartPosition.z * Mathf.Cos(radian));
            origin += position;
            Trans.position = origin;
            // Rotation is reset to the start rotation before the Y turn, so repeated calls do not
            // add up.
            Trans.rotation = mStartRotation;
            Trans.Rotate(0, degree, 0);
        }

        void OnSpawned(Cyvezo.Common.ObjectPool.SpawnPool fromPool)
        {
            if (mNewInstance)
            {
                //假如是远程控制台模式，屏蔽掉渲染器的显示
                if (CommonSettings.InRemoteWorkStation)
                {
                    Renderer[] r = GetComponentsInChildren<Renderer>(true);
                    if (r != null)
                    {
                        for (int i = 0; i < r.Length; ++i)
                        {
                            r[i].enabled = false;
                        }
                    }
                }
            }
        }

        void OnDespawned(Cyvezo.Common.ObjectPool.SpawnPool fromPool)
        {
            mNewInstance = false;
        }
    }
}
