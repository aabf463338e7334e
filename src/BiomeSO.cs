/*
 * Data asset, created through the "Biome" asset menu entry, that ties a BiomeType to the door
 * prefabs for that biome. It holds one prefab for each side (up, right, down, left) of each of
 * four room kinds: normal, locked, boss and secret.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(menuName = "Biome")]
public class BiomeSO : SerializedScriptableObject {

    /// <summary>
    /// The biome whose rooms use the door prefabs below.
    /// </summary>
    public BiomeType roomBiomeType;

    public GameObject normalRoomDoorUP;
    public GameObject normalRoomDoorRIGHT;
    public GameObject normalRoomDoorDOWN;
    public GameObject normalRoomDoorLEFT;

    public GameObject lockedRoomDoorUP;
    public GameObject lockedRoomDoorRIGHT;
    public GameObject lockedRoomDoorDOWN;
    public GameObject lockedRoomDoorLEFT;

    public GameObject bossRoomDoorUP;
    public GameObject bossRoomDoorRIGHT;
    public GameObject bossRoomDoorDOWN;
    public GameObject bossRoomDoorLEFT;

    public GameObject secretRoomDoorUP;
    public GameObject secretRoomDoorRIGHT;
    public GameObject secretRoomDoorDOWN;
    public GameObject secretRoomDoorLEFT;
}
