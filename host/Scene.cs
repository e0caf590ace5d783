// Stand-in for the Unity player (not part of the game): creates in code what the game's Unity scene held:
// the objects the scripts find by name or tag, with the components and children they
// read, the menus and their buttons wired to the game's public handlers, the camera, the event system and
// last the Manager, whose components are added in the order their Awake methods need.
// UI objects are laid out in screen pixels of a 1920 x 1080 screen; a UI object's position is its centre.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneKit;

public static class GameScene
{
    public const float W = 1920, H = 1080, CX = W / 2, CY = H / 2;

    // Buttons of the main menu, top to bottom.
    const float MenuButtonW = 420, MenuButtonH = 64;

    // Scene objects the prefabs and the Manager's inspector fields point at.
    static GameObject thingsGroup, eventBadgesGroup;
    static Button multiplayerBack;
    static readonly System.Collections.Generic.List<TreasureSlider> treasureSliders = new System.Collections.Generic.List<TreasureSlider>();

    // Set up the whole scene; the caller wraps it in Engine.BeginScene / Engine.EndScene.
    public static void Build()
    {
        treasureSliders.Clear();
        BuildWorld();
        Transform canvas = BuildCanvas();
        BuildMainMenu(canvas);
        BuildNewGameMenus(canvas);
        BuildSettingsMenus(canvas);
        BuildFileMenus(canvas);
        BuildEndMenus(canvas);
        BuildInGameMenu(canvas);
        BuildOverlays(canvas);
        Obj("EventSystem").AddComponent<EventSystem>();
        BuildManager(GamePrefabs.Build());
    }

    // ---- world: camera, sky, parents of spawned objects ----

    static void BuildWorld()
    {
        GameObject camera = Obj("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        Camera cam = Add<Camera>(camera);
        cam.orthographic = true;
        cam.orthographicSize = 5;
        Add<AudioListener>(Obj("AudioListener", camera.transform));

        GameObject sky = Obj("SkyBackground");
        GameObject skyPattern = SpriteObj("SkyPattern", sky.transform).gameObject;
        skyPattern.SetActive(false); // CameraMoves.EnableSky shows it when a match starts
        Add<CameraMoves>(camera).skyPatternObject = skyPattern;

        thingsGroup = Obj("ThingsGroup");
        Obj("WorldAudioSources");
        Obj("ScreenAudioSources");
        Add<CreatingThing>(SpriteObj("CreatingThing", null).gameObject);
        Obj("DummyParent");

        // World-space canvas: circle badges, text bubbles and the world hint arrow go under it.
        GameObject worldCanvas = UI("WorldCanvas", null, 0, 0, 0, 0);
        Obj("TextBubblesGroup", worldCanvas.transform);
    }

    // ---- screen canvas ----

    static Transform BuildCanvas()
    {
        GameObject canvas = UI("MainCanvas", null, CX, CY, W, H);
        Add<CanvasScaler>(canvas);
        Img("MenuBackImage", canvas.transform, CX, CY, W, H);
        GameObject logo = UI("LogoContainer", canvas.transform, CX, 930, 900, 180);
        Img("Logo", logo.transform, CX, 930, 900, 180);
        Label("Title", logo.transform, CX, 930, 900, 100, "Circle Empires");
        GameObject build = UI("BuildNumberGroup", canvas.transform, 1840, 24, 140, 32);
        Label("BuildNumberShadow", build.transform, 1841, 23, 140, 32, "");
        Label("BuildNumber", build.transform, 1840, 24, 140, 32, "");
        BuildInGameUI(canvas.transform);
        Img("MenuBackDarken", canvas.transform, CX, CY, W, H).color = new Color(0, 0, 0, 0.5f);
        return canvas.transform;
    }

    static GameObject Menu(string name, Transform canvas)
    {
        return UI(name, canvas, CX, CY, W, H);
    }

    // Buttons in a row centred at y, 'Back' on the left, the next step on the right.
    static void BackNext(Transform menu, string back, System.Func<MainMenuButtons, UnityEngine.Events.UnityAction> backHandler,
        string next, string nextLabel, System.Func<MainMenuButtons, UnityEngine.Events.UnityAction> nextHandler)
    {
        MenuButton(back, menu, 660, 110, 300, 64, "Back", backHandler);
        if (next != null) MenuButton(next, menu, 1260, 110, 300, 64, nextLabel, nextHandler);
    }

    static void BuildMainMenu(Transform canvas)
    {
        GameObject start = UI("StartMenu", canvas, CX, 470, MenuButtonW, 700);
        Transform m = start.transform;
        float y = 770, step = 82;
        // The labels carry LocalizedText: a language file's button_* texts replace them.
        LocalizedLabel(MenuButton("NewGameButton", m, CX, y, MenuButtonW, MenuButtonH, "New game", b => b.NewGameRaces), "button_new_game");
        MenuButton("MultiplayerButton", m, CX, y -= step, MenuButtonW, MenuButtonH, "Multiplayer", b => b.NewGameGameModeMultiplayer);
        LocalizedLabel(MenuButton("LoadGameButton", m, CX, y -= step, MenuButtonW, MenuButtonH, "Load game", b => b.LoadGameFromMainOrIngameMenu), "button_load_game");
        LocalizedLabel(MenuButton("TreasuryButton", m, CX, y -= step, MenuButtonW, MenuButtonH, "Treasury", b => () => b.ShowTreasureMenu(1)), "button_treasury");
        LocalizedLabel(MenuButton("WatchReplayButton", m, CX, y -= step, MenuButtonW, MenuButtonH, "Watch replay", b => b.LoadReplayFromMainMenu), "button_watch_replay");
        LocalizedLabel(MenuButton("SettingsButton", m, CX, y -= step, MenuButtonW, MenuButtonH, "Settings", b => b.SettingsFromMainOrIngameMenu), "button_settings");
        LocalizedLabel(MenuButton("CreditsButton", m, CX, y -= step, MenuButtonW, MenuButtonH, "Credits", b => b.ShowCreditsMenu), "button_credits");
        LocalizedLabel(MenuButton("QuitButton", m, CX, y -= step, MenuButtonW, MenuButtonH, "Quit", b => b.QuitApplication), "button_quit");

        // Share and community links (SocialButton).
        SocialButton social = Add<SocialButton>(UI("SocialButtons", m, 1680, 110, 440, 60));
        PlainButton("ShareFacebookButton", social.transform, 1500, 110, 100, 56, "Facebook", social.ShareFB);
        PlainButton("TweetButton", social.transform, 1620, 110, 100, 56, "Twitter", social.Tweet);
        PlainButton("ShareGooglePlusButton", social.transform, 1740, 110, 100, 56, "Google+", social.ShareGooglePlus);
        PlainButton("CommunityForumButton", social.transform, 1860, 110, 100, 56, "Forum", social.CommunityForum);
    }

    // The leader avatar on the new-game menus: shows the chosen race, a click goes back to the leaders.
    static void RaceAvatar(string name, Transform menu)
    {
        MainMenuButtons avatar = MenuButton(name, menu, 180, 900, 160, 160, "Leader", b => b.NewGameRaces, "RaceAvatar");
        Img("Image", avatar.transform, 180, 910, 120, 120);
    }

    // Debug-mode options on the new-game menus (shown by ManageUI.ShowHideLockUnlockOptions).
    static void LockUnlockOptions(string prefix, Transform menu)
    {
        GameObject group = UI("LockUnlockOptions", menu, 1760, 940, 300, 140);
        MenuButton(prefix + "UnlockAllButton", group.transform, 1760, 975, 280, 56, "Unlock all", b => b.UnlockAll);
        MenuButton(prefix + "LockAllButton", group.transform, 1760, 905, 280, 56, "Lock all", b => b.LockAll);
    }

    static GameObject Row(string name, Transform parent, float cy, float w, float h)
    {
        GameObject row = UI(name, parent, CX, cy, w, h);
        Add<HorizontalLayoutGroup>(row);
        return row;
    }

    static void BuildNewGameMenus(Transform canvas)
    {
        // Choose a leader (race); next: the game mode.
        Transform races = Menu("NewGameRaces", canvas).transform;
        Label("RacesTitle", races, CX, 960, 800, 60, "Choose your leader");
        Row("RaceButtons", races, 780, 1500, 150);
        Label("RaceName", races, CX, 620, 1000, 60, "");
        Label("RaceDescription", races, CX, 470, 1300, 200, "");
        LockUnlockOptions("Races", races);
        BackNext(races, "RacesBackButton", b => b.BackToMainMenuStart, "RacesNextButton", "Next", b => b.NewGameGameMode);

        // Choose a game mode; next: the chosen mode's own options menu (MainMenuButtons.NewGameFromGameMode).
        Transform modes = Menu("NewGameGameMode", canvas).transform;
        Label("GameModeTitle", modes, CX, 960, 800, 60, "Choose a game mode");
        Row("GameModeButtons", modes, 760, 1300, 220);
        Label("GameModeName", modes, CX, 600, 1000, 60, "");
        Label("GameModeDescription", modes, CX, 460, 1300, 200, "");
        RaceAvatar("GameModeRaceAvatar", modes);
        BackNext(modes, "GameModeBackButton", b => b.NewGameRaces, "GameModeNextButton", "Next", b => b.NewGameFromGameMode);

        // Monster hunt options.
        Transform hunt = Menu("NewGameMonsterHunt", canvas).transform;
        Row("MonsterButtons", hunt, 800, 1500, 150);
        Label("MonsterHuntName", hunt, CX, 650, 1000, 60, "");
        Label("MonsterHuntDescription", hunt, CX, 530, 1300, 160, "");
        DifficultyTitle(hunt, 400);
        Row("DifficultyButtonsMonsterhunt", hunt, 330, 1300, 70);
        RaceAvatar("MonsterHuntRaceAvatar", hunt);
        LockUnlockOptions("MonsterHunt", hunt);
        BackNext(hunt, "MonsterHuntBackButton", b => b.NewGameGameMode, "MonsterHuntStartButton", "Start", b => b.NewGameActualStart);

        // Full conquest options.
        Transform conquest = Menu("NewGameFullConquest", canvas).transform;
        DifficultyTitle(conquest, 760);
        Row("DifficultyButtonsFullConquest", conquest, 690, 1300, 70);
        MapSizeTitle(conquest, 560);
        Row("MapSizeButtonsFullConquest", conquest, 490, 1300, 70);
        RaceAvatar("FullConquestRaceAvatar", conquest);
        LockUnlockOptions("FullConquest", conquest);
        BackNext(conquest, "FullConquestBackButton", b => b.NewGameGameMode, "FullConquestStartButton", "Start", b => b.NewGameActualStart);

        // Imperial conflict versus computer players.
        Transform computers = Menu("NewGameComputers", canvas).transform;
        Text personality = Label("ComputerPersonalityTitle", computers, CX, 830, 800, 50, "Computer player personality");
        Localized(personality, "title_computer_player_personality");
        Row("AiDifficultyButtons", computers, 760, 1300, 70);
        MapSizeTitle(computers, 630);
        Row("MapSizeButtonsAI", computers, 560, 1300, 70);
        Label("ComputerPlayersTitle", computers, CX, 430, 800, 50, "Computer players");
        MenuButton("OneComputerButton", computers, 760, 360, 180, 64, "1", b => b.Ais1, "AiNumberOption", 2);
        MenuButton("TwoComputersButton", computers, 960, 360, 180, 64, "2", b => b.Ais2e, "AiNumberOption", 3);
        MenuButton("ThreeComputersButton", computers, 1160, 360, 180, 64, "3", b => b.Ais3, "AiNumberOption", 4);
        RaceAvatar("ComputersRaceAvatar", computers);
        LockUnlockOptions("Computers", computers);
        BackNext(computers, "ComputersBackButton", b => b.NewGameGameMode, "ComputersStartButton", "Start", b => b.NewGameActualStart);

        // Multiplayer, first step: seed and victory condition; the match starts over the network.
        Transform multi = Menu("MultiStep1Menu", canvas).transform;
        Label("MultiplayerTitle", multi, CX, 960, 800, 60, "Multiplayer");
        Add<Image>(UI("SetSeedField", multi, 860, 700, 500, 64)).gameObject.AddComponent<InputField>();
        MenuButton("SetSeedButton", multi, 1260, 700, 240, 64, "Set seed", b => b.SetSeedValueFromField);
        MenuButton("VictoryBossButton", multi, 810, 580, 280, 64, "Kill the boss", b => b.VictoryBoss, "VictoryOption");
        MenuButton("VictoryConquestButton", multi, 1110, 580, 280, 64, "Conquer all", b => b.VictoryConquest, "VictoryOption");
        MapSizeTitle(multi, 460);
        string[] sizes = { "XS", "S", "M", "L", "XL" };
        for (int i = 0; i < sizes.Length; i++)
            MenuButton("MultiMapSize" + sizes[i] + "Button", multi, 560 + 200 * i, 390, 180, 64, sizes[i], b => b.SetSizeToNr, "MapSizeOption", i);
        BackNext(multi, "MultiplayerBackButton", b => b.BackToMainMenuStart, null, null, null);
        multiplayerBack = multi.Find("MultiplayerBackButton").GetComponent<Button>();
    }

    static void Localized(Text text, string key)
    {
        Add<LocalizedText>(text.gameObject).technical_name = key;
    }

    // A button's label localized; dynamic = a key the game's own texts hold (not pushed from the scene).
    static void LocalizedLabel(MainMenuButtons button, string key, int dynamic = 0)
    {
        LocalizedText lt = Add<LocalizedText>(button.transform.Find("Text").gameObject);
        lt.technical_name = key;
        lt.dynamicTechnicalName = dynamic;
    }

    static void DifficultyTitle(Transform menu, float y)
    {
        Localized(Label("DifficultyTitle", menu, CX, y, 600, 50, "Difficulty"), "title_difficulty");
    }

    static void MapSizeTitle(Transform menu, float y)
    {
        Localized(Label("MapSizeTitle", menu, CX, y, 600, 50, "Map size"), "option_map_size");
    }

    static Slider SettingsSlider(string name, Transform menu, float y, string label, float max,
        System.Func<MainMenuButtons, UnityEngine.Events.UnityAction> handler)
    {
        Label(name + "Label", menu, 700, y, 400, 50, label);
        GameObject go = UI(name, menu, 1100, y, 400, 40);
        Slider slider = Add<Slider>(go);
        slider.minValue = 0;
        slider.maxValue = max;
        MainMenuButtons mmb = Add<MainMenuButtons>(go);
        UnityEngine.Events.UnityAction call = handler(mmb);
        slider.onValueChanged.AddListener(_ => call());
        return slider;
    }

    static Toggle SettingsToggle(string name, Transform menu, float x, float y, string label,
        System.Func<MainMenuButtons, UnityEngine.Events.UnityAction> handler)
    {
        GameObject go = UI(name, menu, x, y, 360, 50);
        Add<Image>(go);
        Toggle toggle = Add<Toggle>(go);
        MainMenuButtons mmb = Add<MainMenuButtons>(go);
        LabelLocal(name + "Label", go.transform, 0, 0, 360, 50, label);
        UnityEngine.Events.UnityAction call = handler(mmb);
        toggle.onValueChanged.AddListener(_ => call());
        return toggle;
    }

    static void BuildSettingsMenus(Transform canvas)
    {
        Transform settings = Menu("SettingsMenu", canvas).transform;
        Label("SettingsTitle", settings, CX, 980, 800, 60, "Settings");
        SettingsSlider("SoundSlider", settings, 880, "Sound", 100, b => b.ToggleSoundSetting);
        SettingsSlider("MusicSlider", settings, 810, "Music", 100, b => b.ToggleMusicSetting);
        SettingsSlider("ScrollSpeedSlider", settings, 740, "Scroll speed", 10, b => b.ToggleScrollSpeed);
        SettingsSlider("ZoomSpeedSlider", settings, 670, "Zoom speed", 10, b => b.ToggleZoomSpeed);
        SettingsToggle("FullScreenToggle", settings, 560, 580, "Full screen", b => b.ToggleFullScreen);
        SettingsToggle("EdgeScrollToggle", settings, 960, 580, "Edge scroll", b => b.ToggleEdgeScroll);
        SettingsToggle("QualityToggle", settings, 1360, 580, "Low quality", b => b.ToggleQualitySetting);
        Label("UIScaleLabel", settings, 560, 480, 300, 50, "UI scale");
        MenuButton("UIScale100Button", settings, 810, 480, 160, 56, "100%", b => b.ToggleUIScale, "UIScaleOption", 10);
        MenuButton("UIScale150Button", settings, 1010, 480, 160, 56, "150%", b => b.ToggleUIScale, "UIScaleOption", 15);
        MenuButton("UIScale200Button", settings, 1210, 480, 160, 56, "200%", b => b.ToggleUIScale, "UIScaleOption", 20);
        LocalizedLabel(MenuButton("LanguageButton", settings, CX, 370, 420, 64, "Language", b => b.LanguageMenu), "menus_option_language", 1);
        MenuButton("SettingsBackButton", settings, CX, 110, 300, 64, "Back", b => b.BackToMainOrIngameMenu);

        Transform language = Menu("LocalizationMenu", canvas).transform;
        Label("LanguageTitle", language, CX, 980, 800, 60, "Language");
        GameObject options = UI("LocalizationOptionsContent", language, CX, 600, 600, 600);
        Add<VerticalLayoutGroup>(options);
        MenuButton("LanguageBackButton", language, CX, 110, 300, 64, "Back", b => b.BackToSettingsMenu);

        Transform credits = Menu("CreditsMenu", canvas).transform;
        Label("CreditsTitle", credits, CX, 980, 800, 60, "Credits");
        MenuButton("CreditsBackButton", credits, CX, 110, 300, 64, "Back", b => b.BackToMainMenuStart);

        Transform update = Menu("UpdateMenu", canvas).transform;
        Label("UpdateText", update, CX, 700, 1000, 100, "A new version is available.");
        MenuButton("DownloadUpdateButton", update, 760, 500, 320, 64, "Download", b => b.DownloadUpdate);
        MenuButton("UpdateSkipOption", update, 1160, 500, 320, 64, "Skip", b => b.SkipUpdate);
    }

    static void BuildFileMenus(Transform canvas)
    {
        Transform load = Menu("LoadGameMenu", canvas).transform;
        Label("LoadGameTitle", load, CX, 980, 800, 60, "Load game");
        Add<VerticalLayoutGroup>(UI("LoadGameContent", load, CX, 580, 800, 640));
        MenuButton("LoadGameBackButton", load, CX, 110, 300, 64, "Back", b => b.BackToMainOrIngameMenu);

        Transform save = Menu("SaveGameMenu", canvas).transform;
        Label("SaveGameTitle", save, CX, 980, 800, 60, "Save game");
        Add<VerticalLayoutGroup>(UI("SaveGameContent", save, CX, 620, 800, 560));
        Add<Image>(UI("SaveFileNameInput", save, 860, 250, 600, 64)).gameObject.AddComponent<InputField>();
        MenuButton("SaveGameButton", save, 1300, 250, 240, 64, "Save", b => b.SaveGameTry);
        MenuButton("SaveGameBackButton", save, CX, 110, 300, 64, "Back", b => b.BackToMainOrIngameMenu);

        Transform overwrite = Menu("OverWriteMenu", canvas).transform;
        Label("OverWriteText", overwrite, CX, 600, 1000, 100, "A saved game with this name exists.");
        MenuButton("OverWriteButton", overwrite, CX, 450, 300, 64, "Overwrite", b => b.SaveGameActuallyAndReturn);
        MenuButton("OverWriteBackButton", overwrite, CX, 110, 300, 64, "Back", b => b.BackToSavingMenu);
    }

    static void BuildEndMenus(Transform canvas)
    {
        // Score screen at the end of a match.
        Transform stats = Menu("StatsMenu", canvas).transform;
        GameObject score = UI("ScorePanel", stats, CX, 930, 800, 160);
        Label("ScoreBig", score.transform, CX, 960, 800, 80, "");
        Label("ScoreSmall", score.transform, CX, 890, 800, 40, "");
        Img("RankImage", stats, 700, 790, 80, 80);
        Label("RankName", stats, 960, 790, 400, 50, "");
        GameObject content = UI("GameEndStatsContent", stats, CX, 480, 1500, 520);
        Label("FinishedStatsGeneral", content.transform, 460, 480, 480, 520, "");
        Label("FinishedStatsCreated", content.transform, 960, 480, 480, 520, "");
        Label("FinishedStatsDestroyed", content.transform, 1460, 480, 480, 520, "");
        MenuButton("StatsNewGameButton", stats, 560, 110, 300, 64, "New game", b => b.NewGameGameModeFromLevelFinishedScreen);
        MenuButton("StatsRetryButton", stats, 960, 110, 300, 64, "Retry", b => b.RestartLevel);
        LocalizedLabel(MenuButton("StatsContinueButton", stats, 1360, 110, 300, 64, "Continue", b => b.ExitStatsOption), "menus_button_continue", 1);

        // Treasury: pieces fall from the creation area into the container, behind two doors.
        Transform treasure = Menu("TreasureMenu", canvas).transform;
        UI("TreasureContainer", treasure, CX, CY, W, H);
        GameObject covers = UI("FrontCovers", treasure, CX, CY, W, H);
        Img("DoorLeft", covers.transform, 480, CY, 960, H);
        Img("DoorRight", covers.transform, 1440, CY, 960, H);
        UI("TreasureCreationArea", treasure, CX, 1040, 400, 40);
        LocalizedLabel(MenuButton("TreasuryContinueButton", treasure, CX, 80, 300, 64, "Continue", b => b.TreasuryContinueOption), "menus_button_continue", 1);
        GameObject help = UI("TreasuryHelpModal", treasure, CX, CY, 900, 400);
        Add<Image>(help);
        Label("TreasuryHelpText", help.transform, CX, 600, 800, 200, "Your treasury grows with your total score and your victories.");
        MenuButton("TreasuryHelpOkButton", help.transform, CX, 420, 240, 64, "OK", b => b.HideTreasuryHelpModal);
        GameObject debug = UI("TreasuryDebugMenu", treasure, 200, 600, 360, 560);
        TreasureSlider(debug.transform, "TreasureSpeedSlider", 820, 1000, true);
        TreasureSlider(debug.transform, "TreasureCapSlider", 720, 300000, false);
        MenuButton("AddVictoriesButton", debug.transform, 200, 620, 340, 56, "+5 victories", b => b.AddNonAIVictoriesNonSaving);
        MenuButton("AddAiVictoriesButton", debug.transform, 200, 550, 340, 56, "+5 AI victories", b => b.AddAIVictoriesNonSaving);
        MenuButton("ClearVictoriesButton", debug.transform, 200, 480, 340, 56, "Clear victories", b => b.ClearVictoriesNonSaving);
        MenuButton("ResetTreasuryButton", debug.transform, 200, 410, 340, 56, "Reset treasury", b => b.ResetTreasury);

        // Items unlocked by a victory.
        Transform unlocked = Menu("UnlockedMenu", canvas).transform;
        Label("UnlockedTitle", unlocked, CX, 980, 800, 60, "Unlocked");
        GameObject view = UI("UnlockedScrollView", unlocked, CX, 560, 1000, 700);
        Add<ScrollbarStartTop>(view);
        Add<VerticalLayoutGroup>(UI("UnLockedItemsContent", view.transform, CX, 560, 960, 700));
        Add<Scrollbar>(UI("UnLockedItemsScrollbar", view.transform, 1480, 560, 20, 700));
        LocalizedLabel(MenuButton("UnlockedContinueButton", unlocked, CX, 110, 300, 64, "Continue", b => b.NewGameRaces), "menus_button_continue", 1);
    }

    static void TreasureSlider(Transform parent, string name, float y, float max, bool speed)
    {
        GameObject go = UI(name, parent, 200, y, 340, 40);
        Slider slider = Add<Slider>(go);
        slider.maxValue = max;
        TreasureSlider ts = Add<TreasureSlider>(go);
        treasureSliders.Add(ts);
        ts.text = Label("Text", go.transform, 200, y + 40, 340, 30, "");
        slider.onValueChanged.AddListener(_ => { if (speed) ts.ChangeSpeed(); else ts.ChangeCap(); });
    }

    // The in-game menu (Escape, P, F10 or the menu button) with the debug-mode cheats.
    static void BuildInGameMenu(Transform canvas)
    {
        Transform menu = Menu("InGameMenu", canvas).transform;
        Label("InGameMenuTitle", menu, CX, 900, 800, 60, "Menu");
        Label("UnderTitleText", menu, CX, 830, 800, 80, "");
        float y = 720, step = 76;
        LocalizedLabel(MenuButton("ContinueButton", menu, CX, y, MenuButtonW, MenuButtonH, "Continue", b => b.ContinueGame), "menus_button_continue", 1);
        MenuButton("InGameSaveButton", menu, CX, y -= step, MenuButtonW, MenuButtonH, "Save game", b => b.SaveGame);
        MenuButton("InGameLoadButton", menu, CX, y -= step, MenuButtonW, MenuButtonH, "Load game", b => b.LoadGameFromMainOrIngameMenu);
        MenuButton("InGameSettingsButton", menu, CX, y -= step, MenuButtonW, MenuButtonH, "Settings", b => b.SettingsFromMainOrIngameMenu);
        MenuButton("RestartButton", menu, CX, y -= step, MenuButtonW, MenuButtonH, "Restart", b => b.RestartLevel);
        MenuButton("EndGameButton", menu, CX, y -= step, MenuButtonW, MenuButtonH, "End game", b => b.QuitAndShowFinish);
        MenuButton("InGameQuitButton", menu, CX, y -= step, MenuButtonW, MenuButtonH, "Quit to desktop", b => b.QuitApplication);
        MenuButton("ToggleCheatMenu", menu, CX, y -= step, MenuButtonW, MenuButtonH, "Cheats", b => b.ShowHideCheats);

        Transform cheats = UI("CheatsBlock", menu, 1660, 540, 360, 980).transform;
        float cy = 1000;
        MenuButton("WinGameButton", cheats, 1660, cy, 340, 56, "Win", b => b.WinGame);
        MenuButton("LoseGameButton", cheats, 1660, cy -= 66, 340, 56, "Lose", b => b.LoseGame);
        MenuButton("GainResourcesButton", cheats, 1660, cy -= 66, 340, 56, "+10000 resources", b => b.GainResources);
        MenuButton("CreateEveryCreatureButton", cheats, 1660, cy -= 66, 340, 56, "Every creature", b => b.CreateEveryCreature);
        MenuButton("CreateHorseArchersButton", cheats, 1660, cy -= 66, 340, 56, "Horse archers", b => b.CreateHorseArchers);
        MenuButton("CreateSuperDummyButton", cheats, 1660, cy -= 66, 340, 56, "Super dummy", b => b.CreateSuperDummy);
        MenuButton("CreateDragonsButton", cheats, 1660, cy -= 66, 340, 56, "Dragons", b => b.CreateDragons);
        MenuButton("UnlockAllButton", cheats, 1660, cy -= 66, 340, 56, "Unlock all", b => b.UnlockAll);
        MenuButton("LockAllButton", cheats, 1660, cy -= 66, 340, 56, "Lock all", b => b.LockAll);
        MenuButton("DeletePlayerPrefsButton", cheats, 1660, cy -= 66, 340, 56, "Delete player prefs", b => b.DeletePlayerPrefs);
        MenuButton("ToggleTreasuryDebugButton", cheats, 1660, cy -= 66, 340, 56, "Treasury debug", b => b.ToggleTreasuryDebug);
        MenuButton("ResetSteamAchievementsButton", cheats, 1660, cy -= 66, 340, 56, "Reset achievements", b => b.ResetSteamAchievements);
    }

    // The in-match interface; hidden in the menus.
    static void BuildInGameUI(Transform canvas)
    {
        Transform ui = UI("InGameUI", canvas, CX, CY, W, H).transform;
        Img("MovingHere", ui, CX, CY, 40, 40);

        GameObject resources = UI("Resources", ui, 1560, 1050, 700, 50);
        string[] groups = { "Workers", "Wood", "Food", "Gold", "Circles" };
        for (int i = 0; i < groups.Length; i++)
        {
            float x = 1270 + i * 140;
            Transform g = UI(groups[i], resources.transform, x, 1050, 130, 50).transform;
            Img("Icon", g, x - 45, 1050, 40, 40);
            Label("TextShadow", g, x + 21, 1049, 80, 40, "");
            Label("Text", g, x + 20, 1050, 80, 40, "");
        }

        Transform info = Img("InfoPanel", ui, CX, 90, 1300, 180).transform;
        Label("MainText", info, CX, 90, 600, 160, "");
        Transform left = Img("LeftInfoBack", info, 480, 150, 300, 50).transform;
        Label("LeftTextShadow", left, 481, 149, 300, 50, "");
        Label("LeftText", left, 480, 150, 300, 50, "");
        Transform stats = Img("StatsBack", info, 1150, 90, 900, 180).transform;
        Transform imageBack = Img("ImageBack", stats, 760, 90, 120, 120).transform;
        Add<ToolTipShower>(Img("Image", imageBack, 760, 90, 110, 110).gameObject);
        Label("Name", stats, 1000, 160, 360, 40, "");
        Add<VerticalLayoutGroup>(UI("StatsColumn1", stats, 1000, 80, 300, 140));
        Add<VerticalLayoutGroup>(UI("StatsColumn2", stats, 1320, 80, 300, 140));

        // Build and recruit buttons are created in rows from this point down (ManageUI.CreateThingButton).
        UI("ThingButtonsGroup", ui, 60, 1010, 0, 0);
        eventBadgesGroup = UI("EventBadgesGroup", ui, 40, 300, 0, 0);
        MenuButton("MenuButton", ui, 1860, 990, 90, 50, "Menu", b => b.ShowIngameMenu, "Button");
        MenuButton("ZoomPlusButton", ui, 1860, 920, 60, 60, "+", b => b.ZoomPlus, "Button");
        MenuButton("ZoomMinusButton", ui, 1860, 850, 60, 60, "-", b => b.ZoomMinus, "Button");

        // Shown when a match starts: game mode, tips; a click (or Escape, Space, Return) starts playing.
        GameObject introText = UI("IntroText", ui, CX, CY, 1000, 600);
        IntroText intro = Add<IntroText>(introText);
        Transform panel = Img("Panel", introText.transform, CX, CY, 1000, 600).transform;
        Label("Title", panel, CX, 780, 900, 60, "");
        Label("Text", panel, CX, 540, 900, 380, "");
        Add<ForwardButtonCaller>(PlainButton("IntroTextContinueButton", introText.transform, CX, 300, 300, 64, "Continue", intro.Click).gameObject);
    }

    // Texts and panels drawn over everything; the intro video on top; the tooltip last.
    static void BuildOverlays(Transform canvas)
    {
        GameObject log = Img("LogScrollView", canvas, 1500, 300, 800, 400).gameObject;
        Label("NetLog", log.transform, 1500, 300, 780, 380, "");
        Transform overlay = UI("InGameOverLay", canvas, CX, 760, 1200, 100).transform;
        Label("Text", overlay, CX, 760, 1200, 100, "");
        Img("BoxSelectVisual", canvas, CX, CY, 0, 0).color = new Color(1, 1, 1, 0.2f);
        Label("GeneralInfo", canvas, 200, 1040, 380, 60, "");
        Label("PlayerInfoShadow", canvas, 201, 959, 380, 100, "");
        Label("PlayerInfo", canvas, 200, 960, 380, 100, "");
        Img("HintArrow", canvas, CX, CY, 60, 90);

        Transform intro = UI("IntroMenu", canvas, CX, CY, W, H).transform;
        GameObject video = Img("IntroVideo", intro, CX, CY, W, H).gameObject;
        Add<IntroVideo>(video);
        VideoPlayer player = Add<VideoPlayer>(video);
        player.clip = new VideoClip { name = "intro", length = 3.0 };
        Add<ForwardButtonCaller>(MenuButton("CloseIntroVideoButton", intro, 1800, 60, 200, 60, "Skip", b => b.CloseIntroVideo, clickSound: false).gameObject);

        // The tooltip's text starts as a line of the widest length (ManageUI reads it as the wrap width)
        // and transparent, as HideToolTip leaves it; it never takes the mouse's clicks.
        Image tip = Img("ToolTipGroup", canvas, CX, CY, 420, 120);
        tip.color = new Color(0, 0, 0, 0);
        tip.raycastTarget = false;
        Text tipText = Label("Text", tip.transform, CX, CY, 400, 100, "Tooltips wrap at the length of this line.");
        tipText.color = new Color(0, 0, 0, 0);
        tipText.raycastTarget = false;
    }

    // ---- the Manager ----

    static void BuildManager(GamePrefabs p)
    {
        GameObject manager = Obj("Manager", null, "Manager");

        // Awake order: ManageUI, General, LocalizationManager, TutorialManager,
        // Net / AI / Treasury, ManageContent; then the order-free ones.
        ManageUI ui = Add<ManageUI>(manager);
        ui.prefButton = p.thingButton;
        ui.prefInGameActionButton = p.inGameActionButton;
        ui.prefFlyingLabel = p.flyingLabel;
        ui.prefCircleBadge = p.circleBadge;
        ui.prefTextBubble = p.textBubble;
        ui.prefEventBadge = p.eventBadge;
        ui.statsRowPrefab = p.statsRow;
        ui.EventBadgesGroup = eventBadgesGroup;
        ui.loadThisGamePrefab = p.loadThisGame;
        ui.saveToThisFilePrefab = p.saveToThisFile;
        ui.loadThisLocalizationPrefab = p.loadThisLocalization;
        ui.unlockedItemPrefab = p.unlockedItem;
        ui.monsterButtonPref = p.monsterButton;
        ui.raceButtonPref = p.raceButton;
        ui.gameModeButtonPref = p.gameModeButton;
        ui.difficultyButtonPref = p.difficultyButton;
        ui.aiDifficultyButtonPref = p.aiDifficultyButton;
        ui.mapSizeButtonPref = p.mapSizeButton;
        ui.backSprite = BlankSprite("back");
        ui.unloadSprite = BlankSprite("unload");
        ui.deConstructSprite = BlankSprite("deconstruct");
        ui.repairSprite = BlankSprite("repair");
        ui.additionalBuildOptionsSprite = BlankSprite("additional_build_options");

        Add<General>(manager);
        Add<CSVManager>(manager);
        Add<LocalizationManager>(manager);
        Add<TutorialManager>(manager);
        Add<NetworkIdentity>(manager);
        NetworkManager network = Add<NetworkManager>(manager);
        network.playerPrefab = p.playerNet;
        NetworkManagerHUD hud = Add<NetworkManagerHUD>(manager);
        Net net = Add<Net>(manager);
        Add<AI>(manager);
        Add<Treasury>(manager).treasurePiecePrefab = p.treasurePiece;
        Add<Saving>(manager);
        Add<ManageContent>(manager);

        Add<AudioSource>(manager);
        ManageSound sound = Add<ManageSound>(manager);
        sound.prefWorldAudioSource = p.worldAudioSource;
        sound.prefScreenAudioSource = p.screenAudioSource;
        ManageCursors cursors = Add<ManageCursors>(manager);
        // The seven cursors by index, named after ManageCursors' setters.
        foreach (string name in new[] { "attack", "default", "scroll down", "scroll left", "build", "scroll right", "scroll up" })
            cursors.cursorsS.Add(new Texture2D(1, 1) { name = name });
        GenerateMap map = Add<GenerateMap>(manager);
        map.thingsGroup = thingsGroup;
        map.prefThing = p.thing;
        map.prefCircle = p.circle;
        map.prefSplashEffect = p.splashEffect;
        map.prefDead = p.deadThing;
        map.prefDeadArrow = p.deadArrow;
        map.prefParticlesSparkles = p.particlesSparkles;
        map.prefParticlesDust = p.particlesDust;
        map.prefParticlesBlood = p.particlesBlood;
        map.prefParticlesFireWorks = p.particlesFireWorks;
        map.prefParticlesResurrect = p.particlesResurrect;
        map.prefOrb = p.orb;
        map.prefProp = p.prop;
        Add<AStar>(manager);
        Add<ManageReplays>(manager);
        Add<ManageUpdates>(manager);
        Add<ManageAnalytics>(manager);
        Add<SteamManager>(manager);
        Add<SteamStatsAndAchievements>(manager);
        Add<DateManager>(manager);

        foreach (TreasureSlider slider in treasureSliders) slider.treasury = manager.GetComponent<Treasury>();

        // What the NetworkManagerHUD draws over everything (Unity: OnGUI): its "LAN Host" button; the HUD places it.
        hud.lanHostButton = PlainButton("LANHostButton", null, 110, H - 50, 200, 20, "LAN Host", network.StartHost).GetComponent<RectTransform>();

        // The multiplayer menu's Back hides again what its Multiplayer button shows: the network HUD and the log.
        multiplayerBack.onClick.AddListener(net.HideNetworkManagerHud);
        multiplayerBack.onClick.AddListener(net.HideLogScrollView);
    }
}
