/*
 * Asks the character's interact system to interact and succeeds straight away, all in a single
 * execution.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class PlayerInteractAction : ActionTask{
    public BBParameter<Character> character;

    protected override void OnExecute(){
        InteractWithItem();
    }

    private void InteractWithItem(){
        character.value.interactSystem.InteractWithItem();
        EndAction(true);
    }
}
