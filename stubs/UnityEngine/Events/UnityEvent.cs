// Stand-in for UnityEngine.Events (Unity engine): events whose listeners are called in the order added, after the
// persistent calls set in the editor (asset JSON: { "m_PersistentCalls": [ { "target": "./", "methodName":
// "Rope.RemoveRope" }, { "target": "./", "methodName": "BehaviourTreeOwner.set_enabled", "argument": "true" } ] };
// on a GameObject target, "Type." names the component that has the method).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        internal void Invoke()
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            string method = methodName;
            object receiver = target;
            int dot = method.LastIndexOf('.');
            if (dot >= 0)
            {
                string type = method.Substring(0, dot);
                method = method.Substring(dot + 1);
                if (target is GameObject go) receiver = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == type);
            }
            int count = argument == null ? 0 : 1;
            MethodInfo m = receiver?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
            if (m == null) return;
            object[] args = count == 0 ? null : new[] { Headless.Assets.FromText(argument, m.GetParameters()[0].ParameterType) };
            m.Invoke(receiver, args);
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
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
    public abstract class UnityEvent<T0>
    {
    }
}
