/*
 * Reports whether a given GameObject's Character health system has flagged it as damaged.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class IsDamagedCondition : ConditionTask
{
    public BBParameter<GameObject> characterGO;

    protected override bool OnCheck()
    {
        // A null GameObject short-circuits to false before any Character component is looked up.
        return characterGO.value != null && characterGO.value.GetComponent<Character>().healthSystem.isDamaged;
    }

}
