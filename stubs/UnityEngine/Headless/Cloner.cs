// Unity's Instantiate (stand-in for the Unity engine): clones a whole object tree, copying each component's
// serialized fields (public or [SerializeField], not [NonSerialized], no delegates) deeply, the way Unity
// and Odin copy serialized data: lists, dictionaries and plain classes become new copies, references to
// objects inside the cloned tree point at their clones, references to other objects stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Headless
{
    /// <summary>
    /// Clones an Object as Instantiate does: an Object that is neither a GameObject nor a component
    /// is copied field by field, while a GameObject or component has its whole hierarchy rebuilt
    /// first by CloneTree, which maps each source object, transform and component to its new
    /// counterpart by identity. Only after that are the serialized fields of every mapped component
    /// copied, so Copy sends references inside the tree to the clones and leaves outside references
    /// shared. Engine.BeginBuild and EndBuild bracket this, so the clones wake only after every
    /// field is set. Copy makes new arrays, Add collections, dictionaries and class objects and
    /// enters each in the map before filling it, so shared or cyclic values come out shared once.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, (Vector3 position, Quaternion rotation)? placement)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (sourceRoot == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Engine.BeginBuild();
            GameObject root;
            try
            {
                root = CloneTree(sourceRoot, null, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map);
                }
                root.name = sourceRoot.name + "(Clone)";
                root.transform.localPosition = placement?.position ?? sourceRoot.transform.position;
                root.transform.localRotation = placement?.rotation ?? sourceRoot.transform.rotation;
            }
            finally
            {
                Engine.EndBuild();
            }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.m_activeSelf = source.m_activeSelf;
            if (source.transform is RectTransform) clone.AddComponentInternal(typeof(RectTransform), false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            if (parent != null)
            {
                clone.transform.m_parent = parent;
                parent.m_children.Add(clone.transform);
            }
            foreach (Component c in source.m_components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = clone;
                clone.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                CloneTree(child.gameObject, clone.transform, map);
            }
            return clone;
        }

        /// <summary>Whether Unity (or Odin) serializes the field, which decides what Instantiate copies.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            if (!s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Fields).Where(IsSerialized));
                }
                s_fields[type] = fields = list.ToArray();
            }
            return fields;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
            }
        }

        /// <summary>A deep copy of a serialized value, as Unity's serializer would make it.</summary>
        internal static object Copy(object value, Type declared, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type type = value.GetType();
            if (value is Object obj)
            {
                // References to objects outside the copy stay as they are (assets are shared).
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is Type) return value;
            if (map.TryGetValue(value, out object done)) return done;

            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), element, map), i);
                return copy;
            }
            if (type.IsGenericType && value is IEnumerable && !(value is IDictionary) && type.GetMethod("Add") != null)
            {
                object copy = Activator.CreateInstance(type);
                map[value] = copy;
                MethodInfo add = type.GetMethod("Add");
                Type element = add.GetParameters()[0].ParameterType;
                foreach (object item in (IEnumerable)value) add.Invoke(copy, new[] { Copy(item, element, map) });
                return copy;
            }
            if (value is IDictionary dictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                Type[] args = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(object), typeof(object) };
                foreach (DictionaryEntry e in dictionary) copy[Copy(e.Key, args[0], map)] = Copy(e.Value, args[1], map);
                return copy;
            }
            if (type.IsValueType)
            {
                object boxed = RuntimeHelpers.GetUninitializedObject(type);
                foreach (FieldInfo f in AllFields(type)) f.SetValue(boxed, Copy(f.GetValue(value), f.FieldType, map));
                return boxed;
            }
            if (!IsOwnType(type)) return value;

            object instance = New(type);
            map[value] = instance;
            CopyFields(value, instance, type, map);
            return instance;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>Classes of the game or the stand-ins are copied field by field; others (System types) are shared.</summary>
        static bool IsOwnType(Type type)
        {
            return type.IsSerializable || type.Assembly == typeof(Cloner).Assembly || !type.Assembly.GetName().Name.StartsWith("System");
        }

        internal static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
