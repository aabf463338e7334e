/*
 * Exercises combat in a headless game run. Each test starts a GameRun in the hub or on a dungeon
 * floor and places enemy or companion prefabs beside the shared Hero with Spawn or Dummy. It then
 * drives input with run.Run scripts of hold, press, release and wait steps, and asserts on health,
 * stamina, pools, companions, HUD text and the run's output. Dummy switches off a goblin's
 * behaviour tree so that it stands still. FacingRightWith turns the hero right, so attacks reach
 * dummies placed at positive x. Most tests end by asserting that Engine.Exceptions is empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public class CombatTests
{
    // An enemy from its prefab beside the hero, as the room spawners place one.
    static Character Spawn(string prefab, float x)
    {
        // Instantiate works on a copy, so the loaded prefab is not changed. The offset is on x
        // only, so the enemy stands level with the hero.
        GameObject enemy = Object.Instantiate(Resources.Load<GameObject>(prefab));
        enemy.transform.position = Hero.transform.position + new Vector3(x, 0f);
        return enemy.GetComponent<Character>();
    }

    [Fact]
    public void EnemiesFindTheHeroAndAttackIt_TheMeleeOneUpCloseTheRangedOneWithPooledArrows()
    {
        using GameRun run = HubTests.InHub();
        Character goblin = Spawn("Enemies/Goblin", 3f);
        Character skeleton = Spawn("Enemies/Skeleton", 6f);
        run.Run("wait 240");

        // The goblin's blackboard "target" must be the hero's object, which shows that its AI
        // found the hero.
        Assert.Equal(Hero.gameObject, goblin.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("target").value);
        Assert.True(Vector3.Distance(goblin.transform.position, Hero.transform.position) < 1.5f);
        // The skeleton, spawned 6 units away, must have stopped within its shooting band of 3.5 to
        // 5 units instead of closing in.
        Assert.InRange(Vector3.Distance(skeleton.transform.position, Hero.transform.position), 3.5f, 5f);
        // The hero starts at 10 health in the hub (see the runes test), so this range means at
        // least 3 damage was taken.
        Assert.InRange(Hero.healthSystem.CurrentHealth, 0f, 7f);
        Assert.StartsWith("Arrow", skeleton.lastUsedWeapon.name);
        // After 240 ticks of shooting, the bow's pool still holds exactly three arrows, so shots
        // reused pooled objects.
        Assert.Equal(3, PoolController.Instance.pools["Skeleton Bone Bow"].ObjectList.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnAFloorTheTreasureRoomsSkeletonShootsTheHeroAndItsShamanHealsTheSkeleton()
    {
        // A local function, so the same lookup can serve both inside the floor predicate and after
        // the floor is chosen.
        Room Treasure()
        {
            return DungeonTests.Rooms.Single(room => room.roomRole == RoomRole.TreasureRoom);
        }
        // Wind beside the room reaches the shaman's sight and would blow it about.
        using GameRun run = DungeonTests.InDungeonWhere(2, () => DungeonTests.WayTo(Treasure()) != null
            && Object.FindObjectsOfType<WindyArea>().All(wind => Vector3.Distance(wind.transform.position, Treasure().roomsCenterInWorldPosition) > 30f));
        // spareItsEnemies keeps the room's foes alive, so the skeleton and shaman are still there
        // to act.
        DungeonTests.WalkTo(run, Treasure(), spareItsEnemies: true);
        Character[] foes = DungeonRoomClearTests.Enemies(Treasure()).Select(enemy => enemy.GetComponent<Character>()).ToArray();
        Character skeleton = foes.Single(foe => foe.characterName == "Skeleton");
        Assert.Contains(foes, foe => foe.characterName == "Shaman");
        // Standing at the room's centre puts the hero in the skeleton's reach.
        Hero.transform.position = Treasure().roomsCenterInWorldPosition;
        run.Run("wait 120");

        Assert.True(Hero.healthSystem.CurrentHealth < Hero.healthSystem.MaxHealth);
        Assert.Equal(skeleton.gameObject, Hero.healthSystem.lastAttacker);
        // The hero's blow.
        skeleton.healthSystem.TakeFlatDamage(3f);
        run.Run("wait 200");
        // The skeleton has 6 health (see the spiked-armor test). The blow leaves 3, and the
        // shaman's healing over 200 ticks must bring it to between 4 and 6.
        Assert.InRange(skeleton.healthSystem.CurrentHealth, 4f, 6f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnAFloorTouchingATiedAllyCutsItsRopeAndTheCompanionFollowsTheHero()
    {
        using GameRun run = DungeonTests.InDungeonWhere(3, () => DungeonTests.WayTo(DungeonTests.RoomAt(Object.FindObjectOfType<Rope>().transform.position)) != null);
        Character ally = Object.FindObjectOfType<Rope>().GetComponent<Character>();
        Assert.Equal("Squire", ally.characterName);
        DungeonTests.WalkTo(run, DungeonTests.RoomAt(ally.transform.position));
        // An ally freed in its rope's first second is not counted as rescued.
        run.Run("wait 60");
        // WalkUpTo returns the direction walked, which later drives the hero the opposite way.
        int toward = DungeonTests.WalkUpTo(run, ally.transform.position, 60);

        Assert.Equal(new[] { ally.gameObject }, Hero.companionSystem.currentCompanions);
        Assert.Null(ally.GetComponent<Rope>());
        // The HUD counts companions against three slots, the same cap the war horn reaches below.
        Assert.Equal("1/3", HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/CompanionPanel/CompanionText").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.totalAlliesRescued);
        // The hero walks away for 90 ticks and then stands for 90, so the companion must follow,
        // not just stay put.
        run.Run("hold Horizontal " + -toward, "wait 90", "release Horizontal", "wait 90");

        Assert.True(Vector3.Distance(ally.transform.position, Hero.transform.position) < 2f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACompanionIsSavedWithTheRunAndRestoredByNameOnTheNextFloor()
    {
        using GameRun run = HubTests.InHub();
        Character squire = Spawn("Companions/Squire", 0f);
        run.Run("wait 2");
        // A health value below full, so the restored companion can show that its health was
        // carried across floors.
        squire.healthSystem.CurrentHealth = 5f;
        // Walking up and interacting takes the run into the Dungeon scene, as the next assertions
        // check.
        RunTests.WalkAndInteract(run, "Vertical", 1, 90);

        Character restored = Hero.companionSystem.currentCompanions.Single().GetComponent<Character>();
        Assert.Equal("Dungeon", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("Squire", restored.characterName);
        Assert.Equal(5f, restored.healthSystem.CurrentHealth);
        // The restored companion's behaviour tree must be running again, not left disabled by the
        // reload.
        Assert.True(restored.GetComponent<NodeCanvas.BehaviourTrees.BehaviourTreeOwner>().enabled);
        Assert.Equal("1/3", HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/CompanionPanel/CompanionText").GetComponent<TMPro.TMP_Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACompanionCarriedOutOfABossStageStandsByTheHeroInTheInvasion()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        Spawn("Companions/Squire", 0f);
        run.Run("wait 2");
        // The boss room's stairs lead to another floor, whose stairs lead to a boss.
        BossTests.TakeTheOnlyWayOut(run);
        BossTests.TakeTheOnlyWayOut(run);
        DungeonRoomClearTests.Kill(new[] { GameObject.FindGameObjectWithTag("Boss") });
        run.Run("wait 200");
        BossTests.TakeTheOnlyWayOut(run);

        Assert.Equal("Invasion", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Vector3.Distance(Hero.companionSystem.currentCompanions.Single().transform.position, Hero.transform.position) < 2f);
        Assert.Empty(Engine.Exceptions);
    }

    // A goblin that stands still, x units to the right of the hero.
    static Character Dummy(float x)
    {
        Character goblin = Spawn("Enemies/Goblin", x);
        // With the behaviour tree off, the goblin neither moves nor attacks, so hits and positions
        // are predictable.
        goblin.GetComponent<NodeCanvas.BehaviourTrees.BehaviourTreeOwner>().enabled = false;
        return goblin;
    }

    // The hero in the hub, turned to the right, with the weapon of that prefab picked up.
    static GameRun FacingRightWith(string weapon)
    {
        GameRun run = HubTests.InHub();
        // Ten ticks of holding right turn the hero. The extra tick after release settles the
        // facing before a weapon is added.
        run.Run("hold Horizontal 1", "wait 10", "release Horizontal", "wait 1");
        if (weapon != null) Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/" + weapon));
        return run;
    }

    [Fact]
    public void TheHeroSwingsItsSwordShootsPooledArrowsAndBlowsAHornForCompanions()
    {
        using GameRun run = FacingRightWith(null);
        // At 1.25 units the goblin is inside the sword's reach. The 30-tick wait that follows lets
        // the attack be ready.
        Character goblin = Dummy(1.25f);
        run.Run("wait 30");
        Weapon sword = Hero.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>();
        float durability = sword.currentDurability;
        run.Run("press MeleeAttack", "wait 2");

        // The goblin has 6 health, so the single swing dealt 4.
        Assert.Equal(2f, goblin.healthSystem.CurrentHealth);
        Assert.Equal(durability - 1, sword.currentDurability);
        Assert.Equal(29f, Hero.staminaSystem.CurrentStamina);
        // The durability slider shows the ratio of current to maximum durability.
        Assert.Equal(sword.currentDurability / sword.maxDurability, HUDController.Instance.meleeWeaponDurabilitySlider.value);
        Assert.True(HUDController.Instance.meleeWeaponCooldownSlider.value > 0f);

        Weapon bow = Hero.attackSystem.equipedRangedWeapon.GetComponent<Weapon>();
        run.Run("wait 30", "press RangedAttack", "wait 5");

        // Five ticks after firing, the bow's muzzle-flash animator must be playing its "Flash"
        // clip.
        Assert.Equal("Flash", bow.transform.Find("MuzzleFlash").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
        run.Run("wait 5");
        // The arrow takes the goblin from 2 to 1.
        Assert.Equal(1f, goblin.healthSystem.CurrentHealth);
        // The hero's last used weapon is the arrow, which must be an object from the bow's
        // projectile pool.
        Assert.Contains(Hero.lastUsedWeapon.gameObject, PoolController.Instance.pools[bow.projectilePoolIdentifier].ObjectList);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/WarHorn"));
        // Four blows of the horn, 70 ticks apart, leave three companions, so the fourth adds none
        // past the cap.
        for (int i = 0; i < 4; i++)
        {
            run.Run("press SpecialAttack", "wait 70");
        }

        Assert.Equal(3, Hero.companionSystem.currentCompanions.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AKilledEnemyCountsAndScoresAndTheHerosDeathEndsTheRun()
    {
        using GameRun run = FacingRightWith(null);
        PlayerProfile profile = PlayerProfileController.Instance.currentPlayerProfile;
        Character goblin = Dummy(1.25f);
        // Two swings 30 ticks apart take the goblin from 6 to 2 and then to 0.
        run.Run("wait 30", "press MeleeAttack", "wait 30", "press MeleeAttack", "wait 2");

        Assert.Equal(0f, goblin.healthSystem.CurrentHealth);
        Assert.Equal(1, profile.currentEnemiesKilled);
        // The kill is counted at once, but the score is still 0 at this point.
        Assert.Equal(0, ScoreController.Instance.GetScore());

        run.Run("wait 190");

        // After 190 more ticks the goblin's object is gone, and only then does the score read 10.
        Assert.True(goblin == null);
        Assert.Equal(10, ScoreController.Instance.GetScore());

        Hero.healthSystem.CurrentHealth = 1f;
        // Turning left puts the hero's back to the goblin spawned 1.4 units to the right. That
        // goblin keeps its AI, so it attacks the hero, who is down to 1 health.
        run.Run("hold Horizontal -1", "wait 10", "release Horizontal", "wait 1");
        Spawn("Enemies/Goblin", 1.4f);
        run.Run("wait 90");

        Assert.True(PlayerHealthController.Instance.isPlayerDead);
        Assert.Equal(1, profile.deaths);
        Assert.Contains("text _Canvas/RunEndMenu/MessageText: GAME OVER", run.Output);
        // Splitting on the path and counting the pieces minus one gives how often the message was
        // written. It must be exactly once.
        Assert.Equal(1, run.Output.Split("RunEndMenu/MessageText").Length - 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WeaknessTablesScaleDamageWhileImmunitiesAndTheImmortalityWindowStopIt()
    {
        using GameRun run = HubTests.InHub();
        HealthSystem flesh = Spawn("Enemies/Goblin", 30f).healthSystem;

        // TakeDamage returns the damage dealt. Poison turns 2 into 3 and Necrotic turns 2 into 1,
        // so health goes from 6 to 3 to 2.
        Assert.Equal(3f, flesh.TakeDamage(2, DamageType.Poison));
        Assert.Equal(1f, flesh.TakeDamage(2, DamageType.Necrotic));
        Assert.Equal(2f, flesh.CurrentHealth);

        flesh.immuneTo.Add(DamageType.Fire);
        Assert.Equal(0f, flesh.TakeDamage(5, DamageType.Fire));

        // While immortal, TakeDamage still reports 1 but health stays at 2. After 15 ticks the
        // window has closed and the next point lands.
        flesh.BeImmortal();
        Assert.Equal(1f, flesh.TakeDamage(1, DamageType.Normal));
        Assert.Equal(2f, flesh.CurrentHealth);
        run.Run("wait 15");
        flesh.TakeDamage(1, DamageType.Normal);
        Assert.Equal(1f, flesh.CurrentHealth);
    }

    [Fact]
    public void SpikedArmorHalvesNormalHitsAndReflectsOnlyMeleeHitsOntoTheAttacker()
    {
        using GameRun run = HubTests.InHub();
        HealthSystem skeleton = Spawn("Enemies/Skeleton", 30f).healthSystem;

        // A melee hit of 4 is halved to 2, and 1 is reflected onto the hero, taking it from 10 to
        // 9.
        Assert.Equal(2f, skeleton.TakeDamage(4, DamageType.Normal, Hero, ItemType.MeleeWeapon));
        Assert.Equal(9f, Hero.healthSystem.CurrentHealth);

        // A ranged hit is still halved, leaving the skeleton at 6 - 2 - 2 = 2, but the hero is not
        // hurt.
        skeleton.TakeDamage(4, DamageType.Normal, Hero, ItemType.RangedWeapon);
        Assert.Equal(9f, Hero.healthSystem.CurrentHealth);
        Assert.Equal(2f, skeleton.CurrentHealth);
    }

    [Fact]
    public void RunesMissOrCritByTheirChances()
    {
        using GameRun run = HubTests.InHub();
        Character goblin = Spawn("Enemies/Goblin", 30f);
        // One tick lets the goblin equip the weapon whose first rune is read next.
        run.Run("wait 1");
        WeaponRune claw = goblin.attackSystem.equipedMeleeWeapon.GetComponent<Weapon>().baseWeaponRunesSlots[0];

        claw.chanceToDealDamage = 0;
        // A 0% chance to deal damage misses, so 0 is returned and the hero stays at 10.
        Assert.Equal(0f, claw.Attack(Hero));
        Assert.Equal(10f, Hero.healthSystem.CurrentHealth);

        (claw.chanceToDealDamage, claw.chanceToDealCriticalDamage, claw.criticalKoeficient) = (100, 100, 3);
        claw.Attack(Hero);
        // A certain hit that is always critical, with a coefficient of 3, takes the hero from 10
        // to 7.
        Assert.Equal(7f, Hero.healthSystem.CurrentHealth);

        // A gold-stealing rune with no weapon steals nothing and still hits.
        (claw.chanceToDealCriticalDamage, claw.effectType, claw.parentWeapon) = (0, RuneEffect.GoldSteal, null);
        claw.Attack(Hero);
        Assert.Equal(6f, Hero.healthSystem.CurrentHealth);
    }

    [Fact]
    public void DamageAndHealOverTimeTickEachSecondAndSlowsWearOff()
    {
        using GameRun run = HubTests.InHub();
        Character goblin = Spawn("Enemies/Goblin", 30f);
        // Two identical poison effects are stacked on the same goblin.
        DamageOverTime.CreateDamageOverTimeEffect(goblin, DamageType.Poison, 1, 2, false, false);
        DamageOverTime.CreateDamageOverTimeEffect(goblin, DamageType.Poison, 1, 2, false, false);
        ChangeMovementSpeed.CreateChangeMovementSpeedEffect(goblin, 0.5f, 1f);
        run.Run("wait 10");

        // Ten ticks in, the 0.5 slow halves the goblin's speed of 20 to 10. After it wears off,
        // the speed is back to 20.
        Assert.Equal(10f, goblin.movementSystem.MoveSpeed);
        run.Run("wait 120");
        // The two poison effects together took the goblin from 6 to 2.
        Assert.Equal(2f, goblin.healthSystem.CurrentHealth);
        Assert.Equal(20f, goblin.movementSystem.MoveSpeed);

        HealOverTime.CreateHealOverTimeEffect(goblin, 2, 2, false, false);
        run.Run("wait 130");
        // The heal over time brings the goblin from 2 back to its full 6.
        Assert.Equal(6f, goblin.healthSystem.CurrentHealth);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheBoomerangHitsOnItsWayTheSeekerArrowTurnsToItsTargetTheHookPullsTheHeroAndTheReapersKillRaisesACompanion()
    {
        using GameRun run = FacingRightWith("Boomerang");
        Character goblin = Dummy(3f);
        run.Run("press RangedAttack", "wait 60");

        // The boomerang must have taken 2 health from the goblin and be ready again once it
        // returns.
        Assert.Equal(4f, goblin.healthSystem.CurrentHealth);
        Assert.True(Hero.attackSystem.equipedRangedWeapon.GetComponent<Boomerang>().isBoomerangReady);

        Object.Destroy(goblin.gameObject);
        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/SeekerBow"));
        Character aside = Dummy(4f);
        // Raising the dummy 2 units off the hero's line means an arrow fired straight would miss,
        // so only a turning arrow hits it.
        aside.transform.position += new Vector3(0f, 2f);
        run.Run("wait 30", "press RangedAttack", "wait 60");
        Assert.Equal(5f, aside.healthSystem.CurrentHealth);
        Object.Destroy(aside.gameObject);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/GrapplingHook"));
        float x = Hero.transform.position.x;
        run.Run("press RangedAttack", "wait 60");
        // Firing the hook must pull the hero 3 to 4 units to the right.
        Assert.InRange(Hero.transform.position.x - x, 3f, 4f);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/SoulReaper"));
        Character victim = Dummy(1.25f);
        run.Run("wait 30", "press MeleeAttack", "wait 30", "press MeleeAttack", "wait 10");
        Assert.Equal(0f, victim.healthSystem.CurrentHealth);
        // Killing with the reaper adds exactly one companion.
        Assert.Single(Hero.companionSystem.currentCompanions);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheTripleShotAndTheEntsBowShootSeveralArrowsTheShadowCloakHidesAndTheBombExplodes()
    {
        using GameRun run = FacingRightWith("TripleShot");
        Weapon tripleShot = Hero.attackSystem.equipedSpecialWeapon.GetComponent<Weapon>();
        run.Run("press SpecialAttack", "wait 3");

        // The triple shot must have three arrows active from its pool at the same moment.
        Assert.Equal(3, PoolController.Instance.pools[tripleShot.projectilePoolIdentifier].ObjectList.Count(arrow => arrow.activeSelf));

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/EntsBow"));
        Weapon entsBow = Hero.attackSystem.equipedRangedWeapon.GetComponent<Weapon>();
        // The Ents bow's first base rune is added to its active slots again. One shot must then
        // leave two arrows active.
        entsBow.weaponRunesSlots.Add(entsBow.baseWeaponRunesSlots[0]);
        run.Run("wait 60", "press RangedAttack", "wait 3");
        Assert.Equal(2, PoolController.Instance.pools[entsBow.projectilePoolIdentifier].ObjectList.Count(arrow => arrow.activeSelf));

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/ShadowCloak"));
        run.Run("press SpecialAttack", "wait 3");
        Assert.True(Hero.isInvisible);
        run.Run("press MeleeAttack", "wait 3");
        // Any melee attack ends the cloak's invisibility.
        Assert.False(Hero.isInvisible);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/Bomb"));
        run.Run("wait 60");
        Character goblin = Dummy(2.5f);
        // Fifty ticks after the throw the goblin is at 6, so the bomb has not yet gone off. Thirty
        // ticks later it has, leaving 3.
        run.Run("press SpecialAttack", "wait 50");
        Assert.Equal(6f, goblin.healthSystem.CurrentHealth);
        run.Run("wait 30");
        Assert.Equal(3f, goblin.healthSystem.CurrentHealth);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AShamanWalksToADamagedAllyAndHealsItOnceASecond()
    {
        using GameRun run = HubTests.InHub();
        Character goblin = Dummy(30f);
        goblin.healthSystem.CurrentHealth = 2f;
        Spawn("Enemies/Shaman", 33f);
        run.Run("wait 150");

        Assert.InRange(goblin.healthSystem.CurrentHealth, 3f, 4f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ABuffedEnemyGainsHealthSpeedAndRegeneration()
    {
        using GameRun run = HubTests.InHub();
        Character goblin = Spawn("Enemies/Goblin", 30f);
        goblin.GetComponent<EnemyFitness>().enemyBuffs.AddRange(new[] { EnemyBuffType.MaxHealthBuff, EnemyBuffType.MovementSpeedBuff, EnemyBuffType.RegenHealthBuff });
        run.Run("wait 1");

        Assert.InRange(goblin.healthSystem.MaxHealth, 6f, 7f);
        Assert.Equal(goblin.healthSystem.MaxHealth, goblin.healthSystem.CurrentHealth);
        Assert.InRange(goblin.movementSystem.m_moveSpeed, 20f, 21f);
        Assert.True(goblin.healthSystem.canAutoRegenerateHealth);
    }

    [Fact]
    public void TheMirrorsIllusionTauntsEnemiesTheBeltsStonesCircleTheHeroAndTheBeamHitsAlongItsLength()
    {
        using GameRun run = FacingRightWith("TauntingMirror");
        Character goblin = Spawn("Enemies/Goblin", 4f);
        run.Run("press SpecialAttack", "wait 5");

        GameObject illusion = GameObject.Find("TauntingIllusion(Clone)");
        Assert.Equal(illusion, goblin.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("targetToAttack").value);
        Object.Destroy(goblin.gameObject);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/TitansBelt"));
        run.Run("wait 1", "press SpecialAttack", "wait 1");
        Orbit orbit = Object.FindObjectOfType<Orbit>();
        Assert.Single(orbit.gameObjectsOnOrbit.Where(stone => stone != null));
        Character dummy = Dummy(-1.5f);
        run.Run("wait 130");
        Assert.True(dummy.healthSystem.CurrentHealth < 6f);
        Object.Destroy(dummy.gameObject);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/EnergyBeam"));
        Character target = Dummy(4f);
        run.Run("wait 60", "press RangedAttack", "wait 10");
        Assert.Equal(4f, target.healthSystem.CurrentHealth);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDecoyStaffSpawnsUpToItsLimitTheFlameBootsLeaveABurningTrailAndTheBombBagsBombGoesOff()
    {
        using GameRun run = FacingRightWith("DecoyStaff");
        for (int i = 0; i < 3; i++)
        {
            run.Run("press SpecialAttack", "wait 40");
        }

        // Three uses leave two spawned decoys, so the third use made no third one.
        Assert.Equal(2, Hero.attackSystem.equipedSpecialWeapon.GetComponent<SpawnOnUseWeapon>().listOfSpawnedObjects.Count);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/FlameBoots"));
        // The dummy stands behind the hero, who faces right, so only the trail left where the hero
        // walked can reach it.
        Character goblin = Dummy(-1.25f);
        run.Run("press SpecialAttack", "wait 70");
        Assert.True(goblin.healthSystem.CurrentHealth < 6f);

        Hero.inventorySystem.AddItem(Resources.Load<Item>("Items/Weapons/BombBag"));
        Object.Destroy(goblin.gameObject);
        // The wait lets the bomb bag be ready before it is used.
        run.Run("wait 120");
        Character target = Dummy(-1f);
        run.Run("press SpecialAttack", "wait 90");
        Assert.Equal(3f, target.healthSystem.CurrentHealth);
        // Once the bomb has gone off, no SelfDetonateBomb is left in the scene.
        Assert.Null(Object.FindObjectOfType<SelfDetonateBomb>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HoldingTheMeleeButtonForASecondChargesTheNextHitWhichDealsDouble()
    {
        using GameRun run = FacingRightWith(null);
        run.Run("hold MeleeAttack", "wait 40");

        // Forty ticks of holding are not enough to charge. Eighty ticks, before the release, are.
        Assert.False(Hero.attackSystem.IsAttackCharged);
        run.Run("wait 40", "release MeleeAttack");
        Assert.True(Hero.attackSystem.IsAttackCharged);

        // The goblin is placed only after the release, at 1.1 units. Within two ticks it is at 2
        // and the charge is spent, with no further press.
        Character goblin = Dummy(1.1f);
        run.Run("wait 2");
        Assert.Equal(2f, goblin.healthSystem.CurrentHealth);
        Assert.False(Hero.attackSystem.IsAttackCharged);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACompanionFightsWhoeverAttacksItsOwner()
    {
        using GameRun run = HubTests.InHub();
        Character squire = Spawn("Companions/Squire", 0f);
        // Turning the hero left puts the goblin that spawns at x = 3 behind it.
        run.Run("hold Horizontal -1", "wait 10", "release Horizontal", "wait 30");
        Character goblin = Spawn("Enemies/Goblin", 3f);
        run.Run("wait 240");

        // The squire's blackboard target must now be the goblin that attacked its owner, and the
        // goblin must have lost health.
        Assert.Equal(goblin.gameObject, squire.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("targetToAttack").value);
        Assert.True(goblin.healthSystem.CurrentHealth < 6f);
        Assert.Empty(Engine.Exceptions);
    }
}
