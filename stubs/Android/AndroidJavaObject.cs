// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass: calls go by reflection to the C# stand-in of the named Java class.
// Rule: a Java class is a Stubs class marked [AndroidStandIns.JavaClass("java.class.Name")]; new AndroidJavaObject(className, args) calls its constructor, its public static methods/fields answer CallStatic/GetStatic, an object's public instance methods answer Call (matched by name and argument count); AndroidJavaObject arguments arrive as the stand-in object they wrap (currentActivity is an AndroidStandIns.Activity), and a result asked for as AndroidJavaObject is wrapped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AndroidStandIns;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        private readonly Type type;
        private readonly object target;

        internal AndroidJavaObject(Type type, object target)
        {
            this.type = type;
            this.target = target;
        }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = AndroidJavaClass.Find(className);
            target = Activator.CreateInstance(type, Unwrap(args));
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(target, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(target, methodName, args));
        }

        /// <summary>
        /// Releases nothing in this stub, unlike Unity, where Dispose frees the JNI global
        /// reference to the Java object.
        /// </summary>
        public void Dispose()
        {
        }

        protected object Invoke(object self, string methodName, object[] args)
        {
            var flags = BindingFlags.Public | (self == null ? BindingFlags.Static : BindingFlags.Instance);
            // Takes the first public method with this name and argument count and ignores argument
            // types, unlike Unity, which builds a JNI signature from the argument types to choose
            // the Java method.
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.Name + "." + methodName);
            }
            return method.Invoke(self, BindingFlags.DoNotWrapExceptions, null, Unwrap(args), null);
        }

        private static object[] Unwrap(object[] args)
        {
            return args.Select(a => a is AndroidJavaObject j ? j.target : a).ToArray();
        }

        protected T Read<T>(string fieldName)
        {
            var field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + type.Name + "." + fieldName);
            }
            return Wrap<T>(field.GetValue(null));
        }

        protected static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)(value == null ? null : new AndroidJavaObject(value.GetType(), value));
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private static Dictionary<string, Type> standIns;

        public AndroidJavaClass(string className) : base(Find(className), null)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(null, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(null, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Read<T>(fieldName);
        }

        internal static Type Find(string className)
        {
            standIns ??= typeof(AndroidJavaClass).Assembly.GetTypes()
                .Where(t => t.GetCustomAttribute<JavaClassAttribute>() != null)
                .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().Name);
            if (!standIns.TryGetValue(className, out var type))
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }
    }
}
