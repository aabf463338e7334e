// Unity's message dispatch (stand-in for the Unity player): a message such as Update is the method of that
// name found on the most derived class first, private ones included, and an exception it throws is logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Headless
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_cache = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>The method named name that takes no argument, or one argument of argType when argType is given.</summary>
        internal static MethodInfo Find(Type type, string name, Type argType = null)
        {
            var key = (type, name, argType);
            if (s_cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType)))
                    {
                        found = m;
                        if (ps.Length == 1 || argType == null) break;
                    }
                }
            }
            s_cache[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m != null) Run(target, m, null);
        }

        internal static void Send(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, arg.GetType());
            if (m != null) Run(target, m, arg);
        }

        /// <summary>Calls a method by name for Invoke and StartCoroutine(string), and returns what it returned.</summary>
        internal static object Call(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Invoke(target, m, null);
        }

        static void Run(MonoBehaviour target, MethodInfo m, object arg)
        {
            object result = Invoke(target, m, arg);
            if (result is IEnumerator routine && m.Name == "Start")
            {
                target.StartCoroutine(routine);
            }
        }

        static object Invoke(MonoBehaviour target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
