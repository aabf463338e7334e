/*
 * Serializable loot drop entry whose weighted item is an integer.
 */
using System;

[Serializable]
public class LootDropItemIntType : GenericLootDropItem<int>
{

}
