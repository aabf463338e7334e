/*
 * A concrete loot drop table that picks bool values from LootDropItemBoolType entries.
 */
using UnityEngine;

[System.Serializable]
public class LootDropTableBoolType : GenericLootDropTable<LootDropItemBoolType, bool>
{
}
