/*
 * Restores staminaRecoverAmount through the character's stamina system. Does nothing if the
 * character or that system is missing.
 */
using Sirenix.OdinInspector;

public class StaminaPotion : Consumable
{
    [BoxGroup("Stamina Potion")]
    public float staminaRecoverAmount;

    public override void ConsumeItem(Character character)
    {
        if (character != null && character.staminaSystem != null)
        {
            character.staminaSystem.RecoverStaminaForAmount(staminaRecoverAmount);
        }
    }
}
