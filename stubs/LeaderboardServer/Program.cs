// Stand-in for the game's online leaderboard server: the start of the server below.
// dotnet run --project stubs/LeaderboardServer [-- --url http://127.0.0.1:1337/]
using System;
using System.Threading;

namespace Leaderboard
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = Server.DefaultUrl;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] != "--url")
                {
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
                }
                url = args[i + 1];
            }
            using (new Server(url))
            {
                Console.WriteLine("leaderboard server on " + url);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
