/*
 * Flashes the character once for each equipped item, in a fixed order: melee, ranged, special,
 * then armor. Each flash plays the shared sound and uses that slot's color and the shared
 * duration. Slots that are empty are skipped, and the action succeeds when the sequence finishes.
 */
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class PlayerChargeChangeColors : ActionTask{
    public BBParameter<Character> character;
    public BBParameter<float> flashDuration;
    public BBParameter<AudioClip> flashSound;
    public BBParameter<Color> meleeColor;
    public BBParameter<Color> rangedColor;
    public BBParameter<Color> specialColor;
    public BBParameter<Color> armorColor;

    protected override void OnExecute(){
        // The sequence runs as a coroutine, so OnExecute returns at once while the action stays
        // running until the routine calls EndAction.
        StartCoroutine(ChangeColorsRoutine());
    }

    IEnumerator ChangeColorsRoutine(){
        if (character.value.inventorySystem.EquippedMeleeWeapon != null){
            SoundController.Instance.PlaySFX(flashSound.value);
            // The flash routine is yielded, so the next slot's check waits for it before playing
            // its own sound.
            yield return (character.value.animationSystem.FlashColorRoutine(meleeColor.value, flashDuration.value));
        }

        if (character.value.inventorySystem.EquippedRangedWeapon != null){
            SoundController.Instance.PlaySFX(flashSound.value);
            yield return (character.value.animationSystem.FlashColorRoutine(rangedColor.value, flashDuration.value));
        }

        if (character.value.inventorySystem.EquippedSpecialWeapon != null){
            SoundController.Instance.PlaySFX(flashSound.value);
            yield return (character.value.animationSystem.FlashColorRoutine(specialColor.value, flashDuration.value));
        }

        if (character.value.inventorySystem.EquippedArmor != null){
            SoundController.Instance.PlaySFX(flashSound.value);
            yield return (character.value.animationSystem.FlashColorRoutine(armorColor.value, flashDuration.value));
        }

        // With nothing equipped no yield happens, so the action succeeds without any flash.
        EndAction(true);
    }
}
