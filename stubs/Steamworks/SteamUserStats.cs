// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): keeps the achievements and stats handed to Steam,
// as the Steam client would hold them, and gives them back through Steam's own getters.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> s_achievements = new HashSet<string>();
        static readonly Dictionary<string, int> s_stats = new Dictionary<string, int>();

        internal static void Clear()
        {
            s_achievements.Clear();
            s_stats.Clear();
        }

        public static bool SetAchievement(string pchName)
        {
            s_achievements.Add(pchName);
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_achievements.Contains(pchName);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            s_stats[pchName] = nData;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            return s_stats.TryGetValue(pchName, out pData);
        }

        /// <summary>Steam would upload the achievements and stats set so far; here they are already kept.</summary>
        public static bool StoreStats()
        {
            return true;
        }
    }
}
