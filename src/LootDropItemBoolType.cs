using UnityEngine;

// Defined to make loot drop table generic
[System.Serializable]
public class LootDropItemBoolType : GenericLootDropItem<bool>
{
}
