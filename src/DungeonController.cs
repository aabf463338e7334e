/*
 * Builds one procedurally generated dungeon floor, then fills it with gameplay content. Awake
 * seeds Unity's random generator, picks the blueprint and per-role room quotas, and lays rooms
 * onto a grid outward from a central starting room, so each new room touches an earlier one. It
 * then creates cells, doors and off-map super secret rooms. Start buffs enemies, adds windy areas
 * and dark rooms, and starts a coroutine that, two frames later, turns tagged breakables into
 * teleporters, chests, allies, traps and pressure plates. The grid lists, generatedRooms and
 * takenPositions are shared by these steps, so their call order matters.
 */
using Sirenix.OdinInspector;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// A Singleton, so other code reaches it through Singleton&lt;DungeonController&gt;.Instance.
/// GetValidRoomCellDoorLocations also reads secretRevaled through that instance rather than through
/// this.
/// </summary>
public class DungeonController : Singleton<DungeonController>
{
    #region Private Fields

    // Grid settings regarding the map pool -> generation on tilemaps
    private Vector2 dungeonGridSize = new Vector2(10, 10);
    /// <summary>
    /// Grid cells no room covers yet. GenerateRoomSkeleton draws candidate root positions from
    /// here, and GenerateRoom removes every cell a placed room covers.
    /// </summary>
    public List<Vector2> freeDungeonGridPositions = new List<Vector2>();
    /// <summary>
    /// Grid cells covered by placed rooms. Adjacency, overlap and door checks all test membership
    /// here, so it has to stay in step with positionsOccupiedByTheRoom of the rooms in
    /// generatedRooms.
    /// </summary>
    public List<Vector2> takenDungeonGridPositions = new List<Vector2>();

    #endregion Private Fields

    #region Public Fields

    /// <summary>
    /// Blueprint supplying quotas, min and max ranges, loot tables and prefabs. When it is left
    /// unassigned in the inspector, LoadDungeonBlueprints loads one from Resources based on player
    /// progress.
    /// </summary>
    public DungeonSO dungeonSO;
    /// <summary>
    /// Only loaded on the path where dungeonSO itself had to be loaded, so it can be null; both
    /// readers, normal room sizing and BuffEnemies, check for null first.
    /// </summary>
    public DifficultyOverrideSO difficultyOverrideSO;
    /// <summary>
    /// Total rooms including the starting room. It bounds the GenerateRoomSkeleton loop and decides
    /// which loop indices become the boss room and the secret room.
    /// </summary>
    private int numberOfRoomsToGenerate;
    public bool useSeed;
    [ShowIf("useSeed", true)]
    public int seed;
    /// <summary>
    /// Seed actually applied to UnityEngine.Random in this run, filled in whether or not useSeed
    /// was set.
    /// </summary>
    public int usedSeed;
    /// <summary>
    /// Every placed room in placement order, with the starting room at index 0. Key and locked room
    /// selection, windy area selection and the boss and secret placement all depend on this order.
    /// </summary>
    public List<GameObject> generatedRooms;
    public List<GameObject> generatedSuperSecretRooms;
    /// <summary>
    /// Quota of normal rooms: the total minus every special room quota and minus one for the
    /// starting room.
    /// </summary>
    private int numberOfNormalRooms;
    public GameObject startingRoom;
    public GameObject bossRoom;
    public Boss roomBoss;
    private int numberOfNormalRoomsToCreate;
    /// <summary>
    /// Per-role quotas rolled in InitDungeonData; each stays 0 when its gating table rolls false.
    /// Locked rooms are not separate rooms but a flag set later on rooms already placed.
    /// </summary>
    private int numberOfLockedRoomsToCreate;
    private int numberOfPuzzleRoomsToCreate;
    private int numberOfTreasureRoomsToCreate;
    private int numberOfSecretRoomsToCreate;
    private int numberOfBossRoomsToCreate;
    private int numberOfForgeRoomsToCreate;
    private int numberOfShrineRoomsToCreate;
    private int numberOfShopRoomsToCreate;
    private int numberOfChallengeRoomsToCreate;
    private int numberOfLibraryRoomsToCreate;
    private int numberOfArmoryRoomsToCreate;
    /// <summary>
    /// Counters raised by GenerateRoom only after a room has actually been placed, so a failed
    /// placement never uses up a quota. GenerateRoomSkeleton compares them against the quotas above
    /// to choose the next role.
    /// </summary>
    private int numberOfStartingRoomsCreated = 0;
    private int numberOfNormalRoomsCreated = 0;
    private int numberOfPuzzleRoomsCreated = 0;
    private int numberOfTreasureRoomsCreated = 0;
    private int numberOfSecretRoomsCreated = 0;
    private int numberOfBossRoomsCreated = 0;
    private int numberOfForgeRoomsCreated = 0;
    private int numberOfShrineRoomsCreated = 0;
    private int numberOfShopRoomsCreated = 0;
    private int numberOfChallengeRoomsCreated = 0;
    private int numberOfLibraryRoomsCreated = 0;
    private int numberOfArmoryRoomsCreated = 0;

    private StairsToUpperLevel stairsToUpperLevel;
    private StairsToLowerLevel stairsToLowerLevel;

    /// <summary>
    /// Counts of content placed after generation; each stays 0 unless its table exists in the
    /// blueprint and rolls true.
    /// </summary>
    public int numberOfLockedChestsToCreate;
    public int numberOfSpikeChestsToCreate;
    public int numberOfKingsChestsToCreate;
    public int numberOfWindyAreasToCreate;
    public int numberOfDarkRoomsToCreate;
    public int numberOfTrappedBreakables;
    /// <summary>
    /// While false, a secret room is never offered as a door neighbour; once true, door passes
    /// treat secret rooms like any other room.
    /// </summary>
    public bool secretRevaled;

    /// <summary>
    /// Chest instances created by the locked, spike and kings chest routines respectively.
    /// </summary>
    public List<GameObject> lockedChests = new List<GameObject>();
    public List<GameObject> spikeChests = new List<GameObject>();
    public List<GameObject> kingsChests = new List<GameObject>();

    /// <summary>
    /// World positions already used by a population routine. When a routine draws a breakable whose
    /// position is listed here, that routine stops placing anything further.
    /// </summary>
    public List<Vector3> takenPositions = new List<Vector3>();

    /// <summary>
    /// Filled two frames after Start from the Destroyable and SafeSpot tags. Population routines
    /// remove each breakable they use so the next routine cannot pick it again.
    /// </summary>
    private List<GameObject> breakables = new List<GameObject>();
    private List<GameObject> safeSpots = new List<GameObject>();

    #endregion Public Fields

    #region Public Methods

    /// <summary>
    /// Generation runs in Awake so the floor exists before any Start runs. The blueprint must be
    /// loaded before InitDungeonData reads it. The grid size must be known before free positions
    /// are built. All rooms must exist before cells are made, and all cells before doors.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        LoadDungeonBlueprints();
        InitDungeonData();
        InitFreeGridPositions();

        // Places rooms on the grid only as data plus room objects; cells and doors come later,
        // once every room's footprint is known.
        GenerateRoomSkeleton();

        // From here on the generation of the rooms logic takes place
        AssignKeyAndLockedRooms();
        // Cells are created per room only after the whole skeleton exists, because door creation
        // needs every cell of every room.
        GenerateRoomCells();
        // Doors depend on the complete taken list and on every room's cells, so this must follow
        // GenerateRoomCells.
        CreateRoomDoors();

        AssignDungeonBoss();

        // Super secret rooms are built off-map after doors, so they never enter generatedRooms or
        // the grid and get no grid doors.
        GenerateSuperSecretRooms();

        PlayCorrectDungeonBiomeMusic();

        // Refreshes the shared unlocked-items table for the current player level before gameplay
        // starts.
        AssignOnlyUnlockedWeaponsToDBs();
    }

    /// <summary>
    /// Runs after Awake has built every room and cell. BuffEnemies reads each cell's
    /// enemiesReadyToSpawn, and the area steps pick among generatedRooms.
    /// </summary>
    private void Start()
    {
        BuffEnemies();
        CreateWindyAreas();
        CreateDarkRooms();

        StartCoroutine(ItemPopulationRoutine());
    }

    /// <summary>
    /// Places all breakable-based content in a fixed order. Each step removes the breakables it
    /// uses and records positions in takenPositions, so earlier steps get first choice.
    /// </summary>
    IEnumerator ItemPopulationRoutine()
    {
        // The two null yields put the tag searches two frames later, so Destroyable and SafeSpot
        // objects created in the meantime are included.
        yield return null;
        yield return null;

        breakables = GameObject.FindGameObjectsWithTag("Destroyable").ToList();
        safeSpots = GameObject.FindGameObjectsWithTag("SafeSpot").ToList();

        // Yielding on each child routine runs them strictly one after another, never interleaved,
        // which keeps the shared breakables list consistent.
        yield return CreatePassagesToSuperSecretRoomsRoutine();
        yield return CreateLockedChestsRoutine();
        yield return CreateSpikeChestsRoutine();
        yield return CreateKingsChestsRoutine();
        yield return CreateAllies();
        yield return CreateTrappedBreakableRoutine();
        yield return CreatePressurePlatesRoutine();
    }

    /// <summary>
    /// Rolls every quota for this floor. Each optional room or content type is gated by a loot drop
    /// table whose picked item is a bool; only when it is true is the count drawn from the
    /// blueprint's min and max. UnityEngine.Random.Range with ints excludes the max, so min 1 and
    /// max 3 yields 1 or 2.
    /// </summary>
    private void InitDungeonData()
    {
        // As in InvasionController: the seed in use is recorded in usedSeed, so a floor can be made
        // again by enabling useSeed with that value.
        if (!useSeed)
        {
            seed = UnityEngine.Random.seed;
        }
        // Assigning reseeds the generator, so every later Random call in this run follows from
        // seed, from room counts to layout and content placement.
        UnityEngine.Random.seed = seed;
        usedSeed = seed;

        // Must be set before InitFreeGridPositions runs, which Awake ensures by calling this
        // first.
        dungeonGridSize = dungeonSO.maxDungeonGridSize;
        // Example: min 8 and max 12 gives 8 to 11 rooms, because the int overload excludes the
        // max.
        numberOfRoomsToGenerate = UnityEngine.Random.Range(dungeonSO.minNumberOfRoomsToGenerate, dungeonSO.maxNumberOfRoomsToGenerate);

        Difficulty gameDifficulty = Singleton<OptionsController>.Instance.GameDifficulty;
        switch(gameDifficulty)
        {
            case Difficulty.Easy:
                break;
            case Difficulty.Normal:
                break;
            case Difficulty.Hard:
                // Hard redraws with both bounds raised by 2, so 8 and 12 become 10 to 13. Easy and
                // Normal keep the first draw. The extra draw on Hard also shifts every later
                // random result for the same seed.
                numberOfRoomsToGenerate = UnityEngine.Random.Range(dungeonSO.minNumberOfRoomsToGenerate + 2, dungeonSO.maxNumberOfRoomsToGenerate + 2);
                break;
        }

        if (dungeonSO.hasLockedRoomsLDT.PickLootDropItem().item)
        {
            numberOfLockedRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfLockedRooms, dungeonSO.maxNumberOfLockedRooms);
        }

        if (dungeonSO.hasPuzzleRoomsLDT.PickLootDropItem().item)
        {
            numberOfPuzzleRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfPuzzleRooms, dungeonSO.maxNumberOfPuzzleRooms);
        }

        if (dungeonSO.hasTreasureRoomsLDT.PickLootDropItem().item)
        {
            numberOfTreasureRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfTreasureRooms, dungeonSO.maxNumberOfTreasureRooms);
        }

        if (dungeonSO.hasSecretRoomsLDT.PickLootDropItem().item)
        {
            numberOfSecretRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfSecretRooms, dungeonSO.maxNumberOfSecretRooms);
        }

        // Boss rooms have no gating table, so this count is always drawn.
        numberOfBossRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfBossRooms, dungeonSO.maxNumberOfBossRooms);

        if (dungeonSO.hasForgeRoomsLDT.PickLootDropItem().item)
        {
            numberOfForgeRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfForgeRooms, dungeonSO.maxNumberOfForgeRooms);
        }

        if (dungeonSO.hasShrineRoomsLDT.PickLootDropItem().item)
        {
            numberOfShrineRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfShrineRooms, dungeonSO.maxNumberOfShrineRooms);
        }

        if (dungeonSO.hasShopRoomsLDT.PickLootDropItem().item)
        {
            numberOfShopRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfShopRooms, dungeonSO.maxNumberOfShopRooms);
        }

        if (dungeonSO.hasChallengeRoomsLDT.PickLootDropItem().item)
        {
            numberOfChallengeRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfChallengeRooms, dungeonSO.maxNumberOfChallengeRooms);
        }

        if (dungeonSO.hasLibraryRoomsLDT.PickLootDropItem().item)
        {
            numberOfLibraryRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfLibraryRooms, dungeonSO.maxNumberOfLibraryRooms);
        }

        if (dungeonSO.hasArmoryRoomsLDT.PickLootDropItem().item)
        {
            numberOfArmoryRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfArmoryRooms, dungeonSO.maxNumberOfArmoryRooms);
        }

        // Locked rooms are not subtracted because locking only flags rooms already counted.
        // Example: 12 rooms with 1 puzzle, 1 treasure, 1 secret and 1 boss room leaves 12 - 4 - 1
        // = 7 normal rooms, the final 1 being the starting room.
        numberOfNormalRooms = numberOfRoomsToGenerate - numberOfPuzzleRoomsToCreate - numberOfTreasureRoomsToCreate - numberOfSecretRoomsToCreate - numberOfBossRoomsToCreate - numberOfForgeRoomsToCreate - numberOfShrineRoomsToCreate -
            numberOfShopRoomsToCreate - numberOfChallengeRoomsToCreate - numberOfLibraryRoomsToCreate - numberOfArmoryRoomsToCreate - 1;

        // Only logs; generation carries on with whatever count was drawn.
        if (numberOfRoomsToGenerate < 1)
        {
            Debug.Log("You can't create normal rooms dude... Change the dungeon level config!");
        }

        // Unlike the room tables, these content tables may be missing from the blueprint and are
        // null-checked before picking; a missing table leaves its count at 0.
        if (dungeonSO.hasLockedChestsLDT != null && dungeonSO.hasLockedChestsLDT.PickLootDropItem().item)
        {
            numberOfLockedChestsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfLockedChests, dungeonSO.maxNumberOfLockedChests);
        }

        if (dungeonSO.hasSpikeChestsLDT != null && dungeonSO.hasSpikeChestsLDT.PickLootDropItem().item)
        {
            numberOfSpikeChestsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfSpikeChests, dungeonSO.maxNumberOfSpikeChests);
        }

        if (dungeonSO.hasKingsChestsLDT != null && dungeonSO.hasKingsChestsLDT.PickLootDropItem().item)
        {
            numberOfKingsChestsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfKingsChests, dungeonSO.maxNumberOfKingsChests);
        }

        if (dungeonSO.hasWindyAreasLDT != null && dungeonSO.hasWindyAreasLDT.PickLootDropItem().item)
        {
            numberOfWindyAreasToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfWindyAreas, dungeonSO.maxNumberOfWindyAreas);
        }

        if (dungeonSO.hasDarkRoomsLDT != null && dungeonSO.hasDarkRoomsLDT.PickLootDropItem().item)
        {
            numberOfDarkRoomsToCreate = UnityEngine.Random.Range(dungeonSO.minNumberOfDarkRooms, dungeonSO.maxNumberOfDarkRooms);
        }

        if (dungeonSO.hasTrappedBreakablesLDT != null && dungeonSO.hasTrappedBreakablesLDT.PickLootDropItem().item)
        {
            numberOfTrappedBreakables = UnityEngine.Random.Range(dungeonSO.minNumberOfTrappedBreakables, dungeonSO.maxNumberOfTrappedBreakables);
        }
    }

    /// <summary>
    /// Builds a Resources path from the options difficulty and a folder name per dungeon tier. For
    /// example, Hard options on an Easy tier load DifficultyOverrides/Dungeon/Hard/Terra. A missing
    /// asset makes Resources.Load return null, leaving difficultyOverrideSO null, which its readers
    /// tolerate.
    /// </summary>
    void LoadDifficultyOverride(Difficulty gameDifficulty, Difficulty dungeonDifficulty)
    {
        string dungeonDifficultyPath = string.Empty;

        switch (dungeonDifficulty)
        {
            case Difficulty.Easy:
                dungeonDifficultyPath = "Terra";
                break;
            case Difficulty.Normal:
                dungeonDifficultyPath = "Infernia";
                break;
            case Difficulty.Hard:
                dungeonDifficultyPath = "Glacia";
                break;
        }

        difficultyOverrideSO = (DifficultyOverrideSO)Resources.Load("DifficultyOverrides/Dungeon/" + gameDifficulty.ToString() + "/" + dungeonDifficultyPath);
    }

    /// <summary>
    /// Acts only when no blueprint was assigned in the inspector. It derives the dungeon tier from
    /// the current profile's bosses killed, writes that tier back to the profile, loads the
    /// matching difficulty override and then the blueprint.
    /// </summary>
    private void LoadDungeonBlueprints()
    {
        if (dungeonSO == null)
        {
            Difficulty dungeonDifficulty = Difficulty.Easy;

            // The checks run in rising order and each later match overwrites the earlier one: 0
            // kills gives Easy, 1 gives Normal, 2 or more gives Hard.
            if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentBossesKilled >= 0)
            {
                dungeonDifficulty = Difficulty.Easy;
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.dungeonDifficulty = Difficulty.Easy;
            }
            if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentBossesKilled >= 1)
            {
                dungeonDifficulty = Difficulty.Normal;
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.dungeonDifficulty = Difficulty.Normal;
            }
            if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.currentBossesKilled >= 2)
            {
                dungeonDifficulty = Difficulty.Hard;
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.dungeonDifficulty = Difficulty.Hard;
            }

            // Loaded before the blueprint so the override is in place for normal room sizing in
            // GenerateRoomSkeleton and for BuffEnemies.
            LoadDifficultyOverride(Singleton<OptionsController>.Instance.GameDifficulty, dungeonDifficulty);

            if (dungeonSO == null)
            {
                // The path uses the enum name directly, e.g. Dungeons/DungeonNormal for the Normal
                // tier.
                dungeonSO = (DungeonSO)Resources.Load("Dungeons/Dungeon" + dungeonDifficulty.ToString());
            }
        }
    }

    /// <summary>
    /// Fills the free list with every cell of the grid, e.g. 100 positions from (0,0) to (9,9) for
    /// a 10 by 10 grid. It appends, so it relies on the list starting empty.
    /// </summary>
    private void InitFreeGridPositions()
    {
        for (int i = 0; i < dungeonGridSize.x; i++)
        {
            for (int j = 0; j < dungeonGridSize.y; j++)
            {
                freeDungeonGridPositions.Add(new Vector2(i, j));
            }
        }
    }

    /// <summary>
    /// Places numberOfRoomsToGenerate rooms one at a time. Room 0 is the starting room at the grid
    /// centre; every later room is rooted at a random free cell next to an existing room, which
    /// keeps the layout connected. Roles are chosen in priority order: normal rooms until their
    /// quota is met, then forge, shrine, shop, challenge, library, armory, puzzle and treasure.
    /// </summary>
    private void GenerateRoomSkeleton()
    {
        for (int i = 0; i < numberOfRoomsToGenerate; i++)
        {
            bool roomGenerated = false;
            int counter = 0;

            // Set the starting room at the middle of the map
            if (i == 0)
            {
                // Sets the starting point of the first room like that
                Vector2 roomGridPosition = new Vector2((int)(dungeonGridSize.x / 2), (int)(dungeonGridSize.y / 2));
                // Integer truncation puts the centre at (5,5) on a 10 by 10 grid and at (3,3) on a
                // 7 by 7 grid.
                GameObject roomGO = dungeonSO.CreateStartingRoom(roomGridPosition);
                startingRoom = roomGO;

                GenerateRoom(roomGO, roomGridPosition, RoomRole.StartingRoom);
            }
            else
            {
                while (!roomGenerated)
                {
                    // After 5000 failed tries this room is given up and the loop moves to the next
                    // index, so fewer rooms than planned can exist.
                    if (counter > 5000)
                    {
                        Debug.Log("To many tries taken when generating the map");
                        break;
                    }
                    counter++;

                    // Pick another position which is not yet taken AND which has a taken position for the adjecent
                    Vector2 roomGridPosition = freeDungeonGridPositions[UnityEngine.Random.Range(0, freeDungeonGridPositions.Count)];
                    // A free cell that touches no room is simply redrawn, and the redraw still
                    // counts toward the 5000 tries.
                    if (IsRoomAdjecentToOtherRoom(roomGridPosition))
                    {
                        GameObject roomGO = null;

                        // Pick the next normal room to create -> depending also if there is anymore space for the special rooms
                        if (roomGO == null && numberOfNormalRoomsCreated < numberOfNormalRooms)
                        {
                            // Normal rooms default to 1x1; a difficulty override with a non-empty
                            // room size table draws the dimension instead.
                            RoomDimension roomDimension = RoomDimension._1x1;
                            if (difficultyOverrideSO != null && difficultyOverrideSO.roomSizes != null && difficultyOverrideSO.roomSizes.lootDropItems != null && difficultyOverrideSO.roomSizes.lootDropItems.Count > 0)
                            {
                                roomDimension = difficultyOverrideSO.roomSizes.PickLootDropItem().item;
                            }
                            roomGO = dungeonSO.CreateNormalRoom(roomGridPosition, roomDimension);
                        }
                        if (roomGO == null && numberOfForgeRoomsCreated < numberOfForgeRoomsToCreate)
                        {
                            // Each special role is tried only while roomGO is still null, so the
                            // first role with an open quota wins.
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.ForgeRoom);
                        }
                        if (roomGO == null && numberOfShrineRoomsCreated < numberOfShrineRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.ShrineRoom);
                        }
                        if (roomGO == null && numberOfShopRoomsCreated < numberOfShopRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.ShopRoom);
                        }
                        if (roomGO == null && numberOfChallengeRoomsCreated < numberOfChallengeRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.ChallengeRoom);
                        }
                        if (roomGO == null && numberOfLibraryRoomsCreated < numberOfLibraryRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.LibraryRoom);
                        }
                        if (roomGO == null && numberOfArmoryRoomsCreated < numberOfArmoryRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.ArmoryRoom);
                        }
                        if (roomGO == null && numberOfPuzzleRoomsCreated < numberOfPuzzleRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.PuzzleRoom);
                        }
                        if (roomGO == null && numberOfTreasureRoomsCreated < numberOfTreasureRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.TreasureRoom);
                        }
                        // Special handling if we already on the penultimate room to create -> This should be the boss room
                        if (i == numberOfRoomsToGenerate - numberOfSecretRoomsToCreate - 1)
                        {
                            // With 12 rooms and 1 secret room, index 10 becomes the boss room and
                            // index 11 the secret room. These two checks reassign roomGO
                            // regardless of the role picked above.
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.BossRoom);
                            bossRoom = roomGO;
                        }
                        // Special handling if we reached the end of the procedural generation -> This should be the secret room
                        if (i == numberOfRoomsToGenerate - numberOfSecretRoomsToCreate)
                        {
                            roomGO = dungeonSO.CreateSpecialRoom(roomGridPosition, RoomRole.SecretRoom);
                        }

                        // The role read back from the created room drives the counters in
                        // GenerateRoom. If no direction fits, the object is destroyed and a new
                        // position is drawn on the next pass.
                        if (GenerateRoom(roomGO, roomGridPosition, roomGO.GetComponent<Room>().roomRole))
                        {
                            roomGenerated = true;
                        }
                        else
                        {
                            Destroy(roomGO);
                            roomGenerated = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keys must be assigned first because AssignLockedRooms positions the lock relative to the
    /// first room holding a key.
    /// </summary>
    private void AssignKeyAndLockedRooms()
    {
        AssignKeyRooms();
        AssignLockedRooms();
    }

    /// <summary>
    /// Never picks index 0, the starting room, and the upper bound leaves out the last rooms, where
    /// the boss and secret rooms were placed. Example: 12 rooms, 1 boss and 1 secret give Range(1,
    /// 8), so indices 1 to 7. Drawing the same index twice only sets the flag again.
    /// </summary>
    private void AssignKeyRooms()
    {
        for (int i = 0; i < numberOfLockedRoomsToCreate; i++)
        {
            int roomPosition = UnityEngine.Random.Range(1, generatedRooms.Count - numberOfBossRoomsCreated - numberOfSecretRoomsCreated - 2);
            generatedRooms[roomPosition].GetComponent<Room>().roomContainsKey = true;
        }
    }

    /// <summary>
    /// Flags a single room as locked, choosing one whose index comes after the first key room, so
    /// the key appears earlier in generation order. Example: with the first key at index 3, a draw
    /// of 2 is rejected and a draw of 5 is locked. It gives up after 500 tries.
    /// </summary>
    private void AssignLockedRooms()
    {
        if (numberOfLockedRoomsToCreate > 0)
        {
            bool keyRoomPositionSet = false;
            int counter = 0;

            while (!keyRoomPositionSet)
            {
                counter++;

                if (counter > 500)
                {
                    Debug.Log("While safety has been reached. Couldn't position Locked room!");
                    break;
                }

                // Take a random room that is not the starting room -> therefore don't take the first room
                int lockedRoomIndex = UnityEngine.Random.Range(1, generatedRooms.Count);
                // Compare the index of the random room with the index of the first room that holds a key
                int randomGeneratedRooms = generatedRooms.IndexOf(generatedRooms[lockedRoomIndex]);
                // First throws when no room holds a key; AssignKeyRooms runs just before this with
                // the same positive count.
                int firstGeneratedRoomsWithKey = generatedRooms.IndexOf(FindFirstRoomWithKey());

                // We know that the position of the locked room position must be after the key has been already spawned. (at least approximately)
                if (randomGeneratedRooms > firstGeneratedRoomsWithKey)
                {
                    generatedRooms[lockedRoomIndex].GetComponent<Room>().roomLocked = true;
                    keyRoomPositionSet = true;
                }
            }
        }
    }

    /// <summary>
    /// Registers a placed room. It parents the room under this controller and names it like
    /// ROOM_&lt;dimension&gt;_(4)_(5). It stores the creation direction and occupied cells, then
    /// appends the room to generatedRooms, which fixes its generation index.
    /// </summary>
    private GameObject GenerateSingleRoom(GameObject room, Vector2 roomPosition, RoomCreationDirection roomCreationDirection, List<Vector2> positionRoomWillOccupy)
    {
        room.transform.SetParent(gameObject.transform);
        Room roomScript = room.GetComponent<Room>();
        room.name = "ROOM_" + roomScript.roomDimension + "_(" + roomPosition.x + ")_(" + roomPosition.y + ")";
        room.GetComponent<Room>().roomCreationDirection = roomCreationDirection;
        room.GetComponent<Room>().positionsOccupiedByTheRoom = positionRoomWillOccupy;
        generatedRooms.Add(room);

        return room;
    }

    private void GenerateRoomCells()
    {
        foreach (var room in generatedRooms)
        {
            room.GetComponent<Room>().CreateRoomCells();
        }
    }
    
    /// <summary>
    /// Tries to fit a room rooted at desiredRoomPosition by testing the four corner directions in
    /// random order without repeats. On the first fit it counts the room by role, registers it, and
    /// moves its cells from the free list to the taken list. If none of the four fits, it returns
    /// false and changes no shared state.
    /// </summary>
    private bool GenerateRoom(GameObject room, Vector2 desiredRoomPosition, RoomRole roomRole)
    {
        // Pick a random starting direction for the room upon the starting position
        List<RoomCreationDirection> possibleDirections = new List<RoomCreationDirection>() { RoomCreationDirection.UpRight, RoomCreationDirection.UpLeft, RoomCreationDirection.DownRight, RoomCreationDirection.DownLeft };
        RoomCreationDirection roomCreationDirection = RoomCreationDirection.UpRight;
        List<Vector2> positionRoomWillOccupy = new List<Vector2>();

        for (int i = 0; i < 4; i++)
        {
            roomCreationDirection = possibleDirections[UnityEngine.Random.Range(0, possibleDirections.Count)];
            // Check for every type of starting direction, if the room can be properly places at least somehow
            positionRoomWillOccupy = FreeRoomDirectionPositions(room.GetComponent<Room>(), desiredRoomPosition, roomCreationDirection);

            if (positionRoomWillOccupy != null)
            {
                break;
            }
            else
            {
                // A failed direction is removed so the next draw picks among the untried ones;
                // after four passes every direction has been tested once.
                possibleDirections.Remove(roomCreationDirection);
            }
        }

        if (positionRoomWillOccupy == null)
        {
            return false;
        }

        // Count the created room by its role
        switch (roomRole)
        {
            case RoomRole.NormalRoom:
                numberOfNormalRoomsCreated++;
                break;
            case RoomRole.PuzzleRoom:
                numberOfPuzzleRoomsCreated++;
                break;
            case RoomRole.TreasureRoom:
                numberOfTreasureRoomsCreated++;
                break;
            case RoomRole.StartingRoom:
                numberOfStartingRoomsCreated++;
                break;
            case RoomRole.BossRoom:
                numberOfBossRoomsCreated++;
                break;
            case RoomRole.SecretRoom:
                numberOfSecretRoomsCreated++;
                break;
            case RoomRole.ArmoryRoom:
                numberOfArmoryRoomsCreated++;
                break;
            case RoomRole.ChallengeRoom:
                numberOfChallengeRoomsCreated++;
                break;
            case RoomRole.ForgeRoom:
                numberOfForgeRoomsCreated++;
                break;
            case RoomRole.LibraryRoom:
                numberOfLibraryRoomsCreated++;
                break;
            case RoomRole.ShopRoom:
                numberOfShopRoomsCreated++;
                break;
            case RoomRole.ShrineRoom:
                numberOfShrineRoomsCreated++;
                break;
        }
        // Generate the room base
        GenerateSingleRoom(room, desiredRoomPosition, roomCreationDirection, positionRoomWillOccupy);

        // Set the new available grid positions
        freeDungeonGridPositions = freeDungeonGridPositions.Except(positionRoomWillOccupy).ToList();
        // Except and Union build new lists without duplicates, so each placed cell leaves the free
        // list and appears once in the taken list.
        takenDungeonGridPositions = takenDungeonGridPositions.Union(positionRoomWillOccupy).ToList();

        return true;
    }

    private bool IsPositionTaken(Vector2 roomPosition)
    {
        if (takenDungeonGridPositions.Contains(roomPosition))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the four orthogonal neighbours only; touching a room diagonally does not count as
    /// adjacent.
    /// </summary>
    private bool IsRoomAdjecentToOtherRoom(Vector2 roomPosition)
    {
        Vector2 topPosition = new Vector2(roomPosition.x, roomPosition.y + 1);
        Vector2 rightPosition = new Vector2(roomPosition.x + 1, roomPosition.y);
        Vector2 bottomPosition = new Vector2(roomPosition.x, roomPosition.y - 1);
        Vector2 leftPosition = new Vector2(roomPosition.x - 1, roomPosition.y);

        if (IsPositionTaken(topPosition))
        {
            return true;
        }
        else if (IsPositionTaken(rightPosition))
        {
            return true;
        }
        else if (IsPositionTaken(bottomPosition))
        {
            return true;
        }
        else if (IsPositionTaken(leftPosition))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Maps each side of a cell to the room beyond it. A neighbour counts only when its cell is
    /// taken, it belongs to a different room, and it is not a secret room unless secretRevaled is
    /// set. Sides facing the same room, an empty cell or a hidden secret room get no entry, so no
    /// door is made there.
    /// </summary>
    private Dictionary<CellDoorLocation, Room> GetValidRoomCellDoorLocations(RoomCell roomCell)
    {
        Vector2 roomPosition = roomCell.cellPositionInDungeon;

        Dictionary<CellDoorLocation, Room> validCells = new Dictionary<CellDoorLocation, Room>();

        Vector2 upPosition = new Vector2(roomPosition.x, roomPosition.y + 1);
        Vector2 rightPosition = new Vector2(roomPosition.x + 1, roomPosition.y);
        Vector2 downPosition = new Vector2(roomPosition.x, roomPosition.y - 1);
        Vector2 leftPosition = new Vector2(roomPosition.x - 1, roomPosition.y);

        if (IsPositionTaken(upPosition) && GetRoomThatOccupiesPosition(upPosition) != roomCell.parentRoom)
        {
            if (
                GetRoomThatOccupiesPosition(upPosition).roomRole != RoomRole.SecretRoom ||
                (Singleton<DungeonController>.Instance.secretRevaled && GetRoomThatOccupiesPosition(upPosition).roomRole == RoomRole.SecretRoom)
                )
            {
                validCells[CellDoorLocation.Up] = GetRoomThatOccupiesPosition(upPosition);
            }
        }

        if (IsPositionTaken(rightPosition) && GetRoomThatOccupiesPosition(rightPosition) != roomCell.parentRoom)
        {
            if (
                GetRoomThatOccupiesPosition(rightPosition).roomRole != RoomRole.SecretRoom ||
                (Singleton<DungeonController>.Instance.secretRevaled && GetRoomThatOccupiesPosition(rightPosition).roomRole == RoomRole.SecretRoom)
                )
            {
                validCells[CellDoorLocation.Right] = GetRoomThatOccupiesPosition(rightPosition);
            }
        }

        if (IsPositionTaken(downPosition) && GetRoomThatOccupiesPosition(downPosition) != roomCell.parentRoom)
        {
            if (
                GetRoomThatOccupiesPosition(downPosition).roomRole != RoomRole.SecretRoom ||
                (Singleton<DungeonController>.Instance.secretRevaled && GetRoomThatOccupiesPosition(downPosition).roomRole == RoomRole.SecretRoom)
                )
            {
                validCells[CellDoorLocation.Down] = GetRoomThatOccupiesPosition(downPosition);
            }
        }

        if (IsPositionTaken(leftPosition) && GetRoomThatOccupiesPosition(leftPosition) != roomCell.parentRoom)
        {
            if (
                GetRoomThatOccupiesPosition(leftPosition).roomRole != RoomRole.SecretRoom ||
                (Singleton<DungeonController>.Instance.secretRevaled && GetRoomThatOccupiesPosition(leftPosition).roomRole == RoomRole.SecretRoom)
                )
            {
                validCells[CellDoorLocation.Left] = GetRoomThatOccupiesPosition(leftPosition);
            }
        }

        return validCells;
    }

    /// <summary>
    /// Collects the width by height block of cells the room would cover, extending right or left
    /// and up or down from the root according to the direction. Example: a 2x2 room rooted at (5,5)
    /// going UpRight needs (5,5), (5,6), (6,5) and (6,6). If (6,6) is taken, only three are
    /// collected and null is returned.
    /// </summary>
    private List<Vector2> FreeRoomDirectionPositions(Room room, Vector2 rootOfRoomPosition, RoomCreationDirection roomCreationDirection)
    {
        int roomWidthInGridUsage = (int)room.GetRoomDimensionInVectorForm().x;
        int roomHeightInGridUsage = (int)room.GetRoomDimensionInVectorForm().y;

        List<Vector2> freeRoomDirectionPositions = new List<Vector2>();
        
        switch (roomCreationDirection)
        {
            case RoomCreationDirection.UpRight:
                for (int i = 0; i < roomWidthInGridUsage; i++)
                {
                    for (int j = 0; j < roomHeightInGridUsage; j++)
                    {
                        if (IsPositionTaken(new Vector2(rootOfRoomPosition.x + i, rootOfRoomPosition.y + j)))
                        {
                            break;
                        }

                        freeRoomDirectionPositions.Add(new Vector2(rootOfRoomPosition.x + i, rootOfRoomPosition.y + j));
                    }
                }
                break;
            case RoomCreationDirection.UpLeft:
                for (int i = 0; i < roomWidthInGridUsage; i++)
                {
                    for (int j = 0; j < roomHeightInGridUsage; j++)
                    {
                        if (IsPositionTaken(new Vector2(rootOfRoomPosition.x - i, rootOfRoomPosition.y + j)))
                        {
                            break;
                        }

                        freeRoomDirectionPositions.Add(new Vector2(rootOfRoomPosition.x - i, rootOfRoomPosition.y + j));
                    }
                }
                break;
            case RoomCreationDirection.DownRight:
                for (int i = 0; i < roomWidthInGridUsage; i++)
                {
                    for (int j = 0; j < roomHeightInGridUsage; j++)
                    {
                        if (IsPositionTaken(new Vector2(rootOfRoomPosition.x + i, rootOfRoomPosition.y - j)))
                        {
                            break;
                        }
                        freeRoomDirectionPositions.Add(new Vector2(rootOfRoomPosition.x + i, rootOfRoomPosition.y - j));
                    }
                }
                break;
            case RoomCreationDirection.DownLeft:
                for (int i = 0; i < roomWidthInGridUsage; i++)
                {
                    for (int j = 0; j < roomHeightInGridUsage; j++)
                    {
                        if (IsPositionTaken(new Vector2(rootOfRoomPosition.x - i, rootOfRoomPosition.y - j)))
                        {
                            break;
                        }

                        freeRoomDirectionPositions.Add(new Vector2(rootOfRoomPosition.x - i, rootOfRoomPosition.y - j));
                    }
                }
                break;
        }

        // Sometimes there can be cases where breaking for the loops can lead to just the half of the rooms grid usage being set. Therefore it needs to be checked wheter the count of the set positions is
        // exactly the count of the grid usage. If not -> reset the return list which indicated the room should be FULLY generated and not just in parts!
        if (freeRoomDirectionPositions.Count != roomWidthInGridUsage * roomHeightInGridUsage)
        {
            freeRoomDirectionPositions = null;
        }

        return freeRoomDirectionPositions;
    }

    /// <summary>
    /// Runs once per cell of every room, handing each RoomCell its neighbour map; the result
    /// depends on secretRevaled at the moment of the call.
    /// </summary>
    private void CreateRoomDoors()
    {
        foreach (var room in generatedRooms)
        {
            foreach (var roomCell in room.GetComponent<Room>().roomCells)
            {
                roomCell.GetComponent<RoomCell>().CreateDoors(GetValidRoomCellDoorLocations(roomCell.GetComponent<RoomCell>()));
            }
        }
    }

    /// <summary>
    /// Repeats the same door pass as CreateRoomDoors over every cell of every room.
    /// </summary>
    private void CreateSecretRoomDoors()
    {
        foreach (var room in generatedRooms)
        {
            foreach (var roomCell in room.GetComponent<Room>().roomCells)
            {
                roomCell.GetComponent<RoomCell>().CreateDoors(GetValidRoomCellDoorLocations(roomCell.GetComponent<RoomCell>()));
            }
        }
    }

    private void AssignDungeonBoss()
    {
    }

    /// <summary>
    /// For each secret room found, rebuilds doors for the whole dungeon, opens all doors, and shows
    /// both minimap icons of that room in white. Whether doors now lead into secret rooms depends
    /// on secretRevaled, which is read by the door pass but not set here.
    /// </summary>
    public void RevealSecretRooms()
    {
        generatedRooms.ForEach(roomGO =>
        {
            Room room = roomGO.GetComponent<Room>();
            if(room.roomRole == RoomRole.SecretRoom)
            {
                CreateRoomDoors();
                Singleton<DoorController>.Instance.OpenAllDoors();

                room.roomDimensionMinimapIcon.SetActive(true);
                room.roomDimensionMinimapIcon.GetComponent<SpriteRenderer>().color = Color.white;

                room.roomRoleMinimapIcon.SetActive(true);
                room.roomRoleMinimapIcon.GetComponent<SpriteRenderer>().color = Color.white;
            }
        });
    }

    /// <summary>
    /// Linear scan over every room's occupied cells; returns null when no room covers the position,
    /// which is why callers test IsPositionTaken first.
    /// </summary>
    private Room GetRoomThatOccupiesPosition(Vector2 position)
    {
        foreach (var room in generatedRooms)
        {
            if (room.GetComponent<Room>().positionsOccupiedByTheRoom.Contains(position))
            {
                return room.GetComponent<Room>();
            }
        }

        return null;
    }

    private GameObject FindRoomByRoles(RoomRole roomRole)
    {
        // First throws InvalidOperationException when no room has the given role.
        return (generatedRooms.Where(x => x.GetComponent<Room>().roomRole == roomRole)).First();
    }

    private GameObject FindFirstRoomWithKey()
    {
        // Returns the key room that was placed earliest in generation order; throws when no room
        // holds a key.
        return (generatedRooms.Where(x => x.GetComponent<Room>().roomContainsKey == true)).First();
    }

    /// <summary>
    /// Chooses maxNumberOfSuperSecretRooms distinct prefabs from the blueprint pool and
    /// instantiates each one off-map. If the pool has fewer prefabs than requested, none are made.
    /// </summary>
    private void GenerateSuperSecretRooms()
    {
        List<GameObject> secretRooms = new List<GameObject>();
        List<GameObject> secretRoomsChosen = new List<GameObject>();

        if (dungeonSO.maxNumberOfSuperSecretRooms > dungeonSO.superSecretRooms.lootDropItems.Count)
        {
            return;
        }

        foreach (var ssr in dungeonSO.superSecretRooms.lootDropItems)
        {
            secretRooms.Add(ssr.item);
        }

        for (int i = 0; i < dungeonSO.maxNumberOfSuperSecretRooms; i++)
        {
            // Take a random room from the list and take it out of the selection possibility so no rooms are rolled twice
            int roomIndex = UnityEngine.Random.Range(0, secretRooms.Count);
            secretRoomsChosen.Add(secretRooms[roomIndex]);
            secretRooms.RemoveAt(roomIndex);
        }

        for (int i = 0; i < secretRoomsChosen.Count; i++)
        {
            GameObject createdSuperSecretRoom = Instantiate(secretRoomsChosen[i]);
            createdSuperSecretRoom.AddComponent<SuperSecretRoom>();
            // Place the super secret room far away from the dungeon
            createdSuperSecretRoom.transform.position = new Vector3(100 * i, -500, 0);
            // Rooms sit 100 units apart along x at y -500, e.g. (0,-500) and (100,-500). The
            // SuperSecretRoom component is added first so InitData can be called on it.
            createdSuperSecretRoom.GetComponent<SuperSecretRoom>().InitData();
            generatedSuperSecretRooms.Add(createdSuperSecretRoom);
        }
    }

    /// <summary>
    /// Marks enemy slots as buffed, and the count grows with how many dungeons the profile has
    /// played. Example: 3 runs with a multiplier of 2 gives 6 picks. Each pick chooses a random
    /// cell that has pending enemies and a random enemy index in it; repeated picks can add the
    /// same index again.
    /// </summary>
    private void BuffEnemies()
    {
        int totalBuffed = Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed;

        if (difficultyOverrideSO != null)
        {
            totalBuffed *= difficultyOverrideSO.buffedEnemiesMultiplier;
        }

        List<RoomCell> possibleBuffableRoomCells = new List<RoomCell>();

        for (int i = 0; i < generatedRooms.Count; i++)
        {
            for (int j = 0; j < generatedRooms[i].GetComponent<Room>().roomCells.Count; j++)
            {
                RoomCell singleRoomCell = generatedRooms[i].GetComponent<Room>().roomCells[j].GetComponent<RoomCell>();

                // Cells without pending enemies are skipped, so each candidate cell has a
                // non-empty list for the index draw below.
                if (singleRoomCell.enemiesReadyToSpawn == null || singleRoomCell.enemiesReadyToSpawn.Count <= 0)
                {
                    continue;
                }

                possibleBuffableRoomCells.Add(singleRoomCell);
            }
        }

        for (int i = 0; i < totalBuffed; i++)
        {
            RoomCell selectedRoomCell = possibleBuffableRoomCells[UnityEngine.Random.Range(0, possibleBuffableRoomCells.Count)];
            selectedRoomCell.buffedEnemyIndexes.Add(UnityEngine.Random.Range(0, selectedRoomCell.enemiesReadyToSpawn.Count));
        }
    }

    /// <summary>
    /// Runs only when super secret rooms exist. For each one, it puts a teleporter at a random
    /// breakable's position and moves its destination to safe spot i for room i.
    /// </summary>
    private IEnumerator CreatePassagesToSuperSecretRoomsRoutine()
    {
        if (generatedSuperSecretRooms.Count > 0)
        {
            safeSpots.ForEach(spot =>
            {
                // Detached so their world positions no longer follow a parent transform.
                spot.transform.SetParent(null);
            });

            if (breakables != null && breakables.Count > 0 && safeSpots.Count > 0)
            {
                for (int i = 0; i < generatedSuperSecretRooms.Count; i++)
                {
                    int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                    GameObject teleporter = Instantiate(Resources.Load("DoorToLowerLevel") as GameObject);
                    Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                    if (takenPositions.Contains(pos))
                    {
                        // A position already used ends the whole loop, so any remaining super
                        // secret rooms get no passage in this run.
                        break;
                    }

                    teleporter.transform.position = breakables.ElementAt(breakableIndex).transform.position;
                    takenPositions.Add(pos);
                    teleporter.GetComponent<Teleporter>().teleportDestination.transform.position = safeSpots[i].transform.position;
                    breakables.RemoveAt(breakableIndex);

                    // Clears a 1.1 by 1.1 box, rotated by 1 degree, around the new object; any
                    // object on layer 19 without a Character component is destroyed.
                    Collider2D[] hitColliders = Physics2D.OverlapBoxAll(teleporter.transform.position, new Vector2(1.1f, 1.1f), 1);
                    if (hitColliders != null)
                    {
                        for (int j = 0; j < hitColliders.Length; j++)
                        {
                            if (hitColliders[j].gameObject != null && hitColliders[j].gameObject.layer == 19 && hitColliders[j].gameObject.GetComponent<Character>() == null)
                            {
                                Destroy(hitColliders[j].gameObject);
                            }
                        }
                    }
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Swaps random breakables for locked chests, up to numberOfLockedChestsToCreate, stopping
    /// early at the first breakable whose position is already used.
    /// </summary>
    private IEnumerator CreateLockedChestsRoutine()
    {
        if (numberOfLockedChestsToCreate > 0)
        {
            if (breakables != null && breakables.Count > 0)
            {
                for (int i = 0; i < numberOfLockedChestsToCreate; i++)
                {
                    int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                    Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                    if (takenPositions.Contains(pos))
                    {
                        break;
                    }

                    // Destroy is deferred to the end of the frame, so the breakable's position can
                    // still be read on the lines below.
                    Destroy(breakables.ElementAt(breakableIndex));
                    GameObject lockedChest = Instantiate(Resources.Load("Chests/LockedChest") as GameObject);
                    lockedChests.Add(lockedChest);
                    lockedChest.transform.position = breakables.ElementAt(breakableIndex).transform.position;
                    takenPositions.Add(pos);
                    // Removing the entry keeps later routines from drawing the same breakable.
                    breakables.RemoveAt(breakableIndex);

                    Collider2D[] hitColliders = Physics2D.OverlapBoxAll(lockedChest.transform.position, new Vector2(1.1f, 1.1f), 1);
                    if (hitColliders != null)
                    {
                        for (int j = 0; j < hitColliders.Length; j++)
                        {
                            if (hitColliders[j].gameObject != null 
                                && hitColliders[j].gameObject.layer == 19 
                                && hitColliders[j].gameObject.GetComponent<Character>() == null)
                            {
                                Destroy(hitColliders[j].gameObject);
                            }
                        }
                    }
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Same swap as the locked chests with the SpikeChest prefab, but nearby objects are not
    /// cleared afterwards.
    /// </summary>
    private IEnumerator CreateSpikeChestsRoutine()
    {
        if (numberOfSpikeChestsToCreate > 0)
        {
            if (breakables != null && breakables.Count > 0)
            {
                for (int i = 0; i < numberOfSpikeChestsToCreate; i++)
                {
                    int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                    Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                    if (takenPositions.Contains(pos))
                    {
                        break;
                    }

                    Destroy(breakables.ElementAt(breakableIndex));
                    GameObject spikeChest = Instantiate(Resources.Load("Chests/SpikeChest") as GameObject);
                    spikeChests.Add(spikeChest);
                    spikeChest.transform.position = breakables.ElementAt(breakableIndex).transform.position;
                    takenPositions.Add(pos);
                    breakables.RemoveAt(breakableIndex);
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Same swap with the KingsChest prefab, also without clearing nearby objects.
    /// </summary>
    private IEnumerator CreateKingsChestsRoutine()
    {
        if (numberOfKingsChestsToCreate > 0)
        {
            if (breakables != null && breakables.Count > 0)
            {
                for (int i = 0; i < numberOfKingsChestsToCreate; i++)
                {
                    int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                    Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                    if (takenPositions.Contains(pos))
                    {
                        break;
                    }

                    Destroy(breakables.ElementAt(breakableIndex));
                    GameObject kingsChest = Instantiate(Resources.Load("Chests/KingsChest") as GameObject);
                    kingsChests.Add(kingsChest);
                    kingsChest.transform.position = breakables.ElementAt(breakableIndex).transform.position;
                    takenPositions.Add(pos);
                    breakables.RemoveAt(breakableIndex);
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Replaces breakables with allies drawn from the blueprint's ally table, once per ally. When
    /// player health is at or below 20 percent, allies are placed regardless of the spawnAlly roll;
    /// otherwise only when that roll is true.
    /// </summary>
    private IEnumerator CreateAllies()
    {
        if (dungeonSO.availableAliesLDT != null && dungeonSO.availableAliesLDT.lootDropItems != null && dungeonSO.availableAliesLDT.lootDropItems.Count > 0)
        {
            // Example: min 1 and max 3 gives 1 or 2 allies, since the int overload excludes the
            // max.
            int totalAllies = UnityEngine.Random.Range(dungeonSO.minNumberOfAllies, dungeonSO.maxNumberOfAllies);
            // Drawn before the health check, so it consumes a random value even on the low-health
            // path.
            bool spawnAlly = dungeonSO.spawnAllyLDT.PickLootDropItem().item;

            if (Singleton<PlayerHealthController>.Instance.playersHealthSystem.CurrentHealthInPercent <= 20f)
            {
                if (breakables != null && breakables.Count > 0)
                {
                    for (int i = 0; i < totalAllies; i++)
                    {
                        int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                        Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                        if (takenPositions.Contains(pos))
                        {
                            break;
                        }

                        Destroy(breakables.ElementAt(breakableIndex));
                        // Each ally is picked separately from the table, so one floor can mix ally
                        // types.
                        GameObject ally = Instantiate(dungeonSO.availableAliesLDT.PickLootDropItem().item);
                        ally.transform.position = breakables.ElementAt(breakableIndex).transform.position;
                        takenPositions.Add(pos);
                        breakables.RemoveAt(breakableIndex);
                    }
                }
            }
            else
            {
                if (spawnAlly)
                {
                    if (breakables != null && breakables.Count > 0)
                    {
                        for (int i = 0; i < totalAllies; i++)
                        {
                            int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                            Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                            if (takenPositions.Contains(pos))
                            {
                                break;
                            }

                            Destroy(breakables.ElementAt(breakableIndex));
                            GameObject ally = Instantiate(dungeonSO.availableAliesLDT.PickLootDropItem().item);
                            ally.transform.position = breakables.ElementAt(breakableIndex).transform.position;
                            takenPositions.Add(pos);
                            breakables.RemoveAt(breakableIndex);
                        }
                    }
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Unlike the other routines, this keeps the breakable in place and hooks its death: when its
    /// health system fires OnNoHealthLeftAction, enemies spawn where it stands. Breakables without
    /// a Character component are still marked as used but get no hook.
    /// </summary>
    private IEnumerator CreateTrappedBreakableRoutine()
    {
        if (numberOfTrappedBreakables > 0)
        {
            if (breakables != null && breakables.Count > 0)
            {
                for (int i = 0; i < numberOfTrappedBreakables; i++)
                {
                    int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                    Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                    if (takenPositions.Contains(pos))
                    {
                        break;
                    }

                    GameObject trappedBreakable = breakables.ElementAt(breakableIndex);
                    Character chara = trappedBreakable.GetComponent<Character>();

                    if (trappedBreakable != null && chara != null)
                    {
                        // The lambda captures trappedBreakable, so the position is read when the
                        // health runs out, not when the hook is added.
                        chara.healthSystem.OnNoHealthLeftAction.AddListener(() =>
                        {
                            SpawnTrappedEnemies(trappedBreakable.transform.position);
                        });
                    }

                    takenPositions.Add(pos);
                    breakables.RemoveAt(breakableIndex);
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Runs only on some runs: on Easy and Normal when anyDungeonTimesPlayed is even, and on Hard
    /// when it is a multiple of 3. It places 3 to 5 plates, each of a distinct type popped from a
    /// shuffled stack of the five types.
    /// </summary>
    private IEnumerator CreatePressurePlatesRoutine()
    {
        Difficulty gameDifficulty = Singleton<OptionsController>.Instance.GameDifficulty;
        switch (gameDifficulty)
        {
            case Difficulty.Easy:
                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed % 2 != 0)
                {
                    yield break;
                }
                break;
            case Difficulty.Normal:
                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed % 2 != 0)
                {
                    yield break;
                }
                break;
            case Difficulty.Hard:
                if (Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed % 3 != 0)
                {
                    yield break;
                }
                break;
        }

        // Example: 0 or 2 runs clamp up to 3 plates, 4 gives 4, and 9 or more gives 5, which never
        // exceeds the five types on the stack.
        int totalPressurePlates = Mathf.Clamp(Singleton<PlayerProfileController>.Instance.currentPlayerProfile.anyDungeonTimesPlayed, 3, 5);

        Stack<PressurePlateType> pressurePlatesTypes = new Stack<PressurePlateType>(new PressurePlateType[]
        {
            PressurePlateType.Armor,
            PressurePlateType.Companion,
            PressurePlateType.Relic,
            PressurePlateType.Rune,
            PressurePlateType.Weapon
        });

        // Shuffling makes the selection of types random; each Pop removes a type, so no plate type
        // repeats.
        pressurePlatesTypes = Utility.Shuffle(pressurePlatesTypes);

        safeSpots.ForEach(spot =>
        {
            spot.transform.SetParent(null);
        });

        if (breakables != null && breakables.Count > 0 && safeSpots.Count > 0)
        {
            for (int i = 0; i < totalPressurePlates; i++)
            {
                int breakableIndex = UnityEngine.Random.Range(0, breakables.Count);
                PressurePlateType type = pressurePlatesTypes.Pop();
                GameObject pp = null;

                switch (type)
                {
                    case PressurePlateType.Armor:
                        pp = Instantiate(Resources.Load("PressurePlates/PressurePlateArmor") as GameObject);
                        break;
                    case PressurePlateType.Companion:
                        pp = Instantiate(Resources.Load("PressurePlates/PressurePlateCompanion") as GameObject);
                        break;
                    case PressurePlateType.Relic:
                        pp = Instantiate(Resources.Load("PressurePlates/PressurePlateRelic") as GameObject);
                        break;
                    case PressurePlateType.Rune:
                        pp = Instantiate(Resources.Load("PressurePlates/PressurePlateRune") as GameObject);
                        break;
                    case PressurePlateType.Weapon:
                        pp = Instantiate(Resources.Load("PressurePlates/PressurePlateWeapon") as GameObject);
                        break;
                    default:
                        break;
                }

                Vector3 pos = breakables.ElementAt(breakableIndex).transform.position;
                if (takenPositions.Contains(pos))
                {
                    break;
                }

                pp.transform.position = breakables.ElementAt(breakableIndex).transform.position;
                takenPositions.Add(pos);
                breakables.RemoveAt(breakableIndex);

                Collider2D[] hitColliders = Physics2D.OverlapBoxAll(pp.transform.position, new Vector2(1.1f, 1.1f), 1);
                if (hitColliders != null)
                {
                    for (int j = 0; j < hitColliders.Length; j++)
                    {
                        if (hitColliders[j].gameObject != null && hitColliders[j].gameObject.layer == 19 && hitColliders[j].gameObject.GetComponent<Character>() == null)
                        {
                            Destroy(hitColliders[j].gameObject);
                        }
                    }
                }
            }
        }

        yield return null;
    }

    private void SpawnTrappedEnemies(Vector3 position)
    {
        // Range(1, 2) with ints always returns 1, so 1 is passed as the count.
        Singleton<TrapController>.Instance.SpawnEnemiesOnPosition(position, dungeonSO.trappedBreakableEnemiesLDT, UnityEngine.Random.Range(1,2));
    }

    /// <summary>
    /// For each windy area, picks a room other than index 0. It redraws up to 20 times while the
    /// room's windyAreasInitialized flag is set or the room is a forge room; after 20 redraws the
    /// last draw is used as it is. Every cell of that room gets a WindyArea child at its centre,
    /// all sharing one direction and the first cell's collider.
    /// </summary>
    private void CreateWindyAreas()
    {
        for (int i = 0; i < numberOfWindyAreasToCreate; i++)
        {
            // Skip the 1st room -> starting room, and re-roll forge rooms
            Room selectedRoom = generatedRooms[UnityEngine.Random.Range(1, generatedRooms.Count)].GetComponent<Room>();
            List<Direction> dirChances = new List<Direction> { Direction.U, Direction.R, Direction.D, Direction.L };
            Direction selectedDirection = dirChances[UnityEngine.Random.Range(0, dirChances.Count)];
            int maxLoopTraversals = 0;

            while ((selectedRoom.windyAreasInitialized || selectedRoom.roomRole == RoomRole.ForgeRoom) && maxLoopTraversals < 20)
            {
                maxLoopTraversals++;
                selectedRoom = generatedRooms[UnityEngine.Random.Range(1, generatedRooms.Count)].GetComponent<Room>();
            }

            selectedRoom.roomCells.ForEach(roomCell =>
            {
                GameObject windGO = Instantiate(Resources.Load<GameObject>("AreasUnderEffect/WindyArea"));
                // Parented to the cell, so the area moves and is destroyed with it; the cell keeps
                // a reference to the area.
                windGO.transform.position = roomCell.GetComponent<RoomCell>().cellCenterPosition;
                windGO.transform.SetParent(roomCell.gameObject.transform);
                roomCell.GetComponent<RoomCell>().windyArea = windGO.GetComponent<WindyArea>();
                roomCell.GetComponent<RoomCell>().windyArea.InitArea(selectedDirection, 1000, 500, selectedRoom.roomCells[0].GetComponent<BoxCollider2D>());
            });
        }
    }

    /// <summary>
    /// Builds a list of rooms that exist, have a Room component and are not the starting room, then
    /// flags rooms dark without picking one twice, since each chosen room is removed from the list.
    /// Draws start at index 1, so the first room of the filtered list is never chosen.
    /// </summary>
    private void CreateDarkRooms()
    {
        List<GameObject> validRoomsList = generatedRooms.Where(room => room != null && 
                                                                       room.GetComponent<Room>() != null 
                                                                       && room.GetComponent<Room>().roomRole != RoomRole.StartingRoom).ToList();

        for (int i = 0; i < numberOfDarkRoomsToCreate; i++)
        {
            Room selectedRoom = validRoomsList[UnityEngine.Random.Range(1, validRoomsList.Count)].GetComponent<Room>();
            validRoomsList.Remove(selectedRoom.gameObject);

            selectedRoom.isDark = true;
        }
    }

    /// <summary>
    /// Only the Basement, Desert and Winter biomes start music, each without the second flag and at
    /// 1f; any other biome leaves the current music unchanged.
    /// </summary>
    private void PlayCorrectDungeonBiomeMusic()
    {
        switch(dungeonSO.overridenBiomeType)
        {
            case BiomeType.Basement:
                Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.basementDungeonBackgroundMusic, false, 1f);
                break;
            case BiomeType.Desert:
                Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.desertDungeonBackgroundMusic, false, 1f);
                break;
            case BiomeType.Winter:
                Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<GameController>.Instance.config.sounds.winterDungeonBackgroundMusic, false, 1f);
                break;
        }
    }

    /// <summary>
    /// Rebuilds the UnlockedWeapons table with every unlockable whose pointsToUnlock does not
    /// exceed the player's level. Each name is looked up in the Weapons, Armors, Consumables and
    /// Relics folders in that order, and the first hit wins; names found nowhere are skipped.
    /// ValidateTable runs once after all adds.
    /// </summary>
    private void AssignOnlyUnlockedWeaponsToDBs()
    {
        DatabaseLootDropTableGameObject DBGO = Resources.Load<DatabaseLootDropTableGameObject>("UnlockedWeapons");
        // Resources.Load returns the shared loaded asset, so clearing and refilling it changes the
        // table for every other user of UnlockedWeapons in this session.
        DBGO.lootDropTableGameObject.lootDropItems.Clear();

        List<Unlockable> unlockables = Singleton<GameController>.Instance.config.unlockableWeaponsSO.unlockables;

        for (int i = 0; i < unlockables.Count; i++)
        {
            if(unlockables[i].pointsToUnlock > Singleton<PlayerProfileController>.Instance.currentPlayerProfile.playersLevel)
            {
                continue;
            }

            GameObject item = Resources.Load<GameObject>("Items/Weapons/" + unlockables[i].name);
            
            if (item == null)
            {
                item = Resources.Load<GameObject>("Items/Armors/" + unlockables[i].name);
            }
            if (item == null)
            {
                item = Resources.Load<GameObject>("Items/Consumables/" + unlockables[i].name);
            }
            if (item == null)
            {
                item = Resources.Load<GameObject>("Items/Relics/" + unlockables[i].name);
            }

            if (item == null)
            {
                continue;
            }

            LootDropItemGameObject ldi = new LootDropItemGameObject();
            ldi.item = item;
            // Every entry gets the same weight, so picks from the table are uniform across
            // unlocked items.
            ldi.probabilityWeight = 1.0f;

            DBGO.lootDropTableGameObject.lootDropItems.Add(ldi);
        }
        DBGO.lootDropTableGameObject.ValidateTable();
    }

    #endregion Public Methods
}
