// No member is named in code; these key WeaknessSystemSO's tables and HealthBar colours.
public enum HealthType
{
    Normal,
    Flesh,
    Undead,
    Plant,
    Wood,
    Stone
}
