/*
 * Plays boss stages end to end in a headless game. Each test gets a run from a helper: a dungeon
 * at seed 7, the hub with a profile, or an invasion. It drives the run with scripted commands such
 * as press, hold, call and wait, reading static state such as Profile, the HUD and the coin
 * counter between commands. Then it checks the active scene and what changed, and ends by
 * asserting that Engine recorded no exceptions. TakeTheOnlyWayOut is the shared way to leave a
 * stage: it puts the hero on the level's single Portal and interacts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;
using static HubTests;

public class BossTests
{
    [Fact]
    public void ABossDoorLeadsToABossWhoseDefeatPaysACoinCountsTheKillAndOpensTheWayOn()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        // Seed 7 gives a floor that has a boss door. Interacting at that door loads the boss
        // stage.
        DungeonKeysTests.WalkUpToADoor<BossDoor>(run);
        run.Run("press Interact", "wait 5");

        // The stage is named after one of the Boss enum members, and the object tagged Boss
        // carries the same name.
        string scene = SceneManager.GetActiveScene().name;
        Assert.Contains(scene, Enum.GetNames(typeof(Boss)));
        Character boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<Character>();
        Assert.Equal(scene, boss.name);
        Assert.True(HeadlessGame.Find("_Canvas/HUDPanel/BossHealthPanel").activeSelf);
        Assert.True(HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/TimerPanel").activeSelf);
        GameObject exit = HeadlessGame.Find("Exit");
        // The exit stays hidden while the boss lives. The same object is checked again after the
        // kill.
        Assert.False(exit.activeSelf);
        Assert.Equal("bossBackgroundMusic", GameObject.Find("SoundController/BackgroundMusicSource").GetComponent<AudioSource>().clip.name);

        // The boss comes down to the hero, who faces up and swings its sword until the boss falls.
        for (int swing = 0; swing < 30 && boss != null; swing++)
        {
            // Capped at 30 swings. The loop ends early once the boss compares equal to null, which
            // is how a destroyed boss shows.
            run.Run("press MeleeAttack", "wait 20");
        }
        Assert.True(boss == null);
        Assert.Equal(0f, HeadlessGame.Find("_Canvas/HUDPanel/BossHealthPanel/HealthSlider").GetComponent<UnityEngine.UI.Slider>().value);
        // Gives the stage time to open the exit and switch the music after the boss falls.
        run.Run("wait 15");

        Assert.True(exit.activeSelf);
        Assert.Equal("mainMenuBackgroundMusic", GameObject.Find("SoundController/BackgroundMusicSource").GetComponent<AudioSource>().clip.name);
        // One kill is worth exactly one boss coin, one counted kill in both counters and one point
        // toward the Eeny achievement.
        Assert.Equal(1, BossCoinController.Instance.BossCoins);
        Assert.Equal(1, Profile.currentBossesKilled);
        Assert.Equal(1, Profile.bossesKilled);
        Assert.Equal(1, Profile.achievements.Single(a => a.name == "Eeny").currentPoints);
        // Time in the boss scene was counted. The range only checks that it is plausible.
        Assert.InRange(BossHealthController.Instance.timeInBossScene, 1f, 60f);

        TakeTheOnlyWayOut(run);
        // Leaving a defeated boss's stage leads to an invasion.
        Assert.Equal("Invasion", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeavingABossStageByThePauseMenuCountsNoKill()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        DungeonKeysTests.WalkUpToADoor<BossDoor>(run);
        // Restarting from the pause menu inside the boss stage sends the hero back to the Foen
        // hub.
        run.Run("press Interact", "wait 5", "press Pause", "call PauseController RestartGame", "wait 10");

        Assert.Equal("Foen", SceneManager.GetActiveScene().name);
        // Because the boss was never beaten, the kill counter stays at 0.
        Assert.Equal(0, Profile.currentBossesKilled);
        Assert.Empty(Engine.Exceptions);
    }

    // Christmas in the hub: the portal among the decorations leads to Santa's stage.
    static void ToSanta(GameRun run)
    {
        // Holds left long enough to reach the portal among the decorations, then interacts with
        // it.
        run.Run("hold Horizontal -1", "wait 150", "release Horizontal", "press Interact", "wait 10");
        Assert.Equal("Santa", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SantasFallWakesTheTreeAndOnlyTheFirstWinOverBothPaysACoinAndOpensTheWayHome()
    {
        using GameRun run = HubTests.WithProfile();
        // Sets from and to to today's date in invariant MM/dd form; on 25 December, for example,
        // that is "12/25". The window then covers the day the test runs, so the decorations show
        // whatever the real date. It is set on the loaded FoenEvents object before the hub is
        // entered.
        string today = DateTime.Today.ToString("MM/dd", System.Globalization.CultureInfo.InvariantCulture);
        EnableOnDate christmas = Resources.Load<GameObject>("Foen/FoenEvents").transform.Find("ChristmasDecorations").GetComponent<EnableOnDate>();
        (christmas.from, christmas.to) = (today, today);
        run.Run(HubTests.EnterHub);
        ToSanta(run);

        SantaEvents events = UnityEngine.Object.FindObjectOfType<SantaEvents>();
        Character tree = events.christmasTree;
        // The tree is dormant at first.
        Assert.False(events.christmasTreeBehaviour.enabled);
        tree.healthSystem.TakeDamage(1000f, DamageType.Normal);
        // While Santa stands, the tree takes no damage and its health stays at its maximum.
        Assert.Equal(tree.healthSystem.MaxHealth, tree.healthSystem.CurrentHealth);
        events.santa.healthSystem.TakeDamage(1000f, DamageType.Normal);
        run.Run("wait 30");

        // Santa's fall wakes the tree. Neither the coin nor the opened way home is given until
        // both are beaten.
        Assert.True(events.christmasTreeBehaviour.enabled);
        Assert.Equal(0, BossCoinController.Instance.BossCoins);
        Assert.True(events.blockadeToFoen.activeSelf);
        // The blockade stands between the hero and the way home.
        Vector3 wayHome = HeadlessGame.Find("Exit").transform.position;
        WalkTo(run, wayHome);
        // The hero is stopped half a unit below the bottom of the blockade's collider, to within
        // 0.01.
        Assert.Equal(events.blockadeToFoen.GetComponent<Collider2D>().bounds.min.y - 0.5f, Hero.transform.position.y, 0.01);
        tree.healthSystem.TakeDamage(1000f, DamageType.Normal);
        run.Run("wait 30");

        Assert.False(events.blockadeToFoen.activeSelf);
        // Beating the tree after Santa pays one coin, clears the blockade and records
        // santaDefeated in the profile.
        Assert.Equal(1, BossCoinController.Instance.BossCoins);
        Assert.True(Profile.santaDefeated);
        WalkTo(run, wayHome);
        // Interacting at the exit returns the hero to the Foen hub.
        run.Run("wait 2", "press Interact", "wait 10");
        Assert.Equal("Foen", SceneManager.GetActiveScene().name);

        // A second win over both must not pay again. The coin count stays at 1 and the blockade is
        // still gone.
        ToSanta(run);
        events = UnityEngine.Object.FindObjectOfType<SantaEvents>();
        events.santa.healthSystem.TakeDamage(1000f, DamageType.Normal);
        run.Run("wait 30");
        events.christmasTree.healthSystem.TakeDamage(1000f, DamageType.Normal);
        run.Run("wait 30");

        Assert.False(events.blockadeToFoen.activeSelf);
        Assert.Equal(1, BossCoinController.Instance.BossCoins);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WizcosPortalIsTheVictory()
    {
        using GameRun run = HubTests.WithProfile();
        // Loads the final boss's stage straight from the main menu controller, skipping the
        // dungeon.
        run.Run("call MainMenuController ChangeSceneAsync Wizco", "wait 10");
        GameObject.FindGameObjectWithTag("Boss").GetComponent<HealthSystem>().TakeDamage(1000f, DamageType.Normal);
        run.Run("wait 30");
        TakeTheOnlyWayOut(run);

        // The run's output log records the text shown on the run end menu.
        Assert.Contains("text _Canvas/RunEndMenu/MessageText: YOU WON!!!", run.Output);
        Assert.Equal(1, Profile.wins);
        // The victory counts one win and one point toward the Red Cape achievement.
        Assert.Equal(1, Profile.achievements.Single(a => a.name == "Red Cape").currentPoints);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WillyFollowsWilsonUntilWilsonIsHurtThenShootsTheHero()
    {
        using GameRun run = HubTests.WithProfile();
        // Waits long enough for Willy to catch up with Wilson.
        run.Run("call MainMenuController ChangeSceneAsync Wilson", "wait 90");
        Character wilson = GameObject.FindGameObjectWithTag("Boss").GetComponent<Character>();
        Character willy = HeadlessGame.Find("Willy").GetComponent<Character>();

        // Following means staying within 2 units of Wilson.
        Assert.InRange(Vector3.Distance(wilson.transform.position, willy.transform.position), 0f, 2f);
        // A single point of damage to Wilson is enough to change Willy's behaviour.
        wilson.healthSystem.TakeDamage(1f, DamageType.Normal);
        run.Run("wait 120");

        // The blackboard stores the state as an int, so the enum is cast before comparing.
        Assert.Equal((int)BehaviourState.Shoot, willy.GetComponent<NodeCanvas.Framework.Blackboard>().GetVariable("behaviourState").value);
        Assert.StartsWith("Arrow", willy.lastUsedWeapon.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GuardsJoinTheBossOnHardAndOnNormalAfterABossButNeverOnEasy()
    {
        using GameRun run = HubTests.WithProfile();
        // Each row gives the difficulty, the bosses already killed and whether guards are
        // expected. Easy stays unguarded even after 3 kills, Normal needs 1 kill, and Hard is
        // guarded from the start.
        foreach (var (difficulty, killed, guarded) in new[] { ("Easy", 3, false), ("Normal", 0, false), ("Normal", 1, true), ("Hard", 0, true) })
        {
            // From the menu: leaving a stage while its boss stands counts as a kill.
            run.Run("call SceneController ChangeSceneAsync MainMenu", "wait 10");
            // Set only after the menu has loaded, so the kill counted for leaving the previous
            // stage cannot change the value under test.
            Profile.currentBossesKilled = killed;
            run.Run("call OptionsController SetGameDifficulty " + difficulty, "call SceneController ChangeSceneAsync Dexter", "wait 10");

            Assert.Equal(guarded, HeadlessGame.Find("BossLevelEnhancer/Guards").activeSelf);
        }
        Assert.Empty(Engine.Exceptions);
    }

    // Takes the level's only portal: its stairs down, or a boss stage's way on once the boss falls.
    internal static void TakeTheOnlyWayOut(GameRun run)
    {
        run.Run("wait 2");
        // Single throws unless exactly one Portal exists. The hero is teleported onto it instead
        // of walking there.
        PlayerController.Instance.playerGO.transform.position = UnityEngine.Object.FindObjectsOfType<Portal>().Single().transform.position;
        run.Run("wait 2", "press Interact", "wait 10");
    }

    [Fact]
    public void TheBossRoomIsEnteredByItsDoorAndItsStairsLeadToAnotherFloorThenToABossNotMetBefore()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        // Once the room before it is cleared, its boss door opens too.
        Door door = DungeonKeysTests.WalkUpToADoor<BossDoor>(run).door;
        // Walks through the boss door into the boss room behind it.
        DungeonTests.WalkThroughADoor(run, door.GetComponent<DoorTransitioner>());
        run.Run("wait 60");
        // After the transition, the player's current room is the room the door leads to.
        Assert.Same(door.targetRoom, PlayerLocationController.Instance.CurrentRoom);
        // The room's foes would stand in the way.
        DungeonRoomClearTests.Kill(DungeonRoomClearTests.Enemies(door.targetRoom));
        // Waits for the cleared room to settle before walking to its stairs.
        run.Run("wait 200");
        WalkTo(run, UnityEngine.Object.FindObjectsOfType<Portal>().Single().transform.position);
        // The next floor is made from the same seed: a floor whose boss room is windy blows the hero off its stairs.
        Scenes.DungeonSeed = 7;
        try
        {
            run.Run("wait 2", "press Interact", "wait 10");
        }
        finally
        {
            Scenes.DungeonSeed = null;
        }
        // The boss room's stairs lead to another dungeon floor, not straight to a boss.
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);

        TakeTheOnlyWayOut(run);
        string boss = SceneManager.GetActiveScene().name;
        Assert.Contains(boss, Enum.GetNames(typeof(Boss)));
        // The boss offered on that floor has been struck from notDefeatedBosses, leaving 5.
        Assert.DoesNotContain(boss, Profile.notDefeatedBosses);
        Assert.Equal(5, Profile.notDefeatedBosses.Count);
        // The stage announces its goal in the output log.
        Assert.Contains("Defeat the boss!", run.Output);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnceEveryBossWasOfferedAFloorsStairsLeadToAnotherFloor()
    {
        using GameRun run = HubTests.WithProfile();
        // Each floor after the first offers a boss and strikes it from the list, taken or not.
        Profile.easyDungeonTimesPlayed = 1;
        // One earlier play makes this floor not the first. The empty list leaves no boss to offer.
        Profile.notDefeatedBosses.Clear();
        run.Run("call MainMenuController ChangeSceneAsync Dungeon", "wait 10");

        // With no boss left to offer, the stairs lead to another Dungeon floor.
        Assert.Equal("Dungeon", UnityEngine.Object.FindObjectOfType<StairsToLowerLevel>().nextScene);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterThreeBossesTheInvasionsStairsLeadToWizco()
    {
        using GameRun run = InvasionTests.InInvasion(bossesKilled: 3);
        TakeTheOnlyWayOut(run);

        Assert.Equal("Wizco", SceneManager.GetActiveScene().name);
        // The final stage announces its goal in the output log.
        Assert.Contains("Save Prascilla!", run.Output);
        Assert.Empty(Engine.Exceptions);
    }
}
