// Stand-in for Unity's serializer as Instantiate and AddComponent use it: copies serialized fields and fills null ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.Copy();
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CopyNode(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, 0);
                to.CopyFrom(from);
                FillNulls(to);
            }
            if (parent == null)
            {
                root.transform.position = source.transform.position;
                root.transform.rotation = source.transform.rotation;
            }
            place?.Invoke(root.transform);
            foreach (var (_, to) in pairs)
            {
                Engine.Added(to);
            }
            return map[original];
        }

        private static GameObject CopyNode(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { layer = source.layer };
            go.active = source.active;
            map[source] = go;
            foreach (var c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                var copy = c == source.transform && c.GetType() == typeof(Transform) ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy != go.transform)
                {
                    go.Attach(copy);
                }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            foreach (var child in source.transform.children)
            {
                CopyNode(child.gameObject, go, map, pairs);
            }
            return go;
        }

        private static List<FieldInfo> Fields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out var fields))
            {
                fields = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Declared))
                    {
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        {
                            fields.Add(f);
                        }
                    }
                }
                fieldCache[type] = fields;
            }
            return fields;
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (ElementOf(t) is Type element)
            {
                return ElementOf(element) == null && Serializable(element);
            }
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition)
            {
                return false;
            }
            if (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        private static Type ElementOf(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Copy(array.GetValue(i), map, depth), i);
                    }
                    return arrayCopy;
                case IList list when ElementOf(value.GetType()) != null:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        listCopy.Add(Copy(item, map, depth));
                    }
                    return listCopy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            // The copy follows the value's runtime type, so a subclass instance in a field of its
            // base type stays a subclass; Unity's serializer, without SerializeReference, writes
            // only the declared type's fields and rebuilds that declared type.
            object result = type.IsValueType ? RuntimeHelpers.GetObjectValue(value) : New(type);
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        private static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void FillNulls(object target, int depth = 0)
        {
            foreach (var f in Fields(target.GetType()))
            {
                var t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null && !typeof(Object).IsAssignableFrom(t))
                {
                    value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : depth < MaxDepth ? New(t) : null;
                    f.SetValue(target, value);
                }
                if (value != null && !t.IsValueType && ElementOf(t) == null && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && depth < MaxDepth)
                {
                    FillNulls(value, depth + 1);
                }
            }
        }
    }
}
