/*
 * Builds one grid cell of a generated dungeon room and runs it in play. It places random
 * decoration fragments, cuts door openings into its tilemaps, queues and spawns enemies, and
 * updates the player's location, camera and fog when the player walks in. InitCellData supplies
 * parentRoom and tilemapGroup, which the door, spawn and trigger code all rely on. InitCellData
 * also places fragments, collects tagged spawners from the resulting children and fills
 * enemiesReadyToSpawn. Start then runs SpawnEnemiesRoutine, which turns that queue into hidden
 * instances with four precomputed positions each. ShowEnemies later reveals them at the position
 * matching the player's last door direction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;

public class RoomCell : MonoBehaviour
{

    /// <summary>
    /// Set by InitCellData. parentRoom supplies the role, key state, biome door prefabs and camera
    /// bounds. tilemapGroup is indexed by layer number throughout: 0 for spawn grids, 2, 3 and 5
    /// for door openings, and 7 as the parent of spawned enemies.
    /// </summary>
    [HideInInspector]
    public Room parentRoom;
    [HideInInspector]
    public TilemapGroup tilemapGroup;
    /// <summary>
    /// Both cell positions are grid coordinates counted in cells, not world units;
    /// cellCenterPosition is derived from the dungeon one.
    /// </summary>
    [HideInInspector]
    public Vector3 cellPositionInDungeon;
    [HideInInspector]
    public Vector3 cellPositionInRoom;
    [HideInInspector]
    public Vector3 cellCenterPosition;
    /// <summary>
    /// Door directions already built for this cell, each with the room it leads to. CreateDoors
    /// skips directions found here and then replaces the whole map with its argument.
    /// </summary>
    [HideInInspector]
    public Dictionary<CellDoorLocation, Room> cellDoorLocations = new Dictionary<CellDoorLocation, Room>();
    /// <summary>
    /// Every door instance created by CreateRoomDoor, in creation order.
    /// </summary>
    [HideInInspector]
    public List<GameObject> cellDoors = new List<GameObject>();
    [HideInInspector]
    public int maxCellDifficulty;
    [HideInInspector]
    public CellLocationInRoom cellLocation;
    [HideInInspector]
    public List<GameObject> allowedOjectsToSpawn;
    [HideInInspector]
    public List<GameObject> requiredObjectsToSpawn;

    /// <summary>
    /// Candidate fragment spots, visible in the inspector. SpawnRoomCellFragments overwrites this
    /// list with a deduplicated, shuffled copy, so its order after a run is random.
    /// </summary>
    public List<FragmentLocation> validFragmentLocations = new List<FragmentLocation>();
    /// <summary>
    /// Locations that received a fragment; CanRoomCellFragmentBeSpawned reads it to refuse
    /// conflicting spots. It is not cleared between calls, so a second SpawnRoomCellFragments pass
    /// sees the first pass's placements.
    /// </summary>
    private List<FragmentLocation> placedFragments = new List<FragmentLocation>();



    /// <summary>
    /// Filled by InitCellData with every active child tagged EnemySpawner, including those inside
    /// fragments instantiated just before.
    /// </summary>
    [HideInInspector]
    [BoxGroup("Enemies")]
    public List<GameObject> enemySpawners = new List<GameObject>();
    /// <summary>
    /// Prefab queue that may hold duplicates and nulls. PopulateRandomEnemies and
    /// AssignIndexOfAnEnemyWithKey append to it; SpawnEnemiesRoutine drops the nulls and then
    /// consumes it from the front until it is empty.
    /// </summary>
    [BoxGroup("Enemies")]
    public List<GameObject> enemiesReadyToSpawn = new List<GameObject>();
    /// <summary>
    /// Live instances created from the queue. They are deactivated after spawning and reactivated
    /// by ShowEnemies; entries of destroyed objects compare equal to null, which both loops over
    /// this list check.
    /// </summary>
    [BoxGroup("Enemies")]
    public List<GameObject> spawnedEnemies = new List<GameObject>();
    /// <summary>
    /// Queue positions that receive random buffs. An index listed n times gets n distinct buff
    /// types, capped at the number of EnemyBuffType values.
    /// </summary>
    [BoxGroup("Enemies")]
    public List<int> buffedEnemyIndexes = new List<int>();


    public Difficulty cellDifficulty;
    public WindyArea windyArea;

    /// <summary>
    /// Target total difficulty for the queue, drawn once per call of PopulateRandomEnemies.
    /// </summary>
    [BoxGroup("Enemies")]
    private int difficultyWeightLimit;
    [BoxGroup("Enemies")]
    public int maxNumOfEnemies;
    [BoxGroup("Enemies")]
    public EnemySpawnOrder enemySpawnOrder;

    /// <summary>
    /// Pass number in SpawnEnemiesRoutine whose instance gets the key as its only loot.
    /// </summary>
    private int enemyWithKeyIndex;

    /// <summary>
    /// Physics layer numbers whose colliders block an enemy spawn tile. An empty list skips the
    /// collider check entirely.
    /// </summary>
    private List<int> obstacleLayers = new List<int>()
    {
        10,
        12,
        13,
        14,
        17,
        19,
        21,
    };

    /// <summary>
    /// For each spawned instance, one world position per door transition direction. They are
    /// computed once in SpawnEnemiesRoutine, so ShowEnemies only has to look one up.
    /// </summary>
    public Dictionary<GameObject, Dictionary<DoorTransitionDirection, Vector3>> enemySpawnPosition = new Dictionary<GameObject, Dictionary<DoorTransitionDirection, Vector3>>();

    /// <summary>
    /// Cell size in tiles, 23 wide and 13 high, shared by all cells. The center position and every
    /// door tile coordinate in CreateDoors come from it, so changing it moves the doors too.
    /// </summary>
    public static Vector2 roomCellSizeInTiles = new Vector2(23, 13);


    //==============================================ROOM CELL==============================================
    void Awake()
    {
        // The dictionary indexer throws KeyNotFoundException if the active scene has no entry in
        // gameStateBySceneName. Fragments are placed here only in the Normal state; InitCellData
        // also calls SpawnRoomCellFragments.
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Normal)
        {
            SpawnRoomCellFragments(); // Generate grass, bushes, enemies, chests, ...
        }
    }

    void Start()
    {
        // In the Dungeon state, instances already listed are hidden before the routine starts. The
        // routine hides its own new instances at its end, so enemies stay invisible until
        // ShowEnemies.
        if (Singleton<GameController>.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon)
        {
            spawnedEnemies.ForEach((enemy) => {
                enemy.SetActive(false);
            });
        }

        // Runs in every scene state. The routine ends at once when the queue is empty, unless
        // AssignIndexOfAnEnemyWithKey first adds a key holder.
        StartCoroutine(SpawnEnemiesRoutine());
    }

    /// <summary>
    /// Wires the cell into its room and prepares its contents. The order matters: the spawner
    /// search must follow fragment placement, and enemy population needs parentRoom to be set.
    /// </summary>
    public void InitCellData(Room parentRoom, Vector3 cellPositionInDungeon, Vector3 cellPositionInRoom)
    {
        this.parentRoom = parentRoom;
        this.tilemapGroup = GetComponent<TilemapGroup>();
        this.cellPositionInDungeon = cellPositionInDungeon; // Location of this cell limited to a grid of all cells
        this.cellPositionInRoom = cellPositionInRoom; // Location of this cell limited to a grid of cells inside of a parent room.

        // Center in world units with one unit per tile. For cellPositionInDungeon (2, 1) it is
        // (2*23 + 11.5, 1*13 + 6.5, 0) = (57.5, 19.5, 0); the z component of the input is ignored.
        cellCenterPosition = new Vector3((cellPositionInDungeon.x * roomCellSizeInTiles.x) + (roomCellSizeInTiles.x / 2),
                                         (cellPositionInDungeon.y * roomCellSizeInTiles.y) + (roomCellSizeInTiles.y / 2), 0);

        // The cell is parented under the room before fragments are added, so the fragments also
        // end up in the room's hierarchy.
        this.gameObject.transform.SetParent(parentRoom.transform);

        SpawnRoomCellFragments(); // Generate grass, bushes, enemies, chests, ...

        // Runs after SpawnRoomCellFragments so that spawners inside instantiated fragments are
        // found. GetComponentsInChildren also returns this object's own transform, which is
        // included if it carries the tag.
        Transform[] allTransforms = GetComponentsInChildren<Transform>();
        List<Transform> enemySpawnerTransforms = allTransforms.Where(c => c.CompareTag("EnemySpawner")).ToList();
        enemySpawnerTransforms.ForEach((spawner) => {
            enemySpawners.Add(spawner.gameObject);
        });

        // Starting rooms get no special or random enemies, although SpawnEnemiesRoutine may still
        // add a key holder to them.
        if (parentRoom.roomRole != RoomRole.StartingRoom)
        {
            PopulateRandomEnemies();
        }
    }

    /// <summary>
    /// Fills the enemy queue in two stages: first the fixed special groups for the room's role,
    /// then random picks until the combined difficulty reaches the limit. Special enemies count
    /// toward that limit, so a group that already meets it leaves no room for random ones.
    /// </summary>
    private void PopulateRandomEnemies()
    {
        // The limit is the integer item drawn from the dungeon's maxDifficultyLimitPerRoom table.
        difficultyWeightLimit = Singleton<DungeonController>.Instance.dungeonSO.maxDifficultyLimitPerRoom.PickLootDropItem().item;
        enemySpawnOrder = EnemySpawnOrder.FurthestAwayFromPlayer;

        if (parentRoom != null)
        {
            if (Singleton<DungeonController>.Instance.dungeonSO.specialEnemyGroupsPerRooms != null)
            {
                if (Singleton<DungeonController>.Instance.dungeonSO.specialEnemyGroupsPerRooms.ContainsKey(parentRoom.roomRole))
                {
                    if (Singleton<DungeonController>.Instance.dungeonSO.specialEnemyGroupsPerRooms[parentRoom.roomRole].subGroups != null)
                    {
                        if (Singleton<DungeonController>.Instance.dungeonSO.specialEnemyGroupsPerRooms[parentRoom.roomRole].subGroups.Count > 0)
                        {
                            // Each subgroup adds its enemy prefab amount times; an amount of zero
                            // or less adds nothing.
                            Singleton<DungeonController>.Instance.dungeonSO.specialEnemyGroupsPerRooms[parentRoom.roomRole].subGroups.ForEach((sub) => {
                                for (int i = 0; i < sub.amount; i++)
                                {
                                    enemiesReadyToSpawn.Add(sub.enemy);
                                }
                            });
                        }

                    }
                }
            }
        }

        // Picking stops when the queued difficulty reaches the limit or after 20 picks, whichever
        // comes first. With a limit of 10 and picks of difficulty 3, the sums go 0, 3, 6, 9, 12,
        // so four enemies are added. Picks worth 0, or null picks, stop only at 20.
        int iterationFailsafeCounter = 0;

        while (GetCombinedDifficultyOfCellsEnemies() < difficultyWeightLimit &&
               iterationFailsafeCounter < 20)
        {
            // The override table is used only when the override asset, its table and a non-empty
            // item list all exist. Every other case falls back to the dungeon's own
            // availableEnemiesLDT.
            if (Singleton<DungeonController>.Instance.difficultyOverrideSO != null)
            {
                if (Singleton<DungeonController>.Instance.difficultyOverrideSO.availableEnemiesLDT != null)
                {
                    if (Singleton<DungeonController>.Instance.difficultyOverrideSO.availableEnemiesLDT.lootDropItems != null &&
                        Singleton<DungeonController>.Instance.difficultyOverrideSO.availableEnemiesLDT.lootDropItems.Count > 0)
                    {
                        enemiesReadyToSpawn.Add(Singleton<DungeonController>.Instance.difficultyOverrideSO.availableEnemiesLDT.PickLootDropItem().item);
                    }
                    else
                    {
                        enemiesReadyToSpawn
                        .Add(Singleton<DungeonController>.Instance.dungeonSO.availableEnemiesLDT.PickLootDropItem().item);
                    }
                }
                else
                {
                    enemiesReadyToSpawn
                    .Add(Singleton<DungeonController>.Instance.dungeonSO.availableEnemiesLDT.PickLootDropItem().item);
                }
            }
            else
            {
                enemiesReadyToSpawn
                .Add(Singleton<DungeonController>.Instance.dungeonSO.availableEnemiesLDT.PickLootDropItem().item);
            }

            iterationFailsafeCounter++;
        }
    }

    /// <summary>
    /// Sums GetEnemyDifficulty over the queued prefabs, skipping nulls; each non-null prefab must
    /// carry an EnemyFitness component. PopulateRandomEnemies recomputes the full sum on every loop
    /// test.
    /// </summary>
    private int GetCombinedDifficultyOfCellsEnemies()
    {
        int combinedSum = 0;

        for (int i = 0; i < enemiesReadyToSpawn.Count; i++)
        {
            if (enemiesReadyToSpawn[i] == null) continue;
            combinedSum += enemiesReadyToSpawn[i].GetComponent<EnemyFitness>().GetEnemyDifficulty();
        }

        return combinedSum;
    }

    /// <summary>
    /// Places at most one prefab per candidate location. Locations are visited in random order, so
    /// which of two conflicting spots wins changes between runs. For each spot, it builds a table
    /// from that spot's pool plus the neutral pool, picks one prefab, instantiates it as a child at
    /// a fixed local offset, and records the spot.
    /// </summary>
    private void SpawnRoomCellFragments()
    {

        // Duplicates are removed first, so a location listed twice is tried once. With no
        // candidates, nothing is loaded or placed.
        validFragmentLocations = validFragmentLocations.Distinct().ToList();

        if (validFragmentLocations.Count <= 0) return;

        string pathToRoomCellFragments = "RoomCellFragments/CellFragments";

        RoomCellFragmentSO roomCellFragmentSO;
        // The fragment asset is chosen by the saved dungeon difficulty: its ToString is appended
        // to the resource path. The asset with suffix 1 is used when no asset matches.
        Difficulty difficulty = Singleton<SaveLoadController>.Instance.LoadDungeonDifficulty();

        // A missing asset yields null and triggers the fallback. An asset of another type makes
        // the direct cast throw InvalidCastException.
        roomCellFragmentSO = (RoomCellFragmentSO)Resources.Load(pathToRoomCellFragments + difficulty.ToString());

        if (roomCellFragmentSO == null)
        {
            roomCellFragmentSO = (RoomCellFragmentSO)Resources.Load(pathToRoomCellFragments + "1");
        }

        // One table is reused for every location and cleared after each attempt, so pools never
        // carry over from one spot to the next.
        LootDropTableGameObject lootDropTableGameObject = new LootDropTableGameObject();
        lootDropTableGameObject.lootDropItems = new List<LootDropItemGameObject>();

        GameObject pickedFragment = null;
        Vector2 localSpawnPosition = Vector3.zero;

        // Shuffles the candidates: each element is keyed by a fresh Random.value and the list is
        // sorted by that key.
        validFragmentLocations = validFragmentLocations.OrderBy(item => Random.value).ToList();

        foreach (FragmentLocation fragmentLocation in validFragmentLocations)
        {
            switch (fragmentLocation)
            {
                case FragmentLocation.U:
                    // This continue leaves the switch and moves the foreach on to the next
                    // location, skipping the pick and the clear. The table is already empty at
                    // that point, because every earlier iteration cleared it.
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.U) == false) continue;

                    // Union merges the U pool with the neutral pool and drops entries that compare
                    // equal, so an item present in both appears once in the table. The other cases
                    // follow the same pattern with their own pool and offset.
                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.Ufragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(2, 6);

                    break;

                case FragmentLocation.R:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.R) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.Rfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(12, 2);

                    break;

                case FragmentLocation.D:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.D) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.Dfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(2, 2);

                    break;

                case FragmentLocation.L:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.L) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.Lfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(2, 2);

                    break;

                case FragmentLocation.ULS:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.ULS) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.ULSfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(2, 6);

                    break;

                case FragmentLocation.URS:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.URS) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.URSfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(17, 6);

                    break;

                case FragmentLocation.DRS:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.DRS) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.DRSfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(17, 2);

                    break;

                case FragmentLocation.DLS:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.DLS) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.DLSfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(2, 2);

                    break;

                case FragmentLocation.UL:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.UL) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.ULfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(2, 6);

                    break;

                case FragmentLocation.UR:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.UR) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.URfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(12, 6);

                    break;

                case FragmentLocation.DR:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.DR) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.DRfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(12, 2);

                    break;

                case FragmentLocation.DL:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.DL) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.DLfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(2, 2);

                    break;

                case FragmentLocation.C:
                    if (CanRoomCellFragmentBeSpawned(FragmentLocation.C) == false) continue;

                    lootDropTableGameObject.lootDropItems = lootDropTableGameObject.lootDropItems
                        .Union(roomCellFragmentSO.Cfragments.lootDropItems)
                        .Union(roomCellFragmentSO.NeutralFragments.lootDropItems).ToList();

                    pickedFragment = lootDropTableGameObject.PickLootDropItem().item;
                    localSpawnPosition = new Vector2(6, 4);

                    break;

            }

            // A pickedFragment that is null from an empty pick is skipped, and the location is not
            // recorded as placed; the table is cleared, so the next location picks from its own pools.
            if (pickedFragment == null)
            {
                lootDropTableGameObject.lootDropItems.Clear();
                continue;
            }

            // The spot is recorded before instantiation, so it counts as taken for every later
            // candidate in this pass.
            placedFragments.Add(fragmentLocation);

            // Copies the prefab and reuses the variable for the instance. The offset is set as
            // localPosition after parenting, so it is relative to this cell.
            pickedFragment = GameObject.Instantiate(pickedFragment);
            pickedFragment.transform.SetParent(gameObject.transform);
            pickedFragment.transform.localPosition = localSpawnPosition;

            lootDropTableGameObject.lootDropItems.Clear();

        }
    }

    /// <summary>
    /// Returns true only when none of the locations listed for the candidate holds a fragment yet;
    /// each list names the candidate and the spots it conflicts with. After C is placed, U, R, D,
    /// L, UL, UR, DR and DL are refused. The corner spots ULS, URS, DRS and DLS are still allowed,
    /// because their lists omit C. A location with no case gets an empty list and is always
    /// allowed.
    /// </summary>
    private bool CanRoomCellFragmentBeSpawned(FragmentLocation currentlyPickedFragmentLocation)
    {
        bool result = false;

        List<bool> conditions = new List<bool>();

        switch (currentlyPickedFragmentLocation)
        {
            case FragmentLocation.U:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.L),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.ULS),
                    placedFragments.Contains(FragmentLocation.R),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.URS),
                    placedFragments.Contains(FragmentLocation.C),
                };
                break;

            case FragmentLocation.R:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.R),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.URS),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.DRS),
                    placedFragments.Contains(FragmentLocation.C),
                };
                break;

            case FragmentLocation.D:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.DRS),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.DLS),
                    placedFragments.Contains(FragmentLocation.R),
                    placedFragments.Contains(FragmentLocation.L),
                    placedFragments.Contains(FragmentLocation.C),
                };
                break;

            case FragmentLocation.L:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.L),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.DLS),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.ULS),
                    placedFragments.Contains(FragmentLocation.C),
                };
                break;

            case FragmentLocation.ULS:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.ULS),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.L),
                };
                break;

            case FragmentLocation.URS:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.URS),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.R),
                };
                break;

            case FragmentLocation.DRS:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DRS),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.R),
                };
                break;

            case FragmentLocation.DLS:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DLS),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.L),
                };
                break;

            case FragmentLocation.UL:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.ULS),
                    placedFragments.Contains(FragmentLocation.L),
                };
                break;

            case FragmentLocation.UR:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.URS),
                    placedFragments.Contains(FragmentLocation.R),
                };
                break;

            case FragmentLocation.DR:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.DRS),
                    placedFragments.Contains(FragmentLocation.R),
                };
                break;

            case FragmentLocation.DL:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.DLS),
                    placedFragments.Contains(FragmentLocation.L),
                };
                break;

            case FragmentLocation.C:
                conditions = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.R),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.L),
                };
                break;
        }


        // Contains(true) is true when any listed spot is taken, and that yields false.
        result = conditions.Contains(true) ? false : true;

        return result;
    }

    /// <summary>
    /// For each direction in validDoors that this cell lacks, cuts an opening into the wall
    /// tilemaps and creates a door. It then rebuilds the meshes of layers 2, 3 and 5 and adopts
    /// validDoors as cellDoorLocations. A null argument logs and returns without touching tilemaps
    /// or state.
    /// </summary>
    public void CreateDoors(Dictionary<CellDoorLocation, Room> validDoors)
    {
        if (validDoors == null)
        {
            Debug.Log("There were no valid door positions found for the CELL: " + cellPositionInDungeon.ToString());
            return;
        }

        if (validDoors.ContainsKey(CellDoorLocation.Up) && !cellDoorLocations.ContainsKey(CellDoorLocation.Up))
        {
            // Primary
            tilemapGroup[5].Erase((int)(roomCellSizeInTiles.x / 2), (int)(roomCellSizeInTiles.y - 1));
            // For Up, x is (int)(23/2) = 11. Rows 12, 11 and 10 (height minus 1, 2 and 3) are
            // erased on layers 5, 3 and 2 in turn, and the door is placed at (11, 12).
            tilemapGroup[3].Erase((int)(roomCellSizeInTiles.x / 2), (int)(roomCellSizeInTiles.y - 2));
            tilemapGroup[2].Erase((int)(roomCellSizeInTiles.x / 2), (int)(roomCellSizeInTiles.y - 3));

            CreateRoomDoor(CellDoorLocation.Up, validDoors[CellDoorLocation.Up],
                            (int)(roomCellSizeInTiles.x / 2), (int)(roomCellSizeInTiles.y - 1));
        }

        if (validDoors.ContainsKey(CellDoorLocation.Right) && !cellDoorLocations.ContainsKey(CellDoorLocation.Right))
        {
            // Primary
            tilemapGroup[5].Erase((int)(roomCellSizeInTiles.x - 2), (int)(roomCellSizeInTiles.y / 2) + 1);
            // For Right, x is 23 - 2 = 21. Layer 5 loses tiles at y = (int)6.5 + 1 = 7 and y = 6;
            // the cast binds to the division, so the +1 is added after truncation. The door goes
            // at (21, 7).
            tilemapGroup[5].Erase((int)(roomCellSizeInTiles.x - 2), (int)(roomCellSizeInTiles.y / 2));

            CreateRoomDoor(CellDoorLocation.Right, validDoors[CellDoorLocation.Right],
                            (int)(roomCellSizeInTiles.x - 2), (int)(roomCellSizeInTiles.y / 2) + 1);
        }

        if (validDoors.ContainsKey(CellDoorLocation.Down) && !cellDoorLocations.ContainsKey(CellDoorLocation.Down))
        {
            // Primary
            tilemapGroup[5].Erase((int)(roomCellSizeInTiles.x / 2), 1);

            // For Down, only tile (11, 1) on layer 5 is erased, and the door goes there.
            CreateRoomDoor(CellDoorLocation.Down, validDoors[CellDoorLocation.Down],
                           (int)(roomCellSizeInTiles.x / 2), 1);
        }

        if (validDoors.ContainsKey(CellDoorLocation.Left) && !cellDoorLocations.ContainsKey(CellDoorLocation.Left))
        {
            // Primary
            tilemapGroup[5].Erase(1, (int)(roomCellSizeInTiles.y / 2) + 1);
            // Mirrors Right at x = 1: tiles (1, 7) and (1, 6) are erased on layer 5, and the door
            // sits at (1, 7).
            tilemapGroup[5].Erase(1, (int)(roomCellSizeInTiles.y / 2));

            CreateRoomDoor(CellDoorLocation.Left, validDoors[CellDoorLocation.Left],
                            1, (int)(roomCellSizeInTiles.y / 2) + 1);
        }

        // Erase only changes tile data, and UpdateMesh rebuilds the visible meshes of the three
        // edited layers. The rebuild runs even when no direction was new.
        tilemapGroup[2].UpdateMesh();
        tilemapGroup[3].UpdateMesh();
        tilemapGroup[5].UpdateMesh();

        // The map is replaced, not merged. Directions missing from this argument are forgotten, so
        // a later call that includes them builds them again.
        cellDoorLocations = validDoors;
    }

    private void CreateRoomTransitioner(GameObject roomTransitionerPrefab, int posX, int posY)
    {
        GameObject roomTransitionerObject = Instantiate(roomTransitionerPrefab);

        Vector3 gridPosition = TilemapUtils.GetGridWorldPos(tilemapGroup[4], posX, posY);
        roomTransitionerObject.transform.position = gridPosition;
        roomTransitionerObject.transform.SetParent(tilemapGroup[4].transform);
    }

    /// <summary>
    /// Instantiates the door prefab chosen for the direction and target room, and links the door to
    /// both rooms. It places the door at the world position of grid tile (posX, posY) on layer 2,
    /// parents it there and records it in cellDoors.
    /// </summary>
    private void CreateRoomDoor(CellDoorLocation cellDoorLocation, Room targetRoom, int posX, int posY)
    {
        GameObject roomDoor = Instantiate(GetRoomDoorGameObjectBasedOnRoomRoleAndDirection(cellDoorLocation, targetRoom));
        Door door = roomDoor.GetComponent<Door>();

        // Layer 2 is also the tilemap whose tiles CreateDoors erased at these same coordinates.
        Vector3 gridPosition = TilemapUtils.GetGridWorldPos(tilemapGroup[2], posX, posY);
        door.currentRoom = parentRoom;
        door.targetRoom = targetRoom;

        roomDoor.transform.position = gridPosition;
        roomDoor.transform.SetParent(tilemapGroup[2].transform);
        cellDoors.Add(roomDoor);

        // When the dungeon's secretRevaled flag is set, doors to unlocked rooms start in the
        // OpenDoor animator state. Locked targets and doors without an animator keep their default
        // state.
        if (Singleton<DungeonController>.Instance.secretRevaled)
        {
            if (targetRoom.roomLocked == false)
            {
                if (roomDoor.GetComponent<Door>().doorAnimator != null)
                {
                    roomDoor.GetComponent<Door>().doorAnimator.Play("OpenDoor");
                }
            }
        }
    }

    /// <summary>
    /// Chooses a door prefab from the parent room's biome, using the target room's lock state and
    /// role. A locked target always gets the locked door for the direction, whatever its role.
    /// Otherwise boss and secret rooms have their own prefabs, and every other listed role uses the
    /// normal door. A role or direction not handled here returns null.
    /// </summary>
    private GameObject GetRoomDoorGameObjectBasedOnRoomRoleAndDirection(CellDoorLocation cellDoorLocation, Room targetRoom)
    {
        GameObject roomDoor = null;
        RoomRole targetRoomRole = targetRoom.roomRole;


        if (targetRoom.roomLocked)
        {
            switch (cellDoorLocation)
            {
                case CellDoorLocation.Up:
                    return parentRoom.biomeSO.lockedRoomDoorUP;

                case CellDoorLocation.Right:
                    return parentRoom.biomeSO.lockedRoomDoorRIGHT;

                case CellDoorLocation.Down:
                    return parentRoom.biomeSO.lockedRoomDoorDOWN;

                case CellDoorLocation.Left:
                    return parentRoom.biomeSO.lockedRoomDoorLEFT;
            }
        }


        switch (targetRoomRole)
        {
            case RoomRole.BossRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.bossRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.bossRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.bossRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.bossRoomDoorLEFT;

                }
                break;

            case RoomRole.NormalRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.PuzzleRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.StartingRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.TreasureRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.SecretRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.secretRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.secretRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.secretRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.secretRoomDoorLEFT;

                }

                break;

            case RoomRole.ForgeRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.ShrineRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.ShopRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.ChallengeRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.LibraryRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }

                break;

            case RoomRole.ArmoryRoom:

                switch (cellDoorLocation)
                {
                    case CellDoorLocation.Up:
                        return parentRoom.biomeSO.normalRoomDoorUP;


                    case CellDoorLocation.Right:
                        return parentRoom.biomeSO.normalRoomDoorRIGHT;


                    case CellDoorLocation.Down:
                        return parentRoom.biomeSO.normalRoomDoorDOWN;


                    case CellDoorLocation.Left:
                        return parentRoom.biomeSO.normalRoomDoorLEFT;

                }
                break;
        }

        return roomDoor;
    }

    /// <summary>
    /// Marks this cell and its room as the player's current location.
    /// </summary>
    private void UpdatePlayerLocationInfo()
    {
        Singleton<PlayerLocationController>.Instance.CurrentRoom = parentRoom;
        Singleton<PlayerLocationController>.Instance.CurrentCell = this;
    }

    /// <summary>
    /// Turns the queued prefabs into hidden instances. It may first reserve a key carrier, then
    /// waits three frames and instantiates the queue front to back, giving each instance its key,
    /// spawn positions and buffs. It finally deactivates every entry in spawnedEnemies.
    /// </summary>
    public IEnumerator SpawnEnemiesRoutine()
    {
        // A carrier index is chosen while the room's key counter is zero. With an empty queue, the
        // call adds a key holder prefab, so the queue is no longer empty at the next check.
        if (parentRoom.roomContainsKey && parentRoom.numEnemiesInRoomWithKey == 0)
        {
            AssignIndexOfAnEnemyWithKey();
        }

        if (enemiesReadyToSpawn.Count <= 0)
        {
            yield break;
        }

        // Spawning, and the overlap checks in GetValidEnemySpawnPosition, happen three frames
        // after the routine starts rather than during Start itself.
        yield return null;
        yield return null;
        yield return null;

        // Null prefabs are removed so that Instantiate only sees real ones; the counts below are
        // taken after this.
        enemiesReadyToSpawn.RemoveAll(item => item == null);

        int spawnPointNum = enemySpawners.Count;
        int enemiesReadyToSpawnNum = enemiesReadyToSpawn.Count;

        int currentlySpawnedEnemiesNum = 0;

        // Each pass takes element 0 and removes it afterwards, so pass i handles what was position
        // i of the cleaned queue. The loop bound is fixed before the queue starts shrinking.
        for (int i = 0; i < enemiesReadyToSpawnNum; i++)
        {

            // The instance keeps the prefab's stored position for now; ShowEnemies moves it to its
            // precomputed spot.
            GameObject spawnedEnemy = Instantiate(enemiesReadyToSpawn[0]);

            spawnedEnemies.Add(spawnedEnemy);

            // The counter is checked again because other cells of the same room may have handed
            // out the key during the frames waited. The first cell to get here increments the
            // counter and the rest skip. The carrier's loot list is replaced with the key prefab
            // alone.
            if (i == enemyWithKeyIndex && parentRoom.roomContainsKey && parentRoom.numEnemiesInRoomWithKey == 0)
            {
                spawnedEnemy.GetComponent<LootDropper>().lootObjectsToDrop.Clear();
                spawnedEnemy.GetComponent<LootDropper>().lootObjectsToDrop.Add(Singleton<PlayerKeyController>.Instance.keyPrefab);
                parentRoom.numEnemiesInRoomWithKey++;
            }

            spawnedEnemy.transform.SetParent(tilemapGroup[7].transform);

            enemySpawnPosition.Add(spawnedEnemy, new Dictionary<DoorTransitionDirection, Vector3>());
            // Four positions are sampled, one per transition direction, each with its own random
            // search.
            enemySpawnPosition[spawnedEnemy].Add(DoorTransitionDirection.Down, GetValidEnemySpawnPosition(DoorTransitionDirection.Down));
            enemySpawnPosition[spawnedEnemy].Add(DoorTransitionDirection.Left, GetValidEnemySpawnPosition(DoorTransitionDirection.Left));
            enemySpawnPosition[spawnedEnemy].Add(DoorTransitionDirection.Right, GetValidEnemySpawnPosition(DoorTransitionDirection.Right));
            enemySpawnPosition[spawnedEnemy].Add(DoorTransitionDirection.Up, GetValidEnemySpawnPosition(DoorTransitionDirection.Up));

            enemiesReadyToSpawn.Remove(enemiesReadyToSpawn[0]);
            currentlySpawnedEnemiesNum++;

            if (buffedEnemyIndexes.Contains(i))
            {
                // Buff types are drawn without replacement: each chosen type is removed from the
                // list. An index listed 3 times gets 3 different types, and once the list is
                // empty, further repeats add nothing.
                List<EnemyBuffType> enemyBuffTypes = System.Enum.GetValues(typeof(EnemyBuffType)).Cast<EnemyBuffType>().ToList();
                EnemyFitness enemyFitnessOfEnemy = spawnedEnemy.GetComponent<EnemyFitness>();

                // The number of times i appears in the list sets how many buffs this instance
                // gets.
                int currAmount = buffedEnemyIndexes.Where(index => index == i).Count();
                for (int j = 0; j < currAmount; j++)
                {
                    if (enemyBuffTypes.Count <= 0) break;

                    EnemyBuffType currBuffType = enemyBuffTypes[UnityEngine.Random.Range(0, enemyBuffTypes.Count)];
                    enemyFitnessOfEnemy.enemyBuffs.Add(currBuffType);
                    enemyBuffTypes.Remove(currBuffType);
                }


            }
        }

        // Hides every instance, including ones spawned earlier, until ShowEnemies reveals them.
        spawnedEnemies.ForEach((enemy) =>
        {
            if (enemy != null)
            {
                enemy.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Reveals each hidden, non-null instance. It places spawn particles from the particle
    /// controller at the instance's current position, then moves the instance to the precomputed
    /// spot for the player's last door transition direction. Already active instances are left
    /// alone, so a second call does not move them again.
    /// </summary>
    public void ShowEnemies()
    {
        spawnedEnemies.ForEach((enemy) =>
        {
            if (enemy != null)
            {
                if (!enemy.activeInHierarchy)
                {
                    enemy.gameObject.SetActive(true);

                    GameObject spawnParticles = Singleton<ParticleController>.Instance.GetEnemySpawnParticles();
                    spawnParticles.transform.position = enemy.transform.position;

                    Vector3 enemySpawnPos = new Vector3();
                    Dictionary<DoorTransitionDirection, Vector3> enemySpawnPositionsByDirection;
                    // Enemies without precomputed spawn positions stay where they are.
                    if (!enemySpawnPosition.TryGetValue(enemy, out enemySpawnPositionsByDirection))
                    {
                        // This return leaves only the current lambda call; ForEach goes on with
                        // the next enemy.
                        return;
                    }
                    // A direction with no entry leaves enemySpawnPos at its default, Vector3.zero,
                    // by TryGetValue's contract.
                    enemySpawnPositionsByDirection
                        .TryGetValue(Singleton<PlayerController>.Instance.playerGO.GetComponent<Character>().lastDoorTransitionDirection, out enemySpawnPos);

                    enemy.transform.position = enemySpawnPos;
                }
            }
        });
    }

    /// <summary>
    /// Chooses which queue position will carry the key; Random.Range excludes its upper bound. With
    /// a queue of 4 in a key room, the index is 0 to 3. With an empty queue, or when the room has
    /// no key, a key holder prefab is appended first and the index is drawn over the new count, so
    /// an empty queue yields index 0.
    /// </summary>
    public void AssignIndexOfAnEnemyWithKey()
    {
        if (parentRoom.roomContainsKey && enemiesReadyToSpawn.Count > 0)
        {
            enemyWithKeyIndex = UnityEngine.Random.Range(0, enemiesReadyToSpawn.Count);
            return;
        }

        enemiesReadyToSpawn.Add(Singleton<PlayerKeyController>.Instance.keyHolderMonsterPrefab);
        enemyWithKeyIndex = UnityEngine.Random.Range(0, enemiesReadyToSpawn.Count);
    }

    /// <summary>
    /// Picks a random free tile in one half of the cell and returns its world position on layer 0.
    /// Up uses the upper rows, Down the lower rows, Left the left columns and Right the right
    /// columns, keeping a two-tile margin from most edges. The end bounds are exclusive.
    /// </summary>
    private Vector3 GetValidEnemySpawnPosition(DoorTransitionDirection doorTransitionDirection)
    {
        Vector3 result = Vector3.zero;

        Vector3 playerPosition = Singleton<PlayerController>.Instance.playerGO.transform.position;

        int gridStartX = 0;
        int gridStartY = 0;
        int gridEndX = 0;
        int gridEndY = 0;

        // For a 23 by 13 grid, Up gives x 2 to 20 and y 6 to 9. Right gives x 11 to 20 and y 2 to
        // 9. Down gives x 2 to 20 and y 2 to 5. Left gives x 2 to 10 and y 2 to 9.
        switch (doorTransitionDirection)
        {
            case DoorTransitionDirection.Up:
                gridStartX = 2;
                gridEndX = tilemapGroup[0].GridWidth - 2;

                gridStartY = tilemapGroup[0].GridHeight / 2;
                gridEndY = tilemapGroup[0].GridHeight - 3;

                break;

            case DoorTransitionDirection.Right:
                gridStartX = tilemapGroup[0].GridWidth / 2;
                gridEndX = tilemapGroup[0].GridWidth - 2;

                gridStartY = 2;
                gridEndY = tilemapGroup[0].GridHeight - 3;

                break;

            case DoorTransitionDirection.Down:
                gridStartX = 2;
                gridEndX = tilemapGroup[0].GridWidth - 2;

                gridStartY = 2;
                gridEndY = tilemapGroup[0].GridHeight / 2;

                break;

            case DoorTransitionDirection.Left:
                gridStartX = 2;
                gridEndX = tilemapGroup[0].GridWidth / 2;

                gridStartY = 2;
                gridEndY = tilemapGroup[0].GridHeight - 3;

                break;
        }

        List<Vector3> potentialSpawnPositions = new List<Vector3>();

        for (int x = gridStartX; x < gridEndX; x++)
        {
            for (int y = gridStartY; y < gridEndY; y++)
            {
                Vector3 gridPosition = new Vector3(x, y, 0);
                potentialSpawnPositions.Add(gridPosition);
            }
        }

        // Each pass reshuffles the remaining candidates and tests the first. A blocked candidate
        // is removed, so each one is tried at most once and the list never runs out before the
        // loop ends. If none is free, the last candidate tried is returned; with no candidates at
        // all, the result stays at grid (0, 0).
        for (int i = 0, num = potentialSpawnPositions.Count; i < num; i++)
        {
            List<Vector3> temp = potentialSpawnPositions;

            potentialSpawnPositions = temp.OrderBy(item => Random.value).ToList();
            result = potentialSpawnPositions[0];

            if (IsPositionAvailableForEnemySpawn(result))
            {
                break;
            }
            else
            {
                potentialSpawnPositions.Remove(result);
            }
        }

        return TilemapUtils.GetGridWorldPos(tilemapGroup[0], (int)result.x, (int)result.y);
    }

    /// <summary>
    /// A tile is free when no collider on an obstacle layer overlaps a 1 by 1 box at its world
    /// position. A collider whose object is named 0_0 is ignored. The tile must also hold no tile
    /// or brush on any tilemap named Obstacles.
    /// </summary>
    private bool IsPositionAvailableForEnemySpawn(Vector3 currentPickedGridPosition)
    {
        #region Check for collider

        if (obstacleLayers.Count > 0)
        {
            Vector3 gridPos = TilemapUtils.GetGridWorldPos(tilemapGroup[0], (int)currentPickedGridPosition.x, (int)currentPickedGridPosition.y);
            // The third argument is the box angle in degrees, so the box is rotated by 1 degree.
            Collider2D[] colliderOnPickedPos = Physics2D.OverlapBoxAll(gridPos, new Vector2(1, 1), 1);

            if (colliderOnPickedPos != null)
            {
                for (int i = 0; i < colliderOnPickedPos.Length; i++)
                {
                    if (obstacleLayers.Contains(colliderOnPickedPos[i].gameObject.layer) && colliderOnPickedPos[i].name != "0_0") // Obstacle on the selected position detected, return false
                    {
                        return false;
                    }
                }
            }
        }

        #endregion

        #region Check for background decoration

        // Tilemaps are matched by object name, so renaming that layer turns this check off.
        List<STETilemap> obstacleTilemaps = new List<STETilemap>();

        for (int i = 0; i < tilemapGroup.Tilemaps.Count; i++)
        {
            if (tilemapGroup[i].name == "Obstacles")
            {
                obstacleTilemaps.Add(tilemapGroup[i]);
            }
        }


        Tile tile = null;
        TilesetBrush tileBrush = null;
        for (int i = 0; i < obstacleTilemaps.Count; i++)
        {
            // Tilemaps without a tileset are skipped.
            if (obstacleTilemaps[i].Tileset != null)
            {
                tile = obstacleTilemaps[i].GetTile((int)currentPickedGridPosition.x, (int)currentPickedGridPosition.y);

                if (tile != null)
                {
                    return false;
                }

                tileBrush = obstacleTilemaps[i].GetBrush((int)currentPickedGridPosition.x, (int)currentPickedGridPosition.y);

                if (tileBrush != null)
                {
                    return false;
                }

            }
        }


        #endregion

        return true;
    }

    /// <summary>
    /// When the collider with the name checked below enters, records this cell as the player's
    /// location and sets the camera bounds to the room's. Room-entry work runs only when the player
    /// comes from another room. Nothing happens in the scene named RoomCells.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D target)
    {
        if (SceneManager.GetActiveScene().name == "RoomCells")
        {
            return;
        }

        // The player is recognised by object name, not by tag or component.
        if (target.name == "Reynard")
        {
            UpdatePlayerLocationInfo();
            Singleton<CameraController>.Instance.SetCameraBoundaries(parentRoom.minCameraPosition, parentRoom.maxCameraPosition);

            // On a change of room, camera following is paused and the room's OnRoomEntered runs.
            // Fog of war is then switched on for dark rooms and off for lit ones.
            if (Singleton<PlayerLocationController>.Instance.previousRoom != parentRoom)
            {
                Singleton<CameraController>.Instance.readyToFollowPlayer = false;
                Singleton<PlayerLocationController>.Instance.CurrentRoom.GetComponent<Room>().OnRoomEntered();

                if(parentRoom.isDark)
                {
                    // While the perk with the name checked here is active, fog is neither switched
                    // on nor off, in dark and lit rooms alike, so it keeps whatever state it had.
                    if(Singleton<PerkController>.Instance.activePerk != null)
                    {
                        if(Singleton<PerkController>.Instance.activePerk.perkName != "Blind Monk")
                        {
                            Singleton<FogOfWarController>.Instance.ActivateFogOfWar(LightSize.Big, true, 0.25f);
                        }
                    }else
                    {
                        Singleton<FogOfWarController>.Instance.ActivateFogOfWar(LightSize.Big, true, 0.25f);
                    }
                }else
                {
                    if(Singleton<PerkController>.Instance.activePerk != null)
                    {
                        if(Singleton<PerkController>.Instance.activePerk.perkName != "Blind Monk")
                        {
                            Singleton<FogOfWarController>.Instance.DeactivateFogOfWar(LightSize.Big, true, 0.25f);
                        }
                    }else
                    {
                        Singleton<FogOfWarController>.Instance.DeactivateFogOfWar(LightSize.Big, true, 0.25f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaving the trigger does nothing; location updates happen only on entry.
    /// </summary>
    private void OnTriggerExit2D(Collider2D target)
    {
    }
}
