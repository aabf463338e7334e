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
        return HeadlessGame.Find("_Canvas/RunEndMenu/Panel/" + path).GetComponent<TMP_Text>().text;
    }

    [Fact]
    public void DeathShowsTheRunEndThatAddsGoldToTheScoreFillsTheExperienceBarAndGoesBackToTheHub()
    {
        using GameRun run = InHub();
        PlayerProfile profile = PlayerProfileController.Instance.currentPlayerProfile;
        (profile.remainingExperience, profile.runExperience, profile.currentGold, profile.bestscore) = (1500, 2700, 25, 50);
        GameController.Instance.config.unlockableWeaponsSO.unlockables.Add(new Unlockable { name = "GoblinClaws", pointsToUnlock = 3 });
        ScoreController.Instance.AddScore(100);
        PlayerController.Instance.playerCharacter.healthSystem.TakeFlatDamage(1000f);
        run.Run("wait 1");
        Assert.Contains("text _Canvas/RunEndMenu/MessageText: GAME OVER", run.Output);
        run.Run("wait 300");

        Assert.Equal("125", Text("StatsPanel/ScoreRow/Value"));
        Assert.Equal(125, profile.bestscore);
        // 1500 carried over and 2700 earned: two levels of 2000 and 200 over.
        Assert.Equal(3, profile.playersLevel);
        Assert.Equal(2, BossCoinController.Instance.BossCoins);
        Assert.Equal(200, profile.remainingExperience);
        Assert.Single(HeadlessGame.Find("_Canvas/RunEndMenu/Panel/EarnedItemsPanel").GetComponentsInChildren<EarnedItem>());
        Assert.True(HeadlessGame.Find("_Canvas/RunEndMenu/Panel/Buttons/QuitButton").activeSelf);
        Assert.Equal(0f, Time.timeScale);

        run.Run("call PauseController RestartGame", "wait 5");
        Assert.Equal("Foen", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, profile.runExperience);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnlyTheHerosKillsScoreSoTheScoreCarriedDownTheStairsAndShownAtTheRunEndIsTheRunsOwn()
    {
        using GameRun run = DungeonTests.InDungeon(7);
        DoorTransitioner door = DungeonTests.WalkThroughADoor(run);
        run.Run("wait 60");
        DungeonRoomClearTests.Kill(DungeonRoomClearTests.Enemies(door.door.targetRoom).Take(1));
        run.Run("wait 200");
        Assert.Equal(10, ScoreController.Instance.GetScore());

        // The floor's other enemies, destroyed with it, score nothing.
        BossTests.TakeTheOnlyWayOut(run);
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.Equal("10", HeadlessGame.Find("_Canvas/HUDPanel/NumberPanel/ScorePanel/ScoreText").GetComponent<TMP_Text>().text);

        Hero.healthSystem.TakeFlatDamage(1000f);
        run.Run("wait 300");
        Assert.Equal((10 + Profile.currentGold).ToString(), Text("StatsPanel/ScoreRow/Value"));
        Assert.Empty(Engine.Exceptions);
    }
}
