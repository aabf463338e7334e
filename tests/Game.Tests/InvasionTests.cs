/*
 * Exercises the invasion mode. InInvasion builds a profile through HubTests.WithProfile, writes
 * bosses killed, gold and bought blueprints into it, seeds Unity's random generator and loads the
 * Invasion scene. Tests read the phase through In, which asks InvasionController's FSM. They drive
 * play with Cancel to start a wave, ToggleBuildMode for the build shop, Dash to build,
 * RangedAttack to sell and Interact to browse. HUD changes are checked as "text" lines in the
 * run's output. ClearWave destroys a wave's enemies directly instead of fighting them. The tests
 * take waves[0] as the wave in play, and after the first is cleared only one remains.
 */
using System.Linq;
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;

public class InvasionTests
{
    // A profile made in an earlier session, then the invasion entered from the main menu, past its
    // intro messages into the build phase.
    internal static GameRun InInvasion(int bossesKilled = 0, int gold = 0, params string[] blueprintsBought)
    {
        GameRun run = HubTests.WithProfile();
        PlayerProfile profile = PlayerProfileController.Instance.currentPlayerProfile;
        profile.currentBossesKilled = bossesKilled;
        profile.currentGold = gold;
        // Marks a blueprint bought by setting its progress to its unlock price. Requested names
        // not in the database are filtered out.
        foreach (ShopItem blueprint in Resources.Load<ShopDatabaseGO>("DBs/Blueprints").shopItems.Where(item => blueprintsBought.Contains(item.itemName)))
        {
            profile.progressByShopItem[blueprint.itemName] = blueprint.unlockPrice;
        }
        // The same waves each time: their invaders are drawn at random from goblins, skeletons and shamans.
        Random.InitState(1);
        // 720 frames carry the run past the invasion's intro messages into the build phase.
        run.Run("call MainMenuController ChangeSceneAsync Invasion", "wait 720");
        return run;
    }

    static InvasionFSM Fsm
    {
        get { return InvasionController.Instance.invasionFSM; }
    }

    static bool In(InvasionState state)
    {
        // Compares the current state object with the one registered for the given enum value.
        return Fsm.currentState == Fsm.stateByName[state];
    }

    // Lets the whole current wave spawn, then removes its enemies as the hero's blows would.
    static void ClearWave(GameRun run)
    {
        Wave wave = Fsm.waves[0];
        // Waits 60 frames per enemy plus one extra per subwave. For example, subwaves of 3 and 2
        // give 60 × (4 + 3) = 420 frames.
        run.Run("wait " + 60 * wave.subwaves.Sum(subwave => subwave.amount + 1));
        // ToList copies the enemies before any is destroyed. Object.Destroy takes effect later,
        // hence the two frames that follow.
        wave.subwaves.SelectMany(subwave => subwave.spawnedEnemies).ToList().ForEach(Object.Destroy);
        run.Run("wait 2");
    }

    [Fact]
    public void TheInvasionBuildsItsMapAroundTheBaseAndCancelStartsTheFirstWave()
    {
        using GameRun run = InInvasion();
        InvasionController invasion = InvasionController.Instance;

        // With no bosses killed the easy invasion is picked. The test expects a winter biome, 5
        // room cells and the hero one unit above the base.
        Assert.Same(Resources.Load<InvasionSO>("Invasions/InvasionEasy"), invasion.invasionSO);
        Assert.Equal(BiomeType.Winter, invasion.biomeType);
        Assert.Equal(5, invasion.roomCells.Count);
        Vector3 basePosition = GameObject.FindGameObjectWithTag("Base").transform.position;
        Assert.Equal(basePosition + Vector3.up, PlayerController.Instance.playerGO.transform.position);
        Assert.Equal(2, Fsm.waves.Count);
        // Every subwave of both waves must spawn from the single enemy spawner.
        Assert.All(Fsm.waves.SelectMany(wave => wave.subwaves), subwave => Assert.Same(invasion.enemySpawners.Single(), subwave.spawnPoint));
        Assert.NotNull(NavMeshController.Instance.gridGraph);
        Assert.Contains("text _Canvas/HUDPanel/NumberPanel/PortalLifePanel/PortalText: 3", run.Output);
        Assert.Contains("Message: 2 Waves of Enemies are invading!", run.Output);
        // The run starts in the build phase with three portal lives and every build slot open.
        Assert.True(In(InvasionState.Build));
        Assert.All(BuildController.Instance.buildSlots, slot => Assert.False(slot.locked));

        // Cancel in the build phase starts the first wave. After 60 frames its first enemy must be
        // active within 2 units of the spawner, and all slots are locked.
        run.Run("press Cancel", "wait 60");
        Assert.True(In(InvasionState.Wave));
        Assert.Contains("text _Canvas/HUDPanel/NumberPanel/WavePanel/WaveText: 1/2", run.Output);
        GameObject enemy = Fsm.waves[0].spawnedEnemies.First();
        Assert.True(enemy.activeSelf);
        Assert.InRange(Vector3.Distance(invasion.enemySpawners[0].transform.position, enemy.transform.position), 0f, 2f);
        Assert.All(BuildController.Instance.buildSlots, slot => Assert.True(slot.locked));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AClearedWaveGoesBackToBuildingAndTheLastOneWinsAndOpensTheExit()
    {
        using GameRun run = InInvasion(gold: 20);
        // With 20 gold this opens the shop, builds on the default slot with Dash and closes it.
        // Gold drops to 0, so the turret costs 20.
        run.Run("press ToggleBuildMode", "wait 2", "press Dash", "wait 1", "press ToggleBuildMode", "wait 1");
        GameObject turret = BuildController.Instance.buildSlots[0].currentBuiltObject;
        Assert.Equal(0, GoldController.Instance.GetGold());
        run.Run("press Cancel");
        ClearWave(run);

        Assert.True(In(InvasionState.Build));
        Assert.Single(Fsm.waves);
        // The second wave starts on its own after the countdown.
        Assert.True(HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/TimerPanel").activeSelf);
        // 1810 frames let the countdown run out and start the second wave.
        run.Run("wait 1810");
        Assert.True(In(InvasionState.Wave));
        Assert.Contains("text _Canvas/HUDPanel/NumberPanel/WavePanel/WaveText: 2/2", run.Output);
        // GameObject.Find returns only active objects. It finds the blockade during the wave, and
        // returns null once the waves are won.
        Assert.True(GameObject.Find("Blockade").activeSelf);

        ClearWave(run);
        Assert.True(In(InvasionState.Win));
        Assert.Contains("Message: You've defeated all the enemies!", run.Output);
        Assert.True(GameObject.Find("Blockade") == null);
        // The buildings are sold for half their price.
        run.Run("wait 1");
        Assert.True(turret == null);
        // The 20-gold turret sells back for 10.
        Assert.Equal(10, GoldController.Instance.GetGold());

        // The stairs behind the blockade lead on to a dungeon floor.
        HubTests.WalkTo(run, Object.FindObjectOfType<StairsToLowerLevel>().transform.position);
        run.Run("wait 2", "press Interact", "wait 10");
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.invasionCleared);
        // As after the hub's portal: a floor whose cells hold no enemies fails to pick enemies to buff.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheGoldTheFirstWavesInvadersDropAtTheBaseBuildsATurret()
    {
        using GameRun run = InInvasion();
        Transform hero = PlayerController.Instance.playerGO.transform;
        // Kept so the hero can go back to its spot at the base to build.
        Vector3 post = hero.position;
        Wave wave = Fsm.waves[0];
        run.Run("press Cancel");
        // The hero slays each invader that comes into the base's room, far enough out that its body (which walks on for the
        // 3 s it stays) falls short of the base.
        for (int frame = 0; frame < 3000 && !In(InvasionState.Build); frame += 10)
        {
            run.Run("wait 10");
            // Every 10 frames, kills each live invader within 10 units of the hero. Destroyed ones
            // compare equal to null and are skipped.
            DungeonRoomClearTests.Kill(wave.spawnedEnemies.Where(enemy => enemy != null && Vector3.Distance(enemy.transform.position, hero.position) < 10f));
        }
        Assert.True(In(InvasionState.Build));
        // Three lives left means no invader reached the base.
        Assert.Equal(3, Fsm.lifes);
        foreach (Valuable coin in Object.FindObjectsOfType<Valuable>())
        {
            // Setting the hero on each coin for two frames picks it up.
            hero.position = coin.transform.position;
            run.Run("wait 2");
        }
        int gold = GoldController.Instance.GetGold();
        // Each invader drops 10 gold, so subwaves of 3 and 2 would give 50.
        Assert.Equal(10 * wave.subwaves.Sum(subwave => subwave.amount), gold);

        hero.position = post;
        // Back at its spot the hero builds on the default slot, which must hold a turret costing
        // 20.
        run.Run("wait 2", "press ToggleBuildMode", "wait 2", "press Dash", "wait 1");
        Assert.Equal("Turret", BuildController.Instance.buildSlots[0].currentBuiltObject.GetComponent<Building>().characterName);
        Assert.Equal(gold - 20, GoldController.Instance.GetGold());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BeforeTheWavesAreWonTheBlockadeStopsTheHeroOnTheWayToTheStairs()
    {
        using GameRun run = InInvasion();
        // Without a won invasion the blockade stops the walk. The hero ends one unit left of it
        // within 0.01, and Interact leaves the scene unchanged.
        HubTests.WalkTo(run, Object.FindObjectOfType<StairsToLowerLevel>().transform.position);
        run.Run("wait 2", "press Interact", "wait 10");

        Assert.Equal("Invasion", SceneManager.GetActiveScene().name);
        Assert.Equal(GameObject.Find("Blockade").transform.position.x - 1f, HubTests.Hero.transform.position.x, 0.01);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EnemiesReachingTheBaseCostLivesAndTheLastLifeLosesTheRun()
    {
        using GameRun run = InInvasion();
        // As the level before it left them.
        SaveLoadController.Instance.SaveInvasionScene();
        // The save key is the selected profile slot followed by "savedHealth". It must exist now
        // and be gone after the run is lost.
        string savedHealth = PlayerProfileController.Instance.GetSelectedProfileSlot() + "savedHealth";
        Assert.True(SaveGame.Exists(savedHealth));
        run.Run("press Cancel", "wait 60");
        GameObject invader = Fsm.waves[0].spawnedEnemies.First();
        // It walks from the spawner across the map into the base, which takes it and a life.
        run.Run("wait 1140");
        Assert.True(invader == null);
        // The range allows for lives below zero when several invaders arrive together.
        Assert.InRange(Fsm.lifes, -1, 2);
        // The waves are random: the next one's invaders take the lives left when the first had too few.
        if (In(InvasionState.Build)) run.Run("press Cancel", "wait 1200");
        Assert.True(In(InvasionState.Loose));
        Assert.Contains("text _Canvas/HUDPanel/NumberPanel/PortalLifePanel/PortalText: 0", run.Output);
        Assert.Contains("text _Canvas/RunEndMenu/MessageText: GAME OVER", run.Output);
        Assert.False(SaveGame.Exists(savedHealth));
        Assert.Empty(Engine.Exceptions);
    }

    // Papa John shows himself only to a hero that has killed exactly one boss, the blueprint machine from three on.
    [Theory]
    [InlineData(1, "InvasionEasy", BiomeType.Basement, true, false)]
    [InlineData(2, "InvasionNormal", BiomeType.Desert, false, false)]
    [InlineData(3, "InvasionHard", BiomeType.Winter, false, true)]
    public void BossesKilledPickTheInvasionAndItsBiome(int bossesKilled, string invasion, BiomeType biome, bool papaJohnShown, bool machineShown)
    {
        using GameRun run = InInvasion(bossesKilled);

        // Bosses killed choose the invasion asset and biome. The wave count must equal the
        // invasion's minimum number of waves.
        Assert.Same(Resources.Load<InvasionSO>("Invasions/" + invasion), InvasionController.Instance.invasionSO);
        Assert.Equal(biome, InvasionController.Instance.biomeType);
        Assert.Equal(InvasionController.Instance.invasionSO.minNumberOfWaves, Fsm.waves.Count);
        Assert.Equal(papaJohnShown, Object.FindObjectOfType<PapaJohn>().GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(machineShown, HeadlessGame.Find("BlueprintMachine").activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InBuildModeDashBuildsTheShopsTurretOnTheSelectedSlotAndRangedAttackSellsItForHalf()
    {
        using GameRun run = InInvasion(gold: 50);
        // ToggleBuildMode opens the shop with a slot selected. One frame of right input moves the
        // selection to that slot's right neighbour, and the camera targets it.
        run.Run("press ToggleBuildMode", "wait 2");
        Assert.True(BuildController.Instance.isBuildShopOpened);
        BuildSlot first = BuildController.Instance.selectedBuildSlot;
        run.Run("hold Horizontal 1", "wait 1", "release Horizontal", "wait 10");
        BuildSlot slot = BuildController.Instance.selectedBuildSlot;
        Assert.Same(first.adjecentSlotsByDirection[Direction.R], slot);
        Assert.NotSame(first, slot);
        Assert.Contains("text _Canvas/HUDPanel/BuildPanel/BuildingInfoPanel/BuildingInfoPanelText: Turret - 20", run.Output);
        Assert.True(HeadlessGame.Find("_Canvas/HUDPanel/BuildPanel").activeSelf);
        Assert.Equal((Vector2)slot.transform.position, CameraController.Instance.cameraTarget);

        run.Run("press Dash", "wait 1");
        Assert.Equal("Turret", slot.currentBuiltObject.GetComponent<Building>().characterName);
        Assert.Equal(slot.transform.position, slot.currentBuiltObject.transform.position);
        // Building costs 20 of the 50 gold. Selling with RangedAttack removes the turret and
        // returns half, which leaves 40.
        Assert.Equal(30, GoldController.Instance.GetGold());

        run.Run("press RangedAttack", "wait 1");
        Assert.True(slot.currentBuiltObject == null);
        Assert.Equal(40, GoldController.Instance.GetGold());

        run.Run("press ToggleBuildMode", "wait 1");
        // Closing the shop makes the camera follow the player again.
        Assert.False(BuildController.Instance.isBuildShopOpened);
        Assert.True(CameraController.Instance.followPlayer);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuildingIsRefusedWhereTheHeroStandsOnAnOccupiedSlotAndWithoutGold()
    {
        using GameRun run = InInvasion(gold: 30);
        GameObject hero = PlayerController.Instance.playerGO;
        Vector3 heroPosition = hero.transform.position;
        run.Run("press ToggleBuildMode", "wait 2");
        BuildSlot slot = BuildController.Instance.selectedBuildSlot;

        // With the hero on the selected slot, Dash builds nothing and spends nothing.
        hero.transform.position = slot.transform.position;
        run.Run("wait 1", "press Dash", "wait 1");
        Assert.True(slot.currentBuiltObject == null);
        Assert.Equal(30, GoldController.Instance.GetGold());

        hero.transform.position = heroPosition;
        run.Run("wait 1", "press Dash", "wait 1");
        GameObject turret = slot.currentBuiltObject;
        Assert.NotNull(turret);
        // Dash on a slot that already holds a turret keeps that turret, and the 10 gold left is
        // not spent.
        run.Run("press Dash", "wait 1");
        Assert.Same(turret, slot.currentBuiltObject);
        Assert.Equal(10, GoldController.Instance.GetGold());

        // On the next slot, 10 gold is too little, so nothing is built and only the one building
        // exists.
        run.Run("hold Horizontal 1", "wait 1", "release Horizontal", "wait 10", "press Dash", "wait 1");
        Assert.NotSame(slot, BuildController.Instance.selectedBuildSlot);
        Assert.True(BuildController.Instance.selectedBuildSlot.currentBuiltObject == null);
        Assert.Equal(10, GoldController.Instance.GetGold());
        Assert.Single(Object.FindObjectsOfType<Building>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABuiltTurretShootsAnInvaderThatComesInSight()
    {
        using GameRun run = InInvasion(gold: 20);
        run.Run("press ToggleBuildMode", "wait 2", "press Dash", "wait 1", "press ToggleBuildMode", "wait 1", "press Cancel", "wait 30");
        GameObject turret = BuildController.Instance.buildSlots[0].currentBuiltObject;
        HealthSystem invader = Fsm.waves[0].spawnedEnemies.First().GetComponent<HealthSystem>();
        // The first invader is set 3 units above the turret. After 120 frames it must have lost at
        // least one point of health.
        invader.transform.position = turret.transform.position + new Vector3(0f, 3f);
        run.Run("wait 120");

        Assert.InRange(invader.CurrentHealth, 0f, invader.MaxHealth - 1f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InteractAndCancelBrowseTheBoughtBlueprintsAndTheTrapsThrowInvadersAway()
    {
        using GameRun run = InInvasion(0, 100, "Bumper", "Black hole");
        // Opens the shop on the turret, then Interact steps to the bumper and Dash builds it.
        // Right input moves to the next slot, where Interact steps to the black hole and Dash
        // builds it. Cancel then steps back to the bumper.
        run.Run("press ToggleBuildMode", "wait 2", "press Interact", "wait 2", "press Dash", "wait 1", "hold Horizontal 1", "wait 1", "release Horizontal",
            "wait 10", "press Interact", "wait 2", "press Dash", "wait 2", "press Cancel", "wait 2");
        string info = "text _Canvas/HUDPanel/BuildPanel/BuildingInfoPanel/BuildingInfoPanelText: ";
        // The info lines in order track that browsing, and 100 − 15 − 30 leaves 55 gold.
        Assert.Equal(new[] { "Turret - 20", "Bumper - 15", "Black hole - 30", "Bumper - 15" },
            run.Output.Split('\n').Where(line => line.StartsWith(info)).Select(line => line.Substring(info.Length).Trim()));
        Assert.Equal(55, GoldController.Instance.GetGold());
        // With the shop open, Cancel browses and the wave waits.
        Assert.True(In(InvasionState.Build));

        // Closes the shop so that Cancel starts the wave this time, and lets 30 frames pass for
        // the first invader to spawn.
        run.Run("press ToggleBuildMode", "wait 2", "press Cancel", "wait 30");
        GameObject invader = Fsm.waves[0].spawnedEnemies.First();
        foreach (string trap in new[] { "Bumper", "Black hole" })
        {
            Transform trapTransform = Object.FindObjectsOfType<Building>().Single(building => building.characterName == trap).transform;
            // From the left: the bumper throws away from its centre, so not into the black hole on the slot to its
            // right, whose random direction may shoot the invader back onto the bumper.
            invader.transform.position = trapTransform.position + new Vector3(-0.8f, 0f);
            run.Run("wait 10");
            // Within 10 frames each trap must throw the invader 2 to 20 units away. Sixty more
            // frames pass before the next trap is tried.
            Assert.InRange(Vector3.Distance(trapTransform.position, invader.transform.position), 2f, 20f);
            run.Run("wait 60");
        }
        Assert.Empty(Engine.Exceptions);
    }
}
