// Plain stand-in of the Unity engine API for running the scripts outside Unity (not Unity's code): layers, colliders, queries, triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A bit mask of layers. Layer names are Unity's built-in ones plus those the host defines.</summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] mLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(mLayers, layerName);

        internal static void Define(int index, string name)
        {
            if (index < 3 || index > 31 || index == 4 || index == 5)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "user layers are 3, 6, 7 and 8 to 31");
            }
            mLayers[index] = name;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;

        /// <summary>Changes with the hit point, distance and collider.</summary>
        public override int GetHashCode() => HashCode.Combine(point, normal, distance, collider);
    }

    /// <summary>
    /// A collider is, for queries and triggers, the world-space axis-aligned box around its local shape box.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>Rigidbody on this object or the nearest ancestor.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);

        /// <summary>Centre and half size of the shape in local space.</summary>
        internal abstract void LocalBox(out Vector3 center, out Vector3 extents);

        internal bool IsLive => !mDestroyed && mGameObject.mActiveInHierarchy;

        /// <summary>World box around the local shape box, its 8 corners taken through the transform.</summary>
        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector3 c, out Vector3 e);
                Transform t = transform;
                var b = new Bounds(t.TransformPoint(c), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    b.Encapsulate(t.TransformPoint(c + corner));
                }
                return b;
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 e) => (c, e) = (center, size * 0.5f);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override void LocalBox(out Vector3 c, out Vector3 e)
        {
            c = center;
            e = Vector3.one * radius;
            e.y = Math.Max(radius, height * 0.5f);
        }
    }

    public enum ForceMode
    {
        Force = 0,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezeAll = 126,
    }

    /// <summary>Holds the body's settings; the stand-in does not move bodies.</summary>
    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>Bodies do not move here, so a force changes nothing.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>
        /// Nearest hit of an enabled collider (triggers included) on an active object whose layer is in the mask.
        /// A ray that starts inside a box hits it at distance 0.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            foreach (Collider c in UnityHost.LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (RayBox(origin, dir, c.bounds, maxDistance, out float distance, out Vector3 normal)
                    && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
                }
            }
            return found;
        }

        /// <summary>Slab test of a ray against a box; normal is the face entered (or -dir from inside).</summary>
        private static bool RayBox(Vector3 origin, Vector3 dir, Bounds box, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = -dir;
            float near = 0f;
            float far = maxDistance;
            Vector3 min = box.min;
            Vector3 max = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(dir[axis]) < 1e-9f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / dir[axis];
                float t2 = (max[axis] - origin[axis]) / dir[axis];
                float side = t1 > t2 ? 1f : -1f;
                (t1, t2) = (Math.Min(t1, t2), Math.Max(t1, t2));
                if (t1 > near)
                {
                    near = t1;
                    normal = Vector3.zero;
                    normal[axis] = side;
                }
                far = Math.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return true;
        }

        /// <summary>Enabled colliders (triggers included) on active objects whose box touches the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var result = new List<Collider>();
            foreach (Collider c in UnityHost.LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius)
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Finds the pairs of live colliders, at least one a trigger, whose boxes overlap (not two on the same object or
        /// the same rigidbody). New pairs get OnTriggerEnter. Each side's message goes to the behaviours on its collider's
        /// object and, if elsewhere, on its rigidbody's object.
        /// </summary>
        internal static void CheckTriggers(ref HashSet<(Collider, Collider)> touching)
        {
            var boxes = UnityHost.LiveColliders().ConvertAll(c => (c, b: c.bounds, body: c.attachedRigidbody));
            boxes.Sort((p, q) => p.b.min.x.CompareTo(q.b.min.x));
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count && boxes[j].b.min.x <= boxes[i].b.max.x; j++)
                {
                    (Collider c, Bounds b, Rigidbody body) p = boxes[i], q = boxes[j];
                    if ((p.c.isTrigger || q.c.isTrigger) && p.c.gameObject != q.c.gameObject
                        && (p.body == null || p.body != q.body) && p.b.Intersects(q.b))
                    {
                        now.Add(p.c.GetInstanceID() < q.c.GetInstanceID() ? (p.c, q.c) : (q.c, p.c));
                    }
                }
            }
            foreach ((Collider a, Collider b) pair in now)
            {
                if (!touching.Contains(pair))
                {
                    Notify(pair.a, pair.b, "OnTriggerEnter");
                    Notify(pair.b, pair.a, "OnTriggerEnter");
                }
            }
            touching = now;
        }

        /// <summary>Trigger messages also reach disabled behaviours, as in Unity.</summary>
        private static void Notify(Collider self, Collider other, string message)
        {
            if (self.mDestroyed || other.mDestroyed)
            {
                return;
            }
            GameObject target = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            foreach (GameObject go in body != null && body.gameObject != target ? new[] { target, body.gameObject } : new[] { target })
            {
                if (!go.mActiveInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.mComponents.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.mDestroyed)
                    {
                        Messages.Send(mb, message, other);
                    }
                }
            }
        }
    }
}
