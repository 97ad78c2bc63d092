// Plain stand-in of the Unity engine API for running the scripts outside Unity (not Unity's code): Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        /// <summary>
        /// Copies objects for Instantiate: every overload ends in Clone, which for a GameObject or
        /// component first builds the whole copied hierarchy with new components, recording each
        /// original-to-copy pair in a reference map, and only then copies fields, so that
        /// references into the hierarchy point at the copies. The copy is then attached, posed and
        /// activated, and whichever copy matches the original (object or component) is returned;
        /// Serializer caches each type's field list.
        /// </summary>
        public static Object Instantiate(Object original) => Clone(original, null, true, null);

        /// <summary>The copy goes under parent with the original's local pose (or its world pose with instantiateInWorldSpace).</summary>
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace = false)
            => Clone(original, parent, instantiateInWorldSpace, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent = null)
            => Clone(original, parent, true, (position, rotation));

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);

        /// <summary>
        /// Copies the whole hierarchy of the original's GameObject the way Unity's serializer would, then places
        /// and activates the copy (Awake/OnEnable run once it is active in the hierarchy).
        /// </summary>
        private static Object Clone(Object original, Transform parent, bool worldPose, (Vector3, Quaternion)? pose)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unlike Unity, which gives an instantiated asset its own serialized copy of its
            // fields (new lists and new serializable class instances), this stub's copy shares
            // every reference-type field with the original.
            if (source == null)
            {
                // An asset such as a clip: a shallow copy.
                var copy = (Object)original.MemberwiseClone();
                copy.mInstanceId = ++mNextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Serializer.CloneTree(source, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                Serializer.CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.AttachTo(parent);
            }
            if (worldPose)
            {
                (t.position, t.rotation) = pose ?? (source.transform.position, source.transform.rotation);
            }
            root.RefreshActive();
            return map[original];
        }
    }

    /// <summary>
    /// Unity's serialization rules for copying component state: public or [SerializeField] fields (not static,
    /// readonly or [NonSerialized]) of serializable types; [Serializable] classes, arrays and List&lt;T&gt; are deep
    /// copied; references to objects inside the copied hierarchy point at their copies. Built-in components
    /// (declared in this assembly) copy all their fields that are not [NonSerialized].
    /// </summary>
    internal static class Serializer
    {
        private const int MaxDepth = 10;
        private static readonly Assembly mOwn = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> mFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>New objects (inactive in the hierarchy) with new component instances; fields are copied later.</summary>
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name, false);
            go.mActiveSelf = source.mActiveSelf;
            go.layer = source.layer;
            Transform from = source.transform;
            Transform to = go.transform;
            to.mLocalPosition = from.mLocalPosition;
            to.mLocalRotation = from.mLocalRotation;
            to.mLocalScale = from.mLocalScale;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.mComponents)
            {
                if (c is Transform || c.mDestroyed)
                {
                    continue;
                }
                var copy = (Component)New(c.GetType());
                copy.mGameObject = go;
                go.mComponents.Add(copy);
                UnityHost.Register(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in from.mChildren)
            {
                CloneTree(child.gameObject, map, pairs).transform.AttachTo(to);
            }
            return go;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                f.SetValue(target, CloneValue(f.GetValue(source), f.FieldType, map, depth));
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (mFields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool builtin = t.Assembly == mOwn;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!builtin && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    if (CanSerialize(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            cached = list.ToArray();
            mFields[type] = cached;
            return cached;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray || IsList(t))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !element.IsArray && !IsList(element) && CanSerialize(element);
            }
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsValueType && t.Assembly == mOwn)
            {
                return true;
            }
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.")))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>A serialized copy of value; nulls of serializable classes, arrays and lists come back empty as in Unity.</summary>
        private static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (type == typeof(string))
            {
                return value ?? "";
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == mOwn)
                {
                    return value;
                }
                object boxed = Activator.CreateInstance(type);
                CopyFields(value, boxed, map, depth + 1);
                return boxed;
            }
            if (value == null && depth >= MaxDepth)
            {
                return null;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var source = (Array)value;
                Array array = Array.CreateInstance(element, source?.Length ?? 0);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(CloneValue(source.GetValue(i), element, map, depth + 1), i);
                }
                return array;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        list.Add(CloneValue(item, element, map, depth + 1));
                    }
                }
                return list;
            }
            object instance = New(type);
            if (value != null)
            {
                CopyFields(value, instance, map, depth + 1);
            }
            return instance;
        }

        /// <summary>Runs the parameterless constructor (so field initialisers run) when there is one.</summary>
        internal static object New(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
