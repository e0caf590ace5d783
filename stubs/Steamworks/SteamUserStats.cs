// Stand-in for Steamworks.NET / the Steam client (not the real thing, written from the scripts' calls).
// Stats and achievements live in memory for the process; nothing reaches a Steam server.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> s_intStats = new Dictionary<string, int>();
        private static readonly Dictionary<string, float> s_floatStats = new Dictionary<string, float>();
        // Running totals of UpdateAvgRateStat per stat name: count and seconds.
        private static readonly Dictionary<string, double> s_avgRateCount = new Dictionary<string, double>();
        private static readonly Dictionary<string, double> s_avgRateSeconds = new Dictionary<string, double>();
        private static readonly HashSet<string> s_achieved = new HashSet<string>();
        // Achievements set since the last StoreStats, in the order they were set.
        private static readonly List<string> s_newlyAchieved = new List<string>();

        private static ulong GameId => (ulong)new CGameID(SteamUtils.GetAppID());

        // The client is signed in: always succeeds; UserStatsReceived_t arrives at the next SteamAPI.RunCallbacks().
        public static bool RequestCurrentStats()
        {
            SteamAPI.Queue(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        // Always succeeds; UserStatsStored_t and one UserAchievementStored_t per achievement newly set
        // since the last store arrive at the next SteamAPI.RunCallbacks().
        public static bool StoreStats()
        {
            string[] newlyAchieved = s_newlyAchieved.ToArray();
            s_newlyAchieved.Clear();
            ulong gameId = GameId;
            SteamAPI.Queue(new UserStatsStored_t { m_nGameID = gameId, m_eResult = EResult.k_EResultOK });
            foreach (string name in newlyAchieved)
            {
                SteamAPI.Queue(new UserAchievementStored_t
                {
                    m_nGameID = gameId,
                    m_rgchAchievementName = name,
                    m_nCurProgress = 0,
                    m_nMaxProgress = 0,
                });
            }
            return true;
        }

        // An unknown stat reads 0.
        public static bool GetStat(string pchName, out int pData)
        {
            s_intStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool GetStat(string pchName, out float pData)
        {
            s_floatStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            s_intStats[pchName] = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            s_floatStats[pchName] = fData;
            return true;
        }

        // Adds the session to the stat's running totals and sets the (float) stat to total count / total seconds;
        // while no time has been counted yet the stat keeps its value.
        public static bool UpdateAvgRateStat(string pchName, float flCountThisSession, double dSessionLength)
        {
            s_avgRateCount.TryGetValue(pchName, out double count);
            s_avgRateSeconds.TryGetValue(pchName, out double seconds);
            count += flCountThisSession;
            seconds += dSessionLength;
            s_avgRateCount[pchName] = count;
            s_avgRateSeconds[pchName] = seconds;
            if (seconds > 0)
            {
                s_floatStats[pchName] = (float)(count / seconds);
            }
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (s_achieved.Add(pchName))
            {
                s_newlyAchieved.Add(pchName);
            }
            return true;
        }

        // Every achievement name is known; one never set reads false.
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_achieved.Contains(pchName);
            return true;
        }


        // Without Steam's achievement definitions: "name" gives the API name itself, anything else (e.g. "desc") "".
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            return pchKey == "name" ? pchName : "";
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            s_intStats.Clear();
            s_floatStats.Clear();
            s_avgRateCount.Clear();
            s_avgRateSeconds.Clear();
            if (bAchievementsToo)
            {
                s_achieved.Clear();
                s_newlyAchieved.Clear();
            }
            return true;
        }
    }
}
