/*
 * Serializable GenericLootDropTable of LootDropItemRoomSize entries with RoomDimension items.
 */
using UnityEngine;

[System.Serializable]
public class LootDropTableRoomSize : GenericLootDropTable<LootDropItemRoomSize, RoomDimension>
{
}
