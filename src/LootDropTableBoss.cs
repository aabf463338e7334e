/*
 * Serializable GenericLootDropTable of LootDropItemBoss entries with Boss items.
 */
using UnityEngine;

[System.Serializable]
public class LootDropTableBoss : GenericLootDropTable<LootDropItemBoss, Boss>
{
}
