/*
 * Serializable GenericLootDropTable of LootDropItemGameObject entries with GameObject items.
 */
using UnityEngine;

[System.Serializable]
public class LootDropTableGameObject : GenericLootDropTable<LootDropItemGameObject, GameObject>
{

}
