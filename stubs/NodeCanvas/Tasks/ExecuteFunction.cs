// Stand-in for NodeCanvas's reflected action ExecuteFunction (NodeCanvas.Tasks.Actions), which a graph uses to call
// a method of an object on its blackboard: it calls the public method of that name whose parameters match the
// arguments (given as text, converted to the parameters' types), then succeeds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using NodeCanvas.Framework;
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
            Object receiver = target.value;
            MethodInfo method = receiver?.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == arguments.Count);
            if (method == null)
            {
                EndAction(false);
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = arguments.Select((a, i) => parameters[i].ParameterType.IsEnum ? Enum.Parse(parameters[i].ParameterType, a)
                : Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(receiver, values);
            EndAction(true);
        }
    }
}
