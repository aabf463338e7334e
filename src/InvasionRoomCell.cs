/*
 * Fills a dungeon room cell with randomly chosen fragment prefabs and picks spawn points for
 * enemies inside it. SpawnRoomCellFragments loads a fragment asset for the dungeon difficulty and
 * shuffles the cell's allowed fragment locations. For each location that
 * CanRoomCellFragmentBeSpawned still accepts against the placedFragments record, it draws a prefab
 * from a loot table and parents a copy to the cell at a fixed local offset.
 * GetValidEnemySpawnPosition picks a half of the cell's first tilemap from the player's last door
 * transition direction. It then tries shuffled grid cells until IsPositionAvailableForEnemySpawn
 * finds one with no obstacle collider and no colliding obstacle tile, and returns its world
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CreativeSpore.SuperTilemapEditor;
using Sirenix.OdinInspector;

/// <summary>
/// Component on a room cell object; fragments spawned here become its children, so their offsets
/// are relative to the cell's transform.
/// </summary>
public class InvasionRoomCell : MonoBehaviour
{
    public static Vector2 roomCellSizeInTiles = new Vector2(23, 13);
    [HideInInspector] public Room parentRoom;
    /// <summary>
    /// Index 0 is the reference grid: its width and height bound the enemy spawn search, and grid
    /// coordinates are turned into world positions against it. Tilemaps in the group named
    /// Obstacles are also checked for colliding tiles.
    /// </summary>
    [HideInInspector] public TilemapGroup tilemapGroup;
    [HideInInspector] public Vector3 cellPositionInDungeon;
    [HideInInspector] public Vector3 cellPositionInRoom;
    //Cell center
    [HideInInspector] public Vector3 cellCenterPosition;
    [HideInInspector] public List<GameObject> cellDoors = new List<GameObject>();
    /// <summary>
    /// Locations this cell allows fragments at; SpawnRoomCellFragments deduplicates and shuffles
    /// this list in place, so after it runs the order set in the inspector no longer holds.
    /// </summary>
    public List<FragmentLocation> validFragmentLocations = new List<FragmentLocation>();
    /// <summary>
    /// Locations already filled during spawning; CanRoomCellFragmentBeSpawned reads it to refuse
    /// conflicting locations. Nothing here clears it, so a second spawn pass still sees the first
    /// pass's fragments.
    /// </summary>
    private List<FragmentLocation> placedFragments = new List<FragmentLocation>();

    [HideInInspector] public List<GameObject> allowedOjectsToSpawn;
    [HideInInspector] public List<GameObject> requiredObjectsToSpawn;
    public InvasionRoomRole invasionRoomRole;
    public Difficulty cellDifficulty;
    public WindyArea windyArea;

    /// <summary>
    /// Layer indices whose colliders make a grid cell unavailable for an enemy; each collider found
    /// by the overlap check is compared by its gameObject.layer.
    /// </summary>
    List<int> obstacleLayers = new List<int>() { 10, 12, 13, 14, 17, 19, 21 };

    /// <summary>
    /// The layout depends on the shuffle order: a location placed earlier blocks its conflicting
    /// locations later, so the same list can give different layouts on different runs.
    /// </summary>
    private void SpawnRoomCellFragments()    
    {
        //Remove duplicates
        validFragmentLocations = validFragmentLocations.Distinct().ToList();

        // With no locations there is nothing to place, so the fragment asset is not even loaded.
        if (validFragmentLocations.Count <= 0) return;
        //Ucitavanje svih fragmenata
        string currentDifficultyZoneAndLevelName = "RoomCellFragments/CellFragments";
        RoomCellFragmentSO roomCellFragments;
        //Ucitavanje level SO
        Difficulty roomCellZone;
        // The difficulty comes from SaveLoadController, not from this cell's cellDifficulty field,
        // so every cell of the dungeon loads the same asset.
        roomCellZone = Singleton<SaveLoadController>.Instance.LoadDungeonDifficulty();
        // The asset path is the fixed prefix with the difficulty's enum name appended, so each
        // difficulty needs its own RoomCellFragmentSO asset under a Resources folder.
        roomCellFragments = Resources.Load<RoomCellFragmentSO>(currentDifficultyZoneAndLevelName + roomCellZone.ToString());
        if (roomCellFragments == null)
        {
            // Fallback when no asset matches the difficulty: the int 1 is appended as text, giving
            // the path RoomCellFragments/CellFragments1.
            roomCellFragments = Resources.Load<RoomCellFragmentSO>("RoomCellFragments/CellFragments" + 1);
        }


        // One table reused for every location; its item list is rebuilt from scratch in each case
        // and emptied again at the end of each iteration that gets past the conflict check, so it
        // is empty whenever a new location starts and a draw only sees that location's items plus
        // the neutral ones.
        LootDropTableGameObject tempLootDropTable = new LootDropTableGameObject();
        tempLootDropTable.lootDropItems = new List<LootDropItemGameObject>();

        GameObject pickedRandomObject = null;

        // A Vector2 offset inside the cell; when assigned to transform.localPosition it becomes a
        // Vector3 with z = 0.
        Vector2 localPosition = Vector3.zero;

        //Randomize list
        validFragmentLocations = validFragmentLocations.OrderBy(item => UnityEngine.Random.value).ToList();

        // Example: if the shuffle gives C, U, ULS, then C is placed first because nothing is
        // placed yet, U is refused because its conflict list includes C, and ULS is still placed
        // because its list does not include C.
        foreach (var fragmentLocation in validFragmentLocations)
        {

            // Every case follows one pattern: skip the location if it conflicts with
            // placedFragments, merge that location's items with the neutral items (Union drops
            // duplicate entries), draw one item and set a fixed offset. The continue inside a case
            // moves on to the next location of the foreach. Several locations share an offset,
            // e.g. D, L, DLS and DL all use (2, 2).
            switch (fragmentLocation)
            {
                case FragmentLocation.U:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.U)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union( roomCellFragments.Ufragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();                        
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(2, 6);
                    break;
                case FragmentLocation.R:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.R)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.Rfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(12, 2);
                    break;
                case FragmentLocation.D:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.D)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.Dfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(2, 2);
                    break;
                case FragmentLocation.L:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.L)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.Lfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(2, 2);
                    break;
                case FragmentLocation.ULS:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.ULS)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.ULSfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(2, 6);
                    break;
                case FragmentLocation.URS:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.URS)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.URSfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(17, 6);
                    break;
                case FragmentLocation.DRS:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.DRS)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.DRSfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(17, 2);
                    break;
                case FragmentLocation.DLS:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.DLS)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.DLSfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(2, 2);
                    break;
                case FragmentLocation.UL:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.UL)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.ULfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(2, 6);
                    break;
                case FragmentLocation.UR:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.UR)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.URfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(12, 6);
                    break;
                case FragmentLocation.DR:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.DR)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.DRfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(12, 2);
                    break;
                case FragmentLocation.DL:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.DL)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.DLfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(2, 2);
                    break;
                case FragmentLocation.C:
                    if (!CanRoomCellFragmentBeSpawned(FragmentLocation.C)) { continue; }
                    tempLootDropTable.lootDropItems = tempLootDropTable.lootDropItems.Union(roomCellFragments.Cfragments.lootDropItems).Union(roomCellFragments.NeutralFragments.lootDropItems).ToList();
                    pickedRandomObject = tempLootDropTable.PickLootDropItem().item;
                    localPosition = new Vector2(6, 4);
                    break;
            }


            // A draw can yield a null item; the location is then not recorded in placedFragments,
            // so it blocks no later location, and the table is emptied for the next iteration. A
            // successful location is recorded before the loop moves on, which is what lets the
            // conflict check refuse overlapping locations later in this same pass.
            if (pickedRandomObject == null) { tempLootDropTable.lootDropItems.Clear(); continue; }
            //Means we can place picked fragment and set their position
            placedFragments.Add(fragmentLocation);

            // The drawn prefab is cloned rather than used directly, and the clone is parented to
            // this cell before its local position is set, so the offset is measured from the cell.
            pickedRandomObject = Instantiate(pickedRandomObject);
            pickedRandomObject.transform.SetParent(gameObject.transform);
            pickedRandomObject.transform.localPosition = localPosition;

            tempLootDropTable.lootDropItems.Clear();
        }

    }

    /// <summary>
    /// To check if certain room cell fragment can be spawned at the current time
    /// </summary>
    /// <returns></returns>
    bool CanRoomCellFragmentBeSpawned(FragmentLocation currentlyPickedFragmentLocation)
    {
        // Each case lists the locations that conflict with the requested one, and the location is
        // allowed only when none of them is in placedFragments. Every list contains the location
        // itself, so a location is placed at most once per cell.
        bool isValid = false;

        //Constructs
        List<bool> doesntMatchCheck = new List<bool>();

        // The conflict sets are not all mutual: C checks U, UL, UR, R, D, DL, DR and L but none of
        // ULS, URS, DRS and DLS, and those four do not check C, so a C fragment can sit with them.
        // Opposite sides are missing from each other's lists too, e.g. U and D, or R and L, can
        // both be placed.
        switch (currentlyPickedFragmentLocation)
        {
            case FragmentLocation.U:

                //Normal : U, ULS, URS
                doesntMatchCheck = new List<bool>()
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
                //Normal : R, UR, DR, URS, DRS
                doesntMatchCheck = new List<bool>()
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
                //Normal : D, DR, DRS, DL, DLS
                doesntMatchCheck = new List<bool>()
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
                //Normal : L, DL, DLS, UL, ULS
                doesntMatchCheck = new List<bool>()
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
            // Example: with R already placed, ULS is still allowed since its list holds only U,
            // ULS, UL and L, but URS is refused because its list includes R.
            case FragmentLocation.ULS:
                //Special: ULS, UL, L, U
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.ULS),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.L),
            };
                break;
            case FragmentLocation.URS:
                //Special: URS, UR, R, U
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.URS),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.R),
            };
                break;
            case FragmentLocation.DRS:
                //Special: DRS, DR, R, D
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DRS),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.R),
                };
                break;
            case FragmentLocation.DLS:
                //Special: DLS, DL, L, D
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DLS),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.L),
                };
                break;
            case FragmentLocation.UL:
                //UL, ULS, U, L (NOTE C is LegendaryFragment!) 
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.ULS),
                    placedFragments.Contains(FragmentLocation.L),
                };
                break;
            case FragmentLocation.UR:
                //UR, (URS), R, U 
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.URS),
                    placedFragments.Contains(FragmentLocation.R),
                };
                break;
            case FragmentLocation.DR:
                //DR, DRS, R, D 
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.DRS),
                    placedFragments.Contains(FragmentLocation.R),
                };
                break;
            case FragmentLocation.DL:
                //DL, DLS, L, D
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.DLS),
                    placedFragments.Contains(FragmentLocation.L)
                };
                break;
            case FragmentLocation.C:
                //Center ; NOTE not enough by itself U L UL ULS D... for that reason Center is LEGENDARY!
                doesntMatchCheck = new List<bool>()
                {
                    placedFragments.Contains(FragmentLocation.C),
                    placedFragments.Contains(FragmentLocation.U),
                    placedFragments.Contains(FragmentLocation.UL),
                    placedFragments.Contains(FragmentLocation.UR),
                    placedFragments.Contains(FragmentLocation.R),
                    placedFragments.Contains(FragmentLocation.D),
                    placedFragments.Contains(FragmentLocation.DL),
                    placedFragments.Contains(FragmentLocation.DR),
                    placedFragments.Contains(FragmentLocation.L)
                };
                break;
        }

        // An empty list, as for a location with no case above, contains no true and so counts as
        // allowed.
        isValid = doesntMatchCheck.Contains(true) ? false : true;

        return isValid;
    }

    /// <summary>
    /// Works on grid coordinates of tilemapGroup[0] and returns the world position that
    /// TilemapUtils.GetGridWorldPos gives for the chosen cell: upper rows for Up, right columns for
    /// Right, lower rows for Down and left columns for Left.
    /// </summary>
    Vector3 GetValidEnemySpawnPosition()
    {
        Vector3 validPositionHere = Vector3.zero;

        Vector3 playerPosition = Singleton<PlayerController>.Instance.playerGO.transform.position;

        // The loop bounds below are start-inclusive and end-exclusive. If the direction matches no
        // case, all four stay 0, no candidates are built and grid cell (0, 0) is converted and
        // returned.
        int xOffsetStart = 0;
        int xOffsetEnd = 0;
        int yOffsetStart = 0;
        int yOffsetEnd = 0;

        DoorTransitionDirection playerDirection = Singleton<PlayerController>.Instance.playerCharacter.lastDoorTransitionDirection;
        switch (playerDirection)
        {
            // Example for a grid 23 wide and 13 high: x runs 2 to 20 and y runs 6 (13 / 2 with
            // integer division) to 9, giving 19 × 4 = 76 candidates.
            case DoorTransitionDirection.Up:
                //gledam tile na sredini nadalje npr. 20x20 gledan od 10 do 20
                xOffsetStart = 2;
                xOffsetEnd = tilemapGroup[0].GridWidth - 2;
                yOffsetStart = tilemapGroup[0].GridHeight / 2;
                yOffsetEnd = tilemapGroup[0].GridHeight - 3; //ovako se zaustavlja 4 tilea ispod kako bi se npr. iza jednog DOOR spawnalo
                break;
            case DoorTransitionDirection.Right:
                //gledam tile na sredini nadalje npr. 20x20 gledan od 10 do 20
                xOffsetStart = tilemapGroup[0].GridWidth / 2;
                xOffsetEnd = tilemapGroup[0].GridWidth - 2;
                yOffsetStart = 2;
                yOffsetEnd = tilemapGroup[0].GridHeight - 3;
                break;
            // For the same grid, Down covers y 2 to 5 and Left covers x 2 to 10, each across the
            // other axis's full inner range.
            case DoorTransitionDirection.Down:
                xOffsetStart = 2;
                xOffsetEnd = tilemapGroup[0].GridWidth - 2;
                yOffsetStart = 2;
                yOffsetEnd = tilemapGroup[0].GridHeight / 2;
                break;
            case DoorTransitionDirection.Left:
                xOffsetStart = 2;
                xOffsetEnd = tilemapGroup[0].GridWidth / 2;
                yOffsetStart = 2;
                yOffsetEnd = tilemapGroup[0].GridHeight - 3;
                break;
        }

        //Find valid position
        //Get all empty positions

        List<Vector3> allEmptyGridPositions = new List<Vector3>();

        // Every cell in the band is a candidate; whether it is actually free is only decided later
        // by IsPositionAvailableForEnemySpawn.
        for (int i = xOffsetStart; i < xOffsetEnd; i++)
        {
            for (int j = yOffsetStart; j < yOffsetEnd; j++)
            {
                Vector3 tileMapPosition = new Vector3(i, j, 0);
                allEmptyGridPositions.Add(tileMapPosition);
            }
        }

        //Randomize list
        foreach (var emptyPosition in allEmptyGridPositions)
        {
            // The foreach keeps enumerating the original list object, while each pass reassigns
            // the variable to a freshly shuffled copy, so removing from the copy does not disturb
            // the enumeration. The loop therefore makes at most as many attempts as there were
            // candidates, each time taking the first element of a new shuffle.
            allEmptyGridPositions = allEmptyGridPositions.OrderBy(item => UnityEngine.Random.value).ToList();

            validPositionHere = allEmptyGridPositions[0];

            if (IsPositionAvailableForEnemySpawn(validPositionHere))
            {
                break;
            }
            else
            {
                // A refused cell is dropped so it cannot be drawn again. If every candidate is
                // refused, the loop ends with validPositionHere holding the last refused cell, and
                // that cell is still converted and returned.
                allEmptyGridPositions.Remove(validPositionHere);
            }
        }

        // Grid coordinates are converted against tilemapGroup[0], the same grid the search bounds
        // were read from.
        Vector3 gridWorldPos = TilemapUtils.GetGridWorldPos(tilemapGroup[0], (int)validPositionHere.x, (int)validPositionHere.y);

        return gridWorldPos;
    }
    /// <summary>
    /// Checks with a physics overlap and the obstacle tilemaps whether an enemy can be spawned at the grid position
    /// </summary>
    /// <param name="currentPickedGridPosition"></param>
    /// <returns></returns>
    bool IsPositionAvailableForEnemySpawn(Vector3 currentPickedGridPosition)
    {
        // A cell is refused if any collider on an obstacleLayers layer overlaps it, or if any
        // tilemap named Obstacles has a tile there whose collider type is not None; otherwise it
        // counts as free.
        Tile temptileMapCheck = null;
        List<STETilemap> obstacleTilemaps = new List<STETilemap>();

        // Obstacle tilemaps are found by exact name match on every call; a group without one skips
        // the tile check below.
        for (int i = 0; i < tilemapGroup.Tilemaps.Count; i++)
        {
            if (tilemapGroup[i].name == "Obstacles")
            {
                obstacleTilemaps.Add(tilemapGroup[i]);
            }
        }

        // The initializer gives the list seven entries, so as declared this physics check always
        // runs.
        if (obstacleLayers.Count > 0)
        {
            Vector3 currentPositionToCheck = TilemapUtils.GetGridWorldPos(tilemapGroup[0], (int)currentPickedGridPosition.x, (int)currentPickedGridPosition.y);
            // Overlaps a 1 by 1 box at the cell's world position; the third argument is the box
            // angle in degrees, and with the default layer mask every layer is returned, so the
            // filtering happens in the loop below.
            Collider2D[] hitColliders = Physics2D.OverlapBoxAll(currentPositionToCheck, new Vector2(1f, 1f), 1);
            if (hitColliders != null)
            {
                for (int j = 0; j < hitColliders.Length; j++)
                {
                    // A collider named 0_0 is ignored even on an obstacle layer; the first
                    // blocking collider ends the check.
                    if (obstacleLayers.Contains(hitColliders[j].gameObject.layer) && hitColliders[j].name != "0_0")
                    {
                        return false;
                    }
                }
            }
        }

        //Provjera Tilemap obstacles - npr. za varijante wall itema
        for (int h = 0; h < obstacleTilemaps.Count; h++)
        {
            // Tilemaps without a tileset are skipped before GetTile is called on them.
            if (obstacleTilemaps[h].Tileset != null)
            {
                // The grid coordinates are passed unchanged, so each obstacle tilemap is indexed
                // with tilemapGroup[0]'s cell numbers.
                temptileMapCheck = obstacleTilemaps[h].GetTile((int)currentPickedGridPosition.x, (int)currentPickedGridPosition.y);

                // An empty cell, or a tile whose collider type is None, does not block.
                if (temptileMapCheck != null && temptileMapCheck.collData.type != eTileCollider.None)
                {
                    return false;
                }
            }
        }

        // Reached only when neither the collider check nor any obstacle tilemap refused the cell.
        return true;
    }

}
