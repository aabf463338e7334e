// Burning is named only by Forge.
public enum RuneEffect
{
    None,
    DamageOverTime,
    HealOverTime,
    Slow,
    LifeSteal,
    GoldSteal,
    Burning
}
