/*
 * Builds an invasion level procedurally and then sets up its waves. Awake seeds Random and picks
 * difficulty, biome and a skeleton tilemap from the player's boss kills. It then reads each
 * skeleton tile as a room role, instantiates an 11-unit room cell per role, decorates and retiles
 * the cells for the biome, and fills a padded wrapper tilemap around them. Start waits a frame,
 * then collects tagged spawners and obstacles leading to another level, builds waves of inactive
 * enemies into the InvasionFSM, starts it and requests a nav mesh. The Awake steps share roomCells
 * and invasionSkeletonTilemap and must run in the listed order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CreativeSpore.SuperTilemapEditor;
using Sirenix.OdinInspector;
using UnityEngine;

public class InvasionController : SingletonOdin<InvasionController>
{
    public BiomeType biomeType = BiomeType.Winter;

    public InvasionSO invasionSO;
    public STETilemap invasionSkeletonTilemap;
    public InvasionFSM invasionFSM;

    /// <summary>
    /// Maps skeleton grid coordinates, not world units, to a room role; only tiles whose id is 0 to
    /// 4 get an entry.
    /// </summary>
    public Dictionary<Vector2, InvasionRoomRole> invasionRoomsByPosition = new Dictionary<Vector2, InvasionRoomRole>();
    /// <summary>
    /// Every grid position inside the skeleton's bounds, including positions with no recognised
    /// tile id.
    /// </summary>
    public List<Vector2> positionsOccupiedByTheRoom = new List<Vector2>();
    public List<GameObject> roomCells = new List<GameObject>();

    public List<GameObject> enemySpawners = new List<GameObject>();

    private Difficulty invasionDifficulty;

    public bool useSeed;
    [ShowIfAttribute("useSeed", true)] public int seed;
    /// <summary>
    /// The seed applied this run; copying it into seed with useSeed enabled replays the same Random
    /// sequence.
    /// </summary>
    public int usedSeed;

    public List<GameObject> generatedRooms;

    public List<GameObject> obstaclesToOtherLevel;

    public GameObject startingRoom;

    /// <summary>
    /// Number of waves generated, read by InvasionFSM for the wave counter text.
    /// </summary>
    public int allWavesCount;
    
    private void Awake()
    {
        base.Awake();
        invasionFSM = GetComponent<InvasionFSM>();
    
        // Seeding comes first so every later Random call in the generation steps follows from
        // usedSeed.
        InitInvasionData();
        LoadInvasionBlueprints();
        // Each step reads what the previous one produced: positions need the skeleton tilemap,
        // cells need the positions, and decoration, retiling and the wrapper need the instantiated
        // cells.
        InitInvasionRoomPositions();
        GenerateRoomCells();
        DecorateRoomCells();
        AdjustBiomeTiles();
        CreateWrapperCell();
    }

    private void Start()
    {
        StartCoroutine(StartInvasionRoutine());
    }

    private IEnumerator StartInvasionRoutine()
    {
        yield return null;
        // Spawners must be collected before waves are generated, because each subwave picks its
        // spawn point from enemySpawners.
        GetEnemySpawners();
        GetObstaclesToOtherLevel();
        GenerateInvasionWaves(invasionDifficulty);
        // Started only after GenerateInvasionWaves has filled invasionFSM.waves.
        invasionFSM.StartInvasion();     
        NavMeshController.Instance.CreateInvasionNavMesh();
    }

    private void LoadInvasionBlueprints()
    {
        // Boss thresholds are cumulative and later blocks overwrite earlier ones: with 2 kills the
        // result is Normal and Desert; with 0 kills it stays Easy, the profile is not written and
        // biomeType keeps its serialized value.
        invasionDifficulty = Difficulty.Easy;
        if (PlayerProfileController.Instance.currentPlayerProfile.currentBossesKilled >= 1)
        {
            invasionDifficulty = Difficulty.Easy;
            PlayerProfileController.Instance.currentPlayerProfile.invasionDifficulty = Difficulty.Easy;
            biomeType = BiomeType.Basement;
        }

        if (PlayerProfileController.Instance.currentPlayerProfile.currentBossesKilled >= 2)
        {
            invasionDifficulty = Difficulty.Normal;
            PlayerProfileController.Instance.currentPlayerProfile.invasionDifficulty = Difficulty.Normal;
            biomeType = BiomeType.Desert;
        }

        if (PlayerProfileController.Instance.currentPlayerProfile.currentBossesKilled >= 3)
        {
            invasionDifficulty = Difficulty.Hard;
            PlayerProfileController.Instance.currentPlayerProfile.invasionDifficulty = Difficulty.Hard;
            biomeType = BiomeType.Winter;
        }

        // An SO assigned in the inspector wins; otherwise the path is built from the enum name,
        // e.g. Invasions/InvasionHard.
        if (invasionSO == null)
        {
            invasionSO = (InvasionSO)Resources.Load("Invasions/Invasion" + invasionDifficulty);
        }

        // The skeleton is picked from the SO's loot-drop table, and the picked prefab must carry
        // an STETilemap.
        invasionSkeletonTilemap = invasionSO.invasionSkeletonLDT.PickLootDropItem().item.GetComponent<STETilemap>();
    }
    
    private void InitInvasionData()
    {
        if (useSeed)
        {
            Random.seed = seed;
            usedSeed = seed;
        }
        else
        {
            // Without a fixed seed, the current Random seed is read back and recorded in usedSeed
            // so the run can be reproduced.
            seed = Random.seed;
            Random.seed = seed;
            usedSeed = seed;
        }
    }

    private void InitInvasionRoomPositions()
    {
        // Grid bounds are inclusive, hence the + 1 on both maxima.
        for (int x = invasionSkeletonTilemap.MinGridX; x < invasionSkeletonTilemap.MaxGridX + 1; x++)
        {
            for (int y = invasionSkeletonTilemap.MinGridY; y < invasionSkeletonTilemap.MaxGridY + 1; y++)
            {
                uint data = invasionSkeletonTilemap.GetTileData(x, y);
                TileData tileData = new TileData(data);
                // Tile ids 0 to 4 map to the five roles; any other id gets no room, although the
                // position is still recorded below.
                switch (tileData.tileId)
                {
                    case 0:
                        invasionRoomsByPosition.Add(new Vector2(x, y), InvasionRoomRole.StartingRoom);
                        break;
                    case 1:
                        invasionRoomsByPosition.Add(new Vector2(x, y), InvasionRoomRole.StructureRoom);
                        break;
                    case 2:
                        invasionRoomsByPosition.Add(new Vector2(x, y), InvasionRoomRole.NeutralRoom);
                        break;
                    case 3:
                        invasionRoomsByPosition.Add(new Vector2(x, y), InvasionRoomRole.EnemySpawnRoom);
                        break;
                    case 4:
                        invasionRoomsByPosition.Add(new Vector2(x, y), InvasionRoomRole.ExitRoom);
                        break;
                }
                positionsOccupiedByTheRoom.Add(new Vector2(x, y));
            }
        }
    }
    
    private void GenerateRoomCells()
    {
        // Requires a child named RoomCells; if it is absent, Find returns null and reading
        // gameObject throws.
        GameObject parent = transform.Find("RoomCells").gameObject;

        foreach (KeyValuePair<Vector2,InvasionRoomRole> pair in invasionRoomsByPosition)
        {
            GameObject roomCell = null;
            // roomCell stays null only for a role outside these five cases, which
            // InitInvasionRoomPositions never stores.
            switch (pair.Value)
            {
                case InvasionRoomRole.StartingRoom:
                    roomCell = Instantiate(invasionSO.startingRoomSO.roomCellsCenterCenter.PickLootDropItem().item);
                    break;
                case InvasionRoomRole.StructureRoom:
                    roomCell = Instantiate(invasionSO.structureRoomSO.roomCellsCenterCenter.PickLootDropItem().item);
                    break;  
                case InvasionRoomRole.NeutralRoom:
                    roomCell = Instantiate(invasionSO.neutralRoomSO.roomCellsCenterCenter.PickLootDropItem().item);
                    break;  
                case InvasionRoomRole.EnemySpawnRoom:
                    roomCell = Instantiate(invasionSO.enemySpawnRoomSO.roomCellsCenterCenter.PickLootDropItem().item);
                    break; 
                case InvasionRoomRole.ExitRoom:
                    roomCell = Instantiate(invasionSO.exitRoomSO.roomCellsCenterCenter.PickLootDropItem().item);
                    break;  
            }
        
            roomCell.transform.SetParent(parent.transform);
            // Each skeleton tile spans 11 world units, so grid (2, -1) becomes (22, -11);
            // CreateWrapperCell relies on this spacing.
            roomCell.transform.position = new Vector2(pair.Key.x * 11, pair.Key.y * 11);
            
            roomCells.Add(roomCell);
        }
    }

    private void DecorateRoomCells()
    {
        if (roomCells == null)
        {
            return;
        }

        var decorations = Resources.LoadAll<GameObject>("GeneratedInvasionCells/FloorDecorations");
      
        foreach (var roomCell in roomCells)
        {
            // One decoration prefab is chosen per cell and instantiated once for each tilemap
            // named FloorDecoration, at that tilemap's position.
            var decoration = decorations[Random.Range(0, decorations.Length)];
            TilemapGroup tilemapGroup = roomCell.GetComponent<TilemapGroup>();
           
            for (int i = 0; i < tilemapGroup.Tilemaps.Count; i++)
            {
                if (tilemapGroup.Tilemaps[i].name == "FloorDecoration")
                {
                    var decorationItem = Instantiate(decoration);
                    decorationItem.transform.position = tilemapGroup.Tilemaps[i].gameObject.transform.position;
                    decorationItem.transform.SetParent(tilemapGroup.gameObject.transform);
                }

            }
        }
    }
    
    private void AdjustBiomeTiles()
    {        
        foreach (var roomCell in roomCells)
        {
            TilemapGroup tilemapGroup = roomCell.GetComponent<TilemapGroup>();
            
            for (int i = 0; i < tilemapGroup.Tilemaps.Count; i++)
            {
                // Objects and Enemies keep their own tileset, Obstacles is rebrushed here, and
                // every other layer gets the biome tileset at the bottom of the loop.
                if (tilemapGroup.Tilemaps[i].name == "Objects" || tilemapGroup.Tilemaps[i].name == "Enemies" || tilemapGroup.Tilemaps[i].name == "Obstacles")
                {
                    if (tilemapGroup.Tilemaps[i].name == "Obstacles")
                    {
                        // Range(0, 101) yields 0 to 100, so 51 to 100 (50 of 101 values) swaps in
                        // the water obstacle tileset.
                        if (Random.Range(0,101) > 50)
                        {
                            tilemapGroup.Tilemaps[i].Tileset =
                                (Tileset) Resources.Load("DungeonTilesets/GroundWaterObstacles");
                        }

                        for (int x = 0; x < tilemapGroup.Tilemaps[i].GridWidth; x++)
                        {
                            for (int y = 0; y < tilemapGroup.Tilemaps[i].GridHeight; y++)
                            {
                                if (tilemapGroup.Tilemaps[i] == null)
                                {
                                    continue;
                                }
                               
                                uint data = tilemapGroup.Tilemaps[i].GetTileData(x, y);
                                TileData tileData = new TileData(data);

                                // Empty tiles (brush 0) stay empty; every painted obstacle takes
                                // the biome's brush: Basement 2, Winter 3, Desert 4, while other
                                // biomes keep the original brush.
                                if (tileData.brushId == 0)
                                {
                                    continue;
                                }
                                
                                switch (biomeType)
                                {
                                    case BiomeType.Basement:
                                        tileData.brushId = 2;
                                        break;
                                    case BiomeType.Desert:
                                        tileData.brushId = 4;
                                        break;
                                    case BiomeType.Winter:
                                        tileData.brushId = 3;
                                        break;
                                }
                                
                                tilemapGroup.Tilemaps[i].SetTileData(x, y, tileData.BuildData());
                            }
                        }

                        tilemapGroup[i].Refresh(true, true, true, true);
                    }

                    continue;
                }

                // Loaded by biome name, e.g. DungeonTilesets/DesertSet.
                tilemapGroup.Tilemaps[i].Tileset = GetBiomeTileset(biomeType);
                tilemapGroup.Tilemaps[i].Refresh(true, true);
            }

        }
    }
    
    private void CreateWrapperCell()
    {
        // Bounds cover the room cells plus 20 units on each side: with MinGridX 0 and MaxGridX 2,
        // x runs from -20 to 52 while the cells fill 0 to 32.
        int minHorizontalPosition = invasionSkeletonTilemap.MinGridX * 11 - 20;
        int minVerticalPosition = invasionSkeletonTilemap.MinGridY * 11 - 20;
        int maxHorizontalPosition = invasionSkeletonTilemap.MaxGridX * 11 + 11 + 20;
        int maxVerticalPosition = invasionSkeletonTilemap.MaxGridY * 11 + 11 + 20;
  
        GameObject wrapperCell = Instantiate(Resources.Load<GameObject>("GeneratedInvasionCells/WrapperCellTemplate").gameObject);
        // The loop below uses each x, y both to match room-cell world positions and as wrapper
        // tile coordinates, with the wrapper placed at the origin.
        wrapperCell.transform.position = new Vector2(0,0);
        
        var tilemapGroup = wrapperCell.GetComponent<TilemapGroup>();
        var floorTilemap =
            tilemapGroup.Tilemaps.Where(tilemap => tilemap.name == "Floor").FirstOrDefault();
        var obstacleTilemap =
            tilemapGroup.Tilemaps.Where(tilemap => tilemap.name == "Obstacles").FirstOrDefault();
        List<Vector2> positionsToRemove = new List<Vector2>();

        for (int x = minHorizontalPosition; x < maxHorizontalPosition; x++)
        {      
            for (int y = minVerticalPosition; y < maxVerticalPosition; y++)
            {
                Vector2 currentPosition = new Vector2(x, y);
                // Matches only a cell whose origin lies exactly at (x, y); the 11 by 11 square
                // from there is then marked as covered.
                var roomCell = roomCells.Where(cell => cell.transform.position == new Vector3(x, y)).FirstOrDefault();

                if (roomCell != null)
                {
                    for (int roomCellXPosition = x; roomCellXPosition < x + 11; roomCellXPosition++)
                    {                            
                        for (int roomCellYPosition = y; roomCellYPosition < y + 11; roomCellYPosition++)
                        {
                            positionsToRemove.Add(new Vector2(roomCellXPosition, roomCellYPosition));
                        }
                    }
                }
                else
                {
                    // This works because x is the outer loop: a cell's origin is visited before
                    // every position in its square, so covered tiles are skipped rather than
                    // filled.
                    if (positionsToRemove.Contains(currentPosition))
                    {
                        continue;
                    }
                    
                    uint data = obstacleTilemap.GetTileData(x, y);
                    TileData tileData = new TileData(data);
            
                    // Unlike AdjustBiomeTiles there is no empty check here, so every uncovered
                    // position gets the biome obstacle brush.
                    switch (biomeType)
                    {
                        case BiomeType.Basement:
                            tileData.brushId = 2;
                            break;
                        case BiomeType.Desert:
                            tileData.brushId = 4;
                            break;
                        case BiomeType.Winter:
                            tileData.brushId = 3;
                            break;
                    }
                    
                    obstacleTilemap.SetTileData(x, y, tileData.BuildData());
           
                    uint data2 = floorTilemap.GetTileData(x, y);
                    TileData tileData2 = new TileData(data2);
                    // Every uncovered position also gets floor tile 10, drawn from the biome
                    // tileset assigned just below.
                    tileData2.tileId = 10;

                    floorTilemap.SetTileData(x, y, tileData2.BuildData());
                    
                    floorTilemap.Tileset = GetBiomeTileset(biomeType);
                }
            }
        }

        
        // The wrapper gets its own 50-of-101 chance of the water obstacle tileset, independent of
        // the draws made for each room cell.
        if (Random.Range(0,101) > 50)
        {
            obstacleTilemap.Tileset =
                (Tileset) Resources.Load("DungeonTilesets/GroundWaterObstacles");
        }
        
        // Applied once, after all tile edits are done.
        floorTilemap.Refresh(true, true);
        floorTilemap.UpdateMesh();

        obstacleTilemap.Refresh(true, true);
        obstacleTilemap.UpdateMesh();
    }
    
    private void CreateWater()
    {
    }

    /// <summary>
    /// Returns true as soon as any tilemap in the group has a non-empty tile at (x, y), and false
    /// for a group with no tilemaps.
    /// </summary>
    private bool IsPositionOccupiedByAnyTile(TilemapGroup tilemapGroup, int x, int y)
    {
        foreach (STETilemap tilemap in tilemapGroup.Tilemaps)
        {
            uint data = tilemap.GetTileData(x, y);
            TileData tileData = new TileData(data);

            if (!tileData.IsEmpty)
            {
                return true;
            }
        } 
        
        return false;
    }
    
    private void CreateFloorsAndObstacles()
    {
    }
    
    private void GetEnemySpawners()
    {
        // Only tagged spawners that carry an Animator qualify; subwaves draw their spawn point
        // from this list.
        enemySpawners = GameObject.FindGameObjectsWithTag("EnemySpawner").ToList();
        enemySpawners = enemySpawners.Where(es => es.GetComponent<Animator>() != null).ToList();
    }

    private void GenerateInvasionWaves(Difficulty waveDifficulty)
    {
        // The + 1 makes the maximum reachable for integer ranges: min 2 and max 4 yield 2, 3 or 4
        // waves.
        int numberOfWaves = Random.Range(invasionSO.minNumberOfWaves, invasionSO.maxNumberOfWaves + 1);
        allWavesCount = numberOfWaves;
        
        GameObject parentWaves = gameObject.transform.Find("Waves").gameObject;
        
        for (int i = 0; i < numberOfWaves; i++)
        {
            int numberOfSubwaves = Random.Range(invasionSO.minNumberOfSubwaves, invasionSO.maxNumberOfSubwaves + 1);

            // The global game difficulty, separate from invasionDifficulty, adds two subwaves to
            // every wave on Hard.
            if (OptionsController.Instance.GameDifficulty == Difficulty.Hard)
            {
                numberOfSubwaves += 2;
            }

            int timeBeforeNextSubwave = Random.Range(invasionSO.minTimeBeforeNextSubwave, invasionSO.maxTimeBeforeNextSubwave + 1);
            GameObject newWaveGo = Instantiate(Resources.Load<GameObject>("Wave"));
            Wave newWave = newWaveGo.GetComponent<Wave>();
            invasionFSM.waves.Add(newWave);
            newWaveGo.name = "Wave" + i;
            newWaveGo.transform.SetParent(parentWaves.transform);
            newWave.waveDifficulty = invasionSO.difficultyPerWave.PickLootDropItem().item;
            // Each subwave is filled to half the wave's difficulty, so the subwave count scales
            // the total number of enemies.
            var subwaveDifficulty = newWave.waveDifficulty / 2;
            // The first wave never waits on a timer; later waves draw startAfterTime from the
            // table.
            newWave.startAfterTime = i != 0 ? invasionSO.waitBeforeWaveLDT.PickLootDropItem().item : false;
            newWave.timeBeforeWaveStart = invasionSO.countdownTimeLDT.PickLootDropItem().item;

            for (int j = 0; j < numberOfSubwaves; j++)
            {
     
                Subwave newSubwave = new Subwave();
                newSubwave.enemy = invasionSO.wavesEnemiesLDT.PickLootDropItem().item;

                var enemyFitness = newSubwave.enemy.GetComponent<EnemyFitness>();

                var difficultySum = 0;
                // Adds one enemy per step until the summed difficulty reaches the target: a target
                // of 5 with enemy difficulty 2 adds 3 to amount (sum 6).
                while (difficultySum < subwaveDifficulty)
                {
                    difficultySum += enemyFitness.GetEnemyDifficulty();
                    newSubwave.amount++;
                }

                // All enemies are created inactive up front and kept in spawnedEnemies.
                for (int k = 0; k < newSubwave.amount; k++)
                {
                    GameObject enemy = Instantiate(newSubwave.enemy);
                    newSubwave.spawnedEnemies.Add(enemy);
                    enemy.SetActive(false);
                }
                            
                newSubwave.spawnPoint = enemySpawners[Random.Range(0, enemySpawners.Count)];
                newSubwave.timeBetweenEnemiesSpawn = 1;
                newSubwave.waitBeforeNextSubwave = invasionSO.waitBeforeNextSubwaveLDT.PickLootDropItem().item;
                newSubwave.timeBeforeNextSubwave = Random.Range(invasionSO.minTimeBeforeNextSubwave, invasionSO.maxTimeBeforeNextSubwave);
                    
                newWave.subwaves.Add(newSubwave);
             }
        }
        
    }
    
    private void GetObstaclesToOtherLevel()
    {
        obstaclesToOtherLevel = GameObject.FindGameObjectsWithTag("ObstacleToOtherLevel").ToList();
    }
    
    public void UnblockThePathToNextLevel()
    {
        // Deactivates only the obstacles gathered at start; objects tagged afterwards are not
        // affected.
        obstaclesToOtherLevel.ForEach(obstacle => obstacle.SetActive(false));
    }

    private Tileset GetBiomeTileset(BiomeType biomeType)
    {
        return (Tileset) Resources.Load("DungeonTilesets/" + biomeType + "Set");
    }
}
