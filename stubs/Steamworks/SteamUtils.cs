// Stand-in for Steamworks.NET / the Steam client (not the real thing, written from the scripts' calls).
namespace Steamworks
{
    public static class SteamUtils
    {
        // 480 is Valve's public test app (Spacewar); the game's real app id is not in the sources.
        internal const uint AppId = 480;

        public static AppId_t GetAppID() => new AppId_t(AppId);
    }
}
