// Stand-in for UnityEngine's JsonUtility and ISerializationCallbackReceiver: Unity's field rules over Newtonsoft's JSON tokens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : Write(obj, obj.GetType()).ToString(prettyPrint ? Formatting.Indented : Formatting.None);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type) =>
            string.IsNullOrEmpty(json) ? null : Read(JObject.Parse(json), type, null);

        static JToken Write(object value, Type type)
        {
            if (type.IsEnum)
            {
                return new JValue(Convert.ToInt64(value));
            }
            if (type.IsPrimitive)
            {
                return new JValue(value);
            }
            if (type == typeof(string))
            {
                return new JValue((string)value ?? "");
            }
            if (ElementOf(type) is Type element)
            {
                return new JArray(((IEnumerable)value ?? Array.Empty<object>()).Cast<object>().Select(item => Write(item, element)));
            }
            value ??= Activator.CreateInstance(type, true);
            (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var json = new JObject();
            foreach (FieldInfo field in Fields(type))
            {
                json[field.Name] = Write(field.GetValue(value), field.FieldType);
            }
            return json;
        }

        static object Read(JToken json, Type type, object existing)
        {
            if (type.IsEnum)
            {
                return Enum.ToObject(type, json.Value<long>());
            }
            if (type.IsPrimitive || type == typeof(string))
            {
                return json.ToObject(type);
            }
            if (ElementOf(type) is Type element)
            {
                var items = (json as JArray ?? new JArray()).Select(item => Read(item, element, null)).ToArray();
                IList list = type.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            object obj = existing ?? Activator.CreateInstance(type, true);
            var fields = json as JObject ?? new JObject();
            foreach (FieldInfo field in Fields(type))
            {
                JToken value = fields[field.Name];
                if (value != null && value.Type != JTokenType.Null)
                {
                    // Classes nest without limit here, unlike Unity's serializer, which stops
                    // after ten levels of nested serializable classes and warns.
                    field.SetValue(obj, Read(value, field.FieldType, field.FieldType.IsValueType ? null : field.GetValue(obj)));
                }
                else if (field.GetValue(obj) == null && field.FieldType != typeof(string))
                {
                    field.SetValue(obj, Read(new JObject(), field.FieldType, null));
                }
            }
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return obj;
        }

        static Type ElementOf(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (ElementOf(type) is Type element)
            {
                return ElementOf(element) == null && Serializable(element);
            }
            // Fields that hold a UnityEngine.Object are left out entirely in this stub, whereas
            // Unity's JsonUtility writes such a field as an object carrying its instanceID.
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericTypeDefinition
                && type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type);
        }

        static bool IsEngineObject(Type type) => type.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(type);

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t.Assembly != typeof(object).Assembly && !IsEngineObject(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType));
        }
    }
}
