/*
 * Charges the character for one action of the configured type. Stamina is paid first, then health,
 * and the action succeeds at once. A dash costs stamina from the movement system. Attacks cost the
 * equipped weapon's stamina and health costs, and an empty weapon slot makes that attack free.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ IXLANO")]
public class PlayerUseStaminaAndHealthAction : ActionTask{
    public BBParameter<Character> character;
    /// <summary>
    /// A plain field rather than a blackboard parameter, so the action type is fixed per task in
    /// the graph.
    /// </summary>
    public PlayerActionType playerActionType;

    protected override void OnExecute(){
        LooseStamina(playerActionType);
        LooseHealth(playerActionType);
        EndAction(true);
    }

    private void LooseStamina(PlayerActionType playerActionType){
        switch (playerActionType){
            // A dash's cost comes from the movement system, not a weapon, and LooseHealth has no
            // Dash case, so a dash never costs health.
            case PlayerActionType.Dash:
                float dashStaminaCost = character.value.movementSystem.dashStaminaCost;
                character.value.staminaSystem.LooseStamina(dashStaminaCost);
                break;

            case PlayerActionType.MeleeAttack:
                // No weapon in the slot means no cost. The return leaves only this method, and
                // LooseHealth makes the same check on its own.
                if (character.value.attackSystem.equipedMeleeWeapon == null) { return; }

                // Each weapon cost is read from the Weapon component on the equipped object.
                float meleeWeaponStaminaCost = character.value.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().StaminaCost;
                character.value.staminaSystem.LooseStamina(meleeWeaponStaminaCost);
                break;

            case PlayerActionType.RangedAttack:
                if (character.value.attackSystem.equipedRangedWeapon == null) { return; }

                float rangedWeaponStaminaCost = character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().StaminaCost;
                character.value.staminaSystem.LooseStamina(rangedWeaponStaminaCost);
                break;

            case PlayerActionType.SpecialAttack:
                if (character.value.attackSystem.equipedSpecialWeapon == null) { return; }

                float specialWeaponStaminaCost = character.value.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().StaminaCost;
                character.value.staminaSystem.LooseStamina(specialWeaponStaminaCost);
                break;
        }
    }

    /// <summary>
    /// Health cost is applied as Chaotic damage through the health system, not by setting health
    /// directly.
    /// </summary>
    private void LooseHealth(PlayerActionType playerActionType){
        switch (playerActionType){
            case PlayerActionType.MeleeAttack:
                if (character.value.attackSystem.equipedMeleeWeapon == null) { return; }

                float meleeWeaponHealthCost = character.value.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().HealthCost;
                character.value.healthSystem.TakeDamage(meleeWeaponHealthCost, DamageType.Chaotic);
                break;

            case PlayerActionType.RangedAttack:
                if (character.value.attackSystem.equipedRangedWeapon == null) { return; }

                float rangedWeaponHealthCost = character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().HealthCost;
                character.value.healthSystem.TakeDamage(rangedWeaponHealthCost, DamageType.Chaotic);
                break;

            case PlayerActionType.SpecialAttack:
                if (character.value.attackSystem.equipedSpecialWeapon == null) { return; }

                float specialWeaponHealthCost = character.value.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().HealthCost;
                character.value.healthSystem.TakeDamage(specialWeaponHealthCost, DamageType.Chaotic);
                break;
        }
    }
}
