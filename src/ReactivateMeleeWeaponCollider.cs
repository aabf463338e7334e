using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using UnityEngine;

/// <summary>
/// Turning the weapon object off and on again re-enables its collider after a blocked hit. Each
/// null check guards one step of the chain.
/// </summary>
[Category("✫ IXLANO")]
public class ReactivateMeleeWeaponCollider : ActionTask{
    public BBParameter<Character> character;

    protected override void OnExecute(){
        //When an enemy gets blocked on a melee attack, we need to reactive the melee weapon collider, otherwise it won't collide with the enemy anymore.
        if (character.value != null && character.value.attackSystem != null && character.value.attackSystem.equipedMeleeWeapon != null){
            character.value.attackSystem.equipedMeleeWeapon.SetActive(false);
            character.value.attackSystem.equipedMeleeWeapon.SetActive(true);
        }
        EndAction(true);
    }
}
