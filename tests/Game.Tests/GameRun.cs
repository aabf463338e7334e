using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started through the host, with its own save folder, and what it printed.</summary>
public sealed class GameRun : IDisposable
{
    readonly StringWriter output = new StringWriter();
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    public HeadlessGame Game;
    readonly string leaderboard;

    public GameRun(string leaderboard = HeadlessGame.DefaultLeaderboard)
    {
        this.leaderboard = leaderboard;
        Restart();
    }

    public string Output
    {
        get { return output.ToString(); }
    }

    /// <summary>Quits and starts the game again on the same saves.</summary>
    public void Restart()
    {
        Game?.Quit();
        Game = new HeadlessGame(output, DataPath, leaderboard);
        Game.Start();
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Game.Execute(command);
        }
    }

    public void Dispose()
    {
        Game.Quit();
        Directory.Delete(DataPath, true);
    }
}
