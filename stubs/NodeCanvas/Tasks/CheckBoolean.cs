// Stand-in for NodeCanvas.Tasks.Conditions.CheckBoolean (NodeCanvas's built-in condition task): whether a
// boolean (a blackboard variable, in the graph assets that use it) equals another value, true by default.
using NodeCanvas.Framework;

namespace NodeCanvas.Tasks.Conditions
{
    public class CheckBoolean : ConditionTask
    {
        public BBParameter<bool> valueA;
        public BBParameter<bool> valueB = true;

        protected override bool OnCheck()
        {
            return valueA.value == valueB.value;
        }
    }
}
