/*
 * Condition task whose result comes from IsDetectingTarget, which returns false here.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class DidCharacterRecieveDamage : ConditionTask
{
    protected override bool OnCheck()
    {
        return IsDetectingTarget();
    }

    bool IsDetectingTarget()
    {
        return false;
    }

}
