/// <summary>
/// Loot drop entry whose weighted item is a DamageType value.
/// </summary>
public class LootDropItemDamageType : GenericLootDropItem<DamageType>
{

}
