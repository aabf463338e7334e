/*
 * Builds an A* Pathfinding grid graph that covers the area occupied by the dungeon or invasion
 * rooms, then scans it. Awake computes the bounds from DungeonController's taken grid positions
 * when the scene's game state is Dungeon. CreateInvasionNavMesh does the same from
 * InvasionController's occupied positions when the state is Invasion. Both paths store the bounds
 * in navMeshMinPos/navMeshMaxPos and then call InitNavMeshOverTheArea, which reads those fields,
 * so the bounds must be set first.
 */
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NavMeshController : Singleton<NavMeshController>
{
    [HideInInspector]
    public AstarData data;
    public GridGraph gridGraph;

    public Vector2 navMeshMinPos;
    public Vector2 navMeshMaxPos;
    public LayerMask obstacleLayers;
    
    public override void Awake()
    {
        base.Awake();
        
        // The active scene's name must be a key in gameStateBySceneName, otherwise the indexer
        // throws KeyNotFoundException.
        if (GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Dungeon)
        {
            SetNavMeshStartAndEndPositionsForDungeon();
            InitNavMeshOverTheArea();
        }
    }

    private void Start()
    {
        // Scans again in Start for every scene, including scenes where Awake added no graph.
        AstarPath.active.Scan();
    }

    public void CreateInvasionNavMesh()
    {
        if (GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Invasion)
        {
            SetNavMeshStartAndEndPositionsForInvasion();
            InitNavMeshOverTheArea();
        }
        
        // This scan runs even when the state is not Invasion and no graph was added.
        AstarPath.active.Scan();
    }
    
    private void SetNavMeshStartAndEndPositionsForDungeon()
    {
        // Min and Max throw on an empty sequence, so the dungeon must already have at least one
        // taken position when Awake runs.
        var navMeshStartPosX = Singleton<DungeonController>.Instance.takenDungeonGridPositions.Min(pos => pos.x) * RoomCell.roomCellSizeInTiles.x;
        var navMeshStartPosY = Singleton<DungeonController>.Instance.takenDungeonGridPositions.Min(pos => pos.y) * RoomCell.roomCellSizeInTiles.y;
        
        // One cell width is added so the far cell is fully covered; if a cell were 20 tiles wide,
        // x positions from -1 to 3 would give -20 and 80.
        var navMeshEndPosX = Singleton<DungeonController>.Instance.takenDungeonGridPositions.Max(pos => pos.x * RoomCell.roomCellSizeInTiles.x) + RoomCell.roomCellSizeInTiles.x;
        var navMeshEndPosY = Singleton<DungeonController>.Instance.takenDungeonGridPositions.Max(pos => pos.y * RoomCell.roomCellSizeInTiles.y) + RoomCell.roomCellSizeInTiles.y;

        navMeshMinPos = new Vector2(navMeshStartPosX, navMeshStartPosY);
        navMeshMaxPos = new Vector2(navMeshEndPosX, navMeshEndPosY);
    }

    private void SetNavMeshStartAndEndPositionsForInvasion()
    {
        var navMeshStartPosX = SingletonOdin<InvasionController>.Instance.positionsOccupiedByTheRoom.Min(pos => pos.x) * 11;
        var navMeshStartPosY = SingletonOdin<InvasionController>.Instance.positionsOccupiedByTheRoom.Min(pos => pos.y) * 11;
        
        // For x positions from 0 to 2 this gives a start of 0 and an end of 2 * 11 + 12 = 34.
        var navMeshEndPosX = SingletonOdin<InvasionController>.Instance.positionsOccupiedByTheRoom.Max(pos => pos.x * 11) + 12;
        var navMeshEndPosY = SingletonOdin<InvasionController>.Instance.positionsOccupiedByTheRoom.Max(pos => pos.y * 11) + 12;

        navMeshMinPos = new Vector2(navMeshStartPosX, navMeshStartPosY);
        navMeshMaxPos = new Vector2(navMeshEndPosX, navMeshEndPosY);
    }

    private void InitNavMeshOverTheArea()
    {
        // Casts each bound before subtracting, so fractional bounds are truncated.
        var width = (int)navMeshMaxPos.x - (int)navMeshMinPos.x;
        var depth = (int)navMeshMaxPos.y - (int)navMeshMinPos.y;
        var nodeSize = 0.25f;

        data = AstarPath.active.data;
        gridGraph = data.AddGraph(typeof(GridGraph)) as GridGraph;
        
        // Four nodes per unit at 0.25 units each make the graph span exactly width by depth; for
        // example, 40 units become 160 nodes.
        gridGraph.SetDimensions(width * 4, depth * 4, nodeSize);

        // The node count divided by 8 is half the extent in units (160 / 8 = 20 for 40 units), so
        // the centre sits midway between the bounds; the integer division drops any half unit.
        var positionX = navMeshMinPos.x + (gridGraph.width / 8);
        var positionY = navMeshMinPos.y + (gridGraph.depth / 8);
        var positionZ = 0;

        // Turning 90 degrees around X lays the graph in the XY plane used by 2D scenes.
        var rotationX = 90;
        var rotationY = 0;
        var rotationZ = 0;

        gridGraph.center = new Vector3(positionX, positionY, positionZ);
        gridGraph.rotation = new Vector3(rotationX, rotationY, rotationZ);
        gridGraph.collision.use2D = true;
        // With use2D set, the sphere check tests a circle against 2D colliders on obstacleLayers
        // to mark nodes unwalkable.
        gridGraph.collision.type = ColliderType.Sphere;
        gridGraph.collision.mask = obstacleLayers;

        AstarPath.active.Scan();
    }

}
