using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

// What the tests type into the host: commands one after the other, and frames until a condition holds.
static class Commands
{
    // Player prefs, saves and logs of the whole test run go to a fresh folder, never the user's own.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseAFreshDataFolder()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game_tests_" + Guid.NewGuid().ToString("N")));
    }

    // Boots the host's scene on an emptied data folder (player prefs, saves; also the working directory, where
    // replays go) with the console and the host's output captured, runs the body, checks that no frame threw,
    // then quits and puts back the console, the folder, the random state and the Steam stats.
    public static void Session(Action<StringWriter> body)
    {
        string dir = Application.persistentDataPath, cwd = Directory.GetCurrentDirectory();
        Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Directory.SetCurrentDirectory(dir);
        Console.SetOut(output);
        GameHost.Out = output;
        try
        {
            GameHost.Boot();
            body(output);
            Assert.Empty(Engine.exceptions);
            Assert.DoesNotContain("Exception", output.ToString());
        }
        finally
        {
            GameHost.Quit();
            GameHost.Out = console;
            Console.SetOut(console);
            Directory.SetCurrentDirectory(cwd);
            UnityEngine.Random.InitState(Environment.TickCount);
            SteamUserStats.ResetAllStats(true);
        }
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
