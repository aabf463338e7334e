/*
 * Holds the editor-authored settings for generating a dungeon: room and feature count ranges,
 * random tables that pick rooms, biomes, enemies and allies, and one room blueprint per biome. The
 * three Create methods build a new GameObject with a Room component and initialise it with a biome
 * picked from roomBiomeTypes and the matching blueprint from GetRoomBiomeTypeRoomSO. OnValidate
 * runs in the editor whenever the asset changes and calls ValidateTable on most of the tables. It
 * also logs when the special room maxima don't fit under the minimum room count. The ValidateInput
 * attributes run CanCreateAllRooms and ValidateRoomNumbers to show errors beside the two room
 * count fields.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = System.Object;

[CreateAssetMenu(menuName = "Dungeon")]
public class DungeonSO : SerializedScriptableObject
{
	/// <summary>
	/// Grid extent of the dungeon; this asset only stores it and does not read it.
	/// </summary>
	public Vector2 maxDungeonGridSize;
	
	/// <summary>
	/// Odin passes the field's current value into CanCreateAllRooms and shows the error message
	/// while it returns false.
	/// </summary>
	[ValidateInput("CanCreateAllRooms", "Number of special rooms exceeds the minimum nuber of rooms", InfoMessageType.Error)]
	public int minNumberOfRoomsToGenerate;

	/// <summary>
	/// Odin passes this field's value into ValidateRoomNumbers, so the error shows while the
	/// maximum is below minNumberOfRoomsToGenerate.
	/// </summary>
	[ValidateInput("ValidateRoomNumbers", "Number of max rooms have to be higher than number of min rooms", InfoMessageType.Error)]
	public int maxNumberOfRoomsToGenerate;

	public int minNumberOfLockedRooms;
	public int maxNumberOfLockedRooms;
	public int minNumberOfTreasureRooms;
	public int maxNumberOfTreasureRooms;
	public int minNumberOfSecretRooms;
	public int maxNumberOfSecretRooms;
	public int minNumberOfBossRooms;
	public int maxNumberOfBossRooms;
	public int minNumberOfPuzzleRooms;
	public int maxNumberOfPuzzleRooms;
	public int minNumberOfForgeRooms;
	public int maxNumberOfForgeRooms;
	public int minNumberOfShrineRooms;
	public int maxNumberOfShrineRooms;
	public int minNumberOfShopRooms;
	public int maxNumberOfShopRooms;
	public int minNumberOfChallengeRooms;
	public int maxNumberOfChallengeRooms;
	public int minNumberOfLibraryRooms;
	public int maxNumberOfLibraryRooms;
	public int minNumberOfArmoryRooms;
	public int maxNumberOfArmoryRooms;
	public int minNumberOfSuperSecretRooms;
	public int maxNumberOfSuperSecretRooms;
	
	public int minNumberOfLockedChests;
	public int maxNumberOfLockedChests;
	public int minNumberOfSpikeChests;
	public int maxNumberOfSpikeChests;
	public int minNumberOfKingsChests;
	public int maxNumberOfKingsChests;
	public int minNumberOfWindyAreas;
	public int maxNumberOfWindyAreas;
	
	public bool isBoulderTrapActive;
	public bool isSpecterTrapActive;

	public int minNumberOfDarkRooms;
	public int maxNumberOfDarkRooms;

	public int minNumberOfTrappedBreakables;
	public int maxNumberOfTrappedBreakables;
	
	public LootDropTableBoss availableDungeonBosses;
	public LootDropTableBiomeType roomBiomeTypes; 
	public BiomeType overridenBiomeType;
	public LootDropTableRoomSize roomSizes;
	
	public LootDropTableBoolType hasLockedRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasTreasureRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasSecretRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasBossRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasPuzzleRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasForgeRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasShrineRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasShopRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasChallengeRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasLibraryRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasArmoryRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasSuperSecretRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasLockedChestsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasSpikeChestsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasKingsChestsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasWindyAreasLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasDarkRoomsLDT = new LootDropTableBoolType();
	public LootDropTableBoolType hasTrappedBreakablesLDT = new LootDropTableBoolType();

	public LootDropTableGameObject trappedBreakableEnemiesLDT = new LootDropTableGameObject();

	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject startingRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject treasureRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject bossRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject puzzleRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject secretRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject forgeRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject shrineRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject shopRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject challengeRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject libraryRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject armoryRooms;
	
	[BoxGroup("Special Rooms")]
	public LootDropTableGameObject superSecretRooms;

	/// <summary>
	/// Defaults to 23 by 13 tiles for a new asset; a value saved on the asset replaces it.
	/// </summary>
	public Vector2 gridUnitSizeInTiles = new Vector2(23, 13);

	[BoxGroup("Room Blueprints")]
	public RoomSO basementRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO castleRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO caveRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO desertRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO grassRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO houseRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO jungleRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO pyramidRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO vulcanoRoomSO;
	
	[BoxGroup("Room Blueprints")]
	public RoomSO winterRoomSO;

	[BoxGroup("Enemies")]
	public bool populateEnemiesRandomly;

	[BoxGroup("Enemies")]
	public LootDropTableGameObject availableEnemiesLDT = new LootDropTableGameObject();

	[BoxGroup("Enemies")]
	public LootDropTableIntType maxDifficultyLimitPerRoom = new LootDropTableIntType();

	/// <summary>
	/// A Dictionary field keyed by RoomRole; plain Unity serialization skips dictionaries, and the
	/// SerializedScriptableObject base serializes it through Odin.
	/// </summary>
	[BoxGroup("Enemies")]
	public Dictionary<RoomRole, EnemyGroup> specialEnemyGroupsPerRooms = new Dictionary<RoomRole, EnemyGroup>();

	[BoxGroup("Allies")]
	public int minNumberOfAllies;
	
	[BoxGroup("Allies")]
	public int maxNumberOfAllies;
	
	[BoxGroup("Allies")]
	public LootDropTableBoolType spawnAllyLDT = new LootDropTableBoolType();
	
	[BoxGroup("Allies")]
	public LootDropTableGameObject availableAliesLDT = new LootDropTableGameObject();
	
	/// <summary>
	/// Normal rooms take their size from the caller, while special and starting rooms are always
	/// 1x1.
	/// </summary>
	public GameObject CreateNormalRoom(Vector2 roomStartingPosition, RoomDimension roomDimension)
    {
	    GameObject newRoom = new GameObject();
		
		// Each call draws a fresh biome, so neighbouring rooms can get different biomes.
		BiomeType roolBiomeType = this.roomBiomeTypes.PickLootDropItem().item;

		newRoom.AddComponent<Room>();
		// The same picked biome is passed both as the biome type and to select the blueprint, so
		// the two always match.
		newRoom.GetComponent<Room>().InitRoomData(GetRoomBiomeTypeRoomSO(roolBiomeType), RoomRole.NormalRoom, roolBiomeType, roomDimension, roomStartingPosition);
		
		return newRoom;
    }

    public GameObject CreateSpecialRoom(Vector2 roomStartingPosition, RoomRole roomRole)
    {
	    GameObject newRoom = new GameObject();
		
		// Special rooms ignore roomSizes and always take a single grid cell.
		RoomDimension roomDimension = RoomDimension._1x1;
		BiomeType roolBiomeType = this.roomBiomeTypes.PickLootDropItem().item;
		
		newRoom.AddComponent<Room>();
		newRoom.GetComponent<Room>().InitRoomData(GetRoomBiomeTypeRoomSO(roolBiomeType), roomRole, roolBiomeType, roomDimension, roomStartingPosition);
		
		return newRoom;
    }
    
    public GameObject CreateStartingRoom(Vector2 roomStartingPosition)
    {
	    GameObject newRoom = new GameObject();
		
		RoomDimension roomDimension = RoomDimension._1x1;
		BiomeType roolBiomeType = this.roomBiomeTypes.PickLootDropItem().item;
		
		newRoom.AddComponent<Room>();
		newRoom.GetComponent<Room>().InitRoomData(GetRoomBiomeTypeRoomSO(roolBiomeType), RoomRole.StartingRoom, roolBiomeType, roomDimension, roomStartingPosition);
		
		return newRoom;
    }

    /// <summary>
    /// Maps a biome to its blueprint field; any value not listed, including one added to BiomeType
    /// later, falls back to basementRoomSO.
    /// </summary>
    private RoomSO GetRoomBiomeTypeRoomSO(BiomeType roomBiomeType)
    {
	    switch (roomBiomeType)
	    {
		    case BiomeType.Basement:
			    return basementRoomSO;
		    
		    case BiomeType.Castle:
			    return castleRoomSO;
		    
		    case BiomeType.Cave:
			    return caveRoomSO;
		    
		    case BiomeType.Desert:
			    return desertRoomSO;
		    
		    case BiomeType.Grass:
			    return grassRoomSO;
		    
		    case BiomeType.House:
			    return houseRoomSO;
		    
		    case BiomeType.Jungle:
			    return jungleRoomSO;
		    
		    case BiomeType.Pyramid:
			    return pyramidRoomSO;
		    
		    case BiomeType.Vulcano:
			    return vulcanoRoomSO;
		    
		    case BiomeType.Winter:
			    return winterRoomSO;
		    
		    default:
			    return basementRoomSO;
	    }
    }

    private void ValidateSpecialRooms()
    {
	    startingRooms.ValidateTable();
	    treasureRooms.ValidateTable();
	    bossRooms.ValidateTable();
	    puzzleRooms.ValidateTable();
	    secretRooms.ValidateTable();
	    forgeRooms.ValidateTable();
	    shrineRooms.ValidateTable();
	    shopRooms.ValidateTable();
	    challengeRooms.ValidateTable();
	    libraryRooms.ValidateTable();
	    armoryRooms.ValidateTable();
    }

    /// <summary>
    /// Unity calls this in the editor when the asset loads or a value changes in the inspector; a
    /// null table field here throws a NullReferenceException and stops the rest of the checks.
    /// </summary>
    private void OnValidate()
    {
	    availableDungeonBosses.ValidateTable();
	    roomBiomeTypes.ValidateTable();
	    roomSizes.ValidateTable();
	    spawnAllyLDT.ValidateTable();
	    availableEnemiesLDT.ValidateTable();
	    availableAliesLDT.ValidateTable();
	    
	    maxDifficultyLimitPerRoom.ValidateTable();
	    
	    hasLockedChestsLDT.ValidateTable();
	    hasSpikeChestsLDT.ValidateTable();
	    hasKingsChestsLDT.ValidateTable();
	    hasWindyAreasLDT.ValidateTable();
	    hasDarkRoomsLDT.ValidateTable();
	    hasTrappedBreakablesLDT.ValidateTable();
	    trappedBreakableEnemiesLDT.ValidateTable();
	    
	    // The result is discarded here; the call only matters for the Debug.Log it writes when the
	    // check fails.
	    CanCreateAllRooms(minNumberOfRoomsToGenerate);
	    ValidateSpecialRooms();
	    ValidateRoomSpawnConditions();
    }

    private void ValidateRoomSpawnConditions()
    {
	    hasLockedRoomsLDT.ValidateTable();
	    hasTreasureRoomsLDT.ValidateTable();
	    hasSecretRoomsLDT.ValidateTable();
	    hasBossRoomsLDT.ValidateTable();
	    hasPuzzleRoomsLDT.ValidateTable();
	    hasForgeRoomsLDT.ValidateTable();
	    hasShrineRoomsLDT.ValidateTable();
	    hasShopRoomsLDT.ValidateTable();
	    hasChallengeRoomsLDT.ValidateTable();
	    hasLibraryRoomsLDT.ValidateTable();
	    hasArmoryRoomsLDT.ValidateTable();
	    hasSuperSecretRoomsLDT.ValidateTable();
    }

    /// <summary>
    /// The parameter shadows the field, so this compares the value Odin is validating against the
    /// stored minimum; for example, max 5 with min 8 returns false, while equal values pass.
    /// </summary>
    bool ValidateRoomNumbers(int maxNumberOfRoomsToGenerate)
    {
	    return maxNumberOfRoomsToGenerate >= this.minNumberOfRoomsToGenerate;
    }

    bool ValidateSpecialRoomNumbers()
    {
	    return maxNumberOfLockedRooms + maxNumberOfTreasureRooms + maxNumberOfBossRooms + maxNumberOfPuzzleRooms >= minNumberOfRoomsToGenerate + 2;
    }

    /// <summary>
    /// The parameter shadows the field; OnValidate passes the field itself and the ValidateInput
    /// attribute passes the value being edited.
    /// </summary>
    bool CanCreateAllRooms(int minNumberOfRoomsToGenerate)
    {
	    // Sums ten of the special room maxima (locked and super secret rooms are not included) and
	    // adds one.
	    int maxSpecialRooms = maxNumberOfArmoryRooms + maxNumberOfChallengeRooms + maxNumberOfForgeRooms +
		                      maxNumberOfLibraryRooms + maxNumberOfSecretRooms + maxNumberOfShopRooms +
		                      maxNumberOfShrineRooms + maxNumberOfTreasureRooms + maxNumberOfBossRooms +
		                      maxNumberOfPuzzleRooms + 1;
	    
	    // Passes only when the total is strictly below the minimum; for example, maxima summing to
	    // 7 give 8, so a minimum of 10 returns true, while a minimum of 8 logs and returns false.
	    if (maxSpecialRooms < minNumberOfRoomsToGenerate)
			return true;
		else
		{
			Debug.Log("Can't create all rooms! Check the number of min / max and special rooms!");
			return false;
		}
    }
} 
