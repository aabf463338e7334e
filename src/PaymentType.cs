// Stamina is named by MiniShop's comments and price fields but has no case there.
public enum PaymentType
{
    None,
    Gold,
    BossCoin,
    Health,
    MaxHealth,
    Stamina,
    MaxStamina,
    RandomItemFromInventory,
    ScoreReset,
    MeleeWeapon,
    RangedWeapon,
    SpecialWeapon,
    Armor,
    RandomWeapon,
    RandomEquipment,
    Relic,
    RandomRune,
    RandomWeaponRune,
    RandomArmorRune,
    RandomConsumable
}
