// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): the achievements and stats handed to Steam are
// kept in memory, and each call succeeds.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> s_achievements = new HashSet<string>();
        static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();

        public static bool SetAchievement(string pchName)
        {
            s_achievements.Add(pchName);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            s_stats[pchName] = nData;
            return true;
        }

        /// <summary>Steam would upload the achievements and stats set so far; here they are already kept.</summary>
        public static bool StoreStats()
        {
            return true;
        }
    }
}
