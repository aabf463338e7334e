// Stand-in for UnityEngine.Events (Unity engine): events whose listeners are called in the order added,
// after the persistent calls set in the inspector (a target object and the name of a public method without
// arguments, called on the target or on the first component of a target object that has it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> m_listeners = new List<UnityAction>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                call.Invoke();
            }
            foreach (UnityAction call in m_listeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    class PersistentCall
    {
        [SerializeField] Object m_Target;
        [SerializeField] string m_MethodName;

        internal void Invoke()
        {
            object target = m_Target is GameObject go ? go.GetComponents<Component>().FirstOrDefault(c => Method(c) != null) : m_Target;
            if (target == null || m_Target == null) return;
            try
            {
                Method(target).Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        MethodInfo Method(object target)
        {
            return target.GetType().GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
    }
}
