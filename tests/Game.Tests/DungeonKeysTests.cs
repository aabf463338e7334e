/*
 * Tests golden and silver keys on seeded floors: picking a key up, unlocking a locked door, taking
 * the silver key from the treasure room's Pandora chest to open the floor's locked chest, and
 * keeping doors and chests shut without their key. The helpers place the hero by setting its
 * transform directly, then finish the approach with held input so the game's own movement and
 * interaction run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class DungeonKeysTests
{
    static Transform Hero
    {
        get { return PlayerController.Instance.playerGO.transform; }
    }

    // Drops a key at the hero's feet, as a slain key holder does, and picks it up.
    static void PickUpKey(GameRun run, string key)
    {
        // The key prefab is loaded from Resources and placed at the hero's position. Interact is
        // pressed two frames later, and one more frame passes before callers check the count and
        // HUD.
        Object.Instantiate(Resources.Load<GameObject>("Keys/" + key), Hero.position, Quaternion.identity);
        run.Run("wait 2", "press Interact", "wait 1");
    }

    static LockedDoor WalkUpToALockedDoor(GameRun run)
    {
        return WalkUpToADoor<LockedDoor>(run);
    }

    // Puts the hero in the room in front of the first door of that kind, slays the room's enemies, then walks up to the door.
    internal static T WalkUpToADoor<T>(GameRun run) where T : Component
    {
        // Searches the doors of every cell of every room in generation order and takes the first
        // that carries a T component. First throws if the floor has no such door.
        Door door = DungeonTests.Rooms.SelectMany(room => room.roomCells).SelectMany(cell => cell.GetComponent<RoomCell>().cellDoors)
            .Where(d => d.GetComponent<T>() != null).Select(d => d.GetComponent<Door>()).First();
        // This is the direction from the middle of the door's own cell to the door. Placing the
        // hero four units back along it puts the hero inside the room. For example, a cell centre
        // of (0,0) and a door at (0,11) give an inward of (0,1) and put the hero at (0,7).
        Vector3 inward = door.transform.position - door.currentRoom.roomCells.First(cell => cell.GetComponent<RoomCell>().cellDoors.Contains(door.gameObject)).GetComponent<RoomCell>().cellCenterPosition;
        inward = inward.normalized;
        Hero.position = door.transform.position - inward * 4f;
        run.Run("wait 70");
        // A slain enemy's body stays 3 s.
        DungeonRoomClearTests.Kill(DungeonRoomClearTests.Enemies(door.currentRoom));
        // This is the same 200-frame wait that DungeonRoomClearTests uses before a cleared room's
        // doors are open.
        run.Run("wait 200");
        // The room's enemies may have knocked the hero about.
        Hero.position = door.transform.position - inward * 4f;
        // The larger component of the direction decides the axis, and its sign gives the stick
        // value. For example, an inward of (0.2,-0.98) holds Vertical -1 for 45 frames, into the
        // door.
        bool vertical = Mathf.Abs(inward.y) > Mathf.Abs(inward.x);
        string axis = vertical ? "Vertical" : "Horizontal";
        run.Run("hold " + axis + " " + (vertical ? System.Math.Sign(inward.y) : System.Math.Sign(inward.x)), "wait 45", "release " + axis, "wait 1");
        // Callers get the T component, and door.door reaches the Door on the same object.
        return door.GetComponent<T>();
    }

    [Fact]
    public void AGoldenKeyUnlocksTheLockedRoomAndTakesTheHeroThrough()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        PickUpKey(run, "GoldenKey");

        Assert.Equal(1, PlayerKeyController.Instance.NumOfGoldenKeys);
        Assert.Contains("text _Canvas/HUDPanel/NumberPanel/GoldenKeyPanel/GoldenKeyText: 1", run.Output);
        LockedDoor door = WalkUpToALockedDoor(run);
        // The 60 frames cover the passage into the next room once the door opens.
        run.Run("press Interact", "wait 60");

        Room lockedRoom = door.door.targetRoom;
        Assert.Same(lockedRoom, PlayerLocationController.Instance.CurrentRoom);
        // The unlock spends the golden key.
        Assert.Equal(0, PlayerKeyController.Instance.NumOfGoldenKeys);
        // Every door leading into the locked room, from any room, ends up unlocked and passable,
        // not only the one the hero used.
        Assert.All(DungeonTests.Rooms.SelectMany(room => room.roomCells).SelectMany(cell => cell.GetComponent<RoomCell>().cellDoors)
            .Select(d => d.GetComponent<Door>()).Where(d => d.targetRoom == lockedRoom), d => Assert.True(d.alreadyUnlocked && d.Passable));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePandoraChestOfTheTreasureRoomHoldsASilverKeyThatOpensTheFloorsLockedChest()
    {
        using GameRun run = DungeonTests.InDungeonWhere(2, () => DungeonTests.WayTo(DungeonTests.Rooms.Single(room => room.roomRole == RoomRole.TreasureRoom)) != null
            && DungeonTests.WayTo(DungeonTests.RoomAt(DungeonController.Instance.lockedChests.Single().transform.position)) != null);
        Room treasureRoom = DungeonTests.Rooms.Single(room => room.roomRole == RoomRole.TreasureRoom);
        DungeonTests.WalkTo(run, treasureRoom);
        ItemChestTests.OpenAndTake(run, treasureRoom.GetComponentInChildren<PandoraChest>());
        run.Run("wait 80");
        // The silver key comes out of the Pandora chest.
        Assert.Equal(1, PlayerKeyController.Instance.NumOfSilverKeys);
        // What the chest let out.
        DungeonRoomClearTests.Kill(Object.FindObjectsOfType<EnemyFitness>().Select(enemy => enemy.gameObject));

        LockedChest chest = DungeonController.Instance.lockedChests.Single().GetComponent<LockedChest>();
        DungeonTests.WalkTo(run, DungeonTests.RoomAt(chest.transform.position));
        ItemChestTests.OpenAndTake(run, chest);

        Assert.True(chest.chestOpened);
        Assert.Equal(0, PlayerKeyController.Instance.NumOfSilverKeys);
        // Opening the locked chest spends the silver key and leaves the hero holding one golden
        // key.
        Assert.Equal(1, PlayerKeyController.Instance.NumOfGoldenKeys);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LockedDoorsAndChestsStayShutWithoutTheirKey()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        LockedDoor door = WalkUpToALockedDoor(run);
        Room room = PlayerLocationController.Instance.CurrentRoom;
        run.Run("press Interact", "wait 60");

        Assert.Same(room, PlayerLocationController.Instance.CurrentRoom);
        // With no golden key, Interact neither unlocks the door nor makes it passable.
        Assert.False(door.door.alreadyUnlocked || door.door.Passable);

        // The chest is placed 1.5 units to the hero's left, so holding left for 30 frames brings
        // the hero to it.
        var chest = Object.Instantiate(Resources.Load<GameObject>("Chests/LockedChest"), Hero.position + Vector3.left * 1.5f, Quaternion.identity).GetComponent<LockedChest>();
        PickUpKey(run, "GoldenKey");
        run.Run("hold Horizontal -1", "wait 30", "release Horizontal", "press Interact", "wait 1");
        // A golden key alone does not open a locked chest.
        Assert.False(chest.chestOpened);

        PickUpKey(run, "SilverKey");
        // The hero steps right and then back left, ending against the chest again before pressing
        // Interact.
        run.Run("hold Horizontal 1", "wait 30", "hold Horizontal -1", "wait 30", "release Horizontal", "press Interact", "wait 1");
        Assert.True(chest.chestOpened);
        Assert.Equal(0, PlayerKeyController.Instance.NumOfSilverKeys);
        Assert.Empty(Engine.Exceptions);
    }
}
