// Stand-in for UnityEngine.Events' UnityEvent and UnityAction: the persistent listeners that the editor wires (a method with
// no argument or a bool, kept through Instantiate and re-pointed at the clone's copy of its target), then the runtime listeners
// (a clone starts with none, as in Unity), invoked in order; and UnityEditor.Events' UnityEventTools, with which the host wires them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] private List<TAction> calls;

        protected List<TAction> listeners => calls ??= new List<TAction>();

        public void AddListener(TAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    internal enum PersistentListenerMode { Void, Bool }

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal bool m_BoolArgument;

        internal void Invoke()
        {
            if (m_Target != null)
            {
                bool withBool = m_Mode == PersistentListenerMode.Bool;
                var method = m_Target.GetType().GetMethod(m_MethodName, withBool ? new[] { typeof(bool) } : Type.EmptyTypes);
                method.Invoke(m_Target, BindingFlags.DoNotWrapExceptions, null, withBool ? new object[] { m_BoolArgument } : null, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        /// <summary>
        /// Unlike Unity's, this generic event holds no persistent listeners, so only listeners
        /// added at runtime are invoked.
        /// </summary>
        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.m_PersistentCalls.Add(new PersistentCall { m_Target = Target(call), m_MethodName = call.Method.Name });
        }

        public static void AddBoolPersistentListener(UnityEvent unityEvent, UnityAction<bool> call, bool argument)
        {
            unityEvent.m_PersistentCalls.Add(new PersistentCall { m_Target = Target(call), m_MethodName = call.Method.Name, m_Mode = PersistentListenerMode.Bool, m_BoolArgument = argument });
        }

        private static UnityEngine.Object Target(Delegate call)
        {
            return call.Target as UnityEngine.Object ?? throw new ArgumentException("The target of a persistent listener must be a UnityEngine.Object.");
        }
    }
}
