/*
 * Turns the player into a ragdoll on death and back on reset. onAwake stores the PlayerController,
 * the ragdoll's rigidbodies and a Floor/Obstacle/Platform/Wall layer mask; onDie and onReset need
 * it to have passed all four checks. On death the ragdoll copies the model's pose, is offset,
 * detached and shown in place of the hidden mesh, nearby trigger colliders are made solid, and
 * each ragdoll body is pushed along the death direction. onReset reverses these steps.
 */
using Cyvezo.Common.Utilities;
using Cyvezo.InfiniteRunner.Player;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    public class PlayerRagdollController : PlayerControllerReactionProxy
    {
        public SkinnedMeshRenderer smr; // 原模型的mesh

        public SkinnedMeshRenderer ragdollSMR; // 布娃娃的mesh
        public GameObject ragdoll; // 布娃娃本身

        /// <summary>
        /// Local offset given to the ragdoll at death; onDie keeps y and z but sets x to zero or to
        /// a side chosen from the move direction.
        /// </summary>
        public Vector3 posDelta;

        public float forceFactor = 1f;
        public ForceMode forceMode = ForceMode.Force;


        /// <summary>
        /// Radius of the sphere around the player in which colliders on the masked layers are made
        /// solid at death.
        /// </summary>
        public float radiusCheckingCollider = 10f;

        private PlayerController mController;
        private Rigidbody[] mRigids;
        /// <summary>
        /// Colliders changed at the last death, each with its saved trigger flag; onReset restores
        /// them and empties the list.
        /// </summary>
        private List<ColliderRecover> mColliders;
        private int mLayerMask;

        protected override void onAwake()
        {
            base.onAwake();

            mController = gameObject.GetComponent<PlayerController>();
            if (mController == null)
            {
                LogError("需要PlayerController");
                return;
            }

            if (ragdoll == null)
            {
                LogError("ragdoll必须提供");
                return;
            }

            if (smr == null)
            {
                LogError("真实的SkinnedMeshRenderer必须提供");
                return;
            }


            if (ragdollSMR == null)
            {
                LogError("布娃娃的SkinnedMeshRenderer必须提供");
                return;
            }

            mColliders = new List<ColliderRecover>();
            // The true argument also collects rigidbodies on inactive children, and onReset keeps
            // the ragdoll inactive between deaths.
            mRigids = ragdoll.GetComponentsInChildren<Rigidbody>(true);
            mLayerMask = LayerMaskHelper.OnlyIncluding("Floor", "Obstacle", "Platform", "Wall");
        }

        protected override void onDie(PlayerDeathEventArgs deathArgs)
        {
            // Copied before the ragdoll is shown, so it starts from the player's current pose.
            samplePose();

            Collider[] colliders = Physics.OverlapSphere(mController.transform.position, radiusCheckingCollider,
                mLayerMask);
            if (colliders != null && colliders.Length > 0)
            {
                for (int i = 0; i < colliders.Length; ++i)
                {
                    // Each collider's trigger flag is saved before it is forced off, so onReset
                    // can put it back.
                    ColliderRecover recover = new ColliderRecover(colliders[i]);
                    recover.SetNoTrigger();
                    mColliders.Add(recover);
                }
            }

            Vector3 posTemp = posDelta;
            // Example with posDelta.x = 0.5: running straight on gives x = 0; changing slot with
            // moveDirection.x > 0 gives -0.5, otherwise (x = 0 included) +0.5, so the ragdoll sits
            // opposite a rightward move.
            if (!deathArgs.IsChangingSlot)
            {
                posTemp.x = 0; //阻挡前方去掉一个方向 但仅仅隐藏方向  还是有物理碰撞效果
            }
            else
            {
                if (deathArgs.moveDirection.x > 0)
                {
                    posTemp.x = -Mathf.Abs(posTemp.x);
                }
                else
                {
                    posTemp.x = Mathf.Abs(posTemp.x);
                }
            }

            // The offset is set while the ragdoll is still a child of the player, so it is
            // relative to the player; detaching afterwards leaves it in the world as the player
            // moves on.
            ragdoll.transform.localPosition = posTemp;
            ragdoll.transform.parent = null;
            smr.enabled = false;
            ragdoll.SetActive(true);
            foreach (Rigidbody rig in mRigids)
            {
                rig.AddForce(deathArgs.moveDirection * forceFactor, forceMode);
            }
        }

        protected override void onReset()
        {
            // Reattached first, so the zeroed local position and rotation put it back on the
            // player.
            ragdoll.transform.parent = mController.Trans;

            ragdoll.transform.localPosition = Vector3.zero;
            ragdoll.transform.localRotation = Quaternion.identity;

            ragdoll.SetActive(false);
            smr.enabled = true;
            foreach (ColliderRecover recover in mColliders)
            {
                recover.Reset();
            }

            // Emptied so the next death collects colliders afresh and none is restored twice.
            mColliders.Clear();
        }

        private void samplePose()
        {
            Transform[] realBones = smr.bones;
            Transform[] copyBones = ragdollSMR.bones;
            // Bones are matched by index; a count mismatch logs and leaves the ragdoll pose as it
            // was.
            if (realBones.Length != copyBones.Length)
            {
                LogError("布娃娃系统和原模型的骨骼数不符合");
                return;
            }

            for (int i = 0; i < realBones.Length; ++i)
            {
                copyBones[i].localPosition = realBones[i].localPosition;
                copyBones[i].localRotation = realBones[i].localRotation;
            }
        }

        /// <summary>
        /// Remembers one collider's trigger flag so it can be turned off for the ragdoll and put
        /// back later.
        /// </summary>
        class ColliderRecover
        {
            private Collider mTarget = null;
            private bool mIsTriggerSaved = false;

            public ColliderRecover(Collider target)
            {
                mTarget = target;
                mIsTriggerSaved = mTarget.isTrigger;
            }

            public void SetNoTrigger()
            {
                if (mTarget.isTrigger)
                    mTarget.isTrigger = false;
            }

            public void Reset()
            {
                if (mTarget.isTrigger != mIsTriggerSaved)
                    mTarget.isTrigger = mIsTriggerSaved;
            }
        }
    }
}
