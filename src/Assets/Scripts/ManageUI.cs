/*
 * Runs the game's on-screen interface from one MonoBehaviour. Awake looks up scene objects by name
 * and builds the player colour tables, and StartManageUI sets up the opening menus. Update then
 * runs each frame: it tracks the mouse in integer game coordinates, refreshes resource and debug
 * text, handles the Escape, pause, quick-save and fullscreen keys, and finally steps box
 * selection, the move marker and control groups. The local selection lives in selectedThings, and
 * the public Select methods also queue a select order on general for the locally controlled
 * player. The command bar is rebuilt by SwitchToButtonsGroup, whose layout cursor (createdButtons,
 * currentRow) is shared with the two button factories. Some results are cached per frame or per
 * game step, and end-of-game statistics count up through statsTween.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fields under "Set in editor" come from the inspector, yet Awake overwrites several of them
/// (thingButtonsGroup, generalInfoText, canvasScaler, creatingThing and others) with objects found
/// by name. For those fields the scene object names decide what is used, not the inspector wiring.
/// </summary>
public class ManageUI : MonoBehaviour {
    //Set in editor
    public GameObject prefButton;
    public GameObject prefFlyingLabel;
    public GameObject thingButtonsGroup;
    public GameObject creatingThingObject;
    public CreatingThing creatingThing;
    public CanvasScaler canvasScaler;
    /// <summary>
    /// The local player's current selection, in the order things were added. Entry 0 is the thing
    /// whose stats the info panel shows. Update drops a null entry 0 at most once per frame.
    /// </summary>
    public List<Thing> selectedThings = new List<Thing>();
    /// <summary>
    /// Per-frame cache returned by GetThingsUnderMouse. Update clears it at the start of every
    /// frame, and callers get this same list instance, so they must not keep it across frames or
    /// change it.
    /// </summary>
    private List<Thing> lastThingsUnderMouse = new List<Thing>();
    public ThingType creatingThingType;
    /// <summary>
    /// Localization lookup copied from general.localizationManager on the first Update rather than
    /// in Awake. Update and UpdateFinished index it directly with keys such as other_selected, so
    /// each key they use must exist in it.
    /// </summary>
    private Dictionary<string, string> dict;
    public string toolTipText;
    public string lastToolTip;
    /// <summary>
    /// Wrap width in characters passed to StringMaxWidth. Awake takes it from the length of
    /// whatever text the tooltip Text component holds in the scene, so editing that placeholder
    /// text changes the wrap width.
    /// </summary>
    public int tooltipMaxLineLength;
    /// <summary>
    /// The player colour lists are parallel and indexed by player number. Awake adds eight entries
    /// to each: playerColors is translucent, playerColorsOpaque is fully opaque, playerColorsText
    /// is for labels, and playerColorsHealthBar is copied from the opaque list with three
    /// overrides.
    /// </summary>
    public List<Color> playerColors = new List<Color>();
    public List<Color> playerColorsOpaque = new List<Color>();
    public List<Color> playerColorsHealthBar = new List<Color>();
    public List<Color> playerColorsText = new List<Color>();
    public List<Sprite> playerBadges = new List<Sprite>();
    public Text generalInfoText;
    public Text playerInfoText;
    public Text playerInfoTextShadow;
    /// <summary>
    /// Command buttons each take buttonSize + smallSpacing canvas units in both directions. With
    /// the Awake values that is 80 + 4 = 84.
    /// </summary>
    public int buttonSize;
    public int spacing;
    public int smallSpacing;
    public int buttonsPerRow;
    /// <summary>
    /// Layout cursor shared by CreateThingButton and CreateInGameActionButton: createdButtons
    /// counts the buttons placed in the current bar and currentRow is the row the next one goes
    /// into. SwitchToButtonsGroup resets both to 0.
    /// </summary>
    private int currentRow;
    private int createdButtons;
    public int activeMenu;
    public int flashDuration;
    public int doubleClickDuration;
    public float healthBarWithScale;
    public float xpBarWithScale;
    public CameraMoves cameraMoves;
    public GameObject toolTipGroup;
    public Image toolTipBackImage;
    public int restoreToolTipColors;
    public GameObject toolTipTextObject;
    public Text toolTipTextComponent;
    public float toolTipX;
    public float toolTipY;
    public float toolTipWidth;
    /// <summary>
    /// Seconds left before Update hides the tooltip. The value -999 means no hide is pending, and
    /// Update restores that value after hiding.
    /// </summary>
    public float hideToolTipTimer;
    public float toolTipDuration;
    public int drawInfo;

    //Set By Code
    public GameObject manager;
    public General general;
    public GenerateMap generateMap;
    public ManageContent manageContent;
    public ManageCursors manageCursors;
    public Circle currentCircle;
    public Circle currentClosestCircle;
    /// <summary>
    /// currentCircle as it was before this frame's Update recomputed it, so other code can tell
    /// when the mouse has moved into a different circle.
    /// </summary>
    public Circle previousUpdateCurrentCircle;
    /// <summary>
    /// Mouse position in integer game coordinates, rebuilt every Update. currentMouseWorldPos is a
    /// separate copy of the same value, and GetThingsUnderMouse reads that copy.
    /// </summary>
    public V2Int mouseWorldPos;
    public V2Int currentMouseWorldPos;
    /// <summary>
    /// Set to NO at the start of each Update and to YES once GetThingsUnderMouse has filled
    /// lastThingsUnderMouse. This makes the under-mouse search run at most once per frame however
    /// many callers ask.
    /// </summary>
    private int thingsUnderMouseIsRefreshedThisUpdate;
    public GameObject infoPanelObject;
    public GameObject statsBackObject;
    public GameObject gameEndStatsContent;
    public GameObject infoPanelTextObject;
    public Text infoPanelText;
    public Text infoPanelLeftText;
    public Text infoPanelLeftTextShadow;
    public Image infoPanelImage;
    public ToolTipShower infoPanelImageToolTipShower;
    //UI Objects
    public GameObject startMenu;
    private GameObject logoContainer;
    public GameObject inGameMenu;
    private GameObject inGameMenuUnderTitleTextObject;
    private Text inGameMenuUnderTitleText;
    public GameObject inGameUI;
    public GameObject newGameGameModeMenu;
    public GameObject newGameRacesMenu;
    public GameObject newGameMonsterHuntMenu;
    public GameObject newGameFullConquestMenu;
    public GameObject newGameSkirmishMenu;
    public GameObject multiStep1Menu;
    public GameObject creditsMenu;
    public GameObject settingsMenu;
    public GameObject loadGameMenu;
    public GameObject statsMenu;
    public GameObject treasureMenu;
    public GameObject treasureContainer;
    public GameObject updateMenu;
    public GameObject cheatsBlock;
    public Color colorLightGray;
    public Color colorHappyGreen;
    public Color colorPoisoned;
    public Color colorCantHere;
    public Color colorXp;
    public Color colorFrozen;
    /// <summary>
    /// Seconds that must pass before a held Escape key can toggle the in-game menu. Update counts
    /// it down every frame, and each Escape action sets it back to 0.25.
    /// </summary>
    public float escapeRePressDelay;
    public GameObject finishedStatsGeneral;
    public GameObject finishedStatsCreated;
    public GameObject finishedStatsDestroyed;
    public Text finishedStatsGeneralText;
    public Text finishedStatsCreatedText;
    public Text finishedStatsDestroyedText;
    public GameObject finishedNewGameButton;
    public GameObject finishedRetryButton;
    public GameObject finishedContinueButton;
    public GameObject introText;
    public IntroText introTextComponent;
    public string difficultyNameAtGameStart;
    public string aiDifficultyNameAtGameStart;
    public GameObject inGameOverlay;
    /// <summary>
    /// Remaining overlay time, in the same units as general.dTime. Awake sets it to -1 so the first
    /// Update hides the overlay.
    /// </summary>
    public int inGameOverLayTimer;
    public Text inGameOverlayText;
    public GameObject worldCanvas;
    public GameObject prefCircleBadge;
    public float inWorldUIZ;
    public V2Int boxSelectStartPosWorld;
    public float boxSelectMinSizeScreen;
    public GameObject boxSelectObject;
    public RectTransform boxSelectRectScreenTransform;
    /// <summary>
    /// Screen-pixel rectangle of the current drag, used for the box visual. boxSelectRectWorld
    /// holds the same box in game coordinates for BoxSelect. Both are recomputed every frame while
    /// dragging.
    /// </summary>
    private Vector2 boxSelectStartPosScreen;
    private Rect boxSelectRectScreen;
    private RectInt boxSelectRectWorld;
    public int isBoxSelecting;
    private GameObject movingHereObject;
    /// <summary>
    /// Countdown in seconds for the move-destination marker. UpdateMovingHere scales the marker by
    /// twice this value, capped at 1.
    /// </summary>
    private float movingHereDelay;
    private float movingHereDelayMax;
    public GameObject prefTextBubble;
    public GameObject textBubblesGroup;
    public List<TextBubble> textBubbles = new List<TextBubble>();
    public float buttonZoomSpeed;
    public GameObject newGameNameField;
    public Text newGameNameFieldText;
    /// <summary>
    /// Event badges in creation order. CreateEventBadge uses the list's count to stack each new
    /// badge above the previous ones, and RemoveAllCreatedUI destroys and clears them.
    /// </summary>
    public List<EventBadge> eventBadges = new List<EventBadge>();
    public List<string> log = new List<string>();
    /// <summary>
    /// Id of the button group now on the command bar. Awake starts it at -1 so the first switch to
    /// any real group does a full rebuild instead of taking the same-group shortcut.
    /// </summary>
    public int activeButtonsGroup;
    public Thing activeButtonsGroupOwner;
    public Sprite backSprite;
    public Sprite additionalBuildOptionsSprite;
    public Sprite closeSprite;
    public Sprite unloadSprite;
    public Sprite deConstructSprite;
    public Sprite repairSprite;
    public Sprite upgradeSprite;
    public GameObject prefInGameActionButton;
    public List<InGameActionButton> inGameActionButtons = new List<InGameActionButton>();
    public GameObject prefEventBadge;
    public GameObject EventBadgesGroup;
    public GameObject menuBackImage;
    public GameObject menuBackDarken;
    /// <summary>
    /// Holds the thing last given hoverStatus 1, so ShowHideHoverOfThingUnderMouse can clear that
    /// flag once the mouse moves to another thing or to empty ground.
    /// </summary>
    public List<Thing> hoveringHistory = new List<Thing>();
    public Sprite rabbitBadgeSprite;
    public Sprite frogBadgeSprite;
    public Sprite tigerBadgeSprite;
    public Sprite beeBadgeSprite;
    public List<MainMenuButtons> raceAvatars = new List<MainMenuButtons>();
    public List<StatsRow> statsRows = new List<StatsRow>();
    /// <summary>
    /// lastActiveControlGroup and controlGroupLastPressTime detect a double press. The time is
    /// level time in seconds (levelDuration / MILLIPERSEC), compared against
    /// CONTROL_GROUP_ZOOM_TO_TIME.
    /// </summary>
    public int lastActiveControlGroup;
    public float controlGroupLastPressTime;
    /// <summary>
    /// Ten saved selections bound to digit keys 0 to 9. They hold references, so destroyed things
    /// stay in them as null entries until SelectControlGroup prunes the group it is about to
    /// select.
    /// </summary>
    public List<Thing> controlGroup0 = new List<Thing>();
    public List<Thing> controlGroup1 = new List<Thing>();
    public List<Thing> controlGroup2 = new List<Thing>();
    public List<Thing> controlGroup3 = new List<Thing>();
    public List<Thing> controlGroup4 = new List<Thing>();
    public List<Thing> controlGroup5 = new List<Thing>();
    public List<Thing> controlGroup6 = new List<Thing>();
    public List<Thing> controlGroup7 = new List<Thing>();
    public List<Thing> controlGroup8 = new List<Thing>();
    public List<Thing> controlGroup9 = new List<Thing>();
    /// <summary>
    /// Smoothed frame rate for the debug readout. Each frame Update blends 2% of the current rate
    /// into it.
    /// </summary>
    public float visibleFps;
    public Toggle qualityToggle;
    public Toggle edgeScrollToggle;
    public GameObject hintArrow;
    public float hintArrowScaleScreen;
    public float hintArrowScaleWorld;
    public GameObject dummyParent;
    public int lastGameStepOfMovingSelectedUnits;
    public int lastGameStepOfRightClickingAThing;
    public InputField setSeedField;
    public GameObject loadGameContent;
    public GameObject loadThisGamePrefab;
    public GameObject saveGameContent;
    public GameObject saveToThisFilePrefab;
    public Color colorVeryTransparent;
    public GameObject saveGameMenu;
    public InputField saveFileNameInput;
    public GameObject saveFileNameInputObject;
    public GameObject overWriteMenu;
    public GameObject updateSkipOption;
    public GameObject buildNumberGroup;
    public Text buildNumberText;
    public Text buildNumberTextShadow;
    public GameObject monsterButtons;
    public GameObject raceButtons;
    public GameObject gameModeButtons;
    public GameObject difficultyButtonsMonsterhunt;
    public GameObject difficultyButtonsFullConquest;
    public GameObject aiDifficultyButtons;
    public GameObject mapSizeButtonsFullConquest;
    public GameObject mapSizeButtonsAI;
    public GameObject localizationMenu;
    public GameObject localizationOptionsContent;
    public GameObject loadThisLocalizationPrefab;
    public GameObject unlockedMenu;
    private GameObject unlockedItemsContent;
    public GameObject unlockedItemPrefab;
    private Scrollbar unlockedItemsScrollbar;
    public GameObject resourcesGroup;
    public GameObject workersGroup;
    public GameObject woodGroup;
    public GameObject foodGroup;
    public GameObject goldGroup;
    public GameObject circlesGroup;
    public Text workersText;
    public Text workersTextShadow;
    public Text woodText;
    public Text woodTextShadow;
    public Text foodText;
    public Text foodTextShadow;
    public Text goldText;
    public Text goldTextShadow;
    public Text circlesText;
    public Text circlesTextShadow;
    public GameObject monsterButtonPref;
    public GameObject raceButtonPref;
    public GameObject gameModeButtonPref;
    public GameObject difficultyButtonPref;
    public GameObject aiDifficultyButtonPref;
    public GameObject mapSizeButtonPref;
    public Text monsterHuntNameText;
    public Text monsterHuntDescriptionText;
    public Text raceNameText;
    public Text raceDescriptionText;
    public Text gameModeNameText;
    public Text gameModeDescriptionText;
    /// <summary>
    /// ClickedOnUI caches its answer per game step: clickedOnUiResult is the answer and
    /// clickedOnUiLastCheckedStep the step it was computed for. RemoveAllCreatedUI sets the step to
    /// -1 to force a fresh check.
    /// </summary>
    public int clickedOnUiResult;
    public int clickedOnUiLastCheckedStep;
    /// <summary>
    /// Count-up progress of the end-of-game statistics, from near 0 to exactly 1. ShowStatsMenu
    /// starts it at 0.01 and UpdateFinished raises it each frame.
    /// </summary>
    private float statsTween;
    public GameObject statsRowPrefab;
    public GameObject thingStatsColumn1;
    public GameObject thingStatsColumn2;
    public GameObject thingStatsNameObject;
    public Text thingStatsNameText;
    /// <summary>
    /// The thing whose rows the stats panel currently shows. ShowStatsForThing compares against it
    /// to avoid rebuilding the rows every frame, and SelectRemove clears it so a later reselection
    /// rebuilds them.
    /// </summary>
    public Thing lastThingToShowStatsFor;
    /// <summary>
    /// Side output of GetThingTypeFromScore. UpdateFinished reads it right after that call to print
    /// the rank number, so the two must stay in that order.
    /// </summary>
    private int tempRankIndex;
    private int zoomEffectTarget;
    private int zoomEffectCurrent;
    public Slider soundSlider;
    public Slider musicSlider;
    public Slider scrollSpeedSlider;
    public Slider zoomSpeedSlider;
    public Toggle fullScreenToggle;
    public int enteredTreasuryFromMainMenu;
    public GameObject treasuryDebugMenu;
    private int mouseIsOverSameThingDuration;
    private Thing mouseIsBeingHeldOverThing;
    public Sprite steamLogo;
    public GameObject treasuryHelpModal;
    public GameObject mainCanvas;
    public GameObject scorePanel;
    public Text scoreBigText;
    public Text scoreSmallText;
    public Text rankNameText;
    public Image rankImage;
    public GameObject inGameDebugOption;
    public GameObject introMenu;
    /// <summary>
    /// Per-game hint flags that RemoveAllCreatedUI resets to 0 along with the other created UI.
    /// </summary>
    public int level2WorkerHintShown;
    public int level2HealerHintShown;

    /// <summary>
    /// Caches every scene object and component the class uses. GameObject.Find only returns active
    /// objects, so these menus must still be active in the scene when Awake runs; StartManageUI
    /// deactivates them later. Awake then fills the colour tables and sets the default numbers.
    /// </summary>
    void Awake()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        generateMap = manager.GetComponent<GenerateMap>();
        manageCursors = manager.GetComponent<ManageCursors>();
        generalInfoText = GameObject.Find("GeneralInfo").GetComponent<Text>();
        playerInfoText = GameObject.Find("PlayerInfo").GetComponent<Text>();
        playerInfoTextShadow = GameObject.Find("PlayerInfoShadow").GetComponent<Text>();
        thingButtonsGroup = GameObject.Find("ThingButtonsGroup");
        if (thingButtonsGroup == null)
        {
            Debug.Log("thingButtonsGroup null");
        }

        // general was taken from the Manager object, so ManageContent comes from that same
        // GameObject.
        manageContent = general.GetComponent<ManageContent>();
        creatingThingObject = GameObject.Find("CreatingThing");
        creatingThing = creatingThingObject.GetComponent<CreatingThing>();
        cameraMoves = Camera.main.GetComponent<CameraMoves>();
        toolTipGroup = GameObject.Find("ToolTipGroup");
        toolTipBackImage = toolTipGroup.GetComponent<Image>();
        // Transform.Find searches only under the given parent and also finds inactive children,
        // unlike GameObject.Find. The child lookups here depend on the parent's hierarchy, not on
        // global names.
        toolTipTextObject = toolTipGroup.transform.Find("Text").gameObject;
        toolTipTextComponent = toolTipTextObject.GetComponent<Text>();
        startMenu = GameObject.Find("StartMenu");
        logoContainer = GameObject.Find("LogoContainer");
        inGameMenu = GameObject.Find("InGameMenu");
        inGameMenuUnderTitleTextObject = inGameMenu.transform.Find("UnderTitleText").gameObject;
        inGameMenuUnderTitleText = inGameMenuUnderTitleTextObject.GetComponent<Text>();
        newGameGameModeMenu = GameObject.Find("NewGameGameMode");
        newGameRacesMenu = GameObject.Find("NewGameRaces");
        if (newGameRacesMenu == null)
        {
            Debug.Log("newGameRacesMenu null");
        }

        newGameMonsterHuntMenu = GameObject.Find("NewGameMonsterHunt");
        newGameFullConquestMenu = GameObject.Find("NewGameFullConquest");
        newGameSkirmishMenu = GameObject.Find("NewGameComputers");
        multiStep1Menu = GameObject.Find("MultiStep1Menu");
        settingsMenu = GameObject.Find("SettingsMenu");
        creditsMenu = GameObject.Find("CreditsMenu");
        loadGameMenu = GameObject.Find("LoadGameMenu");
        inGameUI = GameObject.Find("InGameUI");
        statsMenu = GameObject.Find("StatsMenu");
        treasureMenu = GameObject.Find("TreasureMenu");
        treasureContainer = treasureMenu.transform.Find("TreasureContainer").gameObject;
        finishedStatsGeneral = GameObject.Find("FinishedStatsGeneral");
        finishedStatsCreated = GameObject.Find("FinishedStatsCreated");
        finishedStatsDestroyed = GameObject.Find("FinishedStatsDestroyed");
        worldCanvas = GameObject.Find("WorldCanvas");
        boxSelectObject = GameObject.Find("BoxSelectVisual");
        movingHereObject = inGameUI.transform.Find("MovingHere").gameObject;
        boxSelectRectScreenTransform = boxSelectObject.GetComponent<RectTransform>();
        textBubblesGroup = GameObject.Find("TextBubblesGroup");
        menuBackImage = GameObject.Find("MenuBackImage");
        menuBackDarken = GameObject.Find("MenuBackDarken");
        qualityToggle = GameObject.Find("QualityToggle").GetComponent<Toggle>();
        edgeScrollToggle = GameObject.Find("EdgeScrollToggle").GetComponent<Toggle>();
        hintArrow = GameObject.Find("HintArrow");
        dummyParent = GameObject.Find("DummyParent");
        setSeedField = GameObject.Find("SetSeedField").GetComponent<InputField>();
        loadGameContent = GameObject.Find("LoadGameContent");
        saveGameMenu = GameObject.Find("SaveGameMenu");
        saveGameContent = GameObject.Find("SaveGameContent");
        saveFileNameInputObject = GameObject.Find("SaveFileNameInput");
        saveFileNameInput = saveFileNameInputObject.GetComponent<InputField>();
        overWriteMenu = GameObject.Find("OverWriteMenu");
        updateMenu = GameObject.Find("UpdateMenu");
        cheatsBlock = GameObject.Find("CheatsBlock");
        updateSkipOption = GameObject.Find("UpdateSkipOption");
        buildNumberGroup = GameObject.Find("BuildNumberGroup");
        buildNumberText = GameObject.Find("BuildNumber").GetComponent<Text>();
        buildNumberTextShadow = GameObject.Find("BuildNumberShadow").GetComponent<Text>();
        monsterButtons = GameObject.Find("MonsterButtons");
        difficultyButtonsMonsterhunt = GameObject.Find("DifficultyButtonsMonsterhunt");
        difficultyButtonsFullConquest = GameObject.Find("DifficultyButtonsFullConquest");
        aiDifficultyButtons = GameObject.Find("AiDifficultyButtons");
        mapSizeButtonsFullConquest = GameObject.Find("MapSizeButtonsFullConquest");
        mapSizeButtonsAI = GameObject.Find("MapSizeButtonsAI");
        raceButtons = GameObject.Find("RaceButtons");
        gameModeButtons = GameObject.Find("GameModeButtons");
        monsterHuntNameText = GameObject.Find("MonsterHuntName").GetComponent<Text>();
        monsterHuntDescriptionText = GameObject.Find("MonsterHuntDescription").GetComponent<Text>();
        raceNameText = GameObject.Find("RaceName").GetComponent<Text>();
        raceDescriptionText = GameObject.Find("RaceDescription").GetComponent<Text>();
        gameModeNameText = GameObject.Find("GameModeName").GetComponent<Text>();
        gameModeDescriptionText = GameObject.Find("GameModeDescription").GetComponent<Text>();
        // The settings controls are found as children of settingsMenu, so they resolve even if
        // they are inactive, as long as settingsMenu itself was found above.
        musicSlider = settingsMenu.transform.Find("MusicSlider").GetComponent<Slider>();
        soundSlider = settingsMenu.transform.Find("SoundSlider").GetComponent<Slider>();
        scrollSpeedSlider = settingsMenu.transform.Find("ScrollSpeedSlider").GetComponent<Slider>();
        zoomSpeedSlider = settingsMenu.transform.Find("ZoomSpeedSlider").GetComponent<Slider>();
        fullScreenToggle = settingsMenu.transform.Find("FullScreenToggle").GetComponent<Toggle>();
        localizationMenu = GameObject.Find("LocalizationMenu");
        localizationOptionsContent = GameObject.Find("LocalizationOptionsContent");
        unlockedMenu = GameObject.Find("UnlockedMenu");
        unlockedItemsContent = GameObject.Find("UnLockedItemsContent");
        unlockedItemsScrollbar = GameObject.Find("UnLockedItemsScrollbar").GetComponent<Scrollbar>();
        mainCanvas = GameObject.Find("MainCanvas");
        canvasScaler = mainCanvas.GetComponent<CanvasScaler>();
        introMenu = GameObject.Find("IntroMenu");

        // Collects the MainMenuButtons component of every object tagged RaceAvatar so
        // UpdateRaceAvatars can update them together. FindGameObjectsWithTag skips inactive
        // objects, so an avatar inactive at this point is never added.
        List<GameObject> raceAvatarObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("RaceAvatar"));
        foreach (GameObject raceAvatarObject in raceAvatarObjects) {
            raceAvatars.Add(raceAvatarObject.GetComponent<MainMenuButtons>());
        }

        //Resources
        resourcesGroup = GameObject.Find("Resources");
        // Each resource group has a Text child and a TextShadow child. UpdateResourceShowing
        // writes the same string into both.
        workersGroup = resourcesGroup.transform.Find("Workers").gameObject;
        woodGroup = resourcesGroup.transform.Find("Wood").gameObject;
        foodGroup = resourcesGroup.transform.Find("Food").gameObject;
        goldGroup = resourcesGroup.transform.Find("Gold").gameObject;
        circlesGroup = resourcesGroup.transform.Find("Circles").gameObject;
        workersText = workersGroup.transform.Find("Text").GetComponent<Text>();
        workersTextShadow = workersGroup.transform.Find("TextShadow").GetComponent<Text>();
        woodText = woodGroup.transform.Find("Text").GetComponent<Text>();
        woodTextShadow = woodGroup.transform.Find("TextShadow").GetComponent<Text>();
        foodText = foodGroup.transform.Find("Text").GetComponent<Text>();
        foodTextShadow = foodGroup.transform.Find("TextShadow").GetComponent<Text>();
        goldText = goldGroup.transform.Find("Text").GetComponent<Text>();
        goldTextShadow = goldGroup.transform.Find("TextShadow").GetComponent<Text>();
        circlesText = circlesGroup.transform.Find("Text").GetComponent<Text>();
        circlesTextShadow = circlesGroup.transform.Find("TextShadow").GetComponent<Text>();
        infoPanelObject = GameObject.Find("InfoPanel");
        infoPanelTextObject = infoPanelObject.transform.Find("MainText").gameObject;
        infoPanelText = infoPanelTextObject.GetComponent<Text>();
        // The left info texts sit two levels down, under LeftInfoBack, so a rename anywhere along
        // that path breaks the lookup.
        infoPanelLeftText = infoPanelObject.transform.Find("LeftInfoBack").transform.Find("LeftText").gameObject.GetComponent<Text>();
        infoPanelLeftTextShadow = infoPanelObject.transform.Find("LeftInfoBack").transform.Find("LeftTextShadow").gameObject.GetComponent<Text>();
        statsBackObject = infoPanelObject.transform.Find("StatsBack").gameObject;
        infoPanelImage = statsBackObject.transform.Find("ImageBack").transform.Find("Image").gameObject.GetComponent<Image>();
        infoPanelImageToolTipShower = infoPanelImage.gameObject.GetComponent<ToolTipShower>();
        thingStatsColumn1 = statsBackObject.transform.Find("StatsColumn1").gameObject;
        thingStatsColumn2 = statsBackObject.transform.Find("StatsColumn2").gameObject;
        thingStatsNameObject = statsBackObject.transform.Find("Name").gameObject;
        thingStatsNameText = thingStatsNameObject.GetComponent<Text>();
        gameEndStatsContent = GameObject.Find("GameEndStatsContent");
        treasuryDebugMenu = GameObject.Find("TreasuryDebugMenu");
        treasuryHelpModal = GameObject.Find("TreasuryHelpModal");
        scorePanel = GameObject.Find("ScorePanel");
        scoreBigText = scorePanel.transform.Find("ScoreBig").GetComponent<Text>();
        scoreSmallText = scorePanel.transform.Find("ScoreSmall").GetComponent<Text>();
        rankNameText = GameObject.Find("RankName").GetComponent<Text>();
        rankImage = GameObject.Find("RankImage").GetComponent<Image>();
        inGameDebugOption = GameObject.Find("ToggleCheatMenu");

        // Runtime defaults. lastActiveControlGroup -1 with a large controlGroupLastPressTime means
        // the first control-group press only records the group and never zooms.
        restoreToolTipColors = 0;
        isBoxSelecting = 0;
        boxSelectStartPosScreen = Vector2.zero;
        buttonZoomSpeed = 0.5f;
        activeButtonsGroup = -1;
        lastActiveControlGroup = -1;
        controlGroupLastPressTime = 99999;
        // Parks the hint arrow under dummyParent and hides it before any hint is shown.
        HideHintArrow();

        finishedStatsGeneralText = finishedStatsGeneral.GetComponent<Text>();
        finishedStatsCreatedText = finishedStatsCreated.GetComponent<Text>();
        finishedStatsDestroyedText = finishedStatsDestroyed.GetComponent<Text>();
        inGameOverlay = GameObject.Find("InGameOverLay");
        inGameOverLayTimer = -1;
        inGameOverlayText = inGameOverlay.transform.Find("Text").GetComponent<Text>();
        introText = GameObject.Find("IntroText");
        introTextComponent = introText.GetComponent<IntroText>();

        // create the colors for the players
        playerColors.Add(ManageUI.HexToColorRGBA("000000", 25)); // black 
        // Each player index gets one entry in playerColors, playerColorsOpaque and
        // playerColorsText in the same order. Most text colours reuse the opaque colour just
        // added, read back through Count - 1; indices 0 and 6 get their own text colour instead.
        playerColorsOpaque.Add(ManageUI.HexToColor("837F7F")); // gray
        playerColorsText.Add(ManageUI.HexToColor("ACACACFF"));
        playerColors.Add(ManageUI.HexToColorRGBA("ff0000", 48)); //red
        playerColorsOpaque.Add(ManageUI.HexToColor("ff0000")); //red
        playerColorsText.Add(playerColorsOpaque[playerColorsOpaque.Count - 1]);
        playerColors.Add(ManageUI.HexToColorRGBA("ff9600", 64)); // orange
        playerColorsOpaque.Add(ManageUI.HexToColor("ff9600")); //orange
        playerColorsText.Add(playerColorsOpaque[playerColorsOpaque.Count - 1]);
        playerColors.Add(ManageUI.HexToColorRGBA("c000ff", 64)); // purple
        playerColorsOpaque.Add(ManageUI.HexToColor("c000ff")); //purple
        playerColorsText.Add(playerColorsOpaque[playerColorsOpaque.Count - 1]);
        playerColors.Add(ManageUI.HexToColorRGBA("ffffff", 12)); // white
        playerColorsOpaque.Add(ManageUI.HexToColor("3665BD")); //blue
        playerColorsText.Add(playerColorsOpaque[playerColorsOpaque.Count - 1]);
        playerColors.Add(ManageUI.HexToColorRGBA("FF5882FF", 64)); // pink
        playerColorsOpaque.Add(ManageUI.HexToColor("FF5882FF")); // pink
        playerColorsText.Add(playerColorsOpaque[playerColorsOpaque.Count - 1]);
        playerColors.Add(ManageUI.HexToColorRGBA("6E088E", 64)); // purple
        playerColorsOpaque.Add(ManageUI.HexToColor("6E088E")); // purple
        playerColorsText.Add(ManageUI.HexToColor("ACACACFF"));
        playerColors.Add(ManageUI.HexToColorRGBA("13B4A8", 64)); // green
        playerColorsOpaque.Add(ManageUI.HexToColor("13B4A8")); // green
        playerColorsText.Add(playerColorsOpaque[playerColorsOpaque.Count - 1]);
        // The health-bar list starts as a copy of the opaque colours, then entries 0, 4 and 6 are
        // replaced. Those three players' bars therefore differ from their opaque colour.
        for (int i = 0; i < playerColorsOpaque.Count; i++) {
            playerColorsHealthBar.Add(playerColorsOpaque[i]);
        }
        playerColorsHealthBar[0] = ManageUI.HexToColor("E5E5E5FF"); // black 
        playerColorsHealthBar[4] = ManageUI.HexToColor("6DD427FF"); // green
        playerColorsHealthBar[6] = ManageUI.HexToColor("B50CEAFF"); // purple
        inWorldUIZ = -0.5f;
        boxSelectStartPosWorld = V2Int.Zero();
        boxSelectMinSizeScreen = 20;
        movingHereDelayMax = 0.5f;
        visibleFps = 60;

        drawInfo = 0;
        creatingThingType = null;
        toolTipText = string.Empty;
        lastToolTip = string.Empty;
        buttonSize = 80;
        spacing = 8;
        // spacing / 2 is integer division, so with spacing 8 this yields 4 before RoundToInt sees
        // it.
        smallSpacing = Mathf.RoundToInt(spacing / 2);
        flashDuration = 100;
        doubleClickDuration = 500;
        healthBarWithScale = 0.5f;
        xpBarWithScale = 0.25f;
        // The tooltip's wrap width is the character count of the text placed in the tooltip
        // component in the scene.
        tooltipMaxLineLength = toolTipTextComponent.text.Length;
        hideToolTipTimer = -999;
        toolTipDuration = 0.05f;
        // Caches the tooltip's rect width, which ShowToolTip uses to keep the tooltip inside the
        // right screen edge. It must run after toolTipGroup is found.
        UpdateToolTipWidth();
        currentCircle = null;
        mouseWorldPos = V2Int.Zero();
        currentMouseWorldPos = V2Int.Zero();
        thingsUnderMouseIsRefreshedThisUpdate = 0;
        colorLightGray = HexToColor("dddddd");
        colorHappyGreen = HexToColor("82dc31");
        colorPoisoned = HexToColor("7fcf20");
        colorCantHere = HexToColor("686868");
        colorXp = HexToColor("c000e3");
        colorFrozen = HexToColor("9EEBFFFF");
        hintArrowScaleScreen = 1;
        hintArrowScaleWorld = 4;
        colorVeryTransparent = new Color(1f, 1f, 1f, 0.5f);
        statsTween = 0f;
        enteredTreasuryFromMainMenu = 0;
        mouseIsOverSameThingDuration = 0;
        mouseIsBeingHeldOverThing = null;
        level2WorkerHintShown = 0;
        level2HealerHintShown = 0;
    }

    /// <summary>
    /// Puts the UI into its opening state once general is ready. It fills the second part of the
    /// hard-coded localization, refreshes lock criteria, hides every menu, the cheats block and the
    /// in-game UI, sizes button rows for the current screen, and opens the intro.
    /// general.localizationManager is dereferenced right after the null log, so it must already
    /// exist.
    /// </summary>
    public void StartManageUI()
    {
        if (general.localizationManager == null) {
            Debug.Log("Localizationmanager null");
        }

        general.localizationManager.PopulateLocalizationFromHardCodedPart2();
        general.UpdateMapSizeAndDifficultyLockedCriteria();
        HideAllMenus();
        // buttonsPerRow must be set before any command bar is built, because the button factories
        // wrap rows by it.
        RefreshScaleSensitiveUI();
        cheatsBlock.SetActive(false);
        treasuryDebugMenu.SetActive(false);
        inGameUI.SetActive(false);
        menuBackImage.SetActive(true);
        menuBackDarken.SetActive(false);
        // The start menu and logo are switched off and on here; PlayIntroVideo then switches them
        // off again while showing the intro menu.
        activeMenu = ConstantsAndTools.MAINMENU;
        SetStartMenuAndLogoActive(false);
        SetStartMenuAndLogoActive(true);
        PlayIntroVideo();
    }
    /// <summary>
    /// Rebuilds the command bar for a button group. If the group is already shown, is not the
    /// default group, and refreshIfSameGroupAlreadyActive is 0, it only records the new owner and
    /// keeps the existing buttons. Otherwise it destroys every ThingButton-tagged object and every
    /// tracked action button, restarts the layout cursor, and creates the group's buttons in order.
    /// </summary>
    public void SwitchToButtonsGroup(int groupId, Thing owningThing, int refreshIfSameGroupAlreadyActive = 0)
    {
        Player pl = general.locallyControlledPlayer;
        if (pl == null) {
            // With no local player set (logged as a loading case), the human player slot is used
            // so the rest of the method has a player to read lock tables from.
            Debug.LogWarning("Loading: Locallycontroledplayer null");
            general.locallyControlledPlayer = general.players[ConstantsAndTools.HUMANPLAYER];
            pl = general.locallyControlledPlayer;
        }

        if (refreshIfSameGroupAlreadyActive == 0 && groupId == activeButtonsGroup && groupId != ConstantsAndTools.DEFAULTBUTTONSGROUP) {
            Debug.Log("Escaped buttonswitch");
            activeButtonsGroup = groupId;
            activeButtonsGroupOwner = owningThing;
            return;
        }

        activeButtonsGroup = groupId;
        activeButtonsGroupOwner = owningThing;

        // FindGameObjectsWithTag sees only active objects. Destroy takes effect at the end of the
        // frame, so old and new buttons both exist until then.
        List<GameObject> thingButtons = new List<GameObject>(GameObject.FindGameObjectsWithTag("ThingButton"));
        for (int i = 0; i < thingButtons.Count; i++)
        {
            Destroy(thingButtons[i]);
        }
        for (int i = 0; i < inGameActionButtons.Count; i++)
        {
            Destroy(inGameActionButtons[i].gameObject);
        }
        inGameActionButtons.Clear();
        // Resetting the cursor puts the first new button at x 0, y 0 inside thingButtonsGroup.
        createdButtons = 0;
        currentRow = 0;
        switch (groupId)
        {
            // Default group: a build button for each unlocked recruit of the player's race, in the
            // race's list order, plus the search action once the player has ever created a rally
            // point.
            case ConstantsAndTools.DEFAULTBUTTONSGROUP:
                for (int i = 0; i < pl.race.reqruitList.Count; i++) {
                    ThingType t = pl.race.reqruitList[i];
                    if (pl.thingTypeIsLocked[t.id] == 0) {
                        CreateThingButton(t);
                    }
                }

                if (general.locallyControlledPlayer.thingsOfTypeCreatedEver[ConstantsAndTools.RALLYPOINT] > 0) {
                    CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_SEARCHFORNEW, null, -1);
                }

                break;
            // Group 1 has no build buttons, only the load/unload, stop-fighting and
            // continue-fighting actions bound to owningThing.
            case 1:
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS, owningThing, -1);
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_STOPFIGHTING, owningThing, -1);
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_CONTINUEFIGHTING, owningThing, -1);
                break;
            // Lists every buildable, unlocked thing type whose inButtonGroups contains this group
            // id, in manageContent's UI order, after the load/unload action. Groups 3, 4 and 5
            // below follow the same pattern; 4 and 5 add a deconstruct action last.
            case ConstantsAndTools.BARRACKSBUTTONSGROUP:
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS, owningThing, -1);
                for (int i = 0; i < manageContent.thingTypesInUiOrder.Count; i++)
                {
                    if (manageContent.thingTypesInUiOrder[i].isBuildable == 1 && manageContent.thingTypesInUiOrder[i].inButtonGroups.Contains(groupId) && pl.thingTypeIsLocked[manageContent.thingTypesInUiOrder[i].id] == 0)
                    {
                        CreateThingButton(manageContent.thingTypesInUiOrder[i]);
                    }
                }
                break;
            case 3:
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS, owningThing, -1);
                for (int i = 0; i < manageContent.thingTypesInUiOrder.Count; i++)
                {
                    if (manageContent.thingTypesInUiOrder[i].isBuildable == 1 && manageContent.thingTypesInUiOrder[i].inButtonGroups.Contains(groupId) && pl.thingTypeIsLocked[manageContent.thingTypesInUiOrder[i].id] == 0)
                    {
                        CreateThingButton(manageContent.thingTypesInUiOrder[i]);
                    }
                }
                break;
            case 4:
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS, owningThing, -1);
                for (int i = 0; i < manageContent.thingTypesInUiOrder.Count; i++)
                {
                    if (manageContent.thingTypesInUiOrder[i].isBuildable == 1 && manageContent.thingTypesInUiOrder[i].inButtonGroups.Contains(groupId) && pl.thingTypeIsLocked[manageContent.thingTypesInUiOrder[i].id] == 0)
                    {
                        CreateThingButton(manageContent.thingTypesInUiOrder[i]);
                    }
                }
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT, owningThing, -1);
                break;
            case 5:
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS, owningThing, -1);
                for (int i = 0; i < manageContent.thingTypesInUiOrder.Count; i++)
                {
                    if (manageContent.thingTypesInUiOrder[i].isBuildable == 1 && manageContent.thingTypesInUiOrder[i].inButtonGroups.Contains(groupId) && pl.thingTypeIsLocked[manageContent.thingTypesInUiOrder[i].id] == 0)
                    {
                        CreateThingButton(manageContent.thingTypesInUiOrder[i]);
                    }
                }
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT, owningThing, -1);
                break;
            // Group 6 offers only actions: load/unload, repair, upgrade when the owner's type has
            // a next level, and deconstruct. It reads owningThing.thingType, so owningThing must
            // not be null for this group.
            case 6:
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS, owningThing, -1);
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_REPAIR, owningThing, -1);
                if (owningThing.thingType.nextLevelThingType != null)
                {
                    CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_UPGRADE, owningThing, -1);
                }
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT, owningThing, -1);
                break;
            // Group 7 lists its own buildables, then a research action for each unlocked tech of
            // this group not yet researched (techTypeIsResearched <= 0). It then adds the
            // barracks-group and catapult-group buildables while the player currently owns at
            // least one thing of type 45 or of CATAPULTBEACON respectively.
            case 7:
                CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS, owningThing, -1);

                for (int i = 0; i < manageContent.thingTypesInUiOrder.Count; i++) {
                    if (manageContent.thingTypesInUiOrder[i].isBuildable == ConstantsAndTools.ISBUILDABLE && manageContent.thingTypesInUiOrder[i].inButtonGroups.Contains(groupId) && pl.thingTypeIsLocked[manageContent.thingTypesInUiOrder[i].id] == 0) {
                        CreateThingButton(manageContent.thingTypesInUiOrder[i]);
                    }
                }

                for (int i = 0; i < manageContent.techTypesInUiOrder.Count; i++) {
                    if (pl.techTypeIsLocked[manageContent.techTypesInUiOrder[i].id] == 0 && manageContent.techTypesInUiOrder[i].inButtonGroups.Contains(groupId) && pl.techTypeIsResearched[manageContent.techTypesInUiOrder[i].id] <= 0) {
                        CreateInGameActionButton(ConstantsAndTools.INGAMEACTIONS_RESEARCHTECH, owningThing, manageContent.techTypesInUiOrder[i].id);
                    }
                }
                if (general.locallyControlledPlayer.thingsOfType[45] > 0)
                {
                    for (int i = 0; i < manageContent.thingTypesInUiOrder.Count; i++)
                    {
                        if (manageContent.thingTypesInUiOrder[i].isBuildable == 1 && manageContent.thingTypesInUiOrder[i].inButtonGroups.Contains(ConstantsAndTools.BARRACKSBUTTONSGROUP) && pl.thingTypeIsLocked[(manageContent.thingTypesInUiOrder[i].id)] == 0)
                        {
                            CreateThingButton(manageContent.thingTypesInUiOrder[i]);
                        }
                    }
                }
                if (general.locallyControlledPlayer.thingsOfType[ConstantsAndTools.CATAPULTBEACON] > 0)
                {
                    for (int i = 0; i < manageContent.thingTypesInUiOrder.Count; i++)
                    {
                        if (manageContent.thingTypesInUiOrder[i].isBuildable == 1 && manageContent.thingTypesInUiOrder[i].inButtonGroups.Contains(ConstantsAndTools.CATAPULTBUTTONSGROUP) && pl.thingTypeIsLocked[(manageContent.thingTypesInUiOrder[i].id)] == 0)
                        {
                            CreateThingButton(manageContent.thingTypesInUiOrder[i]);
                        }
                    }
                }
                break;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // dict is copied from the localization manager on the first frame that reaches Update.
        if(dict == null)
        {
            dict = general.localizationManager.dictionary;
        }
        // Invalidates the under-mouse cache before anything this frame asks for it.
        // ShowHideHoverOfThingUnderMouse below is normally the first caller and triggers the fresh
        // search.
        thingsUnderMouseIsRefreshedThisUpdate = ConstantsAndTools.NO;
        lastThingsUnderMouse.Clear();
        // The cursor is re-applied only when it is already the default type; any other cursor type
        // is left as it is.
        if (manageCursors.cursorType == ConstantsAndTools.CURSOR_DEFAULT)
        {
            manageCursors.SetCursorDefault();
        }
        Vector2 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Converts the mouse to integer game coordinates. x is scaled by FLOATTOGAMESCALE; y is
        // also scaled by FLOATTOMICROSCALE and divided by general.angleY, reversing the
        // multiplication by angleY that CreateFlyingLabel and ShowToolTipFromWorldPoint apply when
        // turning game positions into world points.
        mouseWorldPos = new V2Int(Mathf.RoundToInt(mouseWorldPoint.x * ConstantsAndTools.FLOATTOGAMESCALE), Mathf.RoundToInt(mouseWorldPoint.y * ConstantsAndTools.FLOATTOGAMESCALE * ConstantsAndTools.FLOATTOMICROSCALE / general.angleY));
        currentMouseWorldPos = new V2Int(mouseWorldPos.x, mouseWorldPos.y);
        previousUpdateCurrentCircle = currentCircle;
        // Circle tracking stops while paused, so currentCircle and currentClosestCircle keep their
        // last values. When the mouse is inside no circle, currentClosestCircle falls back to the
        // nearest one.
        if (general.isPaused == ConstantsAndTools.ISNOTPAUSED) {
            currentCircle = general.CircleWithPoint(mouseWorldPos.x, mouseWorldPos.y, ConstantsAndTools.MAINCIRCLEONLY);
            if (currentCircle != null) {
                currentClosestCircle = currentCircle;
            } else {
                currentClosestCircle = general.ClosestCircleToPoint(mouseWorldPos.x, mouseWorldPos.y);
            }
        }
        ShowHideHoverOfThingUnderMouse();
        ShowHideInGameOverLay();

        // Unity's bool conversion on a component is false both for null and for a destroyed
        // object, so the text is skipped in either case.
        if (generalInfoText)
        {
            generalInfoText.text = string.Empty;
            if (general.debugModeCE > 0)
            {
                if (Time.deltaTime != 0)
                {
                    // Exponential smoothing with a 2% weight: at 60 shown and a 0.02 s frame (50
                    // fps), the new value is 60 × 0.98 + 0.02 × 50 = 59.8. The zero-delta check
                    // avoids dividing by zero on frames with no elapsed time.
                    visibleFps = (visibleFps * 0.98f) + (0.02f * (1.0f / Time.deltaTime));
                }
                generalInfoText.text += "Fps: " + Mathf.Round(visibleFps) + "\n";
            } else {
                generalInfoText.text = string.Empty;
            }
        }

        // Resource text and quick save/load run only while the game is not paused.
        if(general.isPaused <= 0) { 
            UpdateResourceShowing();
            if (Input.GetKeyDown(KeyCode.F5)) {
                general.saving.Save(general.saving.quickSaveGameName);
            }

            // F7 quick-loads only while general.loadingDelay holds the -999 value.
            if (Input.GetKeyDown(KeyCode.F7) && general.loadingDelay == -999) {
                general.StartLoading(general.saving.saveGameDirectory + "/" + general.saving.quickSaveGameName);
            }
        }


        // Alt+Enter flips fullscreen using Screen.fullScreen as the current state.
        if (Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt)) {
            if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
                Debug.Log("Screen.fullscreen: " + Screen.fullScreen);
                if(Screen.fullScreen) {
                    general.SetFullScreen(ConstantsAndTools.IS_NOT_FULLSCREEN);
                } else {
                    general.SetFullScreen(ConstantsAndTools.IS_FULLSCREEN);
                }
            }
        }

        // Builds a list of active debug flags, one per line, and mirrors it into the shadow text.
        if (playerInfoText)
        {
            playerInfoText.text = string.Empty;
            if (general.ignoreLossCondition > 0) {
                playerInfoText.text += "Nodefeat\n";
            }
            if (general.isNetworkGame > 0)
            {
                playerInfoText.text += "Networkgame\n";
            }
            if (general.runPlayerScripts == ConstantsAndTools.PLAYERSCRIPTS_ON)
            {
                playerInfoText.text += "Playerscripts\n";
            }
            if(general.loadSounds < 1)
            {
                playerInfoText.text += "NO SOUNDS\n";
            }
            if(general.loadFullGraphics < 1)
            {
                playerInfoText.text += "NO GRAPHICS\n";
            }
            if(general.debugShowAIs > 0)
            {
                playerInfoText.text += "AI PLAYERS VISIBLE\n";
            }
            if(general.quickStart > 0)
            {
                playerInfoText.text += "QUICKSTART\n";
            }
            playerInfoTextShadow.text = playerInfoText.text;
            // In debug mode, F hides or shows the in-game UI. HideUI sets the x scale to 0, so a
            // zero x scale is read as hidden.
            if (general.debugModeCE > 0 && general.isPaused <= 0 && Input.GetKeyDown(KeyCode.F))
            {
                Debug.LogWarning("Toggling UI on/off");
                if (inGameUI.transform.localScale.x != 0)
                {
                    HideUI();
                }
                else
                {
                    ShowUI();
                }
            }
            // Called every frame from here. UpdateFinished returns at once unless the stats menu
            // is active.
            UpdateFinished();
        }
        // With a selection, the panel shows the first selected thing's stats plus the selection
        // count and the summed aiValue of the non-null entries. For example, three things with
        // aiValue 10, 10 and 25 show 3 selected with strength 45.
        if (selectedThings.Count > 0) {
            if (selectedThings[0] != null) { 
                ShowStatsForThing(selectedThings[0]);
                int aiScore = 0;
                foreach (Thing t in selectedThings) {
                    if (t != null) {
                        aiScore += t.thingType.aiValue;
                    }
                }
                infoPanelLeftText.text = dict["other_selected"] + ": " + selectedThings.Count + "  |  " + dict["other_strength_rating"] + ": " + aiScore;
                infoPanelLeftTextShadow.text = infoPanelLeftText.text;
            } else {
                // A null first entry is dropped and the stats hidden. Only one null is removed per
                // frame, so a list with several leading nulls clears over several frames.
                selectedThings.RemoveAt(0);
                HideThingStats();
            }
        } else {
            infoPanelText.text = string.Empty;
            HideThingStats();
        }

        // Escape is handled in priority order: cancel placement first, then clear the selection,
        // then the menu. Only the last branch waits for escapeRePressDelay, so a held key that
        // just cancelled placement or selection does not also open the menu on the next frames.
        if (creatingThing.thingType != null)
        {
            if (Input.GetKey("escape"))
            {
                creatingThing.Clear();
                escapeRePressDelay = 0.25f;
            }
            
        }
        else if (selectedThings.Count > 0)
        {
            if (Input.GetKey("escape"))
            {
                escapeRePressDelay = 0.25f;
                SelectRemoveAllOrder();
            }
        }
        else
        {
            // The menu branch acts only when introText is missing or hidden; allowEscape is set to
            // 1 while the intro text is visible, which blocks the branch.
            int allowEscape = 1;
            if (introText == null) {
                allowEscape = 0;
            } else if (introText.activeSelf == false) {
                allowEscape = 0;
            }
            if (allowEscape == 0 && escapeRePressDelay <= 0f && Input.GetKey("escape"))
            {
                escapeRePressDelay = 0.25f;
                if (general.isPaused == 0)
                {
                    general.Pause();
                    if (general.levelIsFinished == 0)
                    {
                        ShowInGameMenu();
                    } else {
                        ShowGameFinished();
                    }
                }
                else if (inGameMenu.activeSelf && !statsMenu.activeSelf)
                {
                    // Escape closes the in-game menu and unpauses only while the stats menu is not
                    // showing. End-of-game statistics therefore stay open on Escape.
                    general.UnPause();
                    inGameMenu.SetActive(false);
                    statsMenu.SetActive(false);
                    menuBackDarken.SetActive(false);
                }
            }
        }

        // P and F10 only pause and open the menu (or the finished screen); they never unpause.
        if (Input.GetKey(KeyCode.P) || Input.GetKey(KeyCode.F10))
        {
            if (general.isPaused == 0)
            {
                general.Pause();
                if (general.levelIsFinished == 0)
                {
                    ShowInGameMenu();
                }
                else
                {
                    ShowGameFinished();
                }
            }
        }

        // Both timers count down in seconds by dividing general.dTime by MILLIPERSEC.
        escapeRePressDelay -= (general.dTime / ConstantsAndTools.MILLIPERSEC);
        hideToolTipTimer -= (general.dTime / ConstantsAndTools.MILLIPERSEC);
        // When the timer runs out it is reset to -999 so the tooltip is hidden once, not every
        // frame.
        if (hideToolTipTimer <= 0f && hideToolTipTimer != -999)
        {
            hideToolTipTimer = -999;
            HideToolTip();
        }
        // Box selection runs after the selection and Escape handling, then the move marker and
        // control-group keys.
        UpdateBoxSelect();
        UpdateMovingHere();
        ControlGrouping();
    }

    /// <summary>
    /// Tears down per-game UI state: circle and event badges, placement preview, all ten control
    /// groups and the hint flags. Setting clickedOnUiLastCheckedStep to -1 makes the next
    /// ClickedOnUI call recheck even if the game step counter restarts.
    /// </summary>
    public void RemoveAllCreatedUI()
    {
        clickedOnUiLastCheckedStep = -1;
        List<GameObject> circleBadges = new List<GameObject>(GameObject.FindGameObjectsWithTag("CircleBadge"));
        foreach (GameObject circleBadge in circleBadges) {
            Destroy(circleBadge);
        }
        foreach (EventBadge eventBadge in eventBadges) {
            if (eventBadge != null) {
                Destroy(eventBadge.gameObject);
            }
        }
        eventBadges.Clear();
        creatingThing.Clear();
        controlGroup0.Clear();
        controlGroup1.Clear();
        controlGroup2.Clear();
        controlGroup3.Clear();
        controlGroup4.Clear();
        controlGroup5.Clear();
        controlGroup6.Clear();
        controlGroup7.Clear();
        controlGroup8.Clear();
        controlGroup9.Clear();
        level2HealerHintShown = 0;
        level2WorkerHintShown = 0;
    }

    /// <summary>
    /// Hides every menu, the background image and the darken layer, and sets activeMenu to NOMENUS.
    /// Callers must then show whichever menu and background they need.
    /// </summary>
    public void HideAllMenus()
    {
        activeMenu = ConstantsAndTools.NOMENUS;
        SetStartMenuAndLogoActive(false);
        inGameMenu.SetActive(false);
        newGameGameModeMenu.SetActive(false);
        newGameRacesMenu.SetActive(false);
        newGameMonsterHuntMenu.SetActive(false);
        newGameFullConquestMenu.SetActive(false);
        newGameSkirmishMenu.SetActive(false);
        multiStep1Menu.SetActive(false);
        treasureMenu.SetActive(false);
        statsMenu.SetActive(false);
        settingsMenu.SetActive(false);
        creditsMenu.SetActive(false);
        loadGameMenu.SetActive(false);
        saveGameMenu.SetActive(false);
        overWriteMenu.SetActive(false);
        updateMenu.SetActive(false);
        localizationMenu.SetActive(false);
        unlockedMenu.SetActive(false);
        menuBackImage.SetActive(false);
        menuBackDarken.SetActive(false);
    }

    /// <summary>
    /// The subtitle uses the player difficulty when at most one player is active and the AI
    /// difficulty otherwise, followed by the game mode name. Both names come from
    /// UpdateDifficultyName.
    /// </summary>
    public void ShowInGameMenu() {
        inGameMenu.SetActive(true);
        string difficulty;
        if (general.activePlayersNr <= 1) {
            difficulty = difficultyNameAtGameStart + " " + general.localizationManager.dictionary["game_end_stats_difficulty"];
        } else    {
            difficulty = aiDifficultyNameAtGameStart + " " + general.localizationManager.dictionary["game_end_stats_difficulty"];
        }
        difficulty += "\n" + general.gameMode.name;
        inGameMenuUnderTitleText.text = difficulty;
        menuBackDarken.SetActive(true);
        if (general.debugModeCE > 0) {
            inGameDebugOption.SetActive(true);
        } else {
            inGameDebugOption.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the first six hex digits as red, green and blue bytes and returns an opaque colour.
    /// Characters after the sixth are ignored, so the eight-digit strings used in Awake lose their
    /// last pair. An empty string logs and returns gray; shorter strings or non-hex digits throw
    /// from Substring or byte.Parse.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        if(hex == string.Empty)
        {
            Debug.Log("Hex to color, hex was empty");
            return Color.gray;
        }
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    /// <summary>
    /// Same parsing as HexToColor, but the alpha comes from the byte argument on a 0 to 255 scale.
    /// For example, 64 gives about 0.25 opacity (64 / 255) and 25 gives about 0.1.
    /// </summary>
    public static Color HexToColorRGBA(string hex, byte a)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color32(r, g, b, a);
    }

    /// <summary>
    /// Subtracts k from each channel with no clamping. The three-argument Color constructor sets
    /// alpha to 1, so any transparency in c is lost.
    /// </summary>
    public static Color DarkenRgb(Color c, float k) {
        return new Color(c.r - k, c.g - k, c.b - k);
    }

    /// <summary>
    /// Places a build button at the layout cursor. With buttonSize 80, smallSpacing 4 and 18
    /// buttons per row, the 20th button (createdButtons 19, currentRow 1) lands at x = (19 − 18) ×
    /// 84 = 84, y = −84.
    /// </summary>
    public GameObject CreateThingButton(ThingType thingType)
    {
        int x = (createdButtons - (currentRow * buttonsPerRow)) * (buttonSize + smallSpacing);
        int y = -1 * currentRow * (buttonSize + smallSpacing);
        Vector3 position = new Vector3(x, y, 0);
        GameObject thingButtonObject = Instantiate(prefButton, position, Quaternion.identity);
        thingButtonObject.transform.SetParent(thingButtonsGroup.transform);
        // SetParent keeps the world position, so the computed position is written back as
        // localPosition. x and y then act as offsets inside thingButtonsGroup.
        thingButtonObject.transform.localPosition = thingButtonObject.transform.position;
        ThingButton thingButtonScript = thingButtonObject.GetComponent<ThingButton>();
        thingButtonScript.Init(thingType);
        // Availability is refreshed right after Init, so the button shows its current enabled
        // state from its first frame.
        thingButtonScript.RefreshAvailability();
        createdButtons++;
        // The row advances once the count reaches a multiple of buttonsPerRow. With 18 per row,
        // creating the 18th button moves the next one to row 1.
        if (createdButtons >= (currentRow + 1) * buttonsPerRow)
        {
            currentRow++;
        }
        return thingButtonObject;
    }

    /// <summary>
    /// Uses the same cursor and row rule as CreateThingButton, so action and build buttons share
    /// one grid in creation order. furtherType carries extra data such as the tech id for research
    /// actions.
    /// </summary>
    public GameObject CreateInGameActionButton(int type, Thing owningThing, int furtherType)
    {
        //Using the same generic y and x as regular build buttons
        int x = (createdButtons - (currentRow * buttonsPerRow)) * (buttonSize + smallSpacing);
        int y = -1 * currentRow * (buttonSize + smallSpacing);
        Vector3 position = new Vector3(x, y, 0);
        GameObject actionButtonObject = Instantiate(prefInGameActionButton, position, Quaternion.identity);
        actionButtonObject.transform.SetParent(thingButtonsGroup.transform);
        actionButtonObject.transform.localPosition = actionButtonObject.transform.position;
        actionButtonObject.GetComponent<InGameActionButton>().Init(type, owningThing, furtherType);
        createdButtons++;
        if (createdButtons >= (currentRow + 1) * buttonsPerRow)
        {
            currentRow++;
        }
        return actionButtonObject;
    }

    /// <summary>
    /// Stacks badges upward by the current badge count. Each step is 34 + 3 × spacing = 58 units
    /// with spacing 8, so the third badge (count 2) sits at y 116.
    /// </summary>
    public EventBadge CreateEventBadge(int type, V2Int eventPos)
    {
        float badgeWidth = 34f; //badgeSize + spacing
        float y = (eventBadges.Count * (badgeWidth + (3 * spacing)));
        Vector3 position = new Vector3(0, y, 0);
        GameObject eventBadgeObject = Instantiate(prefEventBadge, position, Quaternion.identity);
        eventBadgeObject.transform.SetParent(EventBadgesGroup.transform);
        eventBadgeObject.transform.localPosition = eventBadgeObject.transform.position;
        EventBadge eventBadgeScript = eventBadgeObject.GetComponent<EventBadge>();
        eventBadges.Add(eventBadgeScript);
        eventBadgeScript.Init(type, eventPos);
        return eventBadgeScript;
    }

    /// <summary>
    /// Returns null without creating anything when a CircleBadge-tagged object already points at
    /// tcircle, so callers must handle a null result. Only active tagged objects are checked.
    /// </summary>
    public CircleBadge CreateCircleBadge(Circle tcircle)
    {
        List<GameObject> existing = new List<GameObject>(GameObject.FindGameObjectsWithTag("CircleBadge"));
        List<CircleBadge> existingScripts = new List<CircleBadge>();
        foreach (GameObject g in existing)
        {
            existingScripts.Add(g.GetComponent<CircleBadge>());
        }
        foreach (CircleBadge cb in existingScripts)
        {
            if (cb.circle == tcircle)
            {
                return null;
            }
        }
        Vector3 position = new Vector3(tcircle.badgeLocation.transform.position.x, tcircle.badgeLocation.transform.position.y, tcircle.badgeLocation.transform.position.z);
        GameObject circleBadgeObject = Instantiate(prefCircleBadge, position, Quaternion.identity);
        circleBadgeObject.transform.SetParent(worldCanvas.transform);
        // SetParent keeps the world scale by default, which would change the local scale under the
        // world canvas. The scale is reset to one after parenting.
        circleBadgeObject.transform.localScale = Vector3.one;
        CircleBadge circleBadgeScript = circleBadgeObject.GetComponent<CircleBadge>();
        circleBadgeScript.Init(tcircle);
        return circleBadgeScript;
    }

    /// <summary>
    /// Creates a text bubble and tracks it in textBubbles. A bubble with a target replaces any
    /// older bubble on the same target; a null target skips that cleanup.
    /// </summary>
    public TextBubble CreateTextBubble(string ttext, GameObject targetGameObject, float durationMultiplier)
    {
        Vector3 position = Vector3.zero;
        GameObject textBubbleObject = Instantiate(prefTextBubble, position, Quaternion.identity);
        textBubbleObject.transform.SetParent(textBubblesGroup.transform);
        textBubbleObject.transform.localPosition = textBubbleObject.transform.position;
        textBubbleObject.transform.localScale = Vector3.one;
        TextBubble textBubbleScript = textBubbleObject.GetComponent<TextBubble>();
        textBubbleScript.Init(ttext, targetGameObject, durationMultiplier);
        if(targetGameObject != null)
        {
            // The new bubble is added to textBubbles only after this call, so only the older
            // bubbles for the same target are destroyed.
            DestroyTextBubblesWithTarget(targetGameObject);
        }
        textBubbles.Add(textBubbleScript);
        return textBubbleScript;
    }

    private void DestroyTextBubblesWithTarget(GameObject targetGameObject) //This is so that the target would not get multiple text bubbles
    {
        for (int i = 0; i < textBubbles.Count; i++) { 
            if(textBubbles[i].targetObject == targetGameObject)
            {
                textBubbles[i].DestroyDetailed();
            }
        }
    }

    /// <summary>
    /// Adds a thing to the selection unless it is null or already selected. It turns on and
    /// recolours its selection circle, marks it SELECTED and refreshes its sprite and XP bar. If
    /// the thing owns a non-default button group not yet shown, it switches the command bar to that
    /// group with the thing as owner.
    /// </summary>
    private void SelectAdd(Thing tthing)
    {
        if (tthing == null) {
            return;
        }
        if (!selectedThings.Contains(tthing))
        {
            selectedThings.Add(tthing);
            tthing.selectionCircle.SetActive(true);
            tthing.selectionCircleSpriteRenderer.color = tthing.selectionCircleOriginalColor;
            tthing.selectedStatus = ConstantsAndTools.SELECTED;
            tthing.RefreshShadowAndSpriteFromTerrainType();
            tthing.UpdateXpBar();
            //Selecting things smart so that when you select things with other things, it does not reset the buttons

            if (tthing.thingType.ownsButtonGroup > ConstantsAndTools.DEFAULTBUTTONSGROUP && activeButtonsGroup != tthing.thingType.ownsButtonGroup)
            {
                SwitchToButtonsGroup(tthing.thingType.ownsButtonGroup, tthing);
            }
        }
    }

    /// <summary>
    /// Reverses SelectAdd for one thing. It clears lastThingToShowStatsFor when that thing was
    /// shown, so a later reselection rebuilds the stats. The buttons are refreshed only when asked
    /// with REFRESH_BUILDABLES and the thing owned a non-default group; a null thing is only
    /// logged.
    /// </summary>
    private void SelectRemove(Thing tthing, int refreshButtonsGroup)
    {
        if (tthing != null) {
            tthing.selectedStatus = ConstantsAndTools.UNSELECTED;

            tthing.selectionCircle.SetActive(false);
            tthing.UpdateXpBar();
            selectedThings.Remove(tthing);
            if (tthing == lastThingToShowStatsFor) {
                lastThingToShowStatsFor = null;
            }
            if (refreshButtonsGroup == ConstantsAndTools.REFRESH_BUILDABLES && tthing.thingType.ownsButtonGroup > ConstantsAndTools.DEFAULTBUTTONSGROUP) {
                RefreshButtonsGroupWithSelected(0);
            }
        } else {
            Debug.Log("SelectRemove thing null");
        }
    }

    /// <summary>
    /// The count is read before the loop because each SelectRemove removes one thing from
    /// selectedThings. Each pass takes the element at FIRST_INDEX and asks for no per-thing
    /// refresh. A single refresh follows, and it is forced whenever a non-default group is showing,
    /// even if the caller passed 0.
    /// </summary>
    private void SelectRemoveAll(int refreshButtonsGroup = 1)
    {
        int lst = selectedThings.Count;
        for (int i = 0; i < lst; i++)
        {
            SelectRemove(selectedThings[ConstantsAndTools.FIRST_INDEX],0);
        }
        
        selectedThings.Clear();
        lastThingToShowStatsFor = null;
        if (activeButtonsGroup != ConstantsAndTools.DEFAULTBUTTONSGROUP) {
            refreshButtonsGroup = 1;
        }
        if (refreshButtonsGroup > 0)
        {
            RefreshButtonsGroupWithSelected(0);
        }
    }

    /// <summary>
    /// Replaces the selection with one thing, plays the select sound and queues a select order for
    /// the local player. Calls with null do nothing.
    /// </summary>
    public void SelectOne(Thing tthing) {
        if (tthing == null) {
            return;
        }
        SelectRemoveAll(0);
        general.manageSound.PlaySound(general.manageSound.selectSound);
        SelectAdd(tthing);
        // Passes a new list, so the queued order holds a snapshot of the selection rather than the
        // live selectedThings list.
        general.AddOrderSelect(new List<Thing>(selectedThings), general.locallyControlledPlayer);
    }

    /// <summary>
    /// Adds one thing to the existing selection and sends the whole resulting selection as the
    /// order.
    /// </summary>
    public void SelectOneMore(Thing tthing) {
        if (tthing == null) {
            return;
        }
        general.manageSound.PlaySound(general.manageSound.selectSound);
        SelectAdd(tthing);
        general.AddOrderSelect(new List<Thing>(selectedThings), general.locallyControlledPlayer);
    }

    /// <summary>
    /// Adds each non-null thing in the list. The order contains only those things, not the full
    /// selection, and is sent only when at least one was non-null.
    /// </summary>
    public void SelectList(List<Thing> tthings) {
        if (tthings == null) {
            return;
        }
        List<Thing> sentThings = new List<Thing>();
        for (int i = 0; i < tthings.Count; i++) { 
            if (tthings[i] != null) {
                SelectAdd(tthings[i]);
                sentThings.Add(tthings[i]);
            }
        }
        if (sentThings.Count > 0) {
            general.AddOrderSelect(new List<Thing>(sentThings), general.locallyControlledPlayer);
        }
    }

    /// <summary>
    /// Deselects locally and also removes the thing from its own player's netSelectedThings,
    /// without queuing any order.
    /// </summary>
    public void SelectRemoveOneWithoutSendingOrder(Thing tthing, int refreshButtonsGroup)
    {
        if (tthing == null)
        {
            return;
        }
        SelectRemove(tthing, refreshButtonsGroup);
        tthing.player.netSelectedThings.Remove(tthing);
    }

    /// <summary>
    /// Deselects one thing and sends the remaining selection as the new order.
    /// </summary>
    public void SelectRemoveOneOrder(Thing tthing, int refreshButtonsGroup)
    {
        if (tthing == null)
        {
            return;
        }
        SelectRemove(tthing, refreshButtonsGroup);
        general.AddOrderSelect(new List<Thing>(selectedThings), general.locallyControlledPlayer);
    }
    /// <summary>
    /// Clears the local selection and sends a select order with a null list for the local player.
    /// </summary>
    public void SelectRemoveAllOrder()
    {
        SelectRemoveAll();
        general.AddOrderSelect(null, general.locallyControlledPlayer);
    }

    public int IsSelected(Thing tthing)
    {
        if (selectedThings.Contains(tthing))
        {
            return ConstantsAndTools.SELECTED;
        }
        return ConstantsAndTools.UNSELECTED;
    }

    /// <summary>
    /// Brings the command bar in line with the selection. With switchToCurrentButtonsGroup &gt; 0
    /// it rebuilds the current group for its current owner. Otherwise the first selected thing that
    /// owns a non-default group decides: if that group is already shown, the owner and all action
    /// buttons are rebound to that thing without a rebuild; if not, the bar switches. With no such
    /// thing, it falls back to the default group.
    /// </summary>
    public void RefreshButtonsGroupWithSelected(int refreshIfDefaultGroupIsActive, int switchToCurrentButtonsGroup = 0)
    {
        if (switchToCurrentButtonsGroup > 0)
        {
            SwitchToButtonsGroup(activeButtonsGroup, activeButtonsGroupOwner);
            return;
        }
        foreach (Thing t in selectedThings)
        {
            if (t.thingType.ownsButtonGroup > ConstantsAndTools.DEFAULTBUTTONSGROUP)
            {
                if (activeButtonsGroup == t.thingType.ownsButtonGroup)
                {
                    activeButtonsGroupOwner = t;
                    // Rebinding in place keeps the existing buttons while their actions now target
                    // t. Only active objects tagged InGameActionButton are found.
                    List<GameObject> actionButtons = new List<GameObject>(GameObject.FindGameObjectsWithTag("InGameActionButton"));
                    foreach(GameObject g in actionButtons)
                    {
                        g.GetComponent<InGameActionButton>().owningThing = t;
                    }
                }
                else
                {
                    SwitchToButtonsGroup(t.thingType.ownsButtonGroup, t);
                }
                return;
            }
        }
        // The default group is rebuilt only when another group is showing or the caller forces it
        // with refreshIfDefaultGroupIsActive > 0.
        if (activeButtonsGroup != ConstantsAndTools.DEFAULTBUTTONSGROUP || refreshIfDefaultGroupIsActive > 0) {
            SwitchToButtonsGroup(ConstantsAndTools.DEFAULTBUTTONSGROUP, null);
        }
    }

    /// <summary>
    /// These helpers hand a game position or distance reset to CameraMoves.
    /// </summary>
    public void CameraToCircle(Circle tcircle)
    {
        cameraMoves.ToV2Int(tcircle.currentPos);
    }

    public void CameraToThing(Thing tthing)
    {
        cameraMoves.ToV2Int(tthing.currentPos);
    }

    public void CameraDistanceReset()
    {
        cameraMoves.ResetCameraDistance();
    }

    /// <summary>
    /// Shows the tooltip at screen point tx, ty and arms a 0.05 s hide timer. The tooltip
    /// disappears unless this is called again within that time, so hover code must call it every
    /// frame. Text is re-wrapped with StringMaxWidth only when the string changes.
    /// </summary>
    public void ShowToolTip(float tx, float ty, string str)
    {
        toolTipTextComponent.color = Color.white;
        if(toolTipText != str) {
            toolTipText = str;
            toolTipTextComponent.text = StringMaxWidth(str, tooltipMaxLineLength);
        }
        toolTipGroup.SetActive(true);
        // Clamps the left edge so the whole width stays on screen. For example, with a width of
        // 1920 and a tooltip width of 300, x is capped at 1620; y is not clamped.
        float finalTX = Mathf.Clamp(tx, 0f, Screen.width - toolTipWidth);
        float finalTY = ty;
        // Moves the group by the difference between the target and its current position, keeping
        // its current z.
        Vector3 tV3 = new Vector3(finalTX, finalTY, toolTipGroup.transform.position.z) - toolTipGroup.transform.position;
        toolTipGroup.transform.Translate(tV3);
        hideToolTipTimer = toolTipDuration;
    }

    /// <summary>
    /// Turns integer game coordinates back into a Unity world point, dividing by FLOATTOGAMESCALE
    /// and scaling y by angleY, then projects it to the screen for ShowToolTip.
    /// </summary>
    public void ShowToolTipFromWorldPoint(int xx, int yy, string str)
    {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(new Vector3(xx / ConstantsAndTools.FLOATTOGAMESCALE, yy / ConstantsAndTools.FLOATTOGAMESCALE * general.angleY / ConstantsAndTools.FLOATTOGAMESCALE, 0));
        ShowToolTip(screenPoint.x, screenPoint.y, str);
    }

    /// <summary>
    /// The text is made fully transparent as well as hidden; ShowToolTip sets it back to white.
    /// </summary>
    public void HideToolTip()
    {
        toolTipTextComponent.color = new Color32(0, 0, 0, 0);
        toolTipGroup.SetActive(false);
    }

    /// <summary>
    /// Switches to the end-of-game screen. It marks the game as in the main menu, pauses, computes
    /// the local player's score, silences circle ambients and music, and shows the stats menu on
    /// the plain background. CalculateScore runs before ShowStatsMenu, which starts the count-up
    /// from general.score.
    /// </summary>
    public void ShowGameFinished()
    {
        general.isInMainMenu = ConstantsAndTools.IS_IN_MAINMENU;
        general.Pause();
        general.CalculateScore(general.locallyControlledPlayer);
        general.TurnOffAllCircleAmbients();
        general.manageSound.StopInGameMusic();
        inGameMenu.SetActive(false);
        menuBackDarken.SetActive(false);
        menuBackImage.SetActive(true);
        this.enteredTreasuryFromMainMenu = ConstantsAndTools.NO;
        ShowStatsMenu();
    }

    /// <summary>
    /// Opens the treasure screen and rebuilds its contents: clears pieces, recalculates caps,
    /// resets animations and loads the treasury. The help modal is hidden once it has been shown
    /// before.
    /// </summary>
    public void ShowTreasureMenu()
    {
        treasureMenu.SetActive(true);
        general.treasury.ClearTreasurePieces();
        general.treasury.ReCalculateItemCaps();
        if (general.treasuryHelpModalHasBeenShown > 0)
        {
            treasuryHelpModal.SetActive(false);
        }
        general.treasury.ResetTreasuryAnimations();
        general.treasury.LoadTreasury();
    }

    /// <summary>
    /// Opening the stats menu restarts the count-up at 0.01, which UpdateFinished then raises each
    /// frame.
    /// </summary>
    public void ShowStatsMenu ()
    {
        treasureMenu.SetActive(false);
        statsMenu.SetActive(true);
        statsTween = 0.01f;
    }

    /// <summary>
    /// Redraws the end-of-game statistics each frame while the stats menu is open. Every number is
    /// its final value scaled by statsTween and rounded, so the figures count up. The final score
    /// is committed to the high and total scores once, when the tween snaps to 1.
    /// </summary>
    public void UpdateFinished()
    {
        if (!statsMenu.activeSelf)
        {
            return;
        }

        // Intermediate values: with a score of 1000 and a tween of 0.5, the shown score is 500 and
        // the shown total is totalScoreEver + 500.
        int tscore = Mathf.RoundToInt(statsTween * general.score);
        int thighScore = Mathf.Max(tscore, general.highScore);
        // Once the tween is 1, totalScoreEver already includes the score, so nothing is added
        // again.
        int ttotalScore = general.totalScoreEver + (statsTween < 1 ? tscore : 0);
        int textraLinesCount = 10;

        Dictionary<string, string> loc = general.localizationManager.dictionary;

        // Snapping to exactly 1 makes this branch run only once. It commits the high score and the
        // total, saves them through SetScores and returns, so that frame's text is not redrawn.
        if (statsTween >= ConstantsAndTools.ZOOMEFFECT_LEVEL_FINISHED_COUNTUP_TIME_END && statsTween != 1) {
            statsTween = 1;
            tscore = Mathf.RoundToInt(statsTween * general.score);
            thighScore = Mathf.Max(tscore, general.highScore);
            ttotalScore = general.totalScoreEver + tscore;
            general.highScore = Mathf.Max(general.highScore, thighScore);
            general.totalScoreEver += tscore;
            general.SetScores();
            return;
        } else {
            // Moves 2% of the remaining gap each frame. From 0.01 the next value is 0.01 + 0.99 ×
            // 0.02 = 0.0298, and after 100 frames it is about 0.87. The tween approaches 1 until
            // it passes the end threshold checked above.
            statsTween += (1f - statsTween) * 0.02f;
        }

        // The headline matches the finish result; a long game shows only the score.
        if (general.levelFinishResult == ConstantsAndTools.LEVELFINISH_DEFEAT) {
            scoreBigText.text = loc["game_end_stats_defeat"] + "! " + loc["game_end_stats_score"] + ": " + tscore;
        }
        if (general.levelFinishResult == ConstantsAndTools.LEVELFINISH_VICTORY) {
            scoreBigText.text = loc["game_end_stats_victory"] + "! " + loc["game_end_stats_score"] + ": " + tscore;
        }
        if (general.levelFinishResult == ConstantsAndTools.LEVELFINISH_LONGGAME) {
            scoreBigText.text = loc["game_end_stats_score"] + ": " + tscore;
        }
        scoreSmallText.text = loc["game_end_stats_highscore"] + ": " + thighScore;
        scoreSmallText.text += "\n" + loc["game_end_stats_total_score"] + ": " + ttotalScore;
        // GetThingTypeFromScore also sets tempRankIndex, which the rank label reads right after
        // this call.
        ThingType tTType = GetThingTypeFromScore(tscore);

        // Unlocks the achievement when the rank reached sits at or beyond BONEMESSIAH's position
        // in the rank order, and only if it is not already unlocked.
        if (manageContent.thingTypesForRankOrder.IndexOf(tTType) >= manageContent.thingTypesForRankOrder.IndexOf(manageContent.thingTypes[ConstantsAndTools.BONEMESSIAH])) {
            Achievement_t achievement = general.steamStatsAndAchievements.FindAchievementById(Achievement.TRUE_HEALER);
            if (!achievement.m_bAchieved) {
                general.steamStatsAndAchievements.UnlockAchievement(achievement);
            }
        }

        rankImage.sprite = tTType.sprite;
        rankNameText.text = loc["game_end_stats_rank"] + " " + tempRankIndex + ": " + tTType.name;

        //General
        Player selectedPlayer = general.locallyControlledPlayer;

        // Thing types above level 1 or with aiValue over this limit are coloured in the created
        // and kill lists.
        int scoreThingAiLimit = 200;
        string finishedGeneralTmpString = string.Empty;
        finishedGeneralTmpString += "<b>" + general.selectedRace.name + "</b>\n";

        // Game mode 0 names the hunted monster; other modes show the mode name.
        if (general.gameMode.id == 0) {
            finishedGeneralTmpString += loc["game_end_stats_hunting_for"] + " " + general.selectedMonsterHuntType.name + "\n";
        } else {
            finishedGeneralTmpString += general.gameMode.name + "\n";
        }

        if (general.activePlayersNr <= 1) {
            finishedGeneralTmpString += loc["game_end_stats_difficulty"] + ": " + difficultyNameAtGameStart + "\n";
        } else {
            finishedGeneralTmpString += loc["game_end_stats_difficulty"] + ": " + aiDifficultyNameAtGameStart + "\n\n";
        }
        // Time is shown as whole minutes, a colon, then the seconds within the minute, both taken
        // from levelDuration in milliseconds.
        finishedGeneralTmpString += loc["game_end_stats_time"] + ": " + Mathf.FloorToInt(general.levelDuration / 1000 / 60) + ":" + ((general.levelDuration / 1000) % 60) + "\n";
        int playerCircles = general.CountDiscoveredCircles();
        // Discovered circles are listed only when there are some and the game was not lost.
        if (playerCircles > 0 && general.levelFinishResult != ConstantsAndTools.LEVELFINISH_DEFEAT){
            finishedGeneralTmpString += loc["game_end_stats_circles_discovered"] + ": " + Mathf.RoundToInt(statsTween * playerCircles) + "\n";
        }
        if (selectedPlayer.levelsGainedEver > 0) {
            finishedGeneralTmpString += loc["game_end_stats_levels_gained"] + ": " + Mathf.RoundToInt(statsTween * selectedPlayer.levelsGainedEver) + "\n";
        }
        finishedGeneralTmpString += loc["game_end_stats_resources_gathered"] + ":\n";
        // Lists only resources the player harvested, indexing resourcesHarvestedEver by resource
        // type position.
        for (int j = 0; j < manageContent.resourceTypes.Count; j++) {
            if (selectedPlayer.resourcesHarvestedEver[j] > 0) {
                finishedGeneralTmpString += manageContent.resourceTypes[j].name + ": " + Mathf.RoundToInt(statsTween * selectedPlayer.resourcesHarvestedEver[j]) + "\n";
            }
        }
        finishedStatsGeneralText.text = finishedGeneralTmpString;
        // Each column's line count feeds the content height below. The largest of the three
        // columns, with a floor of 10 lines, wins.
        textraLinesCount = Mathf.Max(textraLinesCount, GetNumberOfLines(finishedGeneralTmpString));

        //Created
        finishedGeneralTmpString = string.Empty;
        // Created section: the header total, then one line per thing type created at least once.
        finishedGeneralTmpString += "<b>" + loc["game_end_stats_stuff_created"] + ": " + Mathf.RoundToInt(statsTween * general.PlayerTotalCreatedUnits(general.locallyControlledPlayer)) + "</b>\n";
        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            if (selectedPlayer.thingsOfTypeCreatedEver[i] > 0)
            {
                if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > scoreThingAiLimit) {
                    finishedGeneralTmpString += "<color=#7fcf20>";
                }
                finishedGeneralTmpString += manageContent.thingTypes[i].name + ": " + Mathf.RoundToInt(statsTween * selectedPlayer.thingsOfTypeCreatedEver[i]);
                if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > scoreThingAiLimit) {
                    finishedGeneralTmpString += "</color>";
                }
                finishedGeneralTmpString += "\n";
            }
        }
        finishedStatsCreatedText.text = finishedGeneralTmpString;
        textraLinesCount = Mathf.Max(textraLinesCount, GetNumberOfLines(finishedGeneralTmpString));

        //Destroyed
        finishedGeneralTmpString = string.Empty;
        // Kills section: only types with countsAsSkillsInStatistics > 0 are listed here. The
        // others are summed into the economy-and-other section built next.
        finishedGeneralTmpString += "<b>" + loc["game_end_stats_kills"] + ": " + Mathf.RoundToInt(statsTween * general.PlayerTotalFraggedUnits(general.locallyControlledPlayer)) + "</b>\n";
        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            if (selectedPlayer.thingsOfTypeFraggedEver[i] > 0 && manageContent.thingTypes[i].countsAsSkillsInStatistics > 0)
            {
                if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > scoreThingAiLimit) {
                    finishedGeneralTmpString += "<color=#ec4916>";
                }
                finishedGeneralTmpString += manageContent.thingTypes[i].name + ": " + Mathf.RoundToInt(statsTween * selectedPlayer.thingsOfTypeFraggedEver[i]);
                if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > scoreThingAiLimit) {
                    finishedGeneralTmpString += "</color>";
                }
                finishedGeneralTmpString += "\n";
            }
        }
        finishedGeneralTmpString += "\n\n";
        string thirdCategoryString = string.Empty;
        int econAndOtherSum = 0;
        for (int i = 0; i < manageContent.thingTypes.Count; i++) {
            if (selectedPlayer.thingsOfTypeFraggedEver[i] > 0 && manageContent.thingTypes[i].countsAsSkillsInStatistics <= 0) {
                econAndOtherSum += selectedPlayer.thingsOfTypeFraggedEver[i];
                if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > scoreThingAiLimit) {
                    thirdCategoryString += "<color=#ec4916>";
                }
                thirdCategoryString += manageContent.thingTypes[i].name + ": " + Mathf.RoundToInt(statsTween * selectedPlayer.thingsOfTypeFraggedEver[i]);
                if (manageContent.thingTypes[i].level > 1 || manageContent.thingTypes[i].aiValue > scoreThingAiLimit) {
                    thirdCategoryString += "</color>";
                }
                thirdCategoryString += "\n";
            }
        }
        finishedGeneralTmpString += "<b>" + loc["game_end_stats_economy_and_other"] + ": " + Mathf.RoundToInt(statsTween * econAndOtherSum) + "</b>\n";
        finishedGeneralTmpString += thirdCategoryString;
        finishedStatsDestroyedText.text = finishedGeneralTmpString;
        textraLinesCount = Mathf.Max(textraLinesCount, GetNumberOfLines(finishedGeneralTmpString));

        RectTransform statsContentRectTransform = gameEndStatsContent.GetComponent<RectTransform>();
        // Sizes the scroll content at 22 units per line for the tallest column. For example, 15
        // lines give a height of 330.
        statsContentRectTransform.sizeDelta = new Vector2(0, textraLinesCount * 22); //22 is the height of a text line
    }

    /// <summary>
    /// Reports whether the pointer is over UI. While a building is being placed it always answers
    /// yes. Otherwise the EventSystem check runs at most once per game step, and later calls in the
    /// same step return the cached result.
    /// </summary>
    public int ClickedOnUI()
    {
        if (creatingThing.thingType != null)
        {
            return ConstantsAndTools.CLICKONUI_YESONTHEUI;
        }
        else if(clickedOnUiLastCheckedStep >= general.currentGameStepId)
        {
            return clickedOnUiResult;
        }
        clickedOnUiLastCheckedStep = general.currentGameStepId;
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            clickedOnUiResult = ConstantsAndTools.CLICKONUI_YESONTHEUI;
        }
        else
        {
            clickedOnUiResult = ConstantsAndTools.CLICKONUI_NOTONUI;
        }
        return clickedOnUiResult;
    }

    /// <summary>
    /// Converts game coordinates to a world point by dividing by 1000 and scaling y by angleY. For
    /// example, xx 2500 puts the label at world x 2.5.
    /// </summary>
    public FlyingLabel CreateFlyingLabel(int xx, int yy, string str, Color tcolor)
    {
        Vector3 position = new Vector3(xx / 1000f, yy / 1000f * general.angleY / 1000f, 0);
        GameObject labelObject = Instantiate(prefFlyingLabel, position, Quaternion.identity);
        FlyingLabel labelScript = labelObject.GetComponent<FlyingLabel>();
        labelScript.Init(str, tcolor);
        return labelScript;
    }
    /// <summary>
    /// Returns things near the mouse, searched at most once per frame. Only the circle under the
    /// mouse is searched, or the nearest circle when the mouse is in none. A thing counts when its
    /// position is within SINGLETHINGMOUSEUNDERDISTANCE, or, for walls, when its collider contains
    /// the mouse point. It also updates the cursor.
    /// </summary>
    public List<Thing> GetThingsUnderMouse()
    {
        if (thingsUnderMouseIsRefreshedThisUpdate == ConstantsAndTools.YES)
        {
            return lastThingsUnderMouse;
        }
        lastThingsUnderMouse.Clear();
        thingsUnderMouseIsRefreshedThisUpdate = ConstantsAndTools.YES;
        // check the current circle if not null
        if (currentCircle != null)
        {
            foreach (Thing t in currentCircle.things)
            {
                if (V2Int.Distance(t.currentPos, currentMouseWorldPos) < ConstantsAndTools.SINGLETHINGMOUSEUNDERDISTANCE)
                {
                    lastThingsUnderMouse.Add(t);
                }
                else if (t.thingType.isWall > 0)//Test circle collider
                {
                    // Walls are tested against their collider because their centre can be far from
                    // the mouse while the wall still lies under it. The point is converted back to
                    // Unity world units for that test.
                    Vector2 v2Test = new Vector2(currentMouseWorldPos.x/ConstantsAndTools.FLOATTOGAMESCALE, currentMouseWorldPos.y * general.angleY / ConstantsAndTools.FLOATTOGAMESCALE / ConstantsAndTools.FLOATTOMICROSCALE);
                    if (t.ColliderContainsV2Point(v2Test) > 0)
                    {
                        lastThingsUnderMouse.Add(t);
                    }
                }
            }
            UpdateCursorWithThingsUnderMouse();
            return lastThingsUnderMouse;
        }
        Circle closestCircle = general.ClosestCircleToPoint(currentMouseWorldPos.x, currentMouseWorldPos.y);

        foreach (Thing t in closestCircle.things)
        {
            if (V2Int.Distance(t.currentPos, currentMouseWorldPos) < ConstantsAndTools.SINGLETHINGMOUSEUNDERDISTANCE)
            {
                lastThingsUnderMouse.Add(t);
            }
            else if (t.thingType.isWall > 0)//Test circle collider
            {
                Vector2 v2Test = new Vector2(currentMouseWorldPos.x/1000f, currentMouseWorldPos.y * general.angleY / 1000f / 1000f);
                if (t.ColliderContainsV2Point(v2Test) > 0)
                {
                    lastThingsUnderMouse.Add(t);
                }
            }
        }
        UpdateCursorWithThingsUnderMouse();
        return lastThingsUnderMouse;
    }

    /// <summary>
    /// Shows the attack cursor when any thing under the mouse can be fought by the local player and
    /// some selected local thing can attack. Otherwise it re-applies the default cursor only if the
    /// default is already active.
    /// </summary>
    private void UpdateCursorWithThingsUnderMouse()
    {
        // check if there is an enemy under the mouse
        if (lastThingsUnderMouse != null && lastThingsUnderMouse.Count > 0)
        {
            int foundEnemy = ConstantsAndTools.NO;
            int foundAlly = ConstantsAndTools.NO;
            foreach (Thing th in lastThingsUnderMouse)
            {
                if (th != null && th.CanBeFoughtByPlayer(general.locallyControlledPlayer) > 0)
                {
                    foundEnemy = ConstantsAndTools.YES;
                    break;
                }
            }
            if (foundEnemy > 0)
            {
                // check if locallycontrolled has any things selected that can attack
                foreach (Thing th in selectedThings)
                {
                    if (th != null && th.player == general.locallyControlledPlayer && th.thingType.canAttack > 0)
                    {
                        foundAlly = ConstantsAndTools.YES;
                        break;
                    }
                }
            }
            if (foundAlly > 0 && foundEnemy > 0)
            {
                // set the cursor to be attack
                manageCursors.SetCursorAttack();
            }
            else if (manageCursors.cursorType == ConstantsAndTools.CURSOR_DEFAULT)
            {
                manageCursors.SetCursorDefault();
            }
        }
    }

    /// <summary>
    /// Counts newline-separated pieces, so a trailing newline adds an empty piece. For example,
    /// "a\nb\n" gives 3.
    /// </summary>
    private int GetNumberOfLines(string str)
    {
        return str.Split('\n').Length;
    }

    /// <summary>
    /// Counts the overlay down by general.dTime each frame and hides it once the timer is below
    /// zero.
    /// </summary>
    public void ShowHideInGameOverLay()
    {
        inGameOverLayTimer -= general.dTime;
        if(inGameOverLayTimer < 0)
        {
            inGameOverlay.SetActive(false);
        }
    }

    /// <summary>
    /// duration is in the same units as general.dTime, which ShowHideInGameOverLay subtracts each
    /// frame.
    /// </summary>
    public void ShowInGameOverlay(int duration, string text)
    {
        inGameOverlay.SetActive(true);
        inGameOverLayTimer = duration;
        inGameOverlayText.text = text;
    }

    /// <summary>
    /// Tracks a left-button drag as a selection box. Pausing cancels it. A drag starts only when
    /// unpaused, not placing a building, and not over a Button-tagged object. Release runs
    /// BoxSelect before this frame's recalculation, so it uses the rectangle computed on the
    /// previous frame.
    /// </summary>
    private void UpdateBoxSelect()
    {
        if(general.isPaused == 1)
        {
            isBoxSelecting = ConstantsAndTools.NO;
        }

        if (Input.GetMouseButtonDown(0) && general.isPaused == ConstantsAndTools.ISNOTPAUSED && creatingThing.thingType == null && ClickedOnAButton() == ConstantsAndTools.NO)
        {
            boxSelectStartPosWorld = mouseWorldPos;
            isBoxSelecting = ConstantsAndTools.YES;
        }
        if(isBoxSelecting == ConstantsAndTools.YES)
        {
            if (Input.GetMouseButtonUp(0))
            {
                BoxSelect();
                isBoxSelecting = ConstantsAndTools.NO;
            }
            // The start corner is stored in game coordinates and projected back to the screen each
            // frame, so scrolling the camera mid-drag moves that corner with the map.
            boxSelectStartPosScreen = Camera.main.WorldToScreenPoint(new Vector2(boxSelectStartPosWorld.x / ConstantsAndTools.FLOATTOGAMESCALE, boxSelectStartPosWorld.y * general.angleY / ConstantsAndTools.FLOATTOGAMESCALE / ConstantsAndTools.FLOATTOGAMESCALE));
            float x1 = boxSelectStartPosScreen.x;
            float y1 = boxSelectStartPosScreen.y;
            float x2 = Input.mousePosition.x;
            float y2 = Input.mousePosition.y;
            float tt;
            // The corners are sorted so x1 ≤ x2 and y1 ≤ y2. For example, dragging from (300, 200)
            // to (100, 50) gives a box from (100, 50) with size 200 by 150.
            if(x1 > x2)
            {
                tt = x1;
                x1 = x2;
                x2 = tt;
            }
            if(y1 > y2)
            {
                tt = y1;
                y1 = y2;
                y2 = tt;
            }
            boxSelectRectScreen.Set(x1, y1, x2 - x1, y2 - y1);

            //Recalculate from screen to world, to get currentmouse position in world coordinates, rather than screen
            Vector2 bStart = new Vector2(x1,y1);
            Vector2 bEnd = new Vector2(x2, y2);
            bStart = Camera.main.ScreenToWorldPoint(bStart);
            bEnd = Camera.main.ScreenToWorldPoint(bEnd);
            // The sorted screen corners are turned back into integer game coordinates to build the
            // world rectangle that BoxSelect tests positions against.
            V2Int workBStart = new V2Int(Mathf.RoundToInt(bStart.x * ConstantsAndTools.FLOATTOGAMESCALE), Mathf.RoundToInt(bStart.y * ConstantsAndTools.FLOATTOGAMESCALE / general.angleY * ConstantsAndTools.FLOATTOGAMESCALE));
            V2Int workBEnd = new V2Int(Mathf.RoundToInt(bEnd.x * ConstantsAndTools.FLOATTOGAMESCALE), Mathf.RoundToInt(bEnd.y * ConstantsAndTools.FLOATTOGAMESCALE / general.angleY * ConstantsAndTools.FLOATTOGAMESCALE));
            V2Int subMousePos = V2Int.AMinusB(workBEnd, workBStart);
            boxSelectRectWorld = new RectInt(workBStart.x, workBStart.y, subMousePos.x, subMousePos.y);
            //check that it was actually dragged
            if (Vector2.Distance(boxSelectStartPosScreen, Input.mousePosition) > boxSelectMinSizeScreen)
            {
                boxSelectObject.SetActive(true);
                boxSelectRectScreenTransform.position = new Vector2(x1, y1);
                // RectTransform sizes are in canvas units, so the pixel size is divided by the
                // scale factor. A 200 px drag at scaleFactor 2 draws a box 100 units wide.
                boxSelectRectScreenTransform.sizeDelta = boxSelectRectScreen.size/canvasScaler.scaleFactor;
            }
            else
            {
                boxSelectObject.SetActive(false);
            }
        }
        else
        {
            boxSelectObject.SetActive(false);
        }
    }
    /// <summary>
    /// Selects the local player's untransported things inside the world box, keeping only the
    /// highest class present. Military things (attackers or transporters that are neither workers
    /// nor buildings) come first, then workers, then everything. For example, a box with three
    /// soldiers and two workers selects only the soldiers. An empty box leaves the selection
    /// unchanged.
    /// </summary>
    private void BoxSelect()
    {
        if(boxSelectRectWorld == null)
        {
            Debug.LogWarning("Boxselect rect null");
            return;
        }

		List<Thing> boxSelectThings = new List<Thing> ();
		foreach (Thing thing in general.allThings) {
			if ((thing != null) && (thing.player == general.locallyControlledPlayer) && (thing.transportedBy == null) && (boxSelectRectWorld.Contains (thing.currentPos))) {

				boxSelectThings.Add (thing);
			}
		}

        if (boxSelectThings.Count > 0)
        {
            general.manageSound.PlaySound(general.manageSound.selectSound);
            // The old selection is cleared only once the box has found something.
            SelectRemoveAll();
            int foundMilitary = ConstantsAndTools.NO;
            int foundWorkers = ConstantsAndTools.NO;
            foreach (Thing t in boxSelectThings)
            {
                if (t.thingType.canAttack == ConstantsAndTools.PERMISSION_TO_ATTACK || t.thingType.isTransporter == ConstantsAndTools.ISTRANSPORTER)
                {
                    if (t.thingType.isWorker == ConstantsAndTools.ISNOTWORKER && t.thingType.isBuilding == ConstantsAndTools.ISNOTBUILDING)
                    {
                        foundMilitary = ConstantsAndTools.YES;
                        break;
                    }
                }
            }
            if (foundMilitary == ConstantsAndTools.NO)
            {
                foreach (Thing t in boxSelectThings)
                {
                    if (t.thingType.isWorker == ConstantsAndTools.ISWORKER)
                    {
                        foundWorkers = ConstantsAndTools.YES;
                        break;
                    }
                }
            }
            List<Thing> thingsToSelect = new List<Thing>();
            if (foundMilitary == ConstantsAndTools.YES)
            {
                foreach (Thing t in boxSelectThings)
                {
                    if (t.thingType.canAttack == ConstantsAndTools.PERMISSION_TO_ATTACK || t.thingType.isTransporter == ConstantsAndTools.ISTRANSPORTER)
                    {
                        if (t.thingType.isWorker == ConstantsAndTools.ISNOTWORKER && t.thingType.isBuilding == ConstantsAndTools.ISNOTBUILDING)
                        {
                            thingsToSelect.Add(t);
                        }
                    }
                }
            }
            else if (foundWorkers == ConstantsAndTools.YES)
            {
                foreach (Thing t in boxSelectThings)
                {
                    if (t.thingType.isWorker == ConstantsAndTools.ISWORKER)
                    {
                        thingsToSelect.Add(t);
                    }
                }
            }
            else
            {
                foreach (Thing t in boxSelectThings)
                {
                    thingsToSelect.Add(t);
                }
            }
            if (thingsToSelect.Count > 0)
            {
                SelectList(thingsToSelect);
            }
        }
    }
    /// <summary>
    /// Tests the mouse against each active Button-tagged object by converting the mouse position
    /// into the button's local space and checking its rect. It answers YES at the first hit.
    /// </summary>
    public int ClickedOnAButton()
    {
        List<GameObject> buttons = new List<GameObject>(GameObject.FindGameObjectsWithTag("Button"));

        foreach (GameObject button in buttons)
        {
            RectTransform rectTransform = button.GetComponent<RectTransform>();

            if (rectTransform.rect.Contains(button.transform.InverseTransformPoint(Input.mousePosition)))
            {
                return ConstantsAndTools.YES;
            }
        }
        return ConstantsAndTools.NO;
    }

    /// <summary>
    /// Shows the move marker at full size and restarts its 0.5 s countdown.
    /// </summary>
    public void ShowMovingHere(Vector2 pos)
    {
        movingHereObject.SetActive(true);
        movingHereObject.transform.position = pos;
        movingHereDelay = movingHereDelayMax;
        movingHereObject.transform.localScale = Vector3.one; 
    }

    /// <summary>
    /// Scale is twice the remaining delay, capped at 1. From 0.5 s it shrinks straight away: 0.25 s
    /// gives 0.5 and 0.1 s gives 0.2. It is hidden at zero.
    /// </summary>
    private void UpdateMovingHere()
    {
        movingHereDelay -= general.dTime / ConstantsAndTools.MILLIPERSEC;
        float scale = Mathf.Min(1, 2 * movingHereDelay);
        movingHereObject.transform.localScale = new Vector3(scale, scale, scale);
        if(movingHereDelay <= 0)
        {
            movingHereObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scans the player's netSelectedThings, not the local selection, and returns the first
    /// transporter currently carrying something.
    /// </summary>
    public Thing FirstSelectedTransportWithThing(Player tplayer)
    {
        foreach(Thing t in tplayer.netSelectedThings)
        {
            if(t != null) { 
                if (t.thingType.isTransporter == ConstantsAndTools.ISTRANSPORTER && t.transportingThing != null)
                {
                    return t;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Lets callers avoid duplicate badges: YES when a badge of the same type already exists within
    /// EVENTBADGELOCATIONPROXIMITY of the point.
    /// </summary>
    public int EventBadgeOfTypeForPointExists(int ttype, V2Int v2)
    {
        foreach (EventBadge test in eventBadges)
        {
            if (test.type == ttype && V2Int.Distance(test.eventPos, v2) < ConstantsAndTools.EVENTBADGELOCATIONPROXIMITY)
            {
                return ConstantsAndTools.YES;
            }
        }
        return ConstantsAndTools.NO;
    }

    /// <summary>
    /// Records the difficulty names at game start. ShowInGameMenu and UpdateFinished show them
    /// later.
    /// </summary>
    public void UpdateDifficultyName()
    {
        difficultyNameAtGameStart = general.DifficultyNameFromMultiplier(general.difficulty);
        aiDifficultyNameAtGameStart = general.AIDifficultyNameFromMultiplier(general.activeAIStrength);
    }

    /// <summary>
    /// Wraps text so no line exceeds maxWidth characters, breaking at the last space within the
    /// limit or at an existing newline. A word longer than the limit is cut at maxWidth. For
    /// example, "hello world foo" with width 10 drops the space at index 5, emits "hello", then
    /// appends a newline and "world foo", giving "hello\nworld foo".
    /// </summary>
    public string StringMaxWidth(string str, int maxWidth) {
        int strLen = str.Length;
        if(strLen <= maxWidth) {
            return str;
        }
        string tempString = str;
        string finalString = string.Empty;
        // Guard against an endless loop: after more passes than the string has characters, it logs
        // and returns the input unwrapped.
        int timer = strLen + 2;
        int index;
        int subs;
        while (tempString.Length > maxWidth) {
            timer -= 1;
            if (timer < 0) {
                Debug.LogError("String max widthing error timer < 0. Source and result:\n" + tempString + "\n" + finalString);
                return str;
            }
            index = tempString.IndexOf("\n");
            //Index is greater than maxwidth, or new lines wasn't found
            if (index > maxWidth || index < 0) {
                subs = tempString.Substring(0, maxWidth).LastIndexOf(" ");
                if (subs < 0) {
                    subs = maxWidth;
                } else {
                    tempString = tempString.Remove(subs, 1);
                }
            } else {
                subs = index;
            }
            // A break point at position 0 (text starting with a newline) drops that first
            // character. The rest is appended only when it already fits.
            if (subs == 0) {
                tempString = tempString.Remove(0, 1);
                if (tempString.Length <= maxWidth) {
                    finalString += tempString;
                }
            } else {
                finalString += tempString.Substring(0, subs);
                tempString = tempString.Remove(0, subs);
                // While the remainder is still too long, a newline is added and the loop
                // continues. Otherwise the remainder is appended, preceded by a newline unless it
                // already starts with one.
                if (tempString.Length> maxWidth) {
                    finalString += "\n";
                } else {
                    if (tempString.Substring(0, 1) != "\n") {
                        finalString += "\n";
                    }
                    finalString += tempString;
                }
            }
        }
        return finalString;
    }

    /// <summary>
    /// Handles the digit keys 0 to 9. With Ctrl, Cmd or G held, each held digit saves the selection
    /// into that group. Because GetKey is used, this repeats every frame the keys are down. Without
    /// a modifier, a newly pressed digit selects the group. The early return stops a save press
    /// from also selecting.
    /// </summary>
    private void ControlGrouping()
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) ||
            Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand) ||
            Input.GetKey(KeyCode.G))
        {
            if (Input.GetKey(KeyCode.Alpha0))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_0);
            if (Input.GetKey(KeyCode.Alpha1))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_1);
            if (Input.GetKey(KeyCode.Alpha2))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_2);
            if (Input.GetKey(KeyCode.Alpha3))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_3);
            if (Input.GetKey(KeyCode.Alpha4))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_4);
            if (Input.GetKey(KeyCode.Alpha5))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_5);
            if (Input.GetKey(KeyCode.Alpha6))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_6);
            if (Input.GetKey(KeyCode.Alpha7))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_7);
            if (Input.GetKey(KeyCode.Alpha8))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_8);
            if (Input.GetKey(KeyCode.Alpha9))
                SaveControlGroup(ConstantsAndTools.CONTROLGROUP_9);
            return;
        }
        if (Input.GetKeyDown(KeyCode.Alpha0))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_0);
        if (Input.GetKeyDown(KeyCode.Alpha1))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_1);
        if (Input.GetKeyDown(KeyCode.Alpha2))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_2);
        if (Input.GetKeyDown(KeyCode.Alpha3))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_3);
        if (Input.GetKeyDown(KeyCode.Alpha4))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_4);
        if (Input.GetKeyDown(KeyCode.Alpha5))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_5);
        if (Input.GetKeyDown(KeyCode.Alpha6))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_6);
        if (Input.GetKeyDown(KeyCode.Alpha7))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_7);
        if (Input.GetKeyDown(KeyCode.Alpha8))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_8);
        if (Input.GetKeyDown(KeyCode.Alpha9))
            SelectControlGroup(ConstantsAndTools.CONTROLGROUP_9);
    }

    /// <summary>
    /// Overwrites a group with the current selection. An empty selection leaves the group
    /// unchanged. The group gets its own list of the same thing references.
    /// </summary>
    private void SaveControlGroup(int index)
    {
        if (selectedThings.Count <= 0)
        {
            Debug.Log("Selected things <= 0");
            return;
        }
        switch (index)
        {
            case ConstantsAndTools.CONTROLGROUP_0:
                controlGroup0.Clear();
                controlGroup0.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_1:
                controlGroup1.Clear();
                controlGroup1.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_2:
                controlGroup2.Clear();
                controlGroup2.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_3:
                controlGroup3.Clear();
                controlGroup3.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_4:
                controlGroup4.Clear();
                controlGroup4.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_5:
                controlGroup5.Clear();
                controlGroup5.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_6:
                controlGroup6.Clear();
                controlGroup6.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_7:
                controlGroup7.Clear();
                controlGroup7.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_8:
                controlGroup8.Clear();
                controlGroup8.AddRange(selectedThings);
                break;
            case ConstantsAndTools.CONTROLGROUP_9:
                controlGroup9.Clear();
                controlGroup9.AddRange(selectedThings);
                break;
        }
    }

    /// <summary>
    /// Prunes destroyed entries, then, if the group still has members, plays the select sound,
    /// replaces the selection with the group and zooms on a double press. An empty group changes
    /// nothing.
    /// </summary>
    private void SelectControlGroup(int index)
    {
        switch (index)
        {
            case ConstantsAndTools.CONTROLGROUP_0:
                // Destroyed Unity objects compare equal to null, so this drops things destroyed
                // since the group was saved.
                RemoveNullsFromThingList(controlGroup0);
                if (controlGroup0.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup0);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_1:
                RemoveNullsFromThingList(controlGroup1);
                if (controlGroup1.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup1);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_2:
                RemoveNullsFromThingList(controlGroup2);
                if (controlGroup2.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup2);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_3:
                RemoveNullsFromThingList(controlGroup3);
                if (controlGroup3.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup3);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_4:
                RemoveNullsFromThingList(controlGroup4);
                if (controlGroup4.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup4);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_5:
                RemoveNullsFromThingList(controlGroup5);
                if (controlGroup5.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup5);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_6:
                RemoveNullsFromThingList(controlGroup6);
                if (controlGroup6.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup6);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_7:
                RemoveNullsFromThingList(controlGroup7);
                if (controlGroup7.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup7);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_8:
                RemoveNullsFromThingList(controlGroup8);
                if (controlGroup8.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup8);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
            case ConstantsAndTools.CONTROLGROUP_9:
                RemoveNullsFromThingList(controlGroup9);
                if (controlGroup9.Count > 0)
                {
                    general.manageSound.PlaySound(general.manageSound.selectSound);
                    SelectRemoveAll();
                    SelectList(controlGroup9);
                    ZoomToGroupIfDoublePress(index);
                }
                break;
        }
    }

    /// <summary>
    /// Appends t1 to each group that contains t2, once for each time t2 appears there.
    /// </summary>
    public void AddThingToControlGroupsWithThing(Thing t1, Thing t2)
    {
        //To add loaded things into the same group as their transports
        for (int i = 0; i < controlGroup0.Count; i++)
        {
            if (controlGroup0[i] == t2)
            {
                controlGroup0.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup1.Count; i++)
        {
            if (controlGroup1[i] == t2)
            {
                controlGroup1.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup2.Count; i++)
        {
            if (controlGroup2[i] == t2)
            {
                controlGroup2.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup3.Count; i++)
        {
            if (controlGroup3[i] == t2)
            {
                controlGroup3.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup4.Count; i++)
        {
            if (controlGroup4[i] == t2)
            {
                controlGroup4.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup5.Count; i++)
        {
            if (controlGroup5[i] == t2)
            {
                controlGroup5.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup6.Count; i++)
        {
            if (controlGroup6[i] == t2)
            {
                controlGroup6.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup7.Count; i++)
        {
            if (controlGroup7[i] == t2)
            {
                controlGroup7.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup8.Count; i++)
        {
            if (controlGroup8[i] == t2)
            {
                controlGroup8.Add(t1);
            }
        }

        for (int i = 0; i < controlGroup9.Count; i++)
        {
            if (controlGroup9[i] == t2)
            {
                controlGroup9.Add(t1);
            }
        }
    }

    /// <summary>
    /// Returns each group index 0 to 9 that contains the thing, listing each group at most once.
    /// AddThingToControlGroups takes this list to put another thing into the same groups.
    /// </summary>
    public List<int> ListOfControlGroupsWithThing(Thing t2)
    {
        //Only used in loading box selects
        List<int> foundControlGroups = new List<int>();
        for (int i = 0; i < controlGroup0.Count; i++)
        {
            if (controlGroup0[i] == t2)
            {
                foundControlGroups.Add(0);
                break;
            }
        }

        for (int i = 0; i < controlGroup1.Count; i++)
        {
            if (controlGroup1[i] == t2)
            {
                foundControlGroups.Add(1);
                break;
            }
        }

        for (int i = 0; i < controlGroup2.Count; i++)
        {
            if (controlGroup2[i] == t2)
            {
                foundControlGroups.Add(2);
                break;
            }
        }

        for (int i = 0; i < controlGroup3.Count; i++)
        {
            if (controlGroup3[i] == t2)
            {
                foundControlGroups.Add(3);
                break;
            }
        }

        for (int i = 0; i < controlGroup4.Count; i++)
        {
            if (controlGroup4[i] == t2)
            {
                foundControlGroups.Add(4);
                break;
            }
        }

        for (int i = 0; i < controlGroup5.Count; i++)
        {
            if (controlGroup5[i] == t2)
            {
                foundControlGroups.Add(5);
                break;
            }
        }

        for (int i = 0; i < controlGroup6.Count; i++)
        {
            if (controlGroup6[i] == t2)
            {
                foundControlGroups.Add(6);
                break;
            }
        }

        for (int i = 0; i < controlGroup7.Count; i++)
        {
            if (controlGroup7[i] == t2)
            {
                foundControlGroups.Add(7);
                break;
            }
        }

        for (int i = 0; i < controlGroup8.Count; i++)
        {
            if (controlGroup8[i] == t2)
            {
                foundControlGroups.Add(8);
                break;
            }
        }

        for (int i = 0; i < controlGroup9.Count; i++)
        {
            if (controlGroup9[i] == t2)
            {
                foundControlGroups.Add(9);
                break;
            }
        }
        return foundControlGroups;
    }

    /// <summary>
    /// Appends the thing to each listed group id; ids outside 0 to 9 are ignored.
    /// </summary>
    public void AddThingToControlGroups(Thing tthing, List<int> groups)
    {
        //Add exact control groups from list
        for (int g = 0; g < groups.Count; g++)
        {
            switch (groups[g])
            {
                case 0:
                    controlGroup0.Add(tthing);
                    break;
                case 1:
                    controlGroup1.Add(tthing);
                    break;
                case 2:
                    controlGroup2.Add(tthing);
                    break;
                case 3:
                    controlGroup3.Add(tthing);
                    break;
                case 4:
                    controlGroup4.Add(tthing);
                    break;
                case 5:
                    controlGroup5.Add(tthing);
                    break;
                case 6:
                    controlGroup6.Add(tthing);
                    break;
                case 7:
                    controlGroup7.Add(tthing);
                    break;
                case 8:
                    controlGroup8.Add(tthing);
                    break;
                case 9:
                    controlGroup9.Add(tthing);
                    break;
            }
        }
    }

    /// <summary>
    /// Walks backwards so removing an entry never shifts an entry that has not been checked yet.
    /// </summary>
    private void RemoveNullsFromThingList(List<Thing> tlist)
    {
        for (int i = tlist.Count - 1; i >= 0; i--)
        {
            if (tlist[i] == null)
            {
                tlist.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// On a repeat press of the same group within CONTROL_GROUP_ZOOM_TO_TIME seconds of level time,
    /// the camera is moved to each selected thing in turn, ending on the last non-null one. Any
    /// press of that group records the time; pressing a different group only records the group and
    /// the time.
    /// </summary>
    private void ZoomToGroupIfDoublePress(int index)
    {
        if (lastActiveControlGroup == index)
        {
            if (controlGroupLastPressTime > (general.levelDuration / ConstantsAndTools.MILLIPERSEC) - ConstantsAndTools.CONTROL_GROUP_ZOOM_TO_TIME)
            {
                foreach (Thing t in selectedThings)
                {
                    if (t != null)
                    {
                        CameraToThing(t);
                        controlGroupLastPressTime = (general.levelDuration / ConstantsAndTools.MILLIPERSEC);
                    }
                }
            }
            controlGroupLastPressTime = (general.levelDuration / ConstantsAndTools.MILLIPERSEC);
        }
        else
        {
            lastActiveControlGroup = index;
            controlGroupLastPressTime = (general.levelDuration / ConstantsAndTools.MILLIPERSEC);
        }
    }

    /// <summary>
    /// Inserts a space before the last three and the last six characters of the number's text. For
    /// example, 12345 becomes "12 345" and 1234567 becomes "1 234 567". The second position still
    /// counts from the original length, because the first space was inserted after it.
    /// </summary>
    public string SpacedNumber(float nr)
    {
        string str = string.Empty + nr;
        int length = str.Length;
        if (length > 3)
        {
            str = str.Insert(length - 3, " ");
        }
        if (length > 6)
        {
            str = str.Insert(length - 6, " ");
        }
        return str;
    }

    /// <summary>
    /// Width is read from the group's RectTransform in canvas units, the same units ShowToolTip
    /// subtracts from Screen.width.
    /// </summary>
    private void UpdateToolTipWidth()
    {
        RectTransform rectTransform = toolTipGroup.GetComponent<RectTransform>();
        toolTipWidth = rectTransform.rect.width;
    }

    /// <summary>
    /// Attaches the hint arrow to a UI object, offset 180 units down in its local space, at screen
    /// scale, with no rotation.
    /// </summary>
    public void ApplyHintArrow(GameObject tgameobject)
    {
        if (hintArrow == null)
        {
            Debug.Log("Hint arrow null (show)");
            return;
        }
        hintArrow.SetActive(true);
        hintArrow.transform.SetParent(tgameobject.transform);
        hintArrow.transform.localPosition = Vector3.zero;
        hintArrow.transform.Translate(new Vector3(0f,-180f,0));
        hintArrow.transform.localScale = new Vector3(hintArrowScaleScreen, hintArrowScaleScreen, hintArrowScaleScreen);
        hintArrow.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Points the arrow at a world object. It projects the object to the screen, parents the arrow
    /// to the world canvas, offsets it by 180 and adds 180 degrees to its current z rotation.
    /// </summary>
    public void ApplyHintArrowWorldObj(GameObject tgameobject)
    {
        if(hintArrow == null)
        {
            Debug.Log("Hint arrow null (apply worldobj)");
            return;
        }
        hintArrow.SetActive(true);
        hintArrow.transform.position = Camera.main.WorldToScreenPoint(tgameobject.transform.position);
        hintArrow.transform.SetParent(general.manageUI.worldCanvas.transform);
        hintArrow.transform.Translate(new Vector3(0f, 180f, 0));
        hintArrow.transform.localScale = new Vector3(hintArrowScaleWorld, hintArrowScaleWorld, hintArrowScaleWorld);
        Vector3 eU = hintArrow.transform.rotation.eulerAngles;
        eU = new Vector3(eU.x, eU.y, eU.z + 180f);
        hintArrow.transform.rotation = Quaternion.Euler(eU);
    }

    /// <summary>
    /// Re-parenting under dummyParent keeps the arrow alive if the object it was attached to is
    /// later destroyed, since Unity destroys children with their parent.
    /// </summary>
    public void HideHintArrow()
    {
        if (hintArrow == null)
        {
            return;
        }
        hintArrow.transform.SetParent(dummyParent.transform);
        hintArrow.SetActive(false);
    }

    /// <summary>
    /// 1 when the owner's player has a selected transporter carrying a thing of that same player, 0
    /// otherwise, including when owningThing is null.
    /// </summary>
    public int CanSelectCargo(Thing owningThing)
    {
        if (owningThing == null)
        {
            return 0;
        }
        Thing t = FirstSelectedTransportWithThing(owningThing.player);
        if (t == null)
        {
            return 0;
        }
        if (t.transportingThing == null)
        {
            return 0;
        }
        if (t.transportingThing.player != t.player)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Checks the local player's resources against the drop-extra-lives price.
    /// </summary>
    public int CanDropExtraLives(Thing owningThing)
    {
        return HasResourcesForThisAction(GetPricesForActionButton(ConstantsAndTools.INGAMEACTIONS_DROPEXTRALIVES, owningThing, 0), general.locallyControlledPlayer);
    }

    /// <summary>
    /// Repair is possible only below full hp and when the owner's player can pay the price from
    /// CalculateRepairPrice.
    /// </summary>
    public int CanRepair(Thing owningThing)
    {
        if (owningThing == null)
        {
            return 0;
        }
        if(owningThing.hp >= owningThing.hpMax)
        {
            return 0;
        }
        return HasResourcesForThisAction(GetPricesForActionButton(ConstantsAndTools.INGAMEACTIONS_REPAIR, owningThing, 0), owningThing.player);
    }

    /// <summary>
    /// Upgrade needs a next-level type and the given player able to pay the upgrade price.
    /// </summary>
    public int CanUpgrade(Thing owningThing, Player tplayer)
    {
        if (owningThing == null)
        {
            return 0;
        }
        if(owningThing.thingType.nextLevelThingType == null)
        {
            return 0;
        }
        return HasResourcesForThisAction(GetPricesForActionButton(ConstantsAndTools.INGAMEACTIONS_UPGRADE, owningThing, 0), tplayer);
    }

    /// <summary>
    /// Returns 1 only when the player has at least the price for every resource type. prices must
    /// have an entry for each resource type.
    /// </summary>
    public int HasResourcesForThisAction(List<int> prices, Player tplayer)
    {
        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
        {
            if (tplayer.resources[i] < prices[i])
            {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// A tech can be researched when it is unlocked, not yet researched, and its prices are
    /// affordable.
    /// </summary>
    public int CanResearch(int techTypeId, Player tplayer)
    {
        TechType tTT = manageContent.techTypes[techTypeId];
        if (tplayer.techTypeIsLocked[tTT.id] > 0)
        {
            return 0;
        }
        if (tplayer.techTypeIsResearched[tTT.id] > 0)
        {
            return 0;
        }
        return HasResourcesForThisAction(tTT.prices, tplayer);
    }
    /// <summary>
    /// Builds one price entry per resource type, starting at NO. Each action then fills the entries
    /// it charges; research copies only the first three price entries of the tech. Action types
    /// without a case keep the starting values.
    /// </summary>
    public List<int> GetPricesForActionButton(int type, Thing owningThing, int furtherType = 0)
    {
        List<int> prices = new List<int>();
        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
        {
            prices.Add(ConstantsAndTools.NO);
        }
        switch (type)
        {
            case ConstantsAndTools.INGAMEACTIONS_DROPEXTRALIVES:
                prices[ConstantsAndTools.FOOD] = ConstantsAndTools.COST_OF_RESPAWN;
                break;
            case ConstantsAndTools.INGAMEACTIONS_REPAIR:
                // Repair replaces the whole list with the per-resource amounts computed from the
                // thing's missing hp.
                prices = CalculateRepairPrice(owningThing);
                break;
            case ConstantsAndTools.INGAMEACTIONS_UPGRADE:
                prices[ConstantsAndTools.WOOD] = ConstantsAndTools.COST_OF_UPGRADE;
                break;
            case ConstantsAndTools.INGAMEACTIONS_RESEARCHTECH:
                prices[0] = manageContent.techTypes[furtherType].prices[0];
                prices[1] = manageContent.techTypes[furtherType].prices[1];
                prices[2] = manageContent.techTypes[furtherType].prices[2];
                break;
        }
        return prices;
    }

    /// <summary>
    /// Charges REPAIRCOSTRATIO times the build price, scaled by the fraction of hp missing, rounded
    /// up per resource. A thing at half health pays the ratio times half its price for each
    /// resource.
    /// </summary>
    private List<int> CalculateRepairPrice(Thing owningThing)
    {
        int toAdd;
        List<int> prices = new List<int>();
        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
        {
            toAdd = Mathf.RoundToInt(Mathf.Ceil(ConstantsAndTools.REPAIRCOSTRATIO * owningThing.thingType.prices[i]*(owningThing.hpMax-owningThing.hp)/owningThing.hpMax));
            prices.Add(toAdd);
        }
        return prices;
    }

    /// <summary>
    /// A mandatory update hides the skip option; the start menu and logo are hidden in both cases.
    /// </summary>
    public void ShowUpdateMenu(int mandatory)
    {
        updateMenu.SetActive(true);
        if (mandatory > 0)
        {
            updateSkipOption.SetActive(false);
        }
        else
        {
            updateSkipOption.SetActive(true);
        }
        SetStartMenuAndLogoActive(false);
    }

    /// <summary>
    /// Marks the first not-destroyed thing under the mouse as hovered and clears the flag on the
    /// previously hovered thing, then records the new one as the only history entry. With nothing
    /// under the mouse, every recorded thing is un-hovered but the history is kept. Nothing runs
    /// while paused, so hover state freezes with the game.
    /// </summary>
    private void ShowHideHoverOfThingUnderMouse()
    {
        if (general.isPaused > 0)
        {
            return;
        } 
        List<Thing> thingsUnderMouse = GetThingsUnderMouse();
        if(thingsUnderMouse.Count > 0) {
            for (int ty = 0; ty < thingsUnderMouse.Count; ty++) {
                if(thingsUnderMouse[ty].hasBeenDestroyed <= 0) {
                    thingsUnderMouse[ty].hoverStatus = 1;
                    for(int i = 0; i < hoveringHistory.Count; i++) {
                        if(hoveringHistory[i] != null && hoveringHistory[i] != thingsUnderMouse[ty] ) {
                            hoveringHistory[i].hoverStatus = 0;
                        }
                    }
                    hoveringHistory.Clear();
                    hoveringHistory.Add(thingsUnderMouse[ty]);
                    break;
                }
            }
        } else {
            for (int i = 0; i < hoveringHistory.Count; i++) {
                if (hoveringHistory[i] != null) {
                    hoveringHistory[i].hoverStatus = 0;
                }
            }
        }
    }

    /// <summary>
    /// Writes the local player's counts into the resource bar, mirroring each text into its shadow.
    /// The worker figure adds the counts of WORKER and of thing type 45. Wood, food and gold are
    /// floored and kept at no less than NO. The gold group stays hidden until the player has
    /// harvested or holds gold.
    /// </summary>
    public void UpdateResourceShowing()
    {
        if (general.locallyControlledPlayer.thingsOfType[ConstantsAndTools.WORKER] + general.locallyControlledPlayer.thingsOfType[45] >= 0)
        {
            workersText.text = string.Empty + (general.locallyControlledPlayer.thingsOfType[ConstantsAndTools.WORKER] + general.locallyControlledPlayer.thingsOfType[45]);
            workersTextShadow.text = workersText.text;
        }
        circlesText.text = string.Empty + Mathf.Max(ConstantsAndTools.NO, general.locallyControlledPlayer.circles.Count);
        circlesTextShadow.text = circlesText.text;
        woodText.text = string.Empty + Mathf.Max(ConstantsAndTools.NO, Mathf.FloorToInt(general.locallyControlledPlayer.resources[ConstantsAndTools.WOOD]));
        woodTextShadow.text = woodText.text;
        foodText.text = string.Empty + Mathf.Max(ConstantsAndTools.NO, Mathf.FloorToInt(general.locallyControlledPlayer.resources[ConstantsAndTools.FOOD]));
        foodTextShadow.text = foodText.text;
        if (general.locallyControlledPlayer.resourcesHarvestedEver[ConstantsAndTools.GOLD] > 0 || general.locallyControlledPlayer.resources[ConstantsAndTools.GOLD] > 0)
        {
            goldGroup.SetActive(true);
            goldText.text = string.Empty + Mathf.Max(ConstantsAndTools.NO, Mathf.FloorToInt(general.locallyControlledPlayer.resources[ConstantsAndTools.GOLD]));
            goldTextShadow.text = goldText.text;
        }
        else
        {
            goldGroup.SetActive(false);
        }
    }

    /// <summary>
    /// A null hunt falls back to the first configured hunt; with none configured it logs and
    /// returns. Selecting a hunt also sets the map size from the hunt's mapSizeNr.
    /// </summary>
    public void ActivateMonsterHuntType(MonsterHuntType monsterHuntType)
    {
        if(monsterHuntType == null) {
            if(manageContent.monsterHuntTypes.Count > 0) {
                monsterHuntType = manageContent.monsterHuntTypes[ConstantsAndTools.FIRST_INDEX];
            } else {
                Debug.LogError("Activate monstserhunttype: there are no monster hunts");
                return;
            }
        }
        general.selectedMonsterHuntType = monsterHuntType;
        general.mapSize = general.mapSizeSizes[general.selectedMonsterHuntType.mapSizeNr];
        monsterHuntNameText.text = general.selectedMonsterHuntType.name;
        monsterHuntDescriptionText.text = general.selectedMonsterHuntType.description;
    }

    /// <summary>
    /// Stores the race on general and shows its name and its description followed by its perk text.
    /// A null race only logs.
    /// </summary>
    public void ActivateRace(Race race)
    {
        if(race == null)
        {
            Debug.LogWarning("Trying to activate race: race null");
            return;
        }
        general.selectedRace = race;
        raceNameText.text = general.selectedRace.name;
        raceDescriptionText.text = general.selectedRace.description + "\n" + general.selectedRace.perkDescription;
                                       
    }

    /// <summary>
    /// Stores the game mode on general and shows its name and description. A null mode only logs.
    /// </summary>
    public void ActivateGameMode(GameMode t)
    {
        if (t == null)
        {
            Debug.LogWarning("Trying to activate gamemode: gamemode null");
            return;
        }
        general.gameMode = t;
        gameModeNameText.text = general.gameMode.name;

        gameModeDescriptionText.text = general.gameMode.description;
    }

    /// <summary>
    /// Only active, enabled avatars get the selected race's sprite and tooltip text.
    /// </summary>
    public void UpdateRaceAvatars()
    {
        foreach (MainMenuButtons avatar in raceAvatars)
        {
            if(avatar != null && avatar.isActiveAndEnabled) { 
                avatar.imageObjectImage.sprite = general.selectedRace.sprite;
                avatar.tipText = general.selectedRace.name + " (click to change)";
            }
        }
    }
    /// <summary>
    /// Destroys the stat rows in both columns and hides the image, stats back and left text. The
    /// rows disappear at the end of the frame, since Destroy is deferred.
    /// </summary>
    private void HideThingStats()
    {
        foreach (Transform child in thingStatsColumn1.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in thingStatsColumn2.transform)
        {
            Destroy(child.gameObject);
        }
        infoPanelImage.gameObject.SetActive(false);
        statsBackObject.SetActive(false);

        infoPanelLeftText.text = string.Empty;
        infoPanelLeftTextShadow.text = infoPanelLeftText.text;
    }

    /// <summary>
    /// Called every frame from Update for the first selected thing. The row rebuild happens only
    /// when that thing differs from lastThingToShowStatsFor.
    /// </summary>
    public void ShowStatsForThing(Thing t)
    {
        if (t == null)
        {
            return;
        }
        if (t == lastThingToShowStatsFor)
        {
            return;
        }
        lastThingToShowStatsFor = t;
        HideThingStats();

        //Show the backing
        statsBackObject.SetActive(true);

        //Show the name
        thingStatsNameText.text = t.thingType.name;
        // Column 1 gets row types 0 to 14 and column 2 gets row types 100 to 113. StatsRow.Init
        // receives each type number.
        for (int i = 0; i < 15; i++)
        {
            CreateStatsRow(thingStatsColumn1, t, i);
        }
        for (int i = 100; i < 114; i++)
        {
            CreateStatsRow(thingStatsColumn2, t, i);
        }
 
        infoPanelImage.gameObject.SetActive(true);
        infoPanelImage.sprite = t.thingType.sprite;
    }

    /// <summary>
    /// Creates one stats row under the given column and initialises it for the thing and row type.
    /// </summary>
    public StatsRow CreateStatsRow(GameObject parentObject, Thing thing, int type)
    {
        GameObject statsRow = Instantiate(statsRowPrefab, Vector2.zero, Quaternion.identity);
        statsRow.transform.SetParent(parentObject.transform);
        StatsRow statsRowScript = statsRow.GetComponent<StatsRow>();
        statsRowScript.Init(thing, type);
        return statsRowScript;
    }

    public void SetStartMenuAndLogoActive(bool state)
    {
        startMenu.SetActive(state);
        logoContainer.SetActive(state);
    }

    /// <summary>
    /// Maps a score to a rank entry. Scores at or below RANKINGSTARTSCORE get the first rank;
    /// otherwise the rank is the first index i at least the cube root of the score above the start.
    /// For example, 30 points above the start gives a cube root of about 3.1, so index 4. If the
    /// list is too short, it falls back to index 0.
    /// </summary>
    private ThingType GetThingTypeFromScore(int tscore)
    {
        int startScore = ConstantsAndTools.RANKINGSTARTSCORE;
        if (tscore <= startScore)
        {
            tempRankIndex = ConstantsAndTools.FIRST_INDEX;
            return manageContent.thingTypesForRankOrder[ConstantsAndTools.FIRST_INDEX];
        }
        for (int i = 0; i < manageContent.thingTypesForRankOrder.Count; i++)
        {
            if (Mathf.Pow(tscore - startScore, 0.33333333f) <= i)
            {
                tempRankIndex = i;
                return manageContent.thingTypesForRankOrder[i];
            }
        }
        tempRankIndex = 0;
        return manageContent.thingTypesForRankOrder[0];
    }

    /// <summary>
    /// Rebuilds the language list from the options found by the localization manager, swapping the
    /// settings menu for the localization menu. Each option stores its file name on the button, and
    /// the content height is 45 units per option.
    /// </summary>
    public void UpdateLanguageMenu()
    {
        Debug.Log("Updating language menu");
        localizationMenu.SetActive(true);
        settingsMenu.SetActive(false);
        foreach (Transform child in localizationOptionsContent.transform)
        {
            Destroy(child.gameObject);
        }
        general.localizationManager.FindLocalizationOptions();
        int howMuchLocalization = general.localizationManager.localizationOptions.Count;
        for (int i = 0; i < howMuchLocalization; i++)
        {
            GameObject newLocalizationOption = Instantiate(loadThisLocalizationPrefab, Vector2.zero, Quaternion.identity);
            newLocalizationOption.transform.SetParent(localizationOptionsContent.transform);
            MainMenuButtons loadButton = newLocalizationOption.GetComponent<MainMenuButtons>();
            loadButton.associatedFname = general.localizationManager.localizationOptions[i].fname;
            if (loadButton.text != null && loadButton.textShadow != null) {
                string locName = general.localizationManager.localizationOptions[i].name;
                loadButton.text.text = locName;
                loadButton.textShadow.text = loadButton.text.text;
            } else {
                Debug.LogWarning("Localization option doesnt have texts");
            }
        }
        RectTransform content = localizationOptionsContent.GetComponent<RectTransform>();
        content.sizeDelta = new Vector2(0, howMuchLocalization * 45);
    }

    /// <summary>
    /// Lists recently unlocked items and then clears general.recentlyUnlockedItems, so each item is
    /// shown once. The content height is 182 units per item.
    /// </summary>
    public void ShowUnlockedMenu() {
        unlockedMenu.SetActive(true);
        treasureMenu.SetActive(false);
        statsMenu.SetActive(false);
        foreach (Transform child in unlockedItemsContent.transform)
        {
            Destroy(child.gameObject);
        }
        int unlockedItemsCount = general.recentlyUnlockedItems.Count;
        for (int i = 0; i < unlockedItemsCount; i++) { 
            GameObject unlockedItemObject = Instantiate(unlockedItemPrefab, Vector2.zero, Quaternion.identity);
            unlockedItemObject.transform.SetParent(unlockedItemsContent.transform);
            MainMenuButtons unlockedItemButton = unlockedItemObject.GetComponent<MainMenuButtons>();
            unlockedItemButton.UpdateWithUnlockedItemData(general.recentlyUnlockedItems[i]);
        }
        general.recentlyUnlockedItems.Clear();

        RectTransform content = unlockedItemsContent.GetComponent<RectTransform>();
        content.sizeDelta = new Vector2(0, unlockedItemsCount * 182);
        unlockedItemsContent.transform.parent.gameObject.SetActive(false);
        unlockedItemsContent.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the in-game UI by collapsing its x scale rather than deactivating it, so its objects
    /// stay active; Update's F toggle tests that scale.
    /// </summary>
    private void HideUI()
    {
        inGameUI.transform.localScale = new Vector3(0, 1, 1);
    }

    public void ShowUI()
    {
        inGameUI.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Fits buttons into the screen width after reserving 355 scaled pixels. At width 1920 and
    /// scaleFactor 1: (1920 − 355) / 84 = 18.6, floored to 18 per row.
    /// </summary>
    public void RefreshScaleSensitiveUI()
    {
        buttonsPerRow = Mathf.RoundToInt(Mathf.Floor((Screen.width - (355 * canvasScaler.scaleFactor)) / ((buttonSize + smallSpacing) * canvasScaler.scaleFactor)));
    }

    /// <summary>
    /// Refreshes localized tooltips and texts under the in-game UI. GetComponentsInChildren is
    /// called without includeInactive, so components on inactive objects are not updated.
    /// </summary>
    public void RefreshLocalizationSensitiveUI()
    {
        List<ToolTipShower> tts = new List<ToolTipShower>(inGameUI.GetComponentsInChildren<ToolTipShower>());
        foreach (ToolTipShower tt in tts)
        {
            if(tt != null) {
                tt.UpdateFromDictionary();
            }
        }

        List<LocalizedText> lts = new List<LocalizedText>(inGameUI.GetComponentsInChildren<LocalizedText>());
        foreach (LocalizedText lt in lts)
        {
            if(lt != null) {
                lt.UpdateFromDictionary();
            }
        }
    }

    /// <summary>
    /// The LockUnlockOptions child of the given object is shown only in debug mode.
    /// </summary>
    public void ShowHideLockUnlockOptions(GameObject parentObject)
    {
        GameObject lockUnlockObject = parentObject.transform.Find("LockUnlockOptions").gameObject;
        if (general.debugModeCE > 0)
        {
            lockUnlockObject.SetActive(true);
        } else
        {
            lockUnlockObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the intro menu and hides the menu background and start menu.
    /// </summary>
    public void PlayIntroVideo() {
        introMenu.SetActive(true);
        menuBackImage.SetActive(false);
        SetStartMenuAndLogoActive(false);
    }
}
