public enum RuneType
{
    Weapon,
    Armor
}
