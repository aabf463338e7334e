/*
 * Decides whether the character may attack with its equipped melee weapon. The check looks at the
 * weapon's Weapon component, and readiness depends on whether that weapon uses a cooldown.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class CanUseMeleeWeaponCondition : ConditionTask
{
    public BBParameter<Character> character;

    protected override bool OnCheck()
    {

        // With no melee weapon equipped the answer is false, and no Weapon component is read.
        if (character.value.attackSystem.equipedMeleeWeapon != null)
        {
            // A weapon with a cooldown is usable only once cooldownReached is set. A weapon
            // without one is usable as soon as it is equipped.
            if (character.value.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().hasCooldown)
            {
                if (character.value.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().cooldownReached)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    bool HasEnoughStamina()
    {
        float cost = character.value.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().StaminaCost;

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
