/*
 * Reports whether the character's equipped ranged weapon can be used now, leaving the readiness
 * rules to the weapon itself.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class CanUseRangedWeaponCondition : ConditionTask
{
    public BBParameter<Character> character;

    protected override bool OnCheck()
    {
        // The null test runs first, so with no ranged weapon equipped the Weapon component is
        // never fetched and the answer is false.
        if (character.value.attackSystem.equipedRangedWeapon != null && character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().IsWeaponReadyToUse())
        {
            return true;
        }

        return false;
    }

    bool HasEnoughStamina()
    {
        float cost = character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().StaminaCost;

        if (character.value.staminaSystem.CurrentStamina >= cost)
        {
            return true;
        }
        else
        {
            Singleton<SoundController>.Instance.PlaySFX(character.value.staminaSystem.noStaminaLeftSFX);
            return false;
        }
    }
}
