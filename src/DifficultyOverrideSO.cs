/*
 * Inspector-created asset that groups a room size table, an enemy loot drop table and a buffed
 * enemies multiplier defaulting to 1.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Difficulty Override")]
public class DifficultyOverrideSO : SerializedScriptableObject
{
    [BoxGroup("Room Size")]
    public LootDropTableRoomSize roomSizes = new LootDropTableRoomSize();

    [BoxGroup("Enemies")]
    public LootDropTableGameObject availableEnemiesLDT = new LootDropTableGameObject();
    [BoxGroup("Enemies")]
    public int buffedEnemiesMultiplier = 1;
}
