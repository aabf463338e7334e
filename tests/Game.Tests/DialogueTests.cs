/*
 * Drives the hub's elder dialogue and the credits through scripted input. The elder tests pick a
 * difficulty and a costume from the option menus, then check that each choice outlives a restart
 * or a return to the main menu. The credits test checks that the timeline plays as a cutscene.
 * WalkToTheElder and NextLine are input scripts shared by the elder tests, and Options reads the
 * labels the dialogue UI is currently showing.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.Playables;
using Xunit;
using static HubTests;

public class DialogueTests
{
    /// <summary>
    /// The hero walks left for 61 frames, then down for 61, from the place where the hub leaves it.
    /// </summary>
    static readonly string[] WalkToTheElder = { "hold Horizontal -1", "wait 61", "release Horizontal", "hold Vertical -1", "wait 61", "release Vertical" };
    // Dash shows the rest of the typed line, and Dash again goes on.
    static readonly string[] NextLine = { "wait 10", "press Dash", "wait 5", "press Dash", "wait 2" };

    static string[] Options
    {
        // Empty labels are filtered out, so only the choices actually shown count, in their
        // on-screen order.
        get { return HeadlessGame.Find("_Canvas/DialogueUI/Options").GetComponentsInChildren<TMP_Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToArray(); }
    }

    [Fact]
    public void TheElderSetsTheDifficultyChosenWithTheMenuKeysAndHoldsTheHeroMeanwhile()
    {
        using GameRun run = HubTests.InHub();
        run.Run(WalkToTheElder);
        run.Run("press Interact");
        run.Run(NextLine);

        Assert.Contains("text _Canvas/DialogueUI/Subtitles/ActorSpeech: Welcome, Ada. What do you need?", run.Output);
        Assert.Equal(new[] { "Pick a difficulty", "A costume", "Farewell" }, Options);
        // ToggleInventory pressed during the dialogue must not open the inventory, showing the
        // dialogue holds the hero's other input.
        run.Run("press ToggleInventory");
        Assert.False(HeadlessGame.Find("_Canvas/InventoryPanel").activeSelf);

        run.Run("press Interact", "wait 2");
        Assert.Equal(new[] { "Easy", "Normal", "Hard", "Foxlike" }, Options);
        // Two steps down from "Easy" land on the third option, "Hard".
        run.Run(ItemInventoryTests.Steps("Vertical", -2));
        run.Run("press Interact");
        run.Run(NextLine);

        Assert.Equal(EnemyAI.Difficulty.Hard, OptionsController.Instance.GameDifficulty);
        Assert.False(CutsceneController.Instance.IsPlayingCutscene);

        // Once picked, the difficulty is offered for a change; a choice left alone times out to the last option.
        run.Run("press Interact");
        run.Run(NextLine);
        Assert.Equal(new[] { "Change the difficulty", "A costume", "Farewell" }, Options);
        // The assertion below reads the trimmed end of the output, so the farewell line must be
        // the last text written.
        run.Run("wait 720");
        Assert.EndsWith("ActorSpeech: Farewell.", run.Output.TrimEnd());
        run.Run(NextLine);
        Assert.False(CutsceneController.Instance.IsPlayingCutscene);

        // Hard surviving a restart shows the difficulty outlives the session and is not only held
        // by the running scene.
        run.Restart();
        Assert.Equal(EnemyAI.Difficulty.Hard, OptionsController.Instance.GameDifficulty);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheElderOffersTheOwnedCostumesAndTheChosenOneIsWornAgainNextTime()
    {
        using GameRun run = HubTests.WithProfile();
        // The Santa win and a fully scored "Pot hater" achievement are set on the profile before
        // the hub is entered, and they are what add those two costumes to the menu.
        Profile.santaDefeated = true;
        Unlockable potHater = Profile.achievements.Single(a => a.name == "Pot hater");
        potHater.currentPoints = potHater.pointsToUnlock;
        run.Run(HubTests.EnterHub);
        run.Run(WalkToTheElder);
        run.Run("press Interact");
        run.Run(NextLine);
        // One step down from the first option selects "A costume".
        run.Run(ItemInventoryTests.Steps("Vertical", -1));
        run.Run("press Interact", "wait 2");

        Assert.Equal(new[] { "Casual", "Santa", "Pot hater" }, Options);
        // One step down from "Casual" picks "Santa".
        run.Run(ItemInventoryTests.Steps("Vertical", -1));
        run.Run("press Interact");
        run.Run(NextLine);

        // An NPC wears the skin of its own texture.
        Assert.Same(Resources.Load<Sprite>("Skins/NPCSkins/Elder/Villager"), HeadlessGame.Find("Elder").GetComponent<SpriteRenderer>().sprite);
        Sprite santa = Resources.Load<Sprite>("Skins/Santa/Idle");
        Assert.Same(santa, Hero.GetComponent<SpriteRenderer>().sprite);
        // Quitting to the main menu and entering the hub again shows the costume is worn again,
        // not only set for the scene it was chosen in.
        run.Run("call PauseController QuitToMainMenu", "wait 5");
        run.Run(HubTests.EnterHub);
        Assert.Same(santa, Hero.GetComponent<SpriteRenderer>().sprite);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCreditsPlayTheirTimelineAsACutsceneUntilItEnds()
    {
        using GameRun run = HubTests.WithProfile();
        run.Run("call MainMenuController ChangeSceneAsync Credits", "wait 10");
        PlayableDirector director = Object.FindObjectOfType<PlayableDirector>();

        Assert.Equal(PlayState.Playing, director.state);
        Assert.True(CutsceneController.Instance.IsPlayingCutscene);
        // After 300 frames the timeline has ended: the director sits Paused and the cutscene flag
        // is cleared with it.
        run.Run("wait 300");
        Assert.Equal(PlayState.Paused, director.state);
        Assert.False(CutsceneController.Instance.IsPlayingCutscene);
        Assert.Empty(Engine.Exceptions);
    }
}
