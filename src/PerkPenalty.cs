public enum PerkPenalty
{
    NoStartingMeleeWeapon,
    NoStartingRangedWeapon,
    NoStartingSpecialWeapon,
    FogOfWar
}
