/*
 * Copies the character's health system's lastAttacker into a blackboard variable. Without a health
 * system the variable keeps its previous value, and the action always ends as a success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class GetLastAttackerAction : ActionTask
{
    public BBParameter<Character> character;
    public BBParameter<GameObject> lastAttacker;

    protected override void OnExecute()
    {
        if(character.value.healthSystem != null)
        {
            lastAttacker.value = character.value.healthSystem.lastAttacker;
        }
        EndAction(true);
    }
}
