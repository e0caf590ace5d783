using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;
using static Commands;

// Progress, settings and language (jobs 30, 31, 35-40, 42-44 and the intro video): what a victory unlocks,
// the treasury and the scores, the settings and the language kept across a restart, sound, cursors, Steam,
// analytics, the links, the update check and the debug cheats, each driven through the host's scene.
// Every test has its own persistent data folder (the PlayerPrefs file) and reads what the engine and the
// game print; all of it is put back at the end.
public class ProgressTests
{
    static ManageUI UI => Gen.manageUI;

    static void Session(Action<StringWriter> body) => Commands.Session(output =>
    {
        UnityEngine.Random.InitState(1); // the same maps on every run
        body(output);
    });

    // Quit and start the game again with the same persistent data folder.
    static void Restart()
    {
        GameHost.Quit();
        GameHost.Boot();
        ToMainMenu();
    }

    // Past the content import and the settings; Space skips the intro video.
    static void ToMainMenu()
    {
        Run("wait 20", "key Space");
    }

    // Clicks while the keys are held, as a player holding Z+X+B would.
    static void ClickHolding(KeyCode[] keys, params string[] commands)
    {
        foreach (KeyCode k in keys) Input.SetKey(k, true);
        Run(commands);
        foreach (KeyCode k in keys) Input.SetKey(k, false);
    }

    static readonly KeyCode[] DebugKeys = { KeyCode.Z, KeyCode.X, KeyCode.B };

    static void DebugModeByKeys()
    {
        ClickHolding(DebugKeys, "click SettingsButton");
        Run("click SettingsBackButton");
    }

    // The monster hunt the menu offers first, or the one of the given id.
    static void StartMatch(int huntId = -1)
    {
        Run("click NewGameButton", "click RacesNextButton", "click GameModeNextButton");
        if (huntId >= 0) ClickOption("MonsterOption", b => b.monsterHuntType.id == huntId);
        Run("click MonsterHuntStartButton", "wait 10", "click IntroTextContinueButton");
    }

    // A monster hunt at the default (hard) difficulty won by the debug cheat; the score count-up ends.
    static void WinAMatch(int huntId = -1)
    {
        DebugModeByKeys();
        StartMatch(huntId);
        Run("click MenuButton", "click ToggleCheatMenu", "click WinGameButton", "wait 300");
        Assert.Equal(1, Gen.levelFinishResult);
    }

    static int Count(string text, string part) => text.Split('\n').Count(l => l.Contains(part) && !l.Contains("(disabled)"));

    static string[] ControlLines(string screen) =>
        screen.Split('\n').Where(l => l.Contains("Slider at") || l.Contains("Toggle at")).ToArray();

    [Fact]
    public void AVictoryUnlocksWhatTheCodeSaysTheUnlockedMenuListsItAndItStaysUnlocked()
    {
        Session(output =>
        {
            ToMainMenu();
            Run("click NewGameButton");
            int leadersBefore = Count(GameHost.Screen(), "RaceButton(Clone)");
            Run("click RacesBackButton");

            WinAMatch();
            Run("click StatsContinueButton", "click TreasuryHelpOkButton", "click TreasuryContinueButton");
            string unlocked = GameHost.Screen();
            Race laura = Gen.manageContent.races.Find(r => r.technicalName == "laura"); // unlocked at hard
            Race xot = Gen.manageContent.races.Find(r => r.technicalName == "xot");     // needs extreme
            Assert.Contains(laura.name, unlocked);
            Assert.DoesNotContain(xot.name, unlocked);
            Assert.Contains("Map size: " + Gen.mapSizeNames[0], unlocked);
            Assert.Contains("Difficulty: " + Gen.difficultyLevelNames[3], unlocked);
            Assert.Contains(Gen.manageContent.monsterHuntTypes[1].name, unlocked);
            Assert.Empty(Gen.recentlyUnlockedItems);

            Restart();
            Assert.Equal(0, Gen.manageContent.races.Find(r => r.technicalName == "laura").locked);
            Assert.Equal(1, Gen.manageContent.races.Find(r => r.technicalName == "xot").locked);
            Assert.Equal(new[] { 0, 1 }, new[] { Gen.mapSizeLocked[0], Gen.mapSizeLocked[4] });
            Assert.Equal(new[] { 0, 1 }, new[] { Gen.difficultyLevelLocked[3], Gen.difficultyLevelLocked[4] });
            Assert.Equal(new[] { 0, 1 }, new[] { Gen.manageContent.monsterHuntTypes[1].locked, Gen.manageContent.monsterHuntTypes[2].locked });
            Assert.Equal(1, Gen.difficultyLevelVictories[2]);
            Run("click NewGameButton");
            int leadersAfter = Count(GameHost.Screen(), "RaceButton(Clone)");
            Assert.True(leadersAfter > leadersBefore);
            Assert.Equal(Gen.manageContent.races.Count(r => r.selectableByPlayer > 0 && r.locked == 0), leadersAfter);

            // Maugor won again unlocks nothing: what the restart restored is not listed as new.
            Run("click RacesBackButton");
            WinAMatch(0);
            Run("click StatsContinueButton", "click TreasuryContinueButton");
            Assert.Contains("RacesTitle", GameHost.Screen());
        });
    }

    [Fact]
    public void AVictoryAgainstComputersCountsForTheComputerPersonalityAndUnlocksTheNextOne()
    {
        Session(output =>
        {
            ToMainMenu();
            DebugModeByKeys();
            Run("click NewGameButton", "click RacesNextButton", "mouse 1060 760 0"); // the third mode: versus computers
            Assert.Equal(Gen.manageContent.gameModes[2], Gen.gameMode);
            Run("click GameModeNextButton", "click ComputersStartButton", "wait 10", "click IntroTextContinueButton",
                "click MenuButton", "click ToggleCheatMenu", "click WinGameButton", "wait 300");
            int ai = Gen.AiDifficultyLevelIdFromMultiplier(Gen.activeAIStrength);
            Assert.Equal(1, Gen.aiDifficultyLevelVictories[ai]);
            Assert.All(Gen.difficultyLevelVictories, v => Assert.Equal(0, v));
            Assert.Equal(new[] { 0, 1 }, new[] { Gen.aiDifficultyLevelLocked[3], Gen.aiDifficultyLevelLocked[4] });
            Assert.Equal(new[] { 1, 1 }, new[] { Gen.difficultyLevelLocked[3], Gen.manageContent.monsterHuntTypes[1].locked });
            SteamUserStats.GetAchievement(Achievement.IMPERIAL_BLOOD.ToString(), out bool achieved); // personality 1
            Assert.True(achieved && ai == 1);

            Run("click StatsContinueButton", "click TreasuryHelpOkButton", "wait 200");
            Assert.Contains(Gen.treasury.treasurePieces, p => p.treasureType.isVictoryAtDifficultyLevel == ai);
            Run("click TreasuryContinueButton");
            Assert.Contains("Computer player personality: " + Gen.aiDifficultyLevelNames[3], GameHost.Screen());
        });
    }

    [Fact]
    public void TheTreasuryOpensFromTheMainMenuAndAfterAVictoryAndKeepsItsPiecesAndTheScores()
    {
        Session(output =>
        {
            ToMainMenu();
            Run("click TreasuryButton");
            Assert.True(UI.treasureMenu.activeSelf);
            Assert.True(UI.treasuryHelpModal.activeSelf);
            Run("click TreasuryHelpOkButton", "wait 100");
            Assert.Empty(Gen.treasury.treasurePieces); // no score yet: nothing to show
            Run("click TreasuryContinueButton");
            Assert.Contains("NewGameButton", GameHost.Screen());

            WinAMatch();
            int score = Gen.score;
            Assert.True(score > 0);
            Assert.Equal(new[] { score, score }, new[] { Gen.highScore, Gen.totalScoreEver });
            Run("click StatsContinueButton", "wait 200");
            Assert.True(UI.treasureMenu.activeSelf);
            Assert.False(UI.treasuryHelpModal.activeSelf); // shown once
            Treasury treasury = Gen.treasury;
            Assert.Contains(treasury.treasurePieces, p => p.treasureType.isVictoryAtDifficultyLevel == 2); // the hard victory's crown
            Assert.InRange(treasury.spawnedTreasureValue, 1, (int)treasury.treasureCap);
            string[] kept = treasury.treasurePieces.Select(p => p.treasureType.technicalName).OrderBy(n => n).ToArray();
            Run("click TreasuryContinueButton");
            Assert.True(UI.unlockedMenu.activeSelf);

            Restart();
            Assert.Equal(new[] { score, score }, new[] { Gen.highScore, Gen.totalScoreEver });
            Run("click TreasuryButton", "wait 100");
            Assert.False(UI.treasuryHelpModal.activeSelf);
            Assert.Equal(kept, Gen.treasury.treasurePieces.Select(p => p.treasureType.technicalName).OrderBy(n => n).ToArray());
        });
    }

    [Fact]
    public void SettingsChangedInTheSettingsMenuAreTheSameAfterARestart()
    {
        Session(output =>
        {
            ToMainMenu();
            Run("click SettingsButton",
                "mouse 1000 880 0", "mouse 1200 810 0", "mouse 1000 740 0", "mouse 1250 670 0", // 25, 75, 2.5, 8.75
                "click FullScreenToggle", "click EdgeScrollToggle", "click QualityToggle", "click UIScale150Button");
            string[] before = ControlLines(GameHost.Screen());
            Assert.Contains(before, l => l.StartsWith("  SoundSlider") && l.EndsWith(": 25 of 0..100"));
            Assert.Contains(before, l => l.StartsWith("  FullScreenToggle") && l.EndsWith(": off"));

            Restart();
            Assert.Equal(new[] { 250, 750, 0, 1 }, new[] { Gen.soundSetting, Gen.musicSetting, Gen.fullScreenSetting, Gen.edgeScrollSetting });
            Assert.Equal(new[] { 2.5f, 8.75f, 1.5f }, new[] { UI.cameraMoves.scrollSpeed, UI.cameraMoves.zoomSpeed, UI.canvasScaler.scaleFactor });
            Assert.False(Screen.fullScreen);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Run("click SettingsButton");
            Assert.Equal(before, ControlLines(GameHost.Screen()));
        });
    }

    [Fact]
    public void ChoosingALanguageChangesTheTextsItsFileHoldsAndIsKeptAfterARestart()
    {
        Session(output =>
        {
            ToMainMenu();
            Run("click SettingsButton", "click LanguageButton");
            string menu = GameHost.Screen();
            foreach (string file in new[] { "English.csv", "German.csv", "French.csv" })
                Assert.Contains("\"" + file + "\"", menu);
            Run("click German.csv");
            Assert.Contains("LanguageButton \"Sprache\"", GameHost.Screen());
            Run("click SettingsBackButton");
            string german = GameHost.Screen();
            Assert.Contains("NewGameButton \"Neues Spiel\"", german);
            Assert.Contains("QuitButton \"Beenden\"", german);
            Assert.Contains("MultiplayerButton \"Multiplayer\"", german); // not in the file: unchanged

            Restart();
            Assert.Contains("SettingsButton \"Einstellungen\"", GameHost.Screen());
            Run("click SettingsButton", "click LanguageButton", "click English.csv", "click SettingsBackButton");
            Assert.Contains("NewGameButton \"New game\"", GameHost.Screen());
            Assert.Equal("English.csv", PlayerPrefs.GetString("localization"));

            Gen.SetLocalization("Klingon"); // no such file: the language stays
            Assert.Contains("Trying to switch to localization that doesn't exist: Klingon", output.ToString());
            Assert.Equal("English.csv", Gen.localizationManager.currentLocalization.fname);
            Assert.Equal("English.csv", PlayerPrefs.GetString("localization"));
        });
    }

    [Fact]
    public void TheMainThemeFollowsTheMusicSettingAndAMatchPlaysItsOwnMusic()
    {
        Session(output =>
        {
            ToMainMenu();
            Run("wait 40");
            ManageSound sound = Gen.manageSound;
            AudioSource theme = sound.mainThemeAudioSource.audioSource;
            Assert.True(theme.isPlaying && theme.loop);
            Assert.Equal(sound.mainTheme.audioClip, theme.clip);
            Run("click SettingsButton");
            Assert.Equal(sound.clickSound.audioClip, Gen.GetComponent<AudioSource>().clip); // the button's click
            Run("mouse 1200 810 0"); // music 75
            Assert.Equal(0.75f, theme.volume);
            Run("mouse 900 810 0"); // music 0: the theme stops
            Assert.True(sound.mainThemeAudioSource == null);
            Run("mouse 1100 810 0", "click SettingsBackButton", "wait 2"); // music 50: it plays again
            Assert.True(sound.mainThemeAudioSource != null && sound.mainThemeAudioSource.audioSource.isPlaying);

            StartMatch();
            Run("wait 20");
            Assert.True(sound.mainThemeAudioSource == null);
            AudioSource music = sound.musicAudioSource.audioSource;
            Assert.Equal(0.5f, music.volume);
            Assert.Contains(music.clip, sound.musicFirstSongOptions.Select(s => s.audioClip));
        });
    }

    [Fact]
    public void EdgeScrollingAndEnemiesUnderTheMouseSetTheCursorsAndTheUIScaleIsLockedDuringAMatch()
    {
        Session(output =>
        {
            ToMainMenu();
            DebugModeByKeys();
            StartMatch();
            Run("click MenuButton", "click InGameSettingsButton");
            Assert.Contains("UIScale150Button \"150%\" at 1010,480 size 160x56 (not interactable)", GameHost.Screen());
            Run("click EdgeScrollToggle", "click SettingsBackButton", "click ContinueButton");
            ManageCursors cursors = Gen.GetComponent<ManageCursors>();
            Transform cam = Camera.main.transform;
            float x = cam.position.x;
            Run("mouse 960 540", "mouse 0 540");
            Assert.Equal(3, cursors.cursorType); // scroll left
            Assert.True(cam.position.x < x);
            Run("mouse 960 540");
            Assert.Equal(1, cursors.cursorType); // off the edge: the default again
            Run("mouse 960 1079");
            Assert.Equal(2, cursors.cursorType); // the top edge: the scroll cursor the code names "down"
            Run("mouse 960 540");
            Assert.Equal(1, cursors.cursorType);

            // Attackers selected (the cheat's horse archers, box-selected) and an enemy under the mouse.
            Run("click MenuButton", "click ToggleCheatMenu", "click CreateHorseArchersButton", "wait 10", "drag 300 300 1600 800");
            Assert.Contains(UI.selectedThings, t => t.thingType.canAttack > 0);
            Vector3 enemy = Gen.allThings.Where(t => t != null && t.CanBeFoughtByPlayer(Gen.locallyControlledPlayer) > 0)
                .Select(t => Camera.main.WorldToScreenPoint(t.transform.position))
                .First(p => p.x > 20 && p.x < 1900 && p.y > 20 && p.y < 1060);
            Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0:0} {1:0}", enemy.x, enemy.y));
            Assert.Equal(0, cursors.cursorType); // attack
        });
    }

    [Fact]
    public void AVictorySetsItsSteamAchievementAndStoresTheStats()
    {
        Session(output =>
        {
            ToMainMenu();
            Assert.Equal("English", Gen.steamLanguage); // from the Steam client's language
            WinAMatch();
            Assert.True(SteamUserStats.GetAchievement("DEFEATED_MAUGOR_THE_MONSTER", out bool achieved) && achieved);
            SteamUserStats.GetAchievement("DEFEATED_SUDOGAR_THE_SORCERER", out bool other);
            Assert.False(other);
            Assert.True(Gen.steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_MAUGOR_THE_MONSTER).m_bAchieved);
            string log = output.ToString();
            Assert.Contains("StoreStats - success", log);
            Assert.Contains("Achievement 'DEFEATED_MAUGOR_THE_MONSTER' unlocked!", log);

            Run("click StatsRetryButton", "wait 10", "click MenuButton", "click ResetSteamAchievementsButton", "wait 2");
            SteamUserStats.GetAchievement("DEFEATED_MAUGOR_THE_MONSTER", out achieved);
            Assert.False(achieved);
        });
    }

    [Fact]
    public void AnalyticsEventsArePrintedForTheApplicationAndTheLevels()
    {
        Session(output =>
        {
            ToMainMenu();
            DebugModeByKeys();
            StartMatch();
            Run("click MenuButton", "click EndGameButton", "click StatsRetryButton", "wait 10",
                "click MenuButton", "click ToggleCheatMenu", "click LoseGameButton", "quit");
            string[] events = output.ToString().Split('\n').Where(l => l.StartsWith("Analytics: "))
                .Select(l => l.Split(' ')[1]).ToArray();
            Assert.Equal(new[] { "SetUserId", "applicationStart", "levelStart", "levelQuitted", "levelStart", "levelLost", "applicationQuit" }, events);
            Assert.Contains("Analytics: levelLost user id=", output.ToString());
        });
    }

    [Fact]
    public void TheIntroVideoIsSkippedAndItsEndDoesNotComeBack()
    {
        Session(output =>
        {
            Run("wait 20");
            Assert.True(UI.introMenu.activeSelf);
            Assert.Contains("CloseIntroVideoButton \"Skip\"", GameHost.Screen());
            Run("click CloseIntroVideoButton", "click SettingsButton", "wait 240"); // past the clip's length
            Assert.False(UI.introMenu.activeSelf);
            Assert.True(UI.settingsMenu.activeSelf);
            Assert.DoesNotContain("Video end reached", output.ToString());
        });
    }

    [Fact]
    public void TheUpdateCheckStaysDisabled()
    {
        Session(output =>
        {
            Run("wait 400");
            Assert.Contains("Restore updates", output.ToString());
            Assert.DoesNotContain("Checking update", output.ToString());
            Assert.False(UI.updateMenu.activeSelf);
        });
    }

    [Fact]
    public void TheSocialLinksPrintTheirAddresses()
    {
        Session(output =>
        {
            ToMainMenu();
            Run("click ShareFacebookButton", "click TweetButton", "click ShareGooglePlusButton", "click CommunityForumButton");
            string[] urls = output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).ToArray();
            Assert.Equal(new[]
            {
                "OpenURL: https://www.facebook.com/sharer/sharer.php?u=gamejolt.com/games/circle-empires/121625",
                "OpenURL: https://twitter.com/home?status=gamejolt.com/games/circle-empires/121625",
                "OpenURL: https://plus.google.com/share?url=gamejolt.com/games/circle-empires/121625",
                "OpenURL: http://www.game-home.example/forum",
            }, urls);
        });
    }

    [Fact]
    public void DebugModeByKeysOpensTheCheatsAndTheCheatsWork()
    {
        Session(output =>
        {
            ToMainMenu();
            ClickHolding(new[] { KeyCode.Z, KeyCode.X, KeyCode.B, KeyCode.C }, "click SettingsButton");
            Run("click SettingsBackButton");
            Assert.Equal(0, Gen.debugModeCE); // C held: not the debug keys
            DebugModeByKeys();
            Assert.Equal(1, Gen.debugModeCE);

            Run("click NewGameButton", "click RacesUnlockAllButton");
            Assert.All(Gen.manageContent.races.Where(r => r.selectableByPlayer > 0), r => Assert.Equal(0, r.locked));
            Run("click RacesLockAllButton");
            Assert.Equal(1, PlayerPrefs.GetInt("race_lockedlaura"));
            Assert.Equal(0, Count(GameHost.Screen(), "RaceButton(Clone)")); // every leader locked
            Run("click RacesBackButton");

            StartMatch();
            int wood = Gen.locallyControlledPlayer.resources[0];
            Run("click MenuButton", "click ToggleCheatMenu", "click GainResourcesButton");
            Assert.Equal(wood + 10000, Gen.locallyControlledPlayer.resources[0]);
            Assert.False(UI.inGameMenu.activeSelf);
            Run("click MenuButton", "click DeletePlayerPrefsButton");
            Assert.False(PlayerPrefs.HasKey("race_lockedlaura"));

            ClickHolding(DebugKeys, "click MenuButton", "click InGameSettingsButton");
            Assert.Equal(0, Gen.debugModeCE); // the keys again: off
        });
    }
}
