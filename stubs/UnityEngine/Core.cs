// Plain stand-in of the Unity engine API for running the scripts outside Unity (not Unity's code): objects, components, messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    /// <summary>Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.</summary>
    public partial class Object
    {
        private static int mNextId;

        [NonSerialized] internal int mInstanceId = ++mNextId;
        [NonSerialized] internal bool mDestroyed;
        private string mName = "";

        public virtual string name { get => mName; set => mName = value; }
        public int GetInstanceID() => mInstanceId;

        internal static bool IsNull(Object o) => (object)o == null || o.mDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other == null ? mDestroyed : other is Object o && this == o;
        public override int GetHashCode() => mInstanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroys the object at the end of the current frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                UnityHost.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, which destroys any object at once. In
        /// Unity, destroying an asset with this flag false is refused with an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => DestroyNow(obj);

        /// <summary>There are no scene loads here, so there is nothing to do.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Component c)
            {
                c.DestroyComponent();
            }
            else if (obj != null)
            {
                obj.mDestroyed = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> mComponents = new List<Component>();
        [NonSerialized] internal bool mActiveSelf = true;
        [NonSerialized] internal bool mActiveInHierarchy;
        [NonSerialized] internal bool mDying;
        [NonSerialized] private readonly Transform mTransform;
        private int mLayer;

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>A clone under construction starts inactive in the hierarchy, so nothing wakes early.</summary>
        internal GameObject(string name, bool active)
        {
            this.name = name;
            mTransform = new Transform { mGameObject = this, mAwoken = true };
            mComponents.Add(mTransform);
            mActiveInHierarchy = active;
            UnityHost.Register(this);
        }

        public Transform transform => mTransform;
        public GameObject gameObject => this;
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveInHierarchy;

        public int layer
        {
            get => mLayer;
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]", this);
                    return;
                }
                mLayer = value;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf != value)
            {
                mActiveSelf = value;
                RefreshActive();
            }
        }

        /// <summary>
        /// Recomputes activeInHierarchy for this object and its children first (so Awake already sees active
        /// children, as in Unity), then wakes and enables, or disables, each object whose state changed.
        /// </summary>
        internal void RefreshActive()
        {
            var changed = new List<GameObject>();
            Propagate(changed);
            foreach (GameObject go in changed)
            {
                bool now = go.mActiveInHierarchy;
                if (!now)
                {
                    UnityHost.StopCoroutines(go, null);
                }
                foreach (Component c in go.mComponents.ToArray())
                {
                    if (go.mActiveInHierarchy != now)
                    {
                        break; // a callback changed it again, and that call did the rest
                    }
                    if (now)
                    {
                        c.Wake();
                    }
                    (c as Behaviour)?.UpdateLive();
                }
            }
        }

        private void Propagate(List<GameObject> changed)
        {
            Transform parent = mTransform.mParent;
            bool now = mActiveSelf && !mDying && !mDestroyed && (parent == null || parent.mGameObject.mActiveInHierarchy);
            if (now != mActiveInHierarchy)
            {
                mActiveInHierarchy = now;
                changed.Add(this);
                mTransform.mChildren.ForEach(child => child.mGameObject.Propagate(changed));
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the component (missing [RequireComponent] ones first); Awake and OnEnable run now if active.</summary>
        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a concrete Component type", this);
                return null;
            }
            if (type == typeof(Transform))
            {
                return mTransform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type needed = req.m_Type0;
                if (needed != null && !needed.IsAbstract && GetComponent(needed) == null)
                {
                    AddComponent(needed);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            UnityHost.Register(c);
            if (mActiveInHierarchy)
            {
                c.Wake();
                (c as Behaviour)?.UpdateLive();
            }
            return c;
        }

        public Component GetComponent(Type type) => mComponents.Find(type.IsInstanceOfType);

        public T GetComponent<T>()
        {
            foreach (Component c in mComponents)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>() => Collect<T>(false, true);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(includeInactive, false);

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>This object or the nearest ancestor with the component.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                T found = t.mGameObject.GetComponent<T>();
                if (found != null && (includeInactive || t.mGameObject.mActiveInHierarchy))
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Components of this object (and, depth first, its descendants); inactive objects only with includeInactive.</summary>
        private T[] Collect<T>(bool includeInactive, bool selfOnly)
        {
            var result = new List<T>();
            var pending = new Stack<GameObject>();
            pending.Push(this);
            while (pending.Count > 0)
            {
                GameObject go = pending.Pop();
                if (!selfOnly && !includeInactive && !go.mActiveInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.mComponents)
                {
                    if (c is T t)
                    {
                        result.Add(t);
                    }
                }
                for (int i = selfOnly ? -1 : go.mTransform.mChildren.Count - 1; i >= 0; i--)
                {
                    pending.Push(go.mTransform.mChildren[i].mGameObject);
                }
            }
            return result.ToArray();
        }

        /// <summary>Calls methodName on every MonoBehaviour of this object, disabled ones too (inactive objects get nothing).</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
            }
        }

        private bool Deliver(string methodName, object value)
        {
            bool received = false;
            if (mActiveInHierarchy)
            {
                foreach (Component c in mComponents.ToArray())
                {
                    received |= c is MonoBehaviour mb && !mb.mDestroyed && Messages.Send(mb, methodName, value, value != null);
                }
            }
            return received;
        }

        /// <summary>OnDisable, then the children, then OnDestroy (for components that woke); the tree leaves its parent.</summary>
        internal void DestroyTree()
        {
            if (mDestroyed || mDying)
            {
                return;
            }
            mDying = true;
            mActiveInHierarchy = false;
            UnityHost.StopCoroutines(this, null);
            Array.ForEach(mComponents.ToArray(), c => (c as Behaviour)?.UpdateLive());
            foreach (Transform child in mTransform.mChildren.ToArray())
            {
                child.mGameObject.DestroyTree();
            }
            foreach (Component c in mComponents.ToArray())
            {
                if (c.mAwoken && c is MonoBehaviour mb)
                {
                    Messages.Send(mb, "OnDestroy");
                }
                c.mDestroyed = true;
            }
            mDestroyed = true;
            mTransform.AttachTo(null);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;
        [NonSerialized] internal bool mAwoken;
        [NonSerialized] internal bool mDying;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.transform;

        public override string name
        {
            get => mGameObject != null ? mGameObject.name : base.name;
            set => mGameObject.name = value;
        }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => mGameObject.GetComponentInParent<T>(includeInactive);

        /// <summary>Awake, once, when the object is first active in the hierarchy.</summary>
        internal void Wake()
        {
            if (!mAwoken && !mDestroyed)
            {
                mAwoken = true;
                if (this is MonoBehaviour mb)
                {
                    Messages.Send(mb, "Awake");
                }
            }
        }

        /// <summary>OnDisable, then OnDestroy if it was awake; the component leaves its object.</summary>
        internal void DestroyComponent()
        {
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'. Destroy the GameObject instead.", this);
                return;
            }
            if (mDying || mDestroyed)
            {
                return;
            }
            mDying = true;
            (this as Behaviour)?.UpdateLive();
            if (this is MonoBehaviour mb)
            {
                UnityHost.StopCoroutines(null, mb);
                if (mAwoken)
                {
                    Messages.Send(mb, "OnDestroy");
                }
            }
            mGameObject.mComponents.Remove(this);
            mDestroyed = true;
        }
    }

    /// <summary>A component that can be enabled; it is "live" while awake, enabled and active in the hierarchy.</summary>
    public class Behaviour : Component
    {
        private bool mEnabled = true;
        [NonSerialized] internal bool mLive;

        public bool enabled
        {
            get => mEnabled;
            set
            {
                if (mEnabled != value)
                {
                    mEnabled = value;
                    UpdateLive();
                }
            }
        }

        public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.mActiveInHierarchy;

        internal void UpdateLive()
        {
            bool live = mAwoken && mEnabled && !mDying && mGameObject != null && mGameObject.mActiveInHierarchy;
            if (live != mLive)
            {
                mLive = live;
                OnLiveChanged(live);
            }
        }

        /// <summary>Called when the behaviour becomes live (OnEnable) or stops being live (OnDisable).</summary>
        internal virtual void OnLiveChanged(bool live)
        {
        }

        /// <summary>True for built-in behaviours that advance each frame (animation, audio).</summary>
        internal virtual bool Ticks => false;

        internal virtual void Tick()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool mStarted;

        internal override void OnLiveChanged(bool live) => Messages.Send(this, live ? "OnEnable" : "OnDisable");

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine ?? throw new NullReferenceException("routine"), null);

        /// <summary>Finds the coroutine method by name (it may be private or in a base class).</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, 1) ?? Messages.Find(GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
                return null;
            }
            return Begin((IEnumerator)method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null), methodName);
        }

        /// <summary>Runs the routine up to its first yield now; fails (null) on an inactive object, as in Unity.</summary>
        private Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (mGameObject == null || !mGameObject.mActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            UnityHost.AddCoroutine(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) => UnityHost.StopCoroutines(null, this, co => co == routine);

        /// <summary>Stops the coroutines this behaviour started by that method name.</summary>
        public void StopCoroutine(string methodName) => UnityHost.StopCoroutines(null, this, co => co.mName == methodName);
        public void StopAllCoroutines() => UnityHost.StopCoroutines(null, this);
    }

    /// <summary>Finds Unity's message methods by name (any visibility, the most derived class first) and calls them.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> mCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            if (mCache.TryGetValue((type, name, paramCount), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = Array.Find(t.GetMethods(flags),
                    m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount);
            }
            mCache[(type, name, paramCount)] = found;
            return found;
        }

        /// <summary>Calls a parameterless message; returns whether the behaviour has it.</summary>
        internal static bool Send(MonoBehaviour target, string name) => Send(target, name, null, false);

        /// <summary>
        /// Calls the message with the argument, or without it when that is the only form (preferArg false: the
        /// other way round). Exceptions are logged, as Unity does; a returned IEnumerator runs as a coroutine.
        /// </summary>
        internal static bool Send(MonoBehaviour target, string name, object arg, bool preferArg = true)
        {
            MethodInfo with = Find(target.GetType(), name, 1);
            MethodInfo without = Find(target.GetType(), name, 0);
            MethodInfo m = preferArg ? with ?? without : without ?? with;
            if (m == null)
            {
                return false;
            }
            try
            {
                if (m.Invoke(target, m == with ? new[] { arg } : null) is IEnumerator routine && target.isActiveAndEnabled)
                {
                    target.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e, target);
            }
            return true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Vector3 mLocalPosition;
        [NonSerialized] internal Quaternion mLocalRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 mLocalScale = Vector3.one;
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal readonly List<Transform> mChildren = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get => mLocalPosition; set => mLocalPosition = value; }
        public Quaternion localRotation { get => mLocalRotation; set => mLocalRotation = value.normalized; }
        public Vector3 localScale { get => mLocalScale; set => mLocalScale = value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;

        public Vector3 position
        {
            get => mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition;
            set => mLocalPosition = mParent != null ? mParent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation;
            set => mLocalRotation = (mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value).normalized;
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        /// <summary>Product of the scales up the hierarchy (ignores skew from rotated non-uniform scale).</summary>
        public Vector3 lossyScale => mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale;

        /// <summary>Setting the parent keeps the world pose, as in Unity.</summary>
        public Transform parent
        {
            get => mParent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            parent = IsNull(parent) ? null : parent;
            for (Transform t = parent; t != null; t = t.mParent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot parent '" + name + "' to itself or one of its children.", this);
                    return;
                }
            }
            if (parent == mParent)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                mLocalScale = parent != null ? Divide(scale, parent.lossyScale) : scale;
            }
            mGameObject.RefreshActive();
        }

        /// <summary>Moves this transform under parent (as its last child) without touching local values or activation.</summary>
        internal void AttachTo(Transform parent)
        {
            mParent?.mChildren.Remove(this);
            mParent = parent;
            parent?.mChildren.Add(this);
        }

        /// <summary>Finds a descendant by a path of child names such as "a/b" (an empty path gives this transform).</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length > 0 && current != null)
                {
                    current = current.mChildren.Find(child => child.name == part);
                }
            }
            return current;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = mLocalRotation * Vector3.Scale(mLocalScale, point) + mLocalPosition;
            return mParent != null ? mParent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = mParent != null ? mParent.InverseTransformPoint(point) : point;
            return Divide(Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition), mLocalScale);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(eulers), relativeTo);

        private void Turn(Quaternion turn, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                localRotation = mLocalRotation * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        /// <summary>Enumerates the direct children.</summary>
        public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
        }
    }
}
