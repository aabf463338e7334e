using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class DungeonTests
{
    // A profile made in an earlier session, then a floor entered from the main menu.
    internal static GameRun InDungeon(int? seed = null)
    {
        var run = new GameRun();
        run.Run("type MainMenuCanvas/NameInput Ada", "call MainMenuController CreatePlayerProfile MainMenuCanvas/NameInput", "wait 1");
        run.Restart();
        Scenes.DungeonSeed = seed;
        try
        {
            run.Run("call MainMenuController ChangeSceneAsync Dungeon", "wait 10");
        }
        finally
        {
            Scenes.DungeonSeed = null;
        }
        return run;
    }

    internal static List<Room> Rooms
    {
        get { return DungeonController.Instance.generatedRooms.Select(room => room.GetComponent<Room>()).ToList(); }
    }

    internal static Room RoomAt(Vector3 position)
    {
        return Rooms.Single(room => room.roomCells.Any(cell => cell.GetComponent<BoxCollider2D>().bounds.Contains(position)));
    }

    [Fact]
    public void EnteringTheDungeonBuildsAFloorAroundTheHero()
    {
        using GameRun run = InDungeon();
        DungeonSO dungeonSO = DungeonController.Instance.dungeonSO;
        List<Room> rooms = Rooms;

        Assert.Same(Resources.Load<DungeonSO>("Dungeons/DungeonEasy"), dungeonSO);
        Assert.InRange(rooms.Count, dungeonSO.minNumberOfRoomsToGenerate, dungeonSO.maxNumberOfRoomsToGenerate - 1);
        Assert.Equal(RoomRole.StartingRoom, rooms[0].roomRole);
        Assert.Single(rooms, room => room.roomRole == RoomRole.BossRoom);
        Assert.Single(rooms, room => room.roomRole == RoomRole.SecretRoom);
        Assert.Single(rooms, room => room.roomRole == RoomRole.TreasureRoom);
        Assert.Single(rooms, room => room.roomLocked);
        Assert.Contains(rooms, room => room.roomContainsKey);
        Assert.Equal(rooms.Sum(room => room.positionsOccupiedByTheRoom.Count), DungeonController.Instance.takenDungeonGridPositions.Count);
        Assert.Equal(rooms.Sum(room => room.positionsOccupiedByTheRoom.Count), rooms.Sum(room => room.roomCells.Count));

        // Every room but the hidden secret one is reached from the start through the doors.
        var reached = new HashSet<Room> { rooms[0] };
        var open = new Queue<Room>(reached);
        while (open.Count > 0)
        {
            foreach (Door door in open.Dequeue().roomCells.SelectMany(cell => cell.GetComponent<RoomCell>().cellDoors).Select(door => door.GetComponent<Door>()))
            {
                if (reached.Add(door.targetRoom)) open.Enqueue(door.targetRoom);
            }
        }
        Assert.Equal(rooms.Where(room => room.roomRole != RoomRole.SecretRoom), rooms.Where(reached.Contains));

        Assert.Equal(rooms[0].roomsCenterInWorldPosition, PlayerController.Instance.playerGO.transform.position);
        Assert.Same(rooms[0], PlayerLocationController.Instance.CurrentRoom);
        Assert.Equal((Vector2)rooms[0].roomsCenterInWorldPosition, (Vector2)Object.FindObjectOfType<DungeonCameraController>().cameraParent.transform.position);
        GridGraph graph = NavMeshController.Instance.gridGraph;
        Assert.Equal(4 * (NavMeshController.Instance.navMeshMaxPos - NavMeshController.Instance.navMeshMinPos), new Vector2(graph.width, graph.depth));
        Assert.Single(DungeonController.Instance.lockedChests);
        Assert.Equal("basementDungeonBackgroundMusic", GameObject.Find("SoundController/BackgroundMusicSource").GetComponent<AudioSource>().clip.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSameSeedGivesTheSameFloor()
    {
        string Floor()
        {
            return string.Join(" ", Rooms.Select(room => room.name + ":" + room.roomRole + (room.roomLocked ? ":locked" : "")));
        }

        string first;
        using (GameRun run = InDungeon(7))
        {
            first = Floor();
            Assert.Equal(7, DungeonController.Instance.usedSeed);
        }
        using GameRun again = InDungeon(7);

        Assert.Equal(first, Floor());
        Assert.Empty(Engine.Exceptions);
    }

    // From the middle of its cell, holds the stick towards a door of the hero's room (its first plain door unless given) until the
    // hero is through it or stopped.
    internal static DoorTransitioner WalkThroughADoor(GameRun run, DoorTransitioner door = null)
    {
        Room start = PlayerLocationController.Instance.CurrentRoom;
        door ??= DungeonRoomClearTests.Doors(start).First(d => d.doorType == DoorType.NORMAL).GetComponent<DoorTransitioner>();
        Transform hero = PlayerController.Instance.playerGO.transform;
        hero.position = start.roomCells.Select(cell => cell.GetComponent<RoomCell>()).First(cell => cell.cellDoors.Contains(door.gameObject)).cellCenterPosition;
        bool vertical = door.doorTransitionDirection == DoorTransitionDirection.Up || door.doorTransitionDirection == DoorTransitionDirection.Down;
        HubTests.Walk(run, vertical ? "Vertical" : "Horizontal", () => vertical ? door.transform.position.y - hero.position.y : door.transform.position.x - hero.position.x);
        run.Run("wait 2");
        return door;
    }

    // Walks room by room through open doors to the room, slaying the enemies of each room on the way as it enters and taking
    // what they drop.
    internal static void WalkTo(GameRun run, Room room)
    {
        var cameThrough = new Dictionary<Room, Door> { { PlayerLocationController.Instance.CurrentRoom, null } };
        var open = new Queue<Room>(cameThrough.Keys);
        while (open.Count > 0)
        {
            foreach (Door door in DungeonRoomClearTests.Doors(open.Dequeue()))
            {
                if (door.doorType == DoorType.NORMAL && cameThrough.TryAdd(door.targetRoom, door)) open.Enqueue(door.targetRoom);
            }
        }
        var path = new List<Door>();
        for (Door door = cameThrough[room]; door != null; door = cameThrough[door.currentRoom])
        {
            path.Insert(0, door);
        }
        foreach (Door door in path)
        {
            WalkThroughADoor(run, door.GetComponent<DoorTransitioner>());
            DungeonRoomClearTests.Kill(DungeonRoomClearTests.Enemies(door.targetRoom));
            DungeonRoomClearTests.TakeTheLoot(run, door.targetRoom);
        }
    }

    [Fact]
    public void WalkingIntoAnOpenDoorTakesTheHeroToTheNextRoom()
    {
        using GameRun run = InDungeon(7);
        Room start = Rooms[0];
        DoorTransitioner door = WalkThroughADoor(run);
        Character hero = PlayerController.Instance.playerCharacter;

        Assert.Same(door.door.targetRoom, PlayerLocationController.Instance.CurrentRoom);
        Assert.True(hero.isInTransitionBetweenRooms);
        Assert.True((bool)hero.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("walkingThroughDoor").value);
        run.Run("wait 60");

        RoomCell cell = PlayerLocationController.Instance.CurrentCell;
        Assert.Same(door.door.targetRoom, cell.parentRoom);
        Assert.True(cell.GetComponent<BoxCollider2D>().bounds.Contains(hero.transform.position));
        Assert.False(hero.isInTransitionBetweenRooms);
        Assert.False((bool)hero.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("walkingThroughDoor").value);
        Assert.Equal(hero.staminaSystem.MaxStamina, hero.staminaSystem.CurrentStamina);
        Assert.Equal(cell.cellCenterPosition, MinimapController.Instance.minimapCamera.transform.position);
        Vector3 camera = Object.FindObjectOfType<DungeonCameraController>().cameraParent.transform.position;
        Assert.InRange(camera.x, cell.parentRoom.minCameraPosition.x - 0.1f, cell.parentRoom.maxCameraPosition.x + 0.1f);
        Assert.InRange(camera.y, cell.parentRoom.minCameraPosition.y - 0.1f, cell.parentRoom.maxCameraPosition.y + 0.1f);
        Assert.Equal(GameController.Instance.config.clearedRoomMinimapIconColor, start.roomDimensionMinimapIcon.GetComponent<SpriteRenderer>().color);
        Assert.Equal("Terra Dungeon", LevelInfoController.Instance.levelName.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HoldingTheStickAgainstAWallKeepsTheHeroInTheRoom()
    {
        // A starting room with no door above.
        using GameRun run = InDungeon(5);
        Transform cell = Rooms[0].roomCells[0].transform;
        run.Run("hold Vertical 1", "wait 180");

        // From the middle of the room up to the top wall, the cell's top row.
        Assert.True(Vector3.Distance(cell.position + new Vector3(11.5f, 11.5f), PlayerController.Instance.playerGO.transform.position) < 0.01f);
        Assert.Same(Rooms[0], PlayerLocationController.Instance.CurrentRoom);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AClosedDoorKeepsTheHeroInTheRoom()
    {
        using GameRun run = InDungeon(7);
        run.Run("call DoorController CloseAllDoors");
        DoorTransitioner door = WalkThroughADoor(run);

        Assert.Same(Rooms[0], PlayerLocationController.Instance.CurrentRoom);
        Assert.True(Vector2.Distance(door.transform.position, PlayerController.Instance.playerGO.transform.position) < 1.5f);
        Assert.Empty(Engine.Exceptions);
    }
}
