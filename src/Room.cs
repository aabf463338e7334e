/*
 * Builds and runs one room of a generated dungeon. InitRoomData stores the template, role, biome
 * and dimension and adds the kill-all-enemies goal. CreateRoomCells then instantiates cell prefabs
 * and runs a fixed sequence: center, camera bounds, minimap icons, decorations and tileset
 * swapping. positionsOccupiedByTheRoom must already hold the room's grid cells before
 * CreateRoomCells runs. OnRoomEntered closes doors, shows enemies and starts a coroutine that
 * polls the room goals each frame until they are complete, then reopens doors and reveals secret
 * rooms once every non-secret room is complete.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine.Events;
using Sirenix.Serialization;

public class Room : MonoBehaviour
{
    /// <summary>
    /// Invoked from AreAllRoomGoalsComplete the first time it finds every goal complete; the flag
    /// below keeps it from firing again for this instance.
    /// </summary>
    public UnityEvent OnRoomClearedEvent = new UnityEvent();
    private bool onRoomClearedEventTriggeredOnce = false;

    /// <summary>
    /// Template that supplies the prefab pools for 1x1 and multi-cell rooms; rooms with a special
    /// role take their prefab from the dungeon's pools instead and never read it.
    /// </summary>
    private RoomSO roomSO;

    /// <summary>
    /// Set in InitRoomData to the first configured biome whose type matches; AdjustBiomeTiles swaps
    /// tilesets by the dungeon's overridenBiomeType, not by this field.
    /// </summary>
    public BiomeSO biomeSO;

    public BiomeType roomBiomeType;
    public RoomRole roomRole;
    public RoomDimension roomDimension;
    public RoomCreationDirection roomCreationDirection = RoomCreationDirection.DownRight;

    /// <summary>
    /// Created in CreateRoomMinimapIcons; the role icon stays null when the config has no icon for
    /// this room's role.
    /// </summary>
    public GameObject roomDimensionMinimapIcon;
    public GameObject roomRoleMinimapIcon;

    /// <summary>
    /// In cell-grid units, not world units; multiplied by RoomCell.roomCellSizeInTiles when a
    /// single-prefab room is placed.
    /// </summary>
    public Vector3 roomStartingPosition;
    /// <summary>
    /// Mean of the cell transforms plus half a cell, so it sits in the middle of the room's area
    /// rather than on a cell pivot; the minimap icons are placed here.
    /// </summary>
    public Vector3 roomsCenterInWorldPosition;
    /// <summary>
    /// Grid coordinates of every cell; it drives multi-cell placement, camera bounds and the edge
    /// classification of each cell, and must not be empty because Min, Max and index 0 are read
    /// from it.
    /// </summary>
    public List<Vector2> positionsOccupiedByTheRoom;

    /// <summary>
    /// Both bounds are cell centers at z -10; for a 1x1 room they are equal, so the camera has no
    /// room to move.
    /// </summary>
    public Vector3 minCameraPosition;
    public Vector3 maxCameraPosition;

    [ShowInInspector]
    public List<GameObject> roomCells = new List<GameObject>();

    [ShowInInspector]
    public List<RoomGoal> roomGoals = new List<RoomGoal>();

    /// <summary>
    /// On every read, removes entries that compare equal to null (Unity destroyed objects do) from
    /// each cell's spawnedEnemies, then sums what remains. Reading it changes those lists. Example:
    /// cells holding 3 and 2 enemies, one of the three destroyed, give 4.
    /// </summary>
    public int numOfAliveEnemiesInRoom
    {
        get
        {
            int numOfAliveEnemiesInRoom = 0;
            foreach (GameObject cell in roomCells)
            {
                cell.GetComponent<RoomCell>().spawnedEnemies.RemoveAll(item => item == null);
                numOfAliveEnemiesInRoom += cell.GetComponent<RoomCell>().spawnedEnemies.Count;
            }
            return numOfAliveEnemiesInRoom;
        }
    }
    public int numEnemiesInRoomWithKey;
    public bool roomAlreadyClearedOnce;
    public bool roomLocked;
    public bool roomContainsKey;
    public bool windyAreasInitialized;


    public bool isDark;

    /// <summary>
    /// First() throws InvalidOperationException when no entry in allBiomeSO has a matching biome
    /// type.
    /// </summary>
    public void InitRoomData(RoomSO roomSO, RoomRole roomRole, BiomeType roomBiomeType, RoomDimension roomDimension, Vector2 roomStartingPosition)
    {
        this.roomSO = roomSO;
        this.biomeSO = Singleton<BiomeController>.Instance.allBiomeSO.Where(biomeSO => biomeSO.roomBiomeType == roomBiomeType).First();
        this.roomRole = roomRole;
        this.roomBiomeType = roomBiomeType;
        this.roomDimension = roomDimension;
        this.roomStartingPosition = roomStartingPosition;

        // The same goal object is appended on each call, so calling InitRoomData twice puts the
        // goal in the list twice.
        roomGoals.Add(Singleton<RoomGoalController>.Instance.killAllEnemiesRoomGoal);

    }


    /// <summary>
    /// The role is tested before the dimension, so any listed special role gets one prefab from the
    /// dungeon's pool for that role whatever its dimension. Only rooms whose role is not listed
    /// reach the 1x1 check or the per-position loop.
    /// </summary>
    public void CreateRoomCells()
    {
        if (roomRole == RoomRole.StartingRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.startingRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);

        }
        else if (roomRole == RoomRole.TreasureRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.treasureRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);

        }
        else if (roomRole == RoomRole.PuzzleRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.puzzleRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);

        }
        else if (roomRole == RoomRole.BossRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.bossRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomRole == RoomRole.SecretRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.secretRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomRole == RoomRole.ForgeRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.forgeRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomRole == RoomRole.ShrineRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.shrineRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomRole == RoomRole.ShopRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.shopRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomRole == RoomRole.ChallengeRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.challengeRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomRole == RoomRole.LibraryRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.libraryRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomRole == RoomRole.ArmoryRoom)
        {
            GameObject cell = Instantiate(Singleton<DungeonController>.Instance.dungeonSO.armoryRooms.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else if (roomDimension == RoomDimension._1x1)
        {
            // A 1x1 room uses one whole-piece prefab placed at roomStartingPosition, the same path
            // the special roles take.
            GameObject cell = Instantiate(roomSO.roomCellsWholePiece.PickLootDropItem().item);
            PositionAndInitRoomCell(cell);
        }
        else
        {
            // Each occupied grid position gets its own prefab, picked from the pool that matches
            // where the position sits on the room's edge.
            foreach (var position in positionsOccupiedByTheRoom)
            {
                // The location decides which prefab pool is used, so edge cells get prefabs built
                // for their side of the room.
                CellLocationInRoom cellLocation = GetAppropriateCellTypeForPosition(position);

                GameObject cell = null;
                switch (cellLocation)
                {
                    case CellLocationInRoom.LeftWide:
                        cell = Instantiate(roomSO.roomCellsLeftWidePiece.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.CenterWide:
                        cell = Instantiate(roomSO.roomCellsCenterWidePiece.PickLootDropItem().item);

                        break;
                    case CellLocationInRoom.RightWide:
                        cell = Instantiate(roomSO.roomCellsRightWidePiece.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.UpNarrow:
                        cell = Instantiate(roomSO.roomCellsUpNarrowPiece.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.UpLeft:
                        cell = Instantiate(roomSO.roomCellsUpLeft.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.UpCenter:
                        cell = Instantiate(roomSO.roomCellsUpCenter.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.UpRight:
                        cell = Instantiate(roomSO.roomCellsUpRight.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.CenterNarrow:
                        cell = Instantiate(roomSO.roomCellsCenterNarrowPiece.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.CenterLeft:
                        cell = Instantiate(roomSO.roomCellsCenterLeft.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.CenterCenter:
                        cell = Instantiate(roomSO.roomCellsCenterCenter.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.CenterRight:
                        cell = Instantiate(roomSO.roomCellsCenterRight.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.BottomNarrow:
                        cell = Instantiate(roomSO.roomCellsBottomNarrowPiece.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.BottomLeft:
                        cell = Instantiate(roomSO.roomCellsBottomLeft.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.BottomCenter:
                        cell = Instantiate(roomSO.roomCellsBottomCenter.PickLootDropItem().item);
                        break;
                    case CellLocationInRoom.BottomRight:
                        cell = Instantiate(roomSO.roomCellsBottomRight.PickLootDropItem().item);
                        break;
                }

                // World position is grid position times cell size; with a cell size of (20, 12),
                // grid (2, 1) lands at (40, 12).
                cell.transform.position = new Vector2(position.x * RoomCell.roomCellSizeInTiles.x, position.y * RoomCell.roomCellSizeInTiles.y);
                cell.GetComponent<RoomCell>().InitCellData(this, position, position);
                // Cells must be added before the steps below, because the center and the
                // decorations are computed from roomCells.
                roomCells.Add(cell);
            }

            // The center has to be set before CreateRoomMinimapIcons, which places both icons at
            // roomsCenterInWorldPosition.
            SetRoomsCenterInWorldPosition();
            SetCameraBoundaries();
            CreateRoomMinimapIcons();
            DecorateRoom();
            AdjustBiomeTiles();
        }
    }

    /// <summary>
    /// Used for single-prefab rooms. The cell is placed at roomStartingPosition and takes its grid
    /// coordinate from the first occupied position, so positionsOccupiedByTheRoom must contain at
    /// least one entry.
    /// </summary>
    void PositionAndInitRoomCell(GameObject roomCell)
    {
        // Placed at roomStartingPosition rather than at the first occupied position; both are
        // scaled by the cell size.
        roomCell.transform.position = new Vector3(roomStartingPosition.x * RoomCell.roomCellSizeInTiles.x, roomStartingPosition.y * RoomCell.roomCellSizeInTiles.y, 0);
        roomCell.GetComponent<RoomCell>().InitCellData(this, positionsOccupiedByTheRoom[0], positionsOccupiedByTheRoom[0]);
        roomCells.Add(roomCell);

        // Same follow-up sequence as the multi-cell path, in the same order, for the same reason.
        SetRoomsCenterInWorldPosition();
        SetCameraBoundaries();
        CreateRoomMinimapIcons();
        DecorateRoom();
        AdjustBiomeTiles();
    }

    /// <summary>
    /// Averages the cell pivots and adds half a cell. Example with a cell width of 20: cells at x 0
    /// and 20 average to 10, plus 10 gives 20, the middle of the 40-wide room. With no cells both
    /// sums are divided by zero and the result is NaN.
    /// </summary>
    void SetRoomsCenterInWorldPosition()
    {
        int roomCellsCount = roomCells.Count;
        float xPosition = 0;
        float yPosition = 0;

        foreach (GameObject cell in roomCells)
        {
            xPosition += cell.transform.position.x;
            yPosition += cell.transform.position.y;
        }

        xPosition = (xPosition / roomCellsCount) + (RoomCell.roomCellSizeInTiles.x / 2);
        yPosition = (yPosition / roomCellsCount) + (RoomCell.roomCellSizeInTiles.y / 2);

        roomsCenterInWorldPosition = new Vector3(xPosition, yPosition, 0f);
    }

    void DecorateRoom()
    {
        if (roomCells == null)
        {
            return;
        }

        // Decorations are always loaded from the Basement folders, whatever the room's biome.
        GameObject[] floorDecorations = Resources.LoadAll<GameObject>("GeneratedCells/Basement/FloorDecorations");
        GameObject[] wallDecorations = Resources.LoadAll<GameObject>("GeneratedCells/Basement/WallDecorations");

        // Every cell sharing the greatest y, compared by exact float equality, counts as the top
        // row; only those cells get a wall decoration.
        GameObject highestRoomCell = roomCells.OrderByDescending(vi => vi.transform.position.y).FirstOrDefault();
        List<GameObject> highestRoomCells = new List<GameObject>();

        if (highestRoomCell != null)
        {
            highestRoomCells = roomCells.Where(vi => vi.transform.position.y == highestRoomCell.transform.position.y).ToList();
        }

        foreach (GameObject cell in roomCells)
        {
            // A prefab is picked per cell, so neighbouring cells can get different decorations.
            GameObject randomFloorDecoration = floorDecorations[Random.Range(0, floorDecorations.Length)];
            GameObject randomWallDecoration = wallDecorations[Random.Range(0, wallDecorations.Length)];

            RoomCell roomCell = cell.GetComponent<RoomCell>();

            // These flags limit each cell to one floor and one wall decoration, even when several
            // tilemaps carry the matching name.
            bool alreadyDisplayedFloorDecoration = false;
            bool alreadyDisplayedWallDecoration = false;

            for (int i = 0; i < roomCell.tilemapGroup.Tilemaps.Count; i++)
            {
                if (roomCell.tilemapGroup.Tilemaps[i].name == "FloorDecoration" && !alreadyDisplayedFloorDecoration)
                {
                    GameObject floorDecoration = Instantiate(randomFloorDecoration);
                    floorDecoration.transform.position = roomCell.tilemapGroup.Tilemaps[i].gameObject.transform.position;
                    // Parenting to the tilemap group makes the decoration move and be destroyed
                    // with its cell.
                    floorDecoration.transform.SetParent(roomCell.tilemapGroup.gameObject.transform);
                    alreadyDisplayedFloorDecoration = true;
                }

                if (highestRoomCells != null && highestRoomCells.Contains(cell) && roomCell.tilemapGroup.Tilemaps[i].name == "WallDecoration" && !alreadyDisplayedWallDecoration)
                {
                    GameObject wallDecoration = Instantiate(randomWallDecoration);
                    wallDecoration.transform.position = roomCell.tilemapGroup.Tilemaps[i].gameObject.transform.position;
                    wallDecoration.transform.SetParent(roomCell.tilemapGroup.gameObject.transform);
                    alreadyDisplayedWallDecoration = true;
                }
            }
        }
    }

    /// <summary>
    /// Tilemaps other than Objects, Enemies and Obstacles get the tileset named after the dungeon's
    /// overridenBiomeType. Objects and Enemies are left untouched. Obstacles keep their tiles but
    /// have each non-empty tile's brush changed to the biome's plain brush.
    /// </summary>
    void AdjustBiomeTiles()
    {
        foreach (GameObject cell in roomCells)
        {
            RoomCell roomCell = cell.GetComponent<RoomCell>();

            for (int i = 0; i < roomCell.tilemapGroup.Tilemaps.Count; i++)
            {
                if (roomCell.tilemapGroup.Tilemaps[i].name != "Objects" && roomCell.tilemapGroup.Tilemaps[i].name != "Enemies" && roomCell.tilemapGroup.Tilemaps[i].name != "Obstacles")
                {
                    // The path is built from the enum name plus Set, so every BiomeType value
                    // needs a tileset with that name under DungeonTilesets.
                    roomCell.tilemapGroup.Tilemaps[i].Tileset = (Tileset)Resources.Load($"DungeonTilesets/{Singleton<DungeonController>.Instance.dungeonSO.overridenBiomeType.ToString()}Set");
                    roomCell.tilemapGroup.Tilemaps[i].Refresh(true, true);
                }
                else
                {
                    if (roomCell.tilemapGroup.Tilemaps[i].name == "Obstacles")
                    {
                        // Random.Range with ints excludes its maximum, giving 0 to 100; values 51
                        // to 100 pass, so 50 of 101 outcomes (about 49.5%) switch to the water
                        // obstacle tileset.
                        if (Random.Range(0, 101) > 50)
                        {
                            roomCell.tilemapGroup.Tilemaps[i].Tileset = (Tileset)Resources.Load("DungeonTilesets/GroundWaterObstacles");
                        }

                        for (int x = 0; x < roomCell.tilemapGroup.Tilemaps[i].GridWidth; x++)
                        {
                            for (int y = 0; y < roomCell.tilemapGroup.Tilemaps[i].GridHeight; y++)
                            {
                                if (roomCell.tilemapGroup.Tilemaps[i] == null)
                                {
                                    continue;
                                }

                                // TileData unpacks the packed uint so that only brushId is
                                // changed; BuildData packs it back for SetTileData.
                                uint oldTileData = roomCell.tilemapGroup.Tilemaps[i].GetTileData(x, y);
                                TileData tileData = new TileData(oldTileData);

                                // Empty cells are skipped so the brush swap does not fill gaps in
                                // the obstacle layer.
                                if (tileData.brushId == (int)BrushType.EmptyTile)
                                {
                                    continue;
                                }

                                // A biome with no case here leaves the brush id as it was.
                                switch (Singleton<DungeonController>.Instance.dungeonSO.overridenBiomeType)
                                {
                                    case BiomeType.Basement:
                                        tileData.brushId = (int)BrushType.BasementPlain;
                                        break;

                                    case BiomeType.Desert:
                                        tileData.brushId = (int)BrushType.DesertPlain;
                                        break;

                                    case BiomeType.Winter:
                                        tileData.brushId = (int)BrushType.WinterPlain;
                                        break;
                                }

                                roomCell.tilemapGroup.Tilemaps[i].SetTileData(x, y, tileData.BuildData());
                            }
                        }

                        roomCell.tilemapGroup[i].Refresh(true, true, true, true);

                    }
                }
            }
        }
    }


    /// <summary>
    /// Recoloring happens only when a previous room exists. That room's icon gets the cleared color
    /// whether or not its goals were met; this room's icon gets the player color, and its role
    /// icon, hidden with Color.clear since creation, turns white. Doors close and enemies show on
    /// each entry, and the goal check starts after one second.
    /// </summary>
    public virtual void OnRoomEntered()
    {
        if (Singleton<PlayerLocationController>.Instance.previousRoom != null && Singleton<PlayerLocationController>.Instance.previousRoom.roomDimensionMinimapIcon != null)
        {
            Singleton<PlayerLocationController>.Instance.previousRoom.roomDimensionMinimapIcon.GetComponent<SpriteRenderer>().color = Singleton<GameController>.Instance.config.clearedRoomMinimapIconColor;

            roomDimensionMinimapIcon.GetComponent<SpriteRenderer>().color = Singleton<GameController>.Instance.config.playerOccupiedMinimapIconColor;
            if (roomRoleMinimapIcon != null) 
            {
                roomRoleMinimapIcon.GetComponent<SpriteRenderer>().color = Color.white;
            }
        }

        Singleton<DoorController>.Instance.CloseAllDoors();

        foreach (GameObject cell in roomCells)
        {
            cell.GetComponent<RoomCell>().ShowEnemies();
        }

        StartCoroutine(AreAllRoomGoalsCompleteRoutine(timeToWaitForFirstCheck: 1f));
    }


    /// <summary>
    /// Each bound is the center of the extreme cell on that axis. Example with a cell size of (20,
    /// 12) and x from 2 to 4, y from 0 to 1: min is (50, 6), max is (90, 18), both at z -10. An
    /// empty list makes Min and Max throw.
    /// </summary>
    public virtual void SetCameraBoundaries()
    {
        minCameraPosition = new Vector3(
            positionsOccupiedByTheRoom.Min(pos => pos.x) * RoomCell.roomCellSizeInTiles.x + (RoomCell.roomCellSizeInTiles.x / 2),
            positionsOccupiedByTheRoom.Min(pos => pos.y) * RoomCell.roomCellSizeInTiles.y + (RoomCell.roomCellSizeInTiles.y / 2),
            -10);

        maxCameraPosition = new Vector3(
            positionsOccupiedByTheRoom.Max(pos => pos.x) * RoomCell.roomCellSizeInTiles.x + (RoomCell.roomCellSizeInTiles.x / 2),
            positionsOccupiedByTheRoom.Max(pos => pos.y) * RoomCell.roomCellSizeInTiles.y + (RoomCell.roomCellSizeInTiles.y / 2),
            -10);
    }

    /// <summary>
    /// Both icons sit on layer 15 at scale 16, centered on the room. Only the starting room starts
    /// in the player color and with a visible role icon; other role icons are Color.clear until the
    /// room is entered.
    /// </summary>
    void CreateRoomMinimapIcons()
    {
        roomDimensionMinimapIcon = new GameObject();
        roomDimensionMinimapIcon.name = roomDimension.ToString() + "_Minimap_Icon";
        roomDimensionMinimapIcon.transform.SetParent(gameObject.transform);
        roomDimensionMinimapIcon.transform.localScale = new Vector3(16f, 16f, 1f);
        roomDimensionMinimapIcon.transform.position = roomsCenterInWorldPosition;
        roomDimensionMinimapIcon.layer = 15;
        roomDimensionMinimapIcon.AddComponent<SpriteRenderer>().sprite = Singleton<GameController>.Instance.config.roomDimensionIcons[roomDimension];
        roomDimensionMinimapIcon.GetComponent<SpriteRenderer>().color = Singleton<GameController>.Instance.config.unclearedRoomMinimapIconColor;

        if (roomRole == RoomRole.StartingRoom)
        {
            roomDimensionMinimapIcon.GetComponent<SpriteRenderer>().color = Singleton<GameController>.Instance.config.playerOccupiedMinimapIconColor;
        }

        if (Singleton<GameController>.Instance.config.roomRoleIcons.ContainsKey(roomRole))
        {
            roomRoleMinimapIcon = new GameObject();
            roomRoleMinimapIcon.name = roomDimension.ToString() + "_Minimap_Role_Icon";
            roomRoleMinimapIcon.transform.SetParent(gameObject.transform);
            roomRoleMinimapIcon.transform.localScale = new Vector3(16f, 16f, 1f);
            roomRoleMinimapIcon.transform.position = roomsCenterInWorldPosition;
            roomRoleMinimapIcon.layer = 15;
            roomRoleMinimapIcon.AddComponent<SpriteRenderer>().sprite = Singleton<GameController>.Instance.config.roomRoleIcons[roomRole];
            // Sorting order 1 draws the role icon above the dimension icon at the same position.
            roomRoleMinimapIcon.GetComponent<SpriteRenderer>().sortingOrder = 1;

            if (roomRole != RoomRole.StartingRoom)
            {
                roomRoleMinimapIcon.GetComponent<SpriteRenderer>().color = Color.clear;
            }
        }

        // For a secret room both icons are hidden, so the config must hold a role icon for
        // SecretRoom, or roomRoleMinimapIcon is still null here.
        if (roomRole == RoomRole.SecretRoom)
        {
            roomDimensionMinimapIcon.SetActive(false);
            roomRoleMinimapIcon.SetActive(false);
        }
    }

    /// <summary>
    /// The first number of the enum name is the width (x) and the second the height (y), matching
    /// the wide and narrow checks in GetAppropriateCellTypeForPosition; an unlisted value gives (0,
    /// 0).
    /// </summary>
    public Vector2 GetRoomDimensionInVectorForm()
    {
        switch (roomDimension)
        {
            case RoomDimension._1x1:
                return new Vector2(1, 1);

            case RoomDimension._1x2:
                return new Vector2(1, 2);

            case RoomDimension._1x3:
                return new Vector2(1, 3);

            case RoomDimension._2x1:
                return new Vector2(2, 1);

            case RoomDimension._2x2:
                return new Vector2(2, 2);

            case RoomDimension._2x3:
                return new Vector2(2, 3);

            case RoomDimension._3x1:
                return new Vector2(3, 1);

            case RoomDimension._3x2:
                return new Vector2(3, 2);

            case RoomDimension._3x3:
                return new Vector2(3, 3);


            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// Checks run in order: single-row rooms (2x1, 3x1) first by x, then single-column rooms (1x2,
    /// 1x3) by y, then grid rooms by comparing the cell with the room's min and max x and y.
    /// Example for 3x2 with x 0 to 2 and y 0 to 1: (1, 1) is UpCenter and (0, 0) is BottomLeft. In
    /// a 2x2 room every cell is a corner. UpLeft is returned if nothing matches.
    /// </summary>
    CellLocationInRoom GetAppropriateCellTypeForPosition(Vector2 cellPosition)
    {
        CellLocationInRoom cellLocation = CellLocationInRoom.UpLeft;

        if ((roomDimension == RoomDimension._2x1 || roomDimension == RoomDimension._3x1) && positionsOccupiedByTheRoom.Min(pos => pos.x) == cellPosition.x)
        {
            return CellLocationInRoom.LeftWide;
        }

        // Only a three-wide row has a middle cell; in a 2x1 room every cell is either the min or
        // the max x.
        if (roomDimension == RoomDimension._3x1 && positionsOccupiedByTheRoom.Min(pos => pos.x) != cellPosition.x && positionsOccupiedByTheRoom.Max(pos => pos.x) != cellPosition.x)
        {
            return CellLocationInRoom.CenterWide;
        }


        if ((roomDimension == RoomDimension._2x1 || roomDimension == RoomDimension._3x1) && positionsOccupiedByTheRoom.Max(pos => pos.x) == cellPosition.x)
        {
            return CellLocationInRoom.RightWide;
        }


        if ((roomDimension == RoomDimension._1x2 || roomDimension == RoomDimension._1x3) && positionsOccupiedByTheRoom.Max(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.UpNarrow;
        }

        if (roomDimension == RoomDimension._1x3 && positionsOccupiedByTheRoom.Min(pos => pos.y) != cellPosition.y && positionsOccupiedByTheRoom.Max(pos => pos.y) != cellPosition.y)
        {
            return CellLocationInRoom.CenterNarrow;
        }

        if ((roomDimension == RoomDimension._1x2 || roomDimension == RoomDimension._1x3) && positionsOccupiedByTheRoom.Min(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.BottomNarrow;
        }

        if (positionsOccupiedByTheRoom.Min(pos => pos.x) == cellPosition.x &&
            positionsOccupiedByTheRoom.Max(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.UpLeft;
        }

        if (positionsOccupiedByTheRoom.Min(pos => pos.x) != cellPosition.x &&
            positionsOccupiedByTheRoom.Max(pos => pos.x) != cellPosition.x &&
            positionsOccupiedByTheRoom.Max(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.UpCenter;
        }

        if (positionsOccupiedByTheRoom.Max(pos => pos.x) == cellPosition.x &&
            positionsOccupiedByTheRoom.Max(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.UpRight;
        }

        if (positionsOccupiedByTheRoom.Min(pos => pos.x) == cellPosition.x
            && positionsOccupiedByTheRoom.Max(pos => pos.y) != cellPosition.y
            && positionsOccupiedByTheRoom.Min(pos => pos.y) != cellPosition.y)
        {
            return CellLocationInRoom.CenterLeft;
        }


        if (positionsOccupiedByTheRoom.Min(pos => pos.x) != cellPosition.x
            && positionsOccupiedByTheRoom.Max(pos => pos.x) != cellPosition.x
            && positionsOccupiedByTheRoom.Min(pos => pos.y) != cellPosition.y
            && positionsOccupiedByTheRoom.Max(pos => pos.y) != cellPosition.y)
        {
            return CellLocationInRoom.CenterCenter;
        }

        if (positionsOccupiedByTheRoom.Max(pos => pos.x) == cellPosition.x
            && positionsOccupiedByTheRoom.Min(pos => pos.y) != cellPosition.y
            && positionsOccupiedByTheRoom.Max(pos => pos.y) != cellPosition.y)
        {
            return CellLocationInRoom.CenterRight;
        }

        if (positionsOccupiedByTheRoom.Min(pos => pos.x) == cellPosition.x
            && positionsOccupiedByTheRoom.Min(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.BottomLeft;
        }

        if (positionsOccupiedByTheRoom.Min(pos => pos.x) != cellPosition.x
            && positionsOccupiedByTheRoom.Max(pos => pos.x) != cellPosition.x
            && positionsOccupiedByTheRoom.Min(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.BottomCenter;
        }

        if (positionsOccupiedByTheRoom.Max(pos => pos.x) == cellPosition.x
            && positionsOccupiedByTheRoom.Min(pos => pos.y) == cellPosition.y)
        {
            return CellLocationInRoom.BottomRight;
        }

        return cellLocation;
    }

    /// <summary>
    /// Each frame while a goal is incomplete, doors are closed and fast stamina regeneration is
    /// turned off; once all goals are complete both are reversed. The secret rooms are revealed
    /// only when every non-secret room is complete and the secretRevaled flag is still false.
    /// </summary>
    public IEnumerator AreAllRoomGoalsCompleteRoutine(float timeToWaitForFirstCheck = 0f)
    {
        yield return new WaitForSeconds(timeToWaitForFirstCheck);

        bool doorsAlreadyClosed = false;

        while (!AreAllRoomGoalsComplete())
        {
            if (!doorsAlreadyClosed)
            {
                Singleton<DoorController>.Instance.CloseAllDoors();
            }

            Singleton<PlayerController>.Instance.playerCharacter.staminaSystem.DeactivateFastStaminaRegeneration();
            yield return new WaitForEndOfFrame();
        }

        Singleton<PlayerController>.Instance.playerCharacter.staminaSystem.ActivateFastStaminaRegeneration();
        Singleton<DoorController>.Instance.OpenAllDoors();

        List<bool> completedRoomGoals = new List<bool>();
        for (int i = 0; i < Singleton<DungeonController>.Instance.generatedRooms.Count; i++)
        {
            if (Singleton<DungeonController>.Instance.generatedRooms[i].GetComponent<Room>().roomRole != RoomRole.SecretRoom)
            {
                // Checking other rooms calls their AreAllRoomGoalsComplete, which can fire their
                // OnRoomClearedEvent and update the boss flag in the profile.
                completedRoomGoals.Add(Singleton<DungeonController>.Instance.generatedRooms[i].GetComponent<Room>().AreAllRoomGoalsComplete());
            }
        }

        // With no non-secret rooms the list is empty, holds no false, and the reveal runs.
        if (!completedRoomGoals.Contains(false) && !Singleton<DungeonController>.Instance.secretRevaled)
        {
            Singleton<DungeonController>.Instance.secretRevaled = true;
            Singleton<DungeonController>.Instance.RevealSecretRooms();
            Singleton<DoorController>.Instance.OpenAllDoors();
        }

        // OnRoomEntered starts this routine on every entry, so a secret room adds 200 run
        // experience and 200 score each time its routine finishes.
        if (roomRole == RoomRole.SecretRoom)
        {
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.runExperience += 200;
            Singleton<ScoreController>.Instance.AddScore(200);
        }
    }

    /// <summary>
    /// Any stops at the first incomplete goal, so later goals are not evaluated; an empty goal list
    /// counts as complete. For a boss room, each call overwrites allStaircaseRoomsCleared with the
    /// result of that check.
    /// </summary>
    public bool AreAllRoomGoalsComplete()
    {
        if (roomGoals.Any(roomGoal => roomGoal.IsGoalComplete(this) == false))
        {
            if (roomRole == RoomRole.BossRoom)
            {
                Singleton<PlayerProfileController>.Instance.currentPlayerProfile.allStaircaseRoomsCleared = false;
            }

            return false;
        }

        if (roomRole == RoomRole.BossRoom)
        {
            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.allStaircaseRoomsCleared = true;
        }

        if (!onRoomClearedEventTriggeredOnce)
        {
            OnRoomClearedEvent.Invoke();
            onRoomClearedEventTriggeredOnce = true;
        }
        return true;
    }
}
