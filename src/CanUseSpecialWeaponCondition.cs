/*
 * Decides whether the character may use its equipped special weapon. The cooldown rules match the
 * melee check, but read the special weapon slot instead.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class CanUseSpecialWeaponCondition : ConditionTask
{
    public BBParameter<Character> character;

    protected override bool OnCheck()
    {

        // An empty special weapon slot makes the condition fail at once.
        if (character.value.attackSystem.equipedSpecialWeapon != null)
        {
            // Weapons without a cooldown pass right away. Weapons with one pass only after
            // cooldownReached turns true.
            if (character.value.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().hasCooldown)
            {
                if (character.value.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().cooldownReached)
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
        float cost = character.value.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().StaminaCost;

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
