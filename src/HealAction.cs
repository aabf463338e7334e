/*
 * Heals the target by healPower through the health system on the target's Character component. A
 * missing target, Character or health system ends the action without healing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class HealAction : ActionTask
{
    public BBParameter<float> healPower;
    public BBParameter<Character> character;
    public BBParameter<GameObject> target;
    
    protected override void OnExecute()
    {
        if(target.value == null)
        {
            EndAction();
            return;
        }
        // The target is a plain GameObject, so its Character has to be looked up before it can be
        // healed.
        Character targetCharacter = target.value.GetComponent<Character>();
        if (targetCharacter == null || targetCharacter.healthSystem == null)
        {
            EndAction();
            return;
        }
        targetCharacter.healthSystem.HealForAmount(healPower.value);
        EndAction();
    }
}
