/*
 * Drives the hub scene through GameRun commands ("type", "call", "hold", "press", "wait") and
 * checks walking, dashing and stamina, the pause menu, the hub boards, the intro cutscene and
 * date-bound decorations. WithProfile creates a profile and restarts the game on the same save
 * folder, so the profile is loaded anew. InHub then enters the hub with EnterHub. Hero and Profile
 * reach the singletons on every access, which keeps them valid after a Restart. Walk and WalkTo
 * steer the hero by axis input and are also used by InvasionTests.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;

public class HubTests
{
    /// <summary>
    /// Changes to the Foen scene and gives it ten frames to load; the same array is used again
    /// after a Restart.
    /// </summary>
    internal static readonly string[] EnterHub = { "call MainMenuController ChangeSceneAsync Foen", "wait 10" };

    // A profile made in an earlier session (a profile gets its achievements when it is loaded), which has
    // seen the intro unless asked.
    internal static GameRun WithProfile(bool introPlayed = true, string leaderboard = HeadlessGame.DefaultLeaderboard)
    {
        var run = new GameRun(leaderboard);
        // Types a name into the menu's input, creates the profile from it and lets one frame pass.
        run.Run("type MainMenuCanvas/NameInput Ada", "call MainMenuController CreatePlayerProfile MainMenuCanvas/NameInput", "wait 1");
        // Set before Restart, which quits and starts again on the same save folder.
        Profile.introPlayed = introPlayed;
        run.Restart();
        return run;
    }

    internal static GameRun InHub(bool introPlayed = true, string leaderboard = HeadlessGame.DefaultLeaderboard)
    {
        GameRun run = WithProfile(introPlayed, leaderboard);
        run.Run(EnterHub);
        return run;
    }

    internal static Character Hero
    {
        get { return PlayerController.Instance.playerCharacter; }
    }

    internal static PlayerProfile Profile
    {
        get { return PlayerProfileController.Instance.currentPlayerProfile; }
    }

    // Holds the stick along the axis towards a point ahead (ahead() its distance along the axis) until the hero is
    // there or past it, or stands still at something solid.
    internal static void Walk(GameRun run, string axis, Func<float> ahead)
    {
        // The sign of the starting distance fixes the direction held. If the hero is already on
        // the point, sign is 0 and the loop never runs.
        int sign = Math.Sign(ahead());
        run.Run("hold " + axis + " " + sign);
        // Continues while the distance still left in the original direction exceeds 0.1, for at
        // most 600 frames in steps of 3. An overshoot makes sign * ahead() negative and ends it.
        for (int frame = 0; frame < 600 && sign * ahead() > 0.1f; frame += 3)
        {
            Vector3 from = Hero.transform.position;
            run.Run("wait 3");
            // An unchanged position over three frames means something solid blocks the hero.
            if (Hero.transform.position == from) break;
        }
        // The axis is released however the loop ended.
        run.Run("release " + axis);
    }

    // Walks across, then up or down, to the point.
    internal static void WalkTo(GameRun run, Vector3 point)
    {
        // The horizontal leg runs first, so a wall on it leaves the hero short in x before the
        // vertical leg starts.
        Walk(run, "Horizontal", () => point.x - Hero.transform.position.x);
        Walk(run, "Vertical", () => point.y - Hero.transform.position.y);
    }

    [Fact]
    public void HoldingRightWalksTheHeroAndDashingSpendsStamina()
    {
        using GameRun run = InHub();
        run.Run("hold Horizontal 1", "wait 20");

        // After 20 frames the velocity must equal MoveSpeed within 0.01, and the animator faces
        // right with MoveX 1.
        Assert.Equal(Hero.movementSystem.MoveSpeed, Hero.movementSystem.myRigidbody2D.velocity.x, 0.01);
        Assert.Equal(1f, Hero.animationSystem.myAnimator.GetFloat("MoveX"));

        float x = Hero.transform.position.x;
        run.Run("press Dash", "wait 29");

        // Over the 29 frames the dash must add DashSpeed × 0.5 to x within 0.1, and stamina must
        // end at exactly 28.
        Assert.Equal(Hero.movementSystem.DashSpeed * 0.5f, Hero.transform.position.x - x, 0.1);
        Assert.Equal(28f, Hero.staminaSystem.CurrentStamina);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithTooLittleStaminaTheHeroDoesNotDash()
    {
        using GameRun run = InHub();
        // With one point of stamina the dash is refused, so stamina stays 1 and the hero keeps
        // walking at MoveSpeed.
        Hero.staminaSystem.CurrentStamina = 1f;
        run.Run("hold Horizontal 1", "press Dash", "wait 15");

        Assert.Equal(1f, Hero.staminaSystem.CurrentStamina);
        Assert.Equal(Hero.movementSystem.MoveSpeed, Hero.movementSystem.myRigidbody2D.velocity.x, 0.01);
    }

    [Fact]
    public void PauseFreezesTheHubAndItsButtonsResumeRestartOrQuit()
    {
        using GameRun run = InHub();
        GameObject menu = HeadlessGame.Find("_Canvas/PauseMenu");
        run.Run("press Pause");

        Assert.True(menu.activeSelf);
        // Pausing stops time completely; resuming puts timeScale back to 1.
        Assert.Equal(0f, Time.timeScale);

        run.Run("call PauseController ResumeGame");

        Assert.False(menu.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        run.Run("call PauseController RestartGame", "wait 5");
        // The output now names the Foen scene twice, once on entry and once on restart. Splitting
        // on it gives one more piece than there are occurrences.
        Assert.Equal(2, run.Output.Split("scene Foen").Length - 1);
        run.Run("call PauseController QuitToMainMenu", "wait 5");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PauseIsIgnoredDuringACutscene()
    {
        using GameRun run = InHub();
        // The flag is set directly, and a Pause press during the cutscene must neither open the
        // menu nor stop time.
        CutsceneController.Instance.IsPlayingCutscene = true;
        run.Run("press Pause");

        Assert.False(HeadlessGame.Find("_Canvas/PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheHubBoardsOpenTheirPanelsFromTheProfile()
    {
        using GameRun run = InHub();
        // Set before the stats board opens, so its deaths text must read "3".
        Profile.deaths = 3;
        GameObject achievements = HeadlessGame.Find("_Canvas/UnlockablePanel");
        // Forty frames to the right reach the achievements board, which Interact opens.
        run.Run("hold Horizontal 1", "wait 40", "release Horizontal", "press Interact");

        Assert.True(achievements.activeSelf);
        // The slots must list the config's unlockables by name, in the same order.
        Assert.Equal(GameController.Instance.config.achievementsSO.unlockables.Select(a => a.name), achievements.GetComponentsInChildren<UnlockableSlot>().Select(s => s.name.text));

        // RangedAttack closes the panel. The hero then walks left for 80 frames to the stats board
        // and opens it.
        run.Run("press RangedAttack", "hold Horizontal -1", "wait 80", "release Horizontal", "press Interact");

        Assert.False(achievements.activeSelf);
        Assert.Equal("3", HeadlessGame.Find("_Canvas/StatsPanel/deaths").GetComponent<TMP_Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheFirstLaunchIntroShowsItsPagesUntilDashSkipsThemAndIsPlayedOnce()
    {
        using GameRun run = InHub(introPlayed: false);
        GameObject texts = HeadlessGame.Find("_Canvas/Intro/Texts");
        Assert.True(texts.transform.Find("Page1").gameObject.activeSelf);
        Assert.True(CutsceneController.Instance.IsPlayingCutscene);

        // Each Dash turns one page. The third Dash, followed by 90 frames, ends the intro and the
        // cutscene.
        run.Run("press Dash", "wait 1");
        Assert.True(texts.transform.Find("Page2").gameObject.activeSelf);
        run.Run("press Dash", "wait 1", "press Dash", "wait 90");

        Assert.False(HeadlessGame.Find("_Canvas/Intro").activeSelf);
        Assert.False(CutsceneController.Instance.IsPlayingCutscene);
        // After the restart the profile must record the intro as played, and entering the hub
        // again must not show it.
        run.Restart();
        Assert.True(Profile.introPlayed);
        run.Run(EnterHub);
        Assert.False(HeadlessGame.Find("_Canvas/Intro/Texts/Page1").activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SeasonalDecorationsShowOnlyWithinTheirDates()
    {
        using GameRun run = WithProfile();
        // Edits the EnableOnDate components on the loaded prefab, including inactive ones, before
        // the hub loads. The hub's objects are then found by the same names under FoenEvents.
        EnableOnDate[] decorations = Resources.Load<GameObject>("Foen/FoenEvents").GetComponentsInChildren<EnableOnDate>(true);
        (decorations[0].from, decorations[0].to) = (Day(0), Day(1));
        (decorations[1].from, decorations[1].to) = (Day(30), Day(40));
        run.Run(EnterHub);

        // The today-to-tomorrow window must show, and the window 30 to 40 days ahead must not.
        Assert.True(HeadlessGame.Find("FoenEvents/" + decorations[0].name).activeSelf);
        Assert.False(HeadlessGame.Find("FoenEvents/" + decorations[1].name).activeSelf);
    }

    [Fact]
    public void ADecorationWhoseDatesCrossTheNewYearShowsUntilItsEnd()
    {
        using GameRun run = WithProfile();
        EnableOnDate christmas = Resources.Load<GameObject>("Foen/FoenEvents").transform.Find("ChristmasDecorations").GetComponent<EnableOnDate>();
        // From tomorrow round the turn of the year to today, as Christmas runs from 12/15 to 01/06.
        (christmas.from, christmas.to) = (Day(1), Day(0));
        run.Run(EnterHub);

        Assert.True(HeadlessGame.Find("FoenEvents/ChristmasDecorations").activeSelf);
    }

    static string Day(int fromToday)
    {
        // Formats a day relative to today as "MM/dd", so on 12/31, Day(1) gives "01/01". Dropping
        // the year is what lets a range wrap.
        return DateTime.Today.AddDays(fromToday).ToString("MM/dd", CultureInfo.InvariantCulture);
    }
}
