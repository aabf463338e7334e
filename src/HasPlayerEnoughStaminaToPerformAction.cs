/*
 * Compares the character's current stamina with the cost of a chosen action: a dash or an attack
 * with the melee, ranged or special weapon. It succeeds when stamina covers that cost.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("✫ IXLANO")]
public class HasPlayerEnoughStaminaToPerformAction : ConditionTask
{
    public BBParameter<Character> character;
    public PlayerActionType actionType;

    /// <summary>
    /// Holds the cost read during the most recent check.
    /// </summary>
    float staminaCost;

    protected override bool OnCheck()
    {
        return EnoughStaminaForAction(actionType);
    }

    /// <summary>
    /// Dash cost comes from the movement system. Attack costs come from the Weapon component in the
    /// matching equipment slot, so that slot must hold a weapon.
    /// </summary>
    bool EnoughStaminaForAction(PlayerActionType actionType)
    {
        float staminaCurrent = character.value.staminaSystem.CurrentStamina;

        switch (actionType)
        {
            case PlayerActionType.Dash:
                staminaCost = character.value.movementSystem.dashStaminaCost;

                // The comparison is inclusive, so exactly enough stamina passes. With 20 stamina
                // and a dash cost of 25 the case breaks out and the method returns false.
                if (staminaCurrent >= staminaCost)
                {
                    return true;
                }

                break;

            case PlayerActionType.MeleeAttack:
                staminaCost = character.value.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().StaminaCost;

                if (staminaCurrent >= staminaCost)
                {
                    return true;
                }

                break;

            case PlayerActionType.RangedAttack:
                staminaCost = character.value.attackSystem.equipedRangedWeapon.GetComponent<Weapon>().StaminaCost;

                if (staminaCurrent >= staminaCost)
                {
                    return true;
                }

                break;

            case PlayerActionType.SpecialAttack:
                staminaCost = character.value.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>().StaminaCost;

                if (staminaCurrent >= staminaCost)
                {
                    return true;
                }

                break;
        }

        // Reached when stamina falls short, and also for any action type without a case above.
        return false;
    }
}
