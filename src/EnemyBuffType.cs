/// <summary>
/// Four enemy buffs: damage, maximum health, health regeneration and movement speed.
/// </summary>
public enum EnemyBuffType
{
    DamageBuff,
    MaxHealthBuff,
    RegenHealthBuff,
    MovementSpeedBuff
}
