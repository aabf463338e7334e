/*
 * Kills the hero in different runs and reads the run-end menu and the profile to check how a run
 * is settled. The checks cover score plus gold, the best score, experience turned into levels and
 * boss coins, weapons unlocked by level, and the way back to the hub. Text reads a TMP label by
 * its path below the run-end panel. Each test waits some hundreds of frames after the killing blow
 * before it asserts.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;
using static HubTests;

public class RunEndTests
{
    static string Text(string path)
    {
        // Paths are relative to the panel; for example, StatsPanel/ScoreRow/Value reads the score
        // shown at the run end.
        return HeadlessGame.Find("_Canvas/RunEndMenu/Panel/" + path).GetComponent<TMP_Text>().text;
    }

    [Fact]
    public void DeathShowsTheRunEndThatAddsGoldToTheScoreFillsTheExperienceBarAndGoesBackToTheHub()
    {
        using GameRun run = InHub();
        PlayerProfile profile = PlayerProfileController.Instance.currentPlayerProfile;
        (profile.remainingExperience, profile.runExperience, profile.currentGold, profile.bestscore) = (1500, 2700, 25, 50);
        ScoreController.Instance.AddScore(100);
        // Damage far above the hero's health ends the run.
        PlayerController.Instance.playerCharacter.healthSystem.TakeFlatDamage(1000f);
        run.Run("wait 1");
        Assert.Contains("text _Canvas/RunEndMenu/MessageText: GAME OVER", run.Output);
        run.Run("wait 300");

        // A score of 100 plus 25 gold gives 125, which also replaces the best score of 50.
        Assert.Equal("125", Text("StatsPanel/ScoreRow/Value"));
        Assert.Equal(125, profile.bestscore);
        // 1500 carried over and 2700 earned: two levels of 2000 and 200 over.
        Assert.Equal(3, profile.playersLevel);
        // Two boss coins match the two levels gained, from level 1 to level 3; the next test gains
        // no level and gets none.
        Assert.Equal(2, BossCoinController.Instance.BossCoins);
        Assert.Equal(200, profile.remainingExperience);
        // Each level reached shows the weapon it unlocks, in level order: Triple Shot for level 2,
        // then Bomb for level 3.
        Assert.Equal(new[] { "Triple Shot", "Bomb" }, HeadlessGame.Find("_Canvas/RunEndMenu/Panel/EarnedItemsPanel").GetComponentsInChildren<EarnedItem>().Select(item => item.text.text));
        Assert.True(HeadlessGame.Find("_Canvas/RunEndMenu/Panel/Buttons/QuitButton").activeSelf);
        // The run-end menu keeps time paused until RestartGame sets it back to 1.
        Assert.Equal(0f, Time.timeScale);

        // RestartGame returns to the hub scene Foen, resumes time and clears the run's experience.
        run.Run("call PauseController RestartGame", "wait 5");
        Assert.Equal("Foen", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, profile.runExperience);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARunThatEndsOneShortOfALevelGainsNoLevel()
    {
        using GameRun run = InHub();
        // 1994 carried over and 5 earned end one short of 2000; the bar's third step (3) is bigger than the 2 left to it.
        (Profile.remainingExperience, Profile.runExperience) = (1994, 5);
        Hero.healthSystem.TakeFlatDamage(1000f);
        run.Run("wait 300");

        Assert.Equal(1, Profile.playersLevel);
        Assert.Equal(0, BossCoinController.Instance.BossCoins);
        // 1994 plus 5 makes 1999, one short of 2000, so it is all kept as remaining experience.
        Assert.Equal(1999, Profile.remainingExperience);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnlyTheHerosKillsScoreSoTheScoreCarriedDownTheStairsAndShownAtTheRunEndIsTheRunsOwn()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        // On the seed 7 floor, the room behind the first door supplies the one enemy that the hero
        // kills.
        DoorTransitioner door = DungeonTests.WalkThroughADoor(run);
        run.Run("wait 60");
        DungeonRoomClearTests.Kill(DungeonRoomClearTests.Enemies(door.door.targetRoom).Take(1));
        run.Run("wait 200");
        // A single kill by the hero is worth 10 score.
        Assert.Equal(10, ScoreController.Instance.GetScore());

        // The floor's other enemies, destroyed with it, score nothing.
        BossTests.TakeTheOnlyWayOut(run);
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        // The HUD on the next floor shows 10, so only the hero's kill crossed the stairs.
        Assert.Equal("10", HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/ScorePanel/ScoreText").GetComponent<TMP_Text>().text);

        Hero.healthSystem.TakeFlatDamage(1000f);
        run.Run("wait 300");
        // The run-end score is the carried 10 plus the profile's gold, the same sum as in the
        // first test.
        Assert.Equal((10 + Profile.currentGold).ToString(), Text("StatsPanel/ScoreRow/Value"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALevelUpShowsTheWeaponItUnlocksAndALaterFloorsTreasureChestCanHoldIt()
    {
        // A local helper, so the floor predicate and the floor after the restart both pick the
        // floor's single treasure room.
        Room TreasureRoom()
        {
            return DungeonTests.Rooms.Single(r => r.roomRole == RoomRole.TreasureRoom);
        }
        // A floor whose first room holds only goblins and whose treasure room open doors lead to; the next floor is made from its seed.
        using GameRun run = DungeonTests.InDungeonWhere(16, () => DungeonTests.WayTo(TreasureRoom()) != null && DungeonRoomClearTests.Enemies(DungeonRoomClearTests.Doors(DungeonTests.Rooms[0])
            .First(door => door.doorType == DoorType.NORMAL).targetRoom).All(enemy => enemy.GetComponent<Character>().characterName == "Goblin"));
        // The seed is kept so that WalkAndInteract can build the floor after the restart from the
        // same seed.
        int seed = DungeonController.Instance.usedSeed;
        // Earlier runs left the hero five points short of level 2 (and showed it the hub's intro).
        (Profile.remainingExperience, Profile.introPlayed) = (1995, true);
        Room room = DungeonTests.WalkThroughADoor(run).door.targetRoom;
        // The hero turns to the nearest of the room's goblins, which come up to it, and swings its sword.
        for (int swing = 0; swing < 30 && DungeonRoomClearTests.Enemies(room).Any(enemy => enemy.GetComponent<HealthSystem>().CurrentHealth > 0); swing++)
        {
            // Each swing targets the nearest goblin still alive. The loop stops after 30 swings or
            // once every goblin in the room is at zero health.
            Vector3 to = DungeonRoomClearTests.Enemies(room).Where(enemy => enemy.GetComponent<HealthSystem>().CurrentHealth > 0)
                .Select(enemy => enemy.transform.position - Hero.transform.position).OrderBy(way => way.magnitude).First();
            // The hero moves along whichever axis has the larger gap, toward its sign. For
            // example, a goblin at (-3, 1) from the hero gives a Horizontal hold of -1 for 4
            // frames.
            string axis = Mathf.Abs(to.x) > Mathf.Abs(to.y) ? "Horizontal" : "Vertical";
            run.Run("hold " + axis + " " + System.Math.Sign(axis == "Horizontal" ? to.x : to.y), "wait 4", "release " + axis, "press MeleeAttack", "wait 20");
        }
        // Starting from 1995 carried experience, the goblin kills reach level 2 only if they earn
        // at least five points; the hero then dies to settle the run.
        Hero.healthSystem.TakeFlatDamage(1000f);
        run.Run("wait 400");

        Assert.Equal(2, Profile.playersLevel);
        // Single, because only one level is gained, so only Triple Shot is shown.
        EarnedItem earned = Assert.Single(HeadlessGame.Find("_Canvas/RunEndMenu/Panel/EarnedItemsPanel").GetComponentsInChildren<EarnedItem>());
        Assert.Equal("Triple Shot", earned.text.text);

        run.Run("call PauseController RestartGame", "wait 5");
        RunTests.WalkAndInteract(run, "Vertical", 1, 90, seed);
        var unlocked = Resources.Load<DatabaseLootDropTableGameObject>("UnlockedWeapons").lootDropTableGameObject.lootDropItems.Select(i => i.item.GetComponent<Item>().itemName);
        // The unlocked-weapons table now lists Boomerang and then the newly unlocked Triple Shot.
        Assert.Equal(new[] { "Boomerang", "Triple Shot" }, unlocked);
        Room treasureRoom = TreasureRoom();
        // The exact type match skips any chest of a derived type in the treasure room.
        Chest chest = treasureRoom.GetComponentsInChildren<Chest>().Single(c => c.GetType() == typeof(Chest));
        string item = chest.chestsItem.itemName;
        DungeonTests.WalkTo(run, treasureRoom);
        ItemChestTests.OpenAndTake(run, chest);

        // Whatever weapon the chest held must be an unlocked one, and it ends up in the hero's
        // inventory.
        Assert.Contains(item, unlocked);
        Assert.Contains(Hero.inventorySystem.inventorySlots, s => s.currentItem != null && s.currentItem.itemName == item);
        Assert.Empty(Engine.Exceptions);
    }
}
