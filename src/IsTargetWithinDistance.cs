/*
 * Measures the distance from the agent's Transform to a target object and compares it with a
 * threshold. The measured distance is also stored in a blackboard value.
 */
using ParadoxNotion;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine;

[Category("✫ IXLANO")]
public class IsTargetWithinDistance : ConditionTask<Transform>
{
    public BBParameter<GameObject> checkTarget;
    public BBParameter<float> distanceFromTargetResult;

    public CompareMethod checkType = CompareMethod.LessThan;
    public BBParameter<float> distance = 10f;

    [SliderField(0,0.1f)]
    public float floatingPoint = 0.05f;

    protected override bool OnCheck()
    {
        // With no target the check fails, and the stored distance is left unchanged.
        if(checkTarget == null || checkTarget.value == null) { return false; }

        distanceFromTargetResult.value = Vector3.Distance(agent.position, checkTarget.value.transform.position);

        // With a threshold of 10, LessThan, and a target 7 units away, 7 is stored and the check
        // passes.
        return OperationTools.Compare(Vector3.Distance(agent.position, checkTarget.value.transform.position), distance.value, checkType, floatingPoint);
    }
}
