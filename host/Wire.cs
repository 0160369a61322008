/*
 * Creates named scene objects and fills their fields by reflection, finding each field by name
 * anywhere in the class hierarchy, public or not. Add and Set are the primitives the scene
 * builders chain and nest. Blanks is a separate pass that gives still-empty engine-typed
 * serialized fields a new child object each.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MusicRacer.Host
{
    /// <summary>
    /// What the editor does to a scene object: sets its serialized fields, and fills the engine-typed
    /// ones that no job wires with blank objects.
    /// </summary>
    public static class Wire
    {
        /// <summary>
        /// Public and non-public instance fields. Static fields are never matched.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            // Without a parent the object stays at the scene root. Passing false keeps the local
            // position, rotation and scale it was created with.
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        public static T Set<T>(T target, string field, object value)
        {
            // Returns the target so calls can be chained. A value of the wrong type makes SetValue
            // throw an ArgumentException.
            FindField(target.GetType(), field).SetValue(target, value);
            return target;
        }

        public static object Get(object target, string field)
        {
            return FindField(target.GetType(), field).GetValue(target);
        }

        static FieldInfo FindField(Type type, string field)
        {
            // GetField on a derived type does not return private fields declared in a base class,
            // so each level is searched with DeclaredOnly, nearest first. A same-named field lower
            // down hides the base one.
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            throw new MissingFieldException(type.Name, field);
        }

        /// <summary>
        /// Gives every null serialized field of an engine type (GameObject, Text, Button, Transform …)
        /// a blank child object named after the field.
        /// </summary>
        public static T Blanks<T>(T target) where T : Component
        {
            for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    // Follows the engine's serialization rule: public, or private with
                    // [SerializeField]. The as-cast makes non-engine fields such as numbers look
                    // empty too, but Blank returns null for them, so they stay unchanged. The
                    // engine's null check also counts a destroyed object as empty.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || f.IsInitOnly || f.GetValue(target) as UnityEngine.Object != null)
                        continue;
                    var blank = Blank(f.FieldType, f.Name, target.transform);
                    if (blank != null)
                        f.SetValue(target, blank);
                }
            }
            return target;
        }

        static object Blank(Type type, string name, Transform parent)
        {
            // Only concrete types from UnityEngine namespaces pass this check.
            if (type.Namespace == null || !type.Namespace.StartsWith("UnityEngine") || type.IsAbstract)
                return null;
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                return go;
            }
            if (type == typeof(Transform))
                return Add<Transform>(name, parent);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                // A fresh object already carries a Transform, so GetComponent finds that one; any
                // other component type is added.
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            // Remaining engine types, such as arrays or asset types like Sprite, get nothing.
            return null;
        }
    }
}
