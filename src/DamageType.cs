/// <summary>
/// Kinds of damage: None first with value 0, then Normal and seven special kinds.
/// </summary>
public enum DamageType
{
    None,
    Normal,
    Fire,
    Ice,
    Lightning,
    Poison,
    Acid,
    Necrotic,
    Chaotic
}
