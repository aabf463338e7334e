/*
 * Reads options in name-value pairs, boots a HeadlessGame that writes to standard output, then
 * feeds it standard-input lines until the game quits or the input ends.
 */
using System;
using System.IO;

/// <summary>
/// The start: dotnet run --project host [--data DIR] [--seed N] [--leaderboard URL] [--debug SECONDS]. Reads commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Saves go to a 'saves' folder under the working directory unless --data is given.
        string data = Path.Combine(Directory.GetCurrentDirectory(), "saves");
        string leaderboard = HeadlessGame.DefaultLeaderboard;
        // Options are read in pairs, so a last option name with no value is ignored. An unknown
        // name exits with code 2 before the game starts.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data":
                    data = args[i + 1];
                    break;
                case "--seed":
                    Scenes.DungeonSeed = int.Parse(args[i + 1]);
                    break;
                case "--debug":
                    Scenes.DebugSeconds = int.Parse(args[i + 1]);
                    break;
                case "--leaderboard":
                    leaderboard = args[i + 1];
                    break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }

        var game = new HeadlessGame(Console.Out, data, leaderboard);
        game.Start();
        string line;
        while (!game.HasQuit && (line = Console.ReadLine()) != null)
        {
            game.Execute(line);
        }
        // Quit does nothing if the game has already quit, so reaching the end of the input also
        // closes the game.
        game.Quit();
        return 0;
    }
}
