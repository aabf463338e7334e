// Stand-in for NodeCanvas.Tasks.Conditions.CheckInt (NodeCanvas's built-in condition task): compares an
// integer (a blackboard variable, in the graph assets that use it) with another by a chosen method.
using NodeCanvas.Framework;
using ParadoxNotion;

namespace NodeCanvas.Tasks.Conditions
{
    public class CheckInt : ConditionTask
    {
        public BBParameter<int> valueA;
        public CompareMethod checkType = CompareMethod.EqualTo;
        public BBParameter<int> valueB;

        protected override bool OnCheck()
        {
            return OperationTools.Compare(valueA.value, valueB.value, checkType, 0f);
        }
    }
}
