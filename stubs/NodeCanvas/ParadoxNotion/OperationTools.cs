// Stand-in for ParadoxNotion (NodeCanvas's support library): comparing two numbers by a chosen method.
using UnityEngine;

namespace ParadoxNotion
{
    public enum CompareMethod
    {
        EqualTo,
        GreaterThan,
        LessThan,
        GreaterOrEqualTo,
        LessOrEqualTo
    }

    public static class OperationTools
    {
        /// <summary>Compares a with b; EqualTo allows a difference of up to floatingPoint.</summary>
        public static bool Compare(float a, float b, CompareMethod cm, float floatingPoint)
        {
            switch (cm)
            {
                case CompareMethod.EqualTo:
                    return Mathf.Abs(a - b) <= floatingPoint;
                case CompareMethod.GreaterThan:
                    return a > b;
                case CompareMethod.LessThan:
                    return a < b;
                case CompareMethod.GreaterOrEqualTo:
                    return a >= b;
                default:
                    return a <= b;
            }
        }
    }
}
