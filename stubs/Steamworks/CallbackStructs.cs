// Stand-in for Steamworks.NET / the Steam client (not the real thing, written from the scripts' calls).
// The callback structs, with the fields the scripts read and write.
namespace Steamworks
{
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;  // 0 with m_nMaxProgress 0: an unlock, not a progress report
        public uint m_nMaxProgress;
    }
}
