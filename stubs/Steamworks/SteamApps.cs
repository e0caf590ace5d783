// Stand-in for Steamworks.NET / the Steam client (not the real thing, written from the scripts' calls).
namespace Steamworks
{
    public static class SteamApps
    {
        // The Steam client's language for the game (Steam's API language name).
        public static string GetCurrentGameLanguage() => "english";
    }
}
