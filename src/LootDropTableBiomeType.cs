/*
 * Serializable GenericLootDropTable of LootDropItemBiomeType entries with BiomeType items.
 */
using System;

[Serializable]
public class LootDropTableBiomeType : GenericLootDropTable<LootDropItemBiomeType, BiomeType>
{
}
