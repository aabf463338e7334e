/*
 * Tests dungeon traps and special rooms in a headless game. Each test enters a generated floor
 * through DungeonTests, then moves the hero either by setting its transform directly or by holding
 * inputs. It advances frames with "wait" commands and checks the game objects the traps affect.
 * Every test ends by requiring that Engine.Exceptions stayed empty. Traps are either spawned from
 * Resources prefabs at the hero or found among the generated rooms. The two super secret room
 * tests share InTheSuperSecretRoom, and WaitUntil lets the hero walk until a condition holds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class DungeonTrapsTests
{
    /// <summary>
    /// Read afresh on each access from the PlayerController singleton, so it follows the player
    /// object of the run currently in play.
    /// </summary>
    static Transform Hero
    {
        get { return PlayerController.Instance.playerGO.transform; }
    }

    [Fact]
    public void ADarkRoomIsFoggedAndTheWindPushesTheHero()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        // The active state of this child of the fog-of-war controller tells whether the hero is in
        // a dark room; outside one it starts inactive.
        GameObject fog = FogOfWarController.Instance.transform.Find("BigLightedArea").gameObject;
        Assert.False(fog.activeSelf);

        // Single throws unless the floor has exactly one dark room, so this test depends on the
        // floor it was given.
        Room dark = DungeonTests.Rooms.Single(room => room.isDark);
        // Teleports the hero onto the first cell of the dark room; the 30 frames let the fog
        // controller react.
        Hero.position = dark.roomCells[0].GetComponent<RoomCell>().cellCenterPosition;
        run.Run("wait 30");
        Assert.True(fog.activeSelf);
        // Back at the first room's centre the big lighted area must be switched off again.
        Hero.position = DungeonTests.Rooms[0].roomsCenterInWorldPosition;
        run.Run("wait 30");
        Assert.False(fog.activeSelf);

        // Takes the first windy area over every cell of every room; First throws if no cell has
        // one.
        WindyArea wind = DungeonTests.Rooms.SelectMany(room => room.roomCells).Select(cell => cell.GetComponent<RoomCell>().windyArea).First(area => area != null);
        Vector3 start = wind.transform.position;
        Hero.position = start;
        run.Run("wait 30");
        Vector2 blown = Hero.position - start;
        // The wind blows along its effector's force angle (InitArea leaves the area's direction field as it was).
        double angle = wind.GetComponent<AreaEffector2D>().forceAngle * System.Math.PI / 180;
        // Projects the displacement onto the unit vector of the force angle. For example,
        // forceAngle 90 gives π/2, so only blown.y counts, and the hero must have moved more than
        // one unit along the wind.
        Assert.True(blown.x * System.Math.Cos(angle) + blown.y * System.Math.Sin(angle) > 1f, "blown " + blown + " at " + angle);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASlipperySurfaceTakesTheHerosGripUntilItLeaves()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
        // Saved before the surface acts so the test can require exactly this value back once the
        // hero leaves it.
        float drag = body.drag;
        // The surface is spawned under the hero, and two frames are enough for it to take both
        // drag and mass down to zero.
        Object.Instantiate(Resources.Load<GameObject>("Traps/SlipperySurface"), Hero.position, Quaternion.identity);
        run.Run("wait 2");
        Assert.Equal(0f, body.drag);
        Assert.Equal(0f, body.mass);

        // Ninety frames of walking right carry the hero off the surface, which must restore the
        // saved drag; mass is not checked afterwards.
        run.Run("hold Horizontal 1", "wait 90", "release Horizontal");
        Assert.Equal(drag, body.drag);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATrappedBreakableTheHeroBreaksReleasesAnEnemyInAZoneTheHeroStandsIn()
    {
        // The trapped breakable keeps its place among the taken ones, where no passage or plate lies.
        static GameObject TrappedPot()
        {
            // Single throws unless exactly one destroyable sits on a taken position with no
            // teleporter or pressure plate at the same spot. Unity's Vector3 == compares with a
            // small tolerance.
            return GameObject.FindGameObjectsWithTag("Destroyable").Single(pot => DungeonController.Instance.takenPositions.Contains(pot.transform.position)
                && !Object.FindObjectsOfType<Teleporter>().Concat<Component>(Object.FindObjectsOfType<PressurePlate>()).Any(c => c.transform.position == pot.transform.position));
        }
        using GameRun run = DungeonTests.InDungeonWhere(4, () => DungeonTests.WayTo(DungeonTests.RoomAt(TrappedPot().transform.position)) != null);
        Vector3 at = TrappedPot().transform.position;
        DungeonTests.WalkTo(run, DungeonTests.RoomAt(at));
        // Counted once the hero is in the room and before the blow, so the later +1 can only be
        // the released enemy.
        int enemies = Object.FindObjectsOfType<EnemyFitness>().Length;
        DungeonTests.WalkUpTo(run, at, 30);
        // The melee attack breaks the breakable, and ten frames are given for the effect zone to
        // appear.
        run.Run("press MeleeAttack", "wait 10");

        // Single also requires that this is the only effect zone in the scene.
        EffectZone zone = Object.FindObjectsOfType<EffectZone>().Single();
        Assert.Equal(at, zone.transform.position);
        // The hero, beside the breakable, stands in the zone.
        Assert.InRange(Vector2.Distance(Hero.position, at), 0.5f, 1.5f);
        // After 150 frames the zone must be gone, and exactly one enemy must stand within 2 units
        // of where the breakable was.
        run.Run("wait 150");
        Assert.False(zone.gameObject.activeSelf);
        Assert.Single(Object.FindObjectsOfType<EnemyFitness>(), enemy => Vector2.Distance(enemy.transform.position, at) < 2f);
        Assert.Equal(enemies + 1, Object.FindObjectsOfType<EnemyFitness>().Length);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFloorHidesItsPressurePlatesAmongTheBreakables()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        // Ten frames pass before the search so that the plates are placed.
        run.Run("wait 10");
        PressurePlate[] plates = Object.FindObjectsOfType<PressurePlate>();
        // A floor must have between one and five plates. Distinct types must equal the count, so
        // no two plates share a type, and no plate may be left at the origin.
        Assert.InRange(plates.Length, 1, 5);
        Assert.Equal(plates.Length, plates.Select(plate => plate.pressurePlateType).Distinct().Count());
        Assert.All(plates, plate => Assert.NotEqual(Vector3.zero, plate.transform.position));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InTheSuperSecretRoomAChangeOfSightNarrowsTheHerosLightAndACameraZoneHoldsTheCamera()
    {
        using GameRun run = InTheSuperSecretRoom();
        // Single requires exactly one generated super secret room.
        SuperSecretRoom room = DungeonController.Instance.generatedSuperSecretRooms.Single().GetComponent<SuperSecretRoom>();
        GameObject light = FogOfWarController.Instance.transform.Find("SmallLightedArea").gameObject;
        Bounds sight = room.GetComponentInChildren<ChangeSight>().GetComponent<Collider2D>().bounds;
        Bounds zone = room.GetComponentInChildren<CameraZone>().GetComponent<Collider2D>().bounds;
        Assert.False(light.activeSelf);
        // The hero starts left of the sight trigger, which lies wholly left of the camera zone, so
        // walking right crosses the trigger first.
        Assert.True(Hero.position.x < sight.min.x && sight.max.x < zone.min.x);

        run.Run("hold Horizontal 1");
        // Crossing the trigger's right edge must switch the small lighted area on.
        WaitUntil(run, () => Hero.position.x > sight.max.x);
        Assert.True(light.activeSelf);
        // The hero walks one unit past the zone's left edge so it is inside the collider. The 60
        // further frames let the camera settle.
        WaitUntil(run, () => Hero.position.x > zone.min.x + 1f);
        run.Run("release Horizontal", "wait 60");
        Assert.False(light.activeSelf);
        // The zone pins the camera: minimum and maximum both equal its centre at z 0, and the
        // camera parent sits on that centre in x and y.
        Assert.Equal(new Vector3(zone.center.x, zone.center.y, 0f), CameraController.Instance.minCameraPos);
        Assert.Equal(CameraController.Instance.minCameraPos, CameraController.Instance.maxCameraPos);
        Assert.Equal((Vector2)zone.center, (Vector2)CameraController.Instance.cameraParent.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Advances one frame at a time until the condition holds or 900 frames pass. It does not fail
    /// on timeout; the caller's next assert does.
    /// </summary>
    static void WaitUntil(GameRun run, System.Func<bool> condition)
    {
        for (int frame = 0; frame < 900 && !condition(); frame++)
        {
            run.Run("wait 1");
        }
    }

    [Fact]
    public void ABumperThrowsTheHeroAwayFromItsCentreAndABlackHoleShootsItOut()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        Vector3 start = Hero.position;
        // The bumper is placed half a unit to the hero's right, so the hero must end more than one
        // unit left of where it started.
        Object.Instantiate(Resources.Load<GameObject>("Traps/Bumper"), start + new Vector3(0.5f, 0f), Quaternion.identity);
        run.Run("wait 30");
        Assert.True(start.x - Hero.position.x > 1f, "hero at " + Hero.position + " from " + start);

        start = Hero.position;
        // The black hole sits on the hero. Only the distance travelled is checked, not its
        // direction.
        Object.Instantiate(Resources.Load<GameObject>("Traps/BlackHole"), start, Quaternion.identity);
        run.Run("wait 30");
        Assert.True(Vector3.Distance(start, Hero.position) > 1f, "hero at " + Hero.position + " from " + start);
        Assert.Empty(Engine.Exceptions);
    }

    // Enters a floor whose passage to the super secret room lies in a room that open doors lead to, walks there and takes it.
    static GameRun InTheSuperSecretRoom()
    {
        GameRun run = DungeonTests.InDungeonWhere(21, () => DungeonTests.WayTo(DungeonTests.RoomAt(Object.FindObjectOfType<Teleporter>().transform.position)) != null);
        // Single requires exactly one teleporter on the accepted floor.
        Teleporter passage = Object.FindObjectsOfType<Teleporter>().Single();
        // The passage is hidden under a destroyable at the same position.
        Assert.Contains(GameObject.FindGameObjectsWithTag("Destroyable"), pot => pot.transform.position == passage.transform.position);
        DungeonTests.WalkTo(run, DungeonTests.RoomAt(passage.transform.position));
        // After walking into the room the hero is set exactly on the passage. Two frames let the
        // trigger register, Interact takes it, and 120 frames cover the move.
        Hero.position = passage.transform.position;
        run.Run("wait 2", "press Interact", "wait 120");
        // The caller owns the run and disposes of it with using.
        return run;
    }

    [Fact]
    public void APassageUnderABreakableLeadsIntoTheSuperSecretRoomWhereTheSecretStatueStands()
    {
        using GameRun run = InTheSuperSecretRoom();
        SuperSecretRoom room = DungeonController.Instance.generatedSuperSecretRooms.Single().GetComponent<SuperSecretRoom>();
        // The location controller, the room's box collider and the camera's maximum must all agree
        // that the hero is now in this room.
        Assert.Same(room, PlayerLocationController.Instance.CurrentRoom);
        Assert.True(room.GetComponent<BoxCollider2D>().bounds.Contains(Hero.position));
        Assert.Equal(room.maxCameraPosition, CameraController.Instance.maxCameraPos);

        Secret statue = room.GetComponentInChildren<Secret>();
        DungeonTests.WalkUpTo(run, statue.transform.position, 40);
        run.Run("press Interact", "wait 40");
        // With no starting perk of its kind the statue opens as a chest.
        Assert.True(statue.GetComponent<Chest>().chestOpened);
        // Once opened, the statue's Reward child is inactive.
        Assert.False(statue.transform.Find("Reward").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
