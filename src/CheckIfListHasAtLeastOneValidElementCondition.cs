/*
 * Reports whether a blackboard list holds at least one non-null element.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using System.Linq;

[Category("✫ IXLANO")]
public class CheckIfListHasAtLeastOneValidElementCondition<T> : ConditionTask
{
    public BBParameter<List<T>> targetList;

    protected override bool OnCheck()
    {
        // A missing or empty list counts as having no valid element.
        if (targetList.value == null || targetList.value.Count <= 0) { return false; }

        // Passes as soon as the first non-null element is found.
        if (targetList.value.Where(el => el != null).FirstOrDefault() == null)
        {
            return false;
        }

        return true;
    }
}
