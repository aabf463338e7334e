/*
 * Plays the tutorial scene on a fresh profile through its steps, matching each TutorialText line
 * in the run output. Finishing must return to the hub and mark the profile as played, while dying
 * must restart the tutorial. WalkToTheNextStep holds right until the instruction text changes, so
 * its length follows how far away the next step is.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;

public class RunTutorialTests
{
    // Holds right until the tutorial shows its next step.
    static void WalkToTheNextStep(GameRun run)
    {
        TMP_Text instruction = HeadlessGame.Find("_Canvas/TutorialPanel/TutorialText").GetComponent<TMP_Text>();
        string step = instruction.text;
        run.Run("hold Horizontal 1");
        // The loop gives up after 600 frames, so a step that never changes does not hang the test;
        // the assertion that follows then fails instead.
        for (int i = 0; i < 600 && instruction.text == step; i++)
        {
            run.Run("wait 1");
        }
        run.Run("release Horizontal");
    }

    [Fact]
    public void TheTutorialRunsFromWakingUpThroughTheRatAndTheShrineToThePortalThatMarksItPlayed()
    {
        using GameRun run = HubTests.WithProfile();
        run.Run("call MainMenuController ChangeSceneAsync Tutorial", "wait 10");
        Assert.Contains("text _Canvas/TutorialPanel/TutorialText: Walk right into the next room.", run.Output);

        WalkToTheNextStep(run);
        Assert.Contains("TutorialText: Defeat the rat.", run.Output);
        // A short walk right, a pause and one melee attack must be enough to clear the rat step.
        run.Run("hold Horizontal 1", "wait 15", "release Horizontal", "wait 20", "press MeleeAttack", "wait 30");
        Assert.Contains("TutorialText: Go on to the forge.", run.Output);

        WalkToTheNextStep(run);
        Assert.Contains("TutorialText: Drop two items on the forge to craft, then take the shrine's weapon.", run.Output);
        // The walk ends at the shrine, where Interact takes the weapon and moves the tutorial to
        // its last step.
        run.Run("hold Horizontal 1", "wait 60", "release Horizontal", "wait 2", "press Interact", "wait 2");
        Assert.Contains("TutorialText: Step into the last room.", run.Output);

        // The walk into the last room and 120 more frames must end in the hub.
        run.Run("hold Horizontal 1", "wait 150", "release Horizontal", "wait 120");
        Assert.Equal("Foen", SceneManager.GetActiveScene().name);
        Assert.True(PlayerProfileController.Instance.currentPlayerProfile.tutorialPlayed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DyingInTheTutorialStartsItAgain()
    {
        using GameRun run = HubTests.WithProfile();
        run.Run("call MainMenuController ChangeSceneAsync Tutorial", "wait 10");
        PlayerController.Instance.playerCharacter.healthSystem.TakeFlatDamage(1000f);
        run.Run("wait 10");

        Assert.Contains("TutorialText: Try again.", run.Output);
        // Splitting on "scene Tutorial" and subtracting one counts how often it occurs; two means
        // the scene loaded again after the death.
        Assert.Equal(2, run.Output.Split("scene Tutorial").Length - 1);
        Assert.False(PlayerProfileController.Instance.currentPlayerProfile.tutorialPlayed);
    }
}
