/*
 * Serializable loot drop entry whose weighted item is a RoomDimension.
 */
using System;

[Serializable]
public class LootDropItemRoomSize : GenericLootDropItem<RoomDimension>
{

}
