/*
 * These tests run each case against a local Leaderboard.Server on a free loopback port; xUnit
 * creates a new instance per test and disposes it afterwards. Submit fills the lists through the
 * game's own submit coroutine with the profile's fields swapped, and Until pumps frames while the
 * real-time web requests finish. Rows reads the panel texts the tests compare. The tests cover the
 * hub board, the run-end top five, the rule for keeping a daily record and a server that is down.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;
using static HubTests;

public sealed class LeaderboardTests : IDisposable
{
    /// <summary>
    /// Today as a yyyyMMdd integer, used as the daily run seed; Today - 1 gives a different seed
    /// standing for another day.
    /// </summary>
    static readonly int Today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
    /// <summary>
    /// The field initializer runs before the constructor, so the server starts on this url.
    /// </summary>
    readonly string url = "http://127.0.0.1:" + FreePort();
    readonly Leaderboard.Server server;

    public LeaderboardTests()
    {
        server = new Leaderboard.Server(url);
    }

    public void Dispose()
    {
        server.Dispose();
    }

    static int FreePort()
    {
        // Port 0 makes the system pick a free port, which is read back and released for the server
        // to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Players' daily records on a difficulty's list, submitted as their games submit them.
    static void Submit(GameRun run, EnemyAI.Difficulty difficulty, int seed, params (string name, int score)[] players)
    {
        PlayerProfile profile = PlayerProfileController.Instance.currentPlayerProfile;
        (string, int, int) own = (profile.playersName, profile.currentScore, profile.startingRunSeed);
        foreach ((string name, int score) in players)
        {
            (profile.playersName, profile.currentScore, profile.startingRunSeed) = (name, score, seed);
            bool done = false;
            // The flag is set only after the submit routine yields to completion, because a nested
            // IEnumerator runs fully before the next step.
            IXLANOServerController.Instance.StartCoroutine(Then(IXLANOServerController.Instance.SubmitDailyRunRoutine(difficulty), () => done = true));
            Until(run, () => done);
        }
        (profile.playersName, profile.currentScore, profile.startingRunSeed) = own;
    }

    static IEnumerator Then(IEnumerator routine, Action then)
    {
        yield return routine;
        then();
    }

    // The web requests run in real time while frames are game time: frames run until the answer is in.
    static void Until(GameRun run, Func<bool> done)
    {
        // This runs at most 500 frames with 10 ms of real sleep each, then fails the assert if the
        // answer has not arrived.
        for (int i = 0; i < 500 && !done(); i++)
        {
            run.Run("wait 1");
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    static string[] Rows(string panel)
    {
        // The texts are returned in hierarchy order; each entry gives two strings, its rank and
        // name, then its score.
        return HeadlessGame.Find(panel).GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
    }

    static void EndDailyRun(GameRun run, int score)
    {
        PlayerProfile profile = PlayerProfileController.Instance.currentPlayerProfile;
        profile.isDailyRun = true;
        profile.startingRunSeed = Today;
        // With 340 added and 10 gold, the board is expected to show 350 for the player, as the
        // run-end test asserts.
        profile.currentGold = 10;
        ScoreController.Instance.AddScore(score);
        run.Run("call PauseController ShowRunEndScreen");
    }

    [Fact]
    public void TheHubBoardShowsTheTopEightOfAllTimeAndOfTodayOfTheChosenDifficulty()
    {
        using GameRun run = WithProfile(leaderboard: url);
        // The nine Hard entries fill the all-time list, and its top eight drop Fa's 50. Today's
        // five fill the daily list, which is sorted by score.
        Submit(run, EnemyAI.Difficulty.Hard, Today - 1, ("Bo", 900), ("Cy", 800), ("Di", 700), ("Ed", 600));
        Submit(run, EnemyAI.Difficulty.Hard, Today, ("Fa", 50), ("Gu", 500), ("Hu", 400), ("Ik", 300), ("Jo", 200));
        Submit(run, EnemyAI.Difficulty.Easy, Today, ("Ka", 10));
        run.Run(EnterHub);
        // The board asks whose lists to show: Hard, the third choice.
        run.Run("hold Vertical -1", "wait 90", "release Vertical", "press Interact", "wait 2");
        run.Run(ItemInventoryTests.Steps("Vertical", -2));
        run.Run("press Interact");
        // A length of 10 means five entries of two strings each have arrived.
        Until(run, () => Rows("_Canvas/LeaderboardPanel/Daily").Length == 10);

        Assert.Equal(new[] { "1. Bo", "900", "2. Cy", "800", "3. Di", "700", "4. Ed", "600", "5. Gu", "500", "6. Hu", "400", "7. Ik", "300", "8. Jo", "200" },
            Rows("_Canvas/LeaderboardPanel/AllTime"));
        Assert.Equal(new[] { "1. Gu", "500", "2. Hu", "400", "3. Ik", "300", "4. Jo", "200", "5. Fa", "50" }, Rows("_Canvas/LeaderboardPanel/Daily"));
        Assert.False(HeadlessGame.Find("_Canvas/LeaderboardPanel/DailyLoadingIcon").activeSelf);
        run.Run("press RangedAttack", "wait 1");
        Assert.False(HeadlessGame.Find("_Canvas/LeaderboardPanel").activeSelf);

        // Opening the board again without moving the choice shows the Easy lists, which hold only
        // Ka.
        run.Run("press Interact", "wait 2", "press Interact");
        Until(run, () => Rows("_Canvas/LeaderboardPanel/Daily").Length == 2);
        Assert.Equal(new[] { "1. Ka", "10" }, Rows("_Canvas/LeaderboardPanel/AllTime"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADailyRunEndSubmitsTheScoreAndShowsTheTopFive()
    {
        using GameRun run = WithProfile(leaderboard: url);
        Submit(run, EnemyAI.Difficulty.Normal, Today, ("Bo", 500), ("Cy", 400), ("Di", 300), ("Ed", 200), ("Fa", 100));
        Submit(run, EnemyAI.Difficulty.Normal, Today - 1, ("Gu", 1000));
        run.Run(EnterHub);
        EndDailyRun(run, 340);
        Until(run, () => HeadlessGame.Find("_Canvas/RunEndMenu/Panel/Buttons/RestartButton").activeSelf);

        // The player's own entry is coloured green and placed by score between 400 and 300; Gu's
        // record from the other day is not included.
        Assert.Equal(new[] { "1. Bo", "500", "2. Cy", "400", "<color=#3ABE41>3. Ada</color>", "<color=#3ABE41>350</color>", "4. Di", "300", "5. Ed", "200" },
            Rows("_Canvas/RunEndMenu/Panel/DailyRunPanel"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADailyRecordIsAddedThenRaisedByAHigherScoreButNotLoweredByALowerOne()
    {
        using GameRun run = WithProfile(leaderboard: url);
        PlayerProfileController.Instance.currentPlayerProfile.startingRunSeed = Today;
        IXLANOServerController server = IXLANOServerController.Instance;
        // Each pair is a submitted score and the record expected afterwards: 300 is added, 200
        // leaves it at 300, and 500 raises it.
        foreach ((int score, int kept) in new[] { (300, 300), (200, 300), (500, 500) })
        {
            Submit(run, EnemyAI.Difficulty.Normal, Today, ("Ada", score));
            // The list is cleared first, so Until waits for a fresh answer instead of the previous
            // one.
            server.topFivePlayersOfDailyRun = null;
            server.StartCoroutine(server.GetTopPlayers(EnemyAI.Difficulty.Normal));
            Until(run, () => server.topFivePlayersOfDailyRun != null);

            // Single shows that the player keeps one record that is updated, not a second entry.
            Assert.Equal(kept, Assert.Single(server.topFivePlayersOfDailyRun).player_score);
        }
    }

    [Fact]
    public void WithTheServerDownARunEndLogsTheErrorAndShowsItsButtons()
    {
        // The server is stopped before the run, so the submit fails. The error is logged, the
        // panel stays empty and the buttons still appear.
        server.Dispose();
        using GameRun run = InHub(leaderboard: url);
        EndDailyRun(run, 340);
        Until(run, () => HeadlessGame.Find("_Canvas/RunEndMenu/Panel/Buttons/RestartButton").activeSelf);

        Assert.Contains("Error: ", run.Output);
        Assert.Empty(Rows("_Canvas/RunEndMenu/Panel/DailyRunPanel"));
        Assert.Empty(Engine.Exceptions);
    }
}
