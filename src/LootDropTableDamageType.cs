/// <summary>
/// GenericLootDropTable of LootDropItemDamageType entries with DamageType items.
/// </summary>
public class LootDropTableDamageType : GenericLootDropTable<LootDropItemDamageType, DamageType>
{
}
