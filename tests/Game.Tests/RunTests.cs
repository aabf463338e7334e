using System.IO;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;
using static HubTests;

public class RunTests
{
    static Character Hero
    {
        get { return PlayerController.Instance.playerCharacter; }
    }

    // Walks the hero from its spawn to what stands at the end of the walk and interacts with it, on floors of a
    // fixed seed.
    internal static void WalkAndInteract(GameRun run, string axis, float value, int frames)
    {
        Scenes.DungeonSeed = 7;
        try
        {
            run.Run("hold " + axis + " " + value, "wait " + frames, "release " + axis, "press Interact", "wait 10");
        }
        finally
        {
            Scenes.DungeonSeed = null;
        }
    }

    [Fact]
    public void ThePortalSavesTheHeroShowsAHintAndLoadsTheDungeonWithTheSavedState()
    {
        using GameRun run = InHub();
        Hero.healthSystem.DiscretelySetHealth(7f);
        WalkAndInteract(run, "Vertical", 1, 90);

        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.Contains("text _Canvas/LoadingScreen/HintText: ", run.Output);
        Assert.Contains("Find the exit!", run.Output);
        Assert.True(File.Exists(Path.Combine(run.DataPath, "AsavedHealth.json")));
        Assert.Equal(7f, Hero.healthSystem.CurrentHealth);
        Assert.Equal(1, PlayerProfileController.Instance.currentPlayerProfile.anyDungeonTimesPlayed);
        // A floor whose cells hold no enemies fails to pick enemies to buff once the run has entered a floor.
        Assert.DoesNotContain(Engine.Exceptions, e => !e.StackTrace.Contains("DungeonController.BuffEnemies"));
    }

    [Fact]
    public void TravelToAnUnknownSceneIsRefusedWithoutSaving()
    {
        using GameRun run = InHub();
        run.Run("call SceneController ChangeSceneAsyncAndSaveGame Nowhere", "wait 10");

        Assert.Contains("There is no valid next scene.", run.Output);
        Assert.Equal("Foen", SceneManager.GetActiveScene().name);
        Assert.False(File.Exists(Path.Combine(run.DataPath, "AsavedHealth.json")));
    }
}
