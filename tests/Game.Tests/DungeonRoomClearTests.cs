/*
 * Tests room clearing on seed 7. Entering a room shuts its doors until its enemies are slain. Each
 * cell's enemy difficulty stays within the floor's budget, and a room with a key has exactly one
 * enemy carrying it. Clearing the rooms reveals the secret room. Enemies, Doors, Kill and
 * TakeTheLoot are shared with the other dungeon tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class DungeonRoomClearTests
{
    internal static List<GameObject> Enemies(Room room)
    {
        // Destroyed enemies compare equal to null under Unity's overloaded ==, so slain ones are
        // left out and the list holds only those still present.
        return room.roomCells.SelectMany(cell => cell.GetComponent<RoomCell>().spawnedEnemies).Where(enemy => enemy != null).ToList();
    }

    internal static IEnumerable<Door> Doors(Room room)
    {
        return room.roomCells.SelectMany(cell => cell.GetComponent<RoomCell>().cellDoors).Select(door => door.GetComponent<Door>());
    }

    internal static void Kill(IEnumerable<GameObject> enemies)
    {
        // ToList takes a fixed copy before any damage is dealt, so a lazy query passed in is
        // evaluated once.
        foreach (GameObject enemy in enemies.ToList())
        {
            // Flat damage: an enemy just hit (by a trap or another's claws) is immortal for a moment.
            enemy.GetComponent<HealthSystem>().TakeFlatDamage(1000f);
        }
    }

    // Once the room's slain enemies are gone and its doors open, stands on each coin and heart they dropped.
    internal static void TakeTheLoot(GameRun run, Room room)
    {
        run.Run("wait 200");
        Transform hero = PlayerController.Instance.playerGO.transform;
        // Only loot lying inside the given room is visited, and two frames on each spot let the
        // hero pick it up.
        foreach (Component loot in Object.FindObjectsOfType<Valuable>().Concat<Component>(Object.FindObjectsOfType<HealingCollectable>())
            .Where(l => DungeonTests.RoomAt(l.transform.position) == room))
        {
            hero.position = loot.transform.position;
            run.Run("wait 2");
        }
    }

    [Fact]
    public void EnteringARoomLocksItsDoorsUntilItsEnemiesAreSlain()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        DoorTransitioner door = DungeonTests.WalkThroughADoor(run);
        Room room = door.door.targetRoom;
        // The way back is the door of the new room whose target is the room the hero came from.
        DoorTransitioner back = Doors(room).First(d => d.targetRoom == door.door.currentRoom).GetComponent<DoorTransitioner>();
        int cleared = 0;
        // Counting the cleared events lets the test show the event fires exactly once, and only
        // after the kills.
        room.OnRoomClearedEvent.AddListener(() => cleared++);
        run.Run("wait 60");
        Vector3 entered = PlayerController.Instance.playerGO.transform.position;

        List<GameObject> enemies = Enemies(room);
        Assert.NotEmpty(enemies);
        Assert.All(enemies, enemy => Assert.True(enemy.activeInHierarchy));
        Assert.All(Doors(room), d => Assert.False(d.Passable));
        Assert.Equal(0, cleared);
        // Walking into the shut door back leaves the hero in the room.
        DungeonTests.WalkThroughADoor(run, back);
        Assert.Same(room, PlayerLocationController.Instance.CurrentRoom);
        // A step back from the shut door, to walk into it again once it opens.
        HubTests.WalkTo(run, entered);

        Kill(enemies);
        // The wait lasts 200 frames, so the slain bodies are gone before the doors and counters
        // are checked.
        run.Run("wait 200");

        Assert.Equal(0, room.numOfAliveEnemiesInRoom);
        Assert.All(Doors(room), d => Assert.True(d.Passable));
        Assert.Equal(1, cleared);
        DungeonTests.WalkThroughADoor(run, back);
        Assert.Same(door.door.currentRoom, PlayerLocationController.Instance.CurrentRoom);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EachRoomGetsEnemiesUpToItsBudgetOneCarryingTheKeyAndClearingAllRevealsTheSecretRoom()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        List<Room> rooms = DungeonTests.Rooms;
        DungeonSO dungeonSO = DungeonController.Instance.dungeonSO;
        // The per-cell budget is the largest item value in the maxDifficultyLimitPerRoom table.
        // Each cell's summed enemy difficulty must reach it and may exceed it by at most 4; for
        // example, with a limit of 10 a cell sums to 10 to 14.
        int limit = dungeonSO.maxDifficultyLimitPerRoom.lootDropItems.Max(item => item.item);

        // The starting room spawns no enemies.
        Assert.Empty(Enemies(rooms[0]));
        foreach (Room room in rooms.Skip(1))
        {
            foreach (RoomCell cell in room.roomCells.Select(c => c.GetComponent<RoomCell>()))
            {
                int difficulty = cell.spawnedEnemies.Sum(enemy => enemy.GetComponent<EnemyFitness>().GetEnemyDifficulty());
                Assert.InRange(difficulty, limit, limit + 4);
                // Spawned enemies stay inactive until their room is entered.
                Assert.All(cell.spawnedEnemies, enemy => Assert.False(enemy.activeSelf));
            }
            GameObject key = PlayerKeyController.Instance.keyPrefab;
            // Counts the enemies whose drop list holds the key prefab: one in a room marked to
            // hold a key, none elsewhere.
            Assert.Equal(room.roomContainsKey ? 1 : 0, Enemies(room).Count(enemy => enemy.GetComponent<LootDropper>().lootObjectsToDrop.Contains(key)));
        }

        Room secret = rooms.Single(room => room.roomRole == RoomRole.SecretRoom);
        Assert.False(secret.roomDimensionMinimapIcon.activeSelf);
        DoorTransitioner door = DungeonTests.WalkThroughADoor(run);
        run.Run("wait 60");
        foreach (Room room in rooms.Where(room => room != door.door.targetRoom))
        {
            // The enemies of the rooms not entered are destroyed outright, and only the entered
            // room's enemies are slain by damage.
            Enemies(room).ForEach(Object.Destroy);
        }
        Kill(Enemies(door.door.targetRoom));
        run.Run("wait 200");

        // The reveal also shows the secret room's minimap icon and adds a door leading into it.
        Assert.True(DungeonController.Instance.secretRevaled);
        Assert.True(secret.roomDimensionMinimapIcon.activeSelf);
        Assert.Contains(rooms.SelectMany(Doors), d => d.targetRoom == secret);
        Assert.Empty(Engine.Exceptions);
    }
}
