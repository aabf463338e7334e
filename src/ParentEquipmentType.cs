public enum ParentEquipmentType
{
    None,
    MeleeWeapon,
    RangedWeapon,
    SpecialWeapon,
    Armor
}
