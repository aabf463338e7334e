public enum PressurePlateType
{
    Armor,
    Companion,
    Relic,
    Rune,
    Weapon
}
