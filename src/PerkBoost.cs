public enum PerkBoost
{
    Damage,
    MeleeAttackDamage,
    RangedAttackDamage,
    SpecialAttackDamage,
    MaxHealth,
    MaxStamina,
    Gold,
    Score,
    Companion
}
