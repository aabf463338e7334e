using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class DungeonTrapsTests
{
    static Transform Hero
    {
        get { return PlayerController.Instance.playerGO.transform; }
    }

    [Fact]
    public void ADarkRoomIsFoggedAndTheWindPushesTheHero()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        GameObject fog = FogOfWarController.Instance.transform.Find("BigLightedArea").gameObject;
        Assert.False(fog.activeSelf);

        Room dark = DungeonTests.Rooms.Single(room => room.isDark);
        Hero.position = dark.roomCells[0].GetComponent<RoomCell>().cellCenterPosition;
        run.Run("wait 30");
        Assert.True(fog.activeSelf);
        Hero.position = DungeonTests.Rooms[0].roomsCenterInWorldPosition;
        run.Run("wait 30");
        Assert.False(fog.activeSelf);

        WindyArea wind = DungeonTests.Rooms.SelectMany(room => room.roomCells).Select(cell => cell.GetComponent<RoomCell>().windyArea).First(area => area != null);
        Vector3 start = wind.transform.position;
        Hero.position = start;
        run.Run("wait 30");
        Vector2 blown = Hero.position - start;
        // The wind blows along its effector's force angle (InitArea leaves the area's direction field as it was).
        double angle = wind.GetComponent<AreaEffector2D>().forceAngle * System.Math.PI / 180;
        Assert.True(blown.x * System.Math.Cos(angle) + blown.y * System.Math.Sin(angle) > 1f, "blown " + blown + " at " + angle);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASlipperySurfaceTakesTheHerosGripUntilItLeaves()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
        float drag = body.drag;
        Object.Instantiate(Resources.Load<GameObject>("Traps/SlipperySurface"), Hero.position, Quaternion.identity);
        run.Run("wait 2");
        Assert.Equal(0f, body.drag);
        Assert.Equal(0f, body.mass);

        run.Run("hold Horizontal 1", "wait 90", "release Horizontal");
        Assert.Equal(drag, body.drag);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ATrappedBreakableReleasesEnemiesWhereItBroke()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        int enemies = Object.FindObjectsOfType<EnemyFitness>().Length;
        foreach (GameObject pot in GameObject.FindGameObjectsWithTag("Destroyable"))
        {
            pot.GetComponent<HealthSystem>().TakeDamage(10f, DamageType.Normal);
        }
        run.Run("wait 60");
        GameObject zone = Object.FindObjectsOfType<EffectZone>().Single().gameObject;
        Assert.Empty(GameObject.FindGameObjectsWithTag("Destroyable"));
        run.Run("wait 90");

        Assert.False(zone.activeSelf);
        Assert.Single(Object.FindObjectsOfType<EnemyFitness>(), enemy => Vector2.Distance(enemy.transform.position, zone.transform.position) < 2f);
        Assert.Equal(enemies + 1, Object.FindObjectsOfType<EnemyFitness>().Length);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFloorHidesItsPressurePlatesAmongTheBreakables()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        run.Run("wait 10");
        PressurePlate[] plates = Object.FindObjectsOfType<PressurePlate>();
        Assert.InRange(plates.Length, 1, 5);
        Assert.Equal(plates.Length, plates.Select(plate => plate.pressurePlateType).Distinct().Count());
        Assert.All(plates, plate => Assert.NotEqual(Vector3.zero, plate.transform.position));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACameraZoneBoundsTheCameraAndAChangeOfSightNarrowsTheHerosLight()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        Vector3 at = Hero.position;
        Object.Instantiate(Resources.Load<GameObject>("Traps/CameraZone"), at, Quaternion.identity);
        run.Run("wait 2");
        Assert.Equal(new Vector3(at.x - 8.5f, at.y - 3.5f, 0f), CameraController.Instance.minCameraPos);
        Assert.Equal(new Vector3(at.x + 8.5f, at.y + 3.5f, 0f), CameraController.Instance.maxCameraPos);

        GameObject light = FogOfWarController.Instance.transform.Find("SmallLightedArea").gameObject;
        Object.Instantiate(Resources.Load<GameObject>("Traps/ChangeSight"), at, Quaternion.identity);
        run.Run("wait 2");
        Assert.True(light.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABumperThrowsTheHeroAwayFromItsCentreAndABlackHoleShootsItOut()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        Vector3 start = Hero.position;
        Object.Instantiate(Resources.Load<GameObject>("Traps/Bumper"), start + new Vector3(0.5f, 0f), Quaternion.identity);
        run.Run("wait 30");
        Assert.True(start.x - Hero.position.x > 1f, "hero at " + Hero.position + " from " + start);

        start = Hero.position;
        Object.Instantiate(Resources.Load<GameObject>("Traps/BlackHole"), start, Quaternion.identity);
        run.Run("wait 30");
        Assert.True(Vector3.Distance(start, Hero.position) > 1f, "hero at " + Hero.position + " from " + start);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFloorHidesThePassageToItsSuperSecretRoomUnderABreakable()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        run.Run("wait 10");
        SuperSecretRoom room = DungeonController.Instance.generatedSuperSecretRooms.Single().GetComponent<SuperSecretRoom>();
        Teleporter passage = Object.FindObjectsOfType<Teleporter>().Single();
        Assert.Contains(GameObject.FindGameObjectsWithTag("Destroyable"), pot => pot.transform.position == passage.transform.position);

        Hero.position = passage.transform.position;
        run.Run("wait 2", "press Interact", "wait 120");
        Assert.Same(room, PlayerLocationController.Instance.CurrentRoom);
        Assert.True(room.GetComponent<BoxCollider2D>().bounds.Contains(Hero.position));
        Assert.Equal(room.maxCameraPosition, CameraController.Instance.maxCameraPos);
        Assert.Empty(Engine.Exceptions);
    }
}
