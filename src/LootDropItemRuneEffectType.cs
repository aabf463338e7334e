/// <summary>
/// Loot drop entry whose weighted item is a RuneEffect value.
/// </summary>
public class LootDropItemRuneEffectType : GenericLootDropItem<RuneEffect>
{
}
