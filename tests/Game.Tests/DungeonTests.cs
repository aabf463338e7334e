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

    // The room that holds a place on the floor's plane, if any does.
    internal static Room RoomAt(Vector3 place)
    {
        return Rooms.FirstOrDefault(room => room.roomCells.Any(cell =>
        {
            Bounds bounds = cell.GetComponent<BoxCollider2D>().bounds;
            return bounds.Contains(new Vector3(place.x, place.y, bounds.center.z));
        }));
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

    // The doors that lead from the hero's room to a room, none of them locked or a boss's and none into a room whose wind would
    // blow the hero back through the door; null where none do.
    internal static List<Door> WayTo(Room room)
    {
        var cameThrough = new Dictionary<Room, Door> { { PlayerLocationController.Instance.CurrentRoom, null } };
        var open = new Queue<Room>(cameThrough.Keys);
        while (open.Count > 0)
        {
            foreach (Door door in DungeonRoomClearTests.Doors(open.Dequeue()))
            {
                if (door.doorType == DoorType.NORMAL && door.targetRoom.roomCells.All(cell => cell.GetComponent<RoomCell>().windyArea == null)
                    && cameThrough.TryAdd(door.targetRoom, door)) open.Enqueue(door.targetRoom);
            }
        }
        if (room == null || !cameThrough.ContainsKey(room)) return null;
        var way = new List<Door>();
        for (Door door = cameThrough[room]; door != null; door = cameThrough[door.currentRoom])
        {
            way.Insert(0, door);
        }
        return way;
    }

    // Walks room by room through open doors to the room, slaying the enemies of each room on the way as it enters and taking what
    // they drop (the room's own enemies may be spared); through a room with none, it only waits until it is through the door.
    internal static void WalkTo(GameRun run, Room room, bool spareItsEnemies = false)
    {
        foreach (Door door in WayTo(room))
        {
            WalkThroughADoor(run, door.GetComponent<DoorTransitioner>());
            List<GameObject> enemies = DungeonRoomClearTests.Enemies(door.targetRoom);
            if (enemies.Count == 0 || spareItsEnemies && door.targetRoom == room)
            {
                run.Run("wait 60");
                continue;
            }
            DungeonRoomClearTests.Kill(enemies);
            DungeonRoomClearTests.TakeTheLoot(run, door.targetRoom);
        }
    }

    // Enters floors seed after seed, from the first given, until one fits (what a floor places may lie behind a locked door or the
    // boss's); the first seed is one known to fit, so that a test builds one floor while the data stays as it is. A seed step of 0
    // makes the first seed's floor again, for what an unseeded draw decides.
    internal static GameRun InDungeonWhere(int firstSeed, System.Func<bool> fits, int seedStep = 1)
    {
        for (int tries = 0; tries < 40; tries++)
        {
            GameRun run = InDungeon(firstSeed + tries * seedStep);
            run.Run("wait 10");
            if (fits()) return run;
            run.Dispose();
        }
        throw new Xunit.Sdk.XunitException("No floor of seeds " + firstSeed + " to " + (firstSeed + 39 * seedStep) + " fits");
    }

    // Puts the hero two units beside a place in its room, on the side of its cell's middle, and holds the stick towards the
    // place (-1 or 1, which it returns) for some frames (60 reach it).
    internal static int WalkUpTo(GameRun run, Vector3 place, int frames)
    {
        int toward = place.x < PlayerLocationController.Instance.CurrentCell.cellCenterPosition.x ? -1 : 1;
        PlayerController.Instance.playerGO.transform.position = place - new Vector3(2f * toward, 0f);
        run.Run("hold Horizontal " + toward, "wait " + frames, "release Horizontal", "wait 1");
        return toward;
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
        using GameRun run = InDungeonWhere(2, () => DungeonRoomClearTests.Doors(Rooms[0]).All(door => door.GetComponent<DoorTransitioner>().doorTransitionDirection != DoorTransitionDirection.Up));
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
