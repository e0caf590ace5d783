using System;
using System.IO;
using System.Linq;
using UnityEngine;

// What the tests type into the host: commands one after the other, and frames until a condition holds.
static class Commands
{
    // Player prefs, saves and logs of the whole test run go to a fresh folder, never the user's own.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseAFreshDataFolder()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game_tests_" + Guid.NewGuid().ToString("N")));
    }

    // The game's state, on the scene's Manager.
    public static General Gen => GameObject.Find("Manager").GetComponent<General>();

    public static void Run(params string[] commands)
    {
        foreach (string c in commands) GameHost.Run(c);
    }

    // Clicks the menu option (a race, game mode, monster hunt ...) with the tag that `which` picks.
    public static void ClickOption(string tag, Func<MainMenuButtons, bool> which)
    {
        GameObject go = GameObject.FindGameObjectsWithTag(tag).First(g => which(g.GetComponent<MainMenuButtons>()));
        GameHost.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1} 0",
            go.transform.position.x, go.transform.position.y));
    }

    // Runs `step` frames at a time until the condition holds or `frames` have passed.
    public static bool RunUntil(Func<bool> done, int frames, int step = 10)
    {
        for (int i = 0; i < frames && !done(); i += step) Run("wait " + step);
        return done();
    }
}
