// Stand-in for Steamworks.NET's SteamManager script and the Steam client (not the real thing,
// written from the scripts' calls): there is no Steam client here, so the stand-in acts as
// an always-initialised, signed-in client.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    // The real SteamManager reports whether SteamAPI.Init() succeeded; the stand-in always has a client.
    public static bool Initialized => true;

    // As in the real SteamManager: pump Steam's callbacks once per frame.
    protected virtual void Update()
    {
        SteamAPI.RunCallbacks();
    }
}
