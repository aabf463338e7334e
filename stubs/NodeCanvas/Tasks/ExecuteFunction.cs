// Stand-in for NodeCanvas's reflected action ExecuteFunction (NodeCanvas.Tasks.Actions), which a graph uses to call
// a method of an object on its blackboard (or, with no target, of the graph's owner): it calls the public method
// of that name whose parameters match the arguments (given as text, converted to the parameters' types, or as
// "$name", bound to the blackboard variable of that name as a NodeCanvas parameter can be) on the
// target or, as NodeCanvas takes the component of the method's type, on the first component of the target's
// object that has it, then succeeds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.Headless;
using Object = UnityEngine.Object;

namespace NodeCanvas.Tasks.Actions
{
    [Serializable]
    public class ExecuteFunction : ActionTask
    {
        public BBParameter<Object> target;
        public string methodName;
        public List<string> arguments = new List<string>();

        protected override void OnExecute()
        {
            Object receiver = target.isBound || target.value != null ? target.value : agent;
            GameObject go = receiver as GameObject ?? (receiver as Component)?.gameObject;
            IEnumerable<Object> candidates = go == null ? new[] { receiver } : new[] { receiver }.Concat(go.GetComponents<Component>());
            MethodInfo method = null;
            receiver = candidates.FirstOrDefault(c => (method = c?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == arguments.Count)) != null);
            if (method == null)
            {
                EndAction(false);
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = arguments.Select((a, i) => a.StartsWith("$") ? blackboard.GetVariable(a.Substring(1))?.value : Assets.FromText(a, parameters[i].ParameterType)).ToArray();
            method.Invoke(receiver, values);
            EndAction(true);
        }
    }
}
