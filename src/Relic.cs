/// <summary>
/// Relic item whose OnEquip adds relicPower to one owner stat chosen by relicType, and whose
/// OnUnequip subtracts the same amount. Each equip must therefore be paired with one unequip to
/// leave stats unchanged. Gold, score and companion boosts truncate relicPower to int in both
/// directions, so a power of 2.7 adds and later removes 2.
/// </summary>
public class Relic : Item
{
    public RelicType relicType;

    public float relicPower;

    private void Awake()
    {
        InitData();
    }

    private void InitData()
    {
        // Set in Awake, so it replaces any itemType chosen in the inspector.
        itemType = ItemType.Relic;
    }

    public void OnEquip(Character relicOwner)
    {
        switch (relicType)
        {
            case RelicType.MaxHealthIncrease:
                relicOwner.healthSystem.MaxHealth += relicPower;
                break;
            case RelicType.HealthRegenerationBoost:
                relicOwner.healthSystem.healthRegenerationPerSecond += relicPower;
                break;
            case RelicType.MaxStaminaIncrease:
                relicOwner.staminaSystem.MaxStamina += relicPower;
                break;
            case RelicType.StaminaRegenerationBoost:
                relicOwner.staminaSystem.staminaRegenerationPerSecond += relicPower;
                break;
            case RelicType.GoldBoost:
                GoldController.Instance.bonusGold += (int)relicPower;
                break;
            case RelicType.ScoreBoost:
                ScoreController.Instance.bonusScore += (int)relicPower;
                break;
            case RelicType.CompanionBoost:
                // An owner without a companion system gets no boost, and the matching unequip case
                // also skips.
                if (relicOwner.companionSystem == null) return;
                relicOwner.companionSystem.MaxCompanions += (int)relicPower;
                break;
        }
    }

    public void OnUnequip(Character relicOwner)
    {
        switch (relicType)
        {
            case RelicType.MaxHealthIncrease:
                relicOwner.healthSystem.MaxHealth -= relicPower;
                // Clamps current health to the lowered maximum: with max 120 dropping back to 100
                // and 115 current, current becomes 100.
                if (relicOwner.healthSystem.CurrentHealth > relicOwner.healthSystem.MaxHealth) relicOwner.healthSystem.CurrentHealth = relicOwner.healthSystem.MaxHealth;
                break;
            case RelicType.HealthRegenerationBoost:
                relicOwner.healthSystem.healthRegenerationPerSecond -= relicPower;
                break;
            case RelicType.MaxStaminaIncrease:
                relicOwner.staminaSystem.MaxStamina -= relicPower;
                // Same clamp for stamina after the maximum drops.
                if (relicOwner.staminaSystem.CurrentStamina > relicOwner.staminaSystem.MaxStamina) relicOwner.staminaSystem.CurrentStamina = relicOwner.staminaSystem.MaxStamina;
                break;
            case RelicType.StaminaRegenerationBoost:
                relicOwner.staminaSystem.staminaRegenerationPerSecond -= relicPower;
                break;
            case RelicType.GoldBoost:
                GoldController.Instance.bonusGold -= (int)relicPower;
                break;
            case RelicType.ScoreBoost:
                ScoreController.Instance.bonusScore -= (int)relicPower;
                break;
            case RelicType.CompanionBoost:
                // Returning here skips the UI refresh, matching the skipped add in OnEquip.
                if (relicOwner.companionSystem == null) return;
                relicOwner.companionSystem.MaxCompanions -= (int)relicPower;
                // Refreshes the companion display after the cap drops.
                CompanionController.Instance.UpdateUI();
                break;
        }
    }
}
