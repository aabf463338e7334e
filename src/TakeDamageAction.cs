/*
 * Ends with success as soon as it executes, without changing the character.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class TakeDamageAction : ActionTask{
    public BBParameter<Character> character;

    protected override void OnExecute(){
        HurtCharacter();
    }

    private void HurtCharacter(){
        EndAction(true);
    }
}
