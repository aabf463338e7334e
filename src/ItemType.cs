/// <summary>
/// Item kinds that inventory slots accept; the four equipment kinds' names must also parse as
/// ParentEquipmentType.
/// </summary>
public enum ItemType
{
    None,
    MeleeWeapon,
    RangedWeapon,
    SpecialWeapon,
    Armor,
    Consumable,
    ArmorRune,
    WeaponRune,
    Usable,
    Quest,
    Relic
}
