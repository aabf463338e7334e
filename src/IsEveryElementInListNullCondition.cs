/*
 * Reports whether a blackboard list has no usable element: it is null, empty, or holds only nulls.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using System.Linq;

[Category("✫ IXLANO")]
public class IsEveryElementInListNullCondition<T> : ConditionTask
{
    public BBParameter<List<T>> targetList;

    protected override bool OnCheck()
    {
        // A missing or empty list passes, since it holds no non-null element.
        if (targetList.value == null || targetList.value.Count <= 0) { return true; }
        
        // Holds only when filtering out nulls leaves nothing. For example, [null, null] passes and
        // [null, x] fails.
        if (targetList.value.Where(el => el != null).ToList().Count <= 0)
        {
            return true;
        }

        return false;
    }
}
