public enum PlayerActionType
{
    Dash,
    MeleeAttack,
    RangedAttack,
    SpecialAttack
}
