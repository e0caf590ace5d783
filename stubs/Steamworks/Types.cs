// Stand-in for Steamworks.NET / the Steam client (not the real thing, written from the scripts' calls).
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8,
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public override string ToString() => m_AppId.ToString();
    }

    public struct CGameID
    {
        // For an app (game id type 0, no mod) Steam's 64-bit game id equals the app id.
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId & 0xFFFFFFul;
        }

        public static explicit operator ulong(CGameID that) => that.m_GameID;

        public override string ToString() => m_GameID.ToString();
    }
}
