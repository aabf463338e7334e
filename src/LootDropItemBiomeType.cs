/*
 * Serializable loot drop entry whose weighted item is a BiomeType value.
 */
using System;

[Serializable]
public class LootDropItemBiomeType : GenericLootDropItem<BiomeType>
{
}
