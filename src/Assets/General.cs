/*
 * Runs the game as a central controller. It holds the tuning constants, the shared lists of world
 * objects, players and pending orders, and references to the sibling manager components it finds
 * with GetComponent in Awake. Awake sets defaults and builds the difficulty, AI difficulty and map
 * size tables, LateInit loads saved settings, and StartGame clears the previous match, creates
 * players, generates the map and unpauses. Update drives CustomUpdate, which either waits on net's
 * lock step or simply steps, and RefreshWorld then advances circles and things, applies queued
 * upgrades, destroys and spawns, and checks for victory and loss. Player input never changes the
 * world directly: it becomes Order objects that are queued, tagged with a lock step id and applied
 * by ApplyTurnsOrders, and gameplay randomness is drawn from rnd, which ResetSetSeed seeds from
 * one value.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.CompilerServices;

public class General : MonoBehaviour
{
    /// <summary>
    /// Set to 1 in Awake and only read there, where a positive value turns on both loadSounds and
    /// loadFullGraphics.
    /// </summary>
    int loadContent;
    /// <summary>
    /// GetCommandLineArguments raises this to 1 when any launch argument contains "debug".
    /// </summary>
    public int debugModeCE = 0;
    /// <summary>
    /// Every thing in the world; RefreshWorld steps them from this list only in network games, and
    /// UpdateLocalLog dumps them when logging is on.
    /// </summary>
    public List<Thing> allThings = new List<Thing>();
    /// <summary>
    /// All circles of the map. Victory needs every entry owned by locallyControlledPlayer, and buy
    /// orders refer to a circle by its index in this list.
    /// </summary>
    public List<Circle> circles = new List<Circle>();
    public List<Arrow> arrows = new List<Arrow>();
    public List<Player> players = new List<Player>();
    public List<Connection> connections = new List<Connection>();
    public List<DeadThing> deadThings = new List<DeadThing>();
    /// <summary>
    /// Per-step checksums from a replay; CustomUpdate compares entry currentGameStepId - 1 with the
    /// local checksum of the same step and pauses on a difference.
    /// </summary>
    public List<CheckSum> gameStepCheckSumsFromReplay = new List<CheckSum>();
    /// <summary>
    /// Orders made locally since the last step; TakeMySinglePlayerOrders moves them into orders or
    /// ordersBacklog and then empties this list.
    /// </summary>
    public List<Order> myListOfOrders = new List<Order>();
    /// <summary>
    /// Orders waiting to be applied; ApplyTurnsOrders picks the ones whose stepId equals
    /// currentLockStepId + 1 and does not remove them from this list.
    /// </summary>
    public List<Order> orders = new List<Order>();
    /// <summary>
    /// Receives orders handed in while ordersListIsLockedForAMoment is set, so orders is not
    /// appended to while ApplyTurnsOrders scans it.
    /// </summary>
    public List<Order> ordersBacklog = new List<Order>();
    public List<string> localLog = new List<string>();
    /// <summary>
    /// Deferred removals; RefreshWorld calls ActualDestroy only on entries whose hasBeenDestroyed
    /// is positive.
    /// </summary>
    public List<Thing> destroyThings = new List<Thing>();
    /// <summary>
    /// Filled by the upgrade action button order and consumed in RefreshWorld through
    /// ActualUpgrade.
    /// </summary>
    public List<Thing> upgradeThings = new List<Thing>();
    /// <summary>
    /// Spawns queued by CreateCreateThingRequest; RefreshWorld turns each into a thing and removes
    /// it in the same pass.
    /// </summary>
    public List<CreateThingRequest> createThingRequests = new List<CreateThingRequest>();
    /// <summary>
    /// Gets at most one entry per unlocked race, map size, difficulty, AI difficulty or monster
    /// hunt, added by the Unlock methods.
    /// </summary>
    public List<UnlockedItemData> recentlyUnlockedItems = new List<UnlockedItemData>();
    public int nodeSize;
    /// <summary>
    /// With halfConnectionLength this sets the grid pitch CircleWithPoint divides by: 10000 + 2 *
    /// 500 = 11000 per cell.
    /// </summary>
    public int circleSizeInNodes;
    public int halfConnectionLength;
    public int connectionWidth;
    public int vspeedLimit;
    public int levelInitDone;
    public int roomWidth;
    public int startWood;
    public int startFood;
    public int startGold;
    public int startDiamonds;
    public int testResources = 0;
    public int workDistance;
    public int healDistance;
    public int circleRefreshTimer;
    public int layerNrBuildings;
    public int layerNrMobiles;
    public int meleeRange;
    public int moveAgainToTargetTimer;
    public int timeBeforeCircleUnDiscoversItself;
    /// <summary>
    /// Any positive value makes Update return before stepping the game; the load countdown and
    /// net.CheckToStartGameAsServer still run.
    /// </summary>
    public int isPaused;
    public int isInMainMenu;
    public int difficultyProgressionPower;
    public int circleBaseDifficultyMin;
    public int circleBaseRichnessMin;
    public int speedMax;
    public int slowTimer;
    /// <summary>
    /// Starts at 1 so the victory and loss checks stay idle until StartGame sets it to 0.
    /// </summary>
    public int levelIsFinished;
    /// <summary>
    /// 0 after a loss, 1 after a victory, 2 when a watched replay passes replayLastGameStep.
    /// </summary>
    public int levelFinishResult;
    public int harvestingMultiplier;
    public int bossDifficultyMultiplierMax;
    /// <summary>
    /// Parallel to difficultyLevelNames, difficultyLevelDescriptions and the other difficultyLevel
    /// lists; the chosen difficulty is stored as a value from this list and found again by that
    /// value.
    /// </summary>
    public List<int> difficultyLevelMultipliers;
    public List<string> difficultyLevelNames;
    public List<string> difficultyLevelDescriptions;
    public List<int> difficultyLevelLocked;
    public List<int> difficultyLevelVictories;
    public List<string> difficultyLevelUnlockDescription;
    /// <summary>
    /// Parallel to the other aiDifficulty lists; activeAIStrength holds one of these values and is
    /// mapped back to a level by searching for it.
    /// </summary>
    public List<int> aiDifficultyLevelMultipliers;
    public List<int> aiDifficultyBonusResources;
    public List<int> aiDifficultyMapDifficulties;
    public List<string> aiDifficultyLevelNames;
    public List<string> aiDifficultyLevelDescriptions;
    public List<int> aiDifficultyLevelLocked;
    public List<int> aiDifficultyLevelVictories;
    public List<string> aiDifficultyLevelUnlockDescription;
    /// <summary>
    /// Side length of the square circle grid for each map size option; mapSize holds one of these
    /// values.
    /// </summary>
    public List<int> mapSizeSizes;
    public List<string> mapSizeNames;
    public List<string> mapSizeDescriptions;
    public List<int> mapSizeLocked;
    public List<string> mapSizeUnlockDescription;
    /// <summary>
    /// Milliseconds left before a pending load runs; -999 means no load is pending.
    /// </summary>
    public int loadingDelay;
    /// <summary>
    /// Upper bound for mapSize; circlesGrid is allocated with maxMapSize + 1 cells per side so
    /// indexes 0 to maxMapSize fit.
    /// </summary>
    public int maxMapSize;
    /// <summary>
    /// Half a circle plus half a connection on each axis: 10000 / 2 + 500 = 5500.
    /// </summary>
    public V2Int circleCornerOffset;
    /// <summary>
    /// State of EvenlySplitZeroOrOne and UnEvenlySplitZeroOrOne; Awake resets all three counters.
    /// </summary>
    public int lastOddOrEven = 0;
    private int unEvenZeros = 0;
    private int unEvenOnes = 0;
    /// <summary>
    /// One slot per player, filled with (-9999, -9999) by CreatePlayers and cleared by
    /// RemovePlayers.
    /// </summary>
    public List<V2Int> startPositions = new List<V2Int>();
    /// <summary>
    /// Counts map generation retries inside StartGame; after 8 failures the last generated map is
    /// kept and this goes back to 0.
    /// </summary>
    public int failedGenerationAttempts;
    /// <summary>
    /// Scaled by 1000 in the deconstruct refund, so 300 returns at most 300 / 1000 of each price.
    /// </summary>
    public int deconstructRefundFactor;
    public int ignoreLossCondition;
    /// <summary>
    /// After RefreshPlayersNr, playersNr equals passivePlayersNr + activePlayersNr; passive players
    /// take the lowest ids.
    /// </summary>
    public int playersNr = 0;
    public int passivePlayersNr = 0;
    public int defaultActivePlayersNr;
    public int debugShowAIs;
    public int ignoreToggleActions;
    public string buildNumber;
    /// <summary>
    /// Drawn once per run and used in the local log file name, so separate runs write separate
    /// files unless the draw repeats.
    /// </summary>
    public int sessionRandomNumber;
    /// <summary>
    /// UpdateLocalLog returns at once unless this is positive.
    /// </summary>
    int recordLocalLog = 0;
    public int temporarilyIgnoreWarnings = 0;
    private readonly object syncLock = new object();

    /// <summary>
    /// Indexed [x, y] by grid cell; CircleWithPoint reads it, and cells without a circle hold null.
    /// </summary>
    public Circle[,] circlesGrid;
    /// <summary>
    /// GetAimMaps fills indexes 0 to 11 on both axes of this 13 by 13 array; entries with index 12
    /// stay null.
    /// </summary>
    public AimMap[,] aimMaps;
    public ManageUI manageUI;
    public ManageContent manageContent;
    public GenerateMap generateMap;
    public AStar aStar;
    public Saving saving;
    public ManageSound manageSound;
    public ManageAnalytics manageAnalytics;
    public AI ai;
    public DateManager dateManager;
    public ManageReplays manageReplays;
    public ManageUpdates manageUpdates;
    public Net net;
    public Treasury treasury;
    public LocalizationManager localizationManager;
    public TutorialManager tutorialManager;
    public SteamManager steamManager;
    public SteamStatsAndAchievements steamStatsAndAchievements;
    public ManageCursors manageCursors;

    public int noMoreIntro;
    public int isWatchingReplay;
    /// <summary>
    /// While a replay is watched, the game ends once currentGameStepId exceeds this.
    /// </summary>
    public int replayLastGameStep;
    public int autoSaveReplays;
    /// <summary>
    /// Fixed ids of the four passive players, assigned 0 to 3 in CreatePlayers.
    /// </summary>
    public int monstersId;
    public int kingdomId;
    public int barbariansId;
    public int banditsId;
    public int angleY;
    public int treasuryHelpModalHasBeenShown;
    public string steamLanguage;
    public int gameFramesPerSecond;

    /// <summary>
    /// Milliseconds per simulation update: the rounded frame time in single player, a fixed value
    /// derived from Time.timeScale in network games.
    /// </summary>
    public int dTime;
    /// <summary>
    /// Both generators are recreated from the same seed in ResetSetSeed; gameplay draws use rnd and
    /// player script shuffles use playerScriptRnd, so running player scripts does not shift the rnd
    /// sequence.
    /// </summary>
    public RandomMT rnd;
    public RandomMT playerScriptRnd;
    public int determinismCheckGameStep;
    public int isNetworkGame = 0;
    public int checkSumMissMatches;
    public int nrOfOrdersThatDidntProcessBecauseLockstepWasPassed;
    /// <summary>
    /// Set to 1 only while ApplyTurnsOrders collects from orders; TakeMySinglePlayerOrders diverts
    /// to ordersBacklog while it is set.
    /// </summary>
    public int ordersListIsLockedForAMoment = 0;
    /// <summary>
    /// Milliseconds since the game step last advanced; every advance resets it to 0.
    /// </summary>
    public int durationOfCurrentGameStep;
    public int hasReceivedTheMoveOrderTesting = 0;
    public int g;
    /// <summary>
    /// Unspent milliseconds in network games; each CustomUpdate call there consumes
    /// gameFrameDuration of it.
    /// </summary>
    int accumulatedTime = 0;
    int gameFrameDuration;
    public int gameStepsPerLockstep;
    /// <summary>
    /// gameFrameDuration * gameStepsPerLockstep: 160 ms in network games and 16 ms in single
    /// player.
    /// </summary>
    public int lockStepTurnDuration;
    /// <summary>
    /// DeleteOldCheckSums keeps about this many plus 50 recent checksums before nulling older ones.
    /// </summary>
    public int checkSumHistoryLength;
    public int runPlayerScripts = 0;
    public int loadSounds;
    public int loadFullGraphics;
    public int highScore;
    public int totalScoreEver;
    public int lastGameStepWhereThingWasRightClicked;
    public int soundSetting;
    public int musicSetting;
    public int fullScreenSetting;
    public int edgeScrollSetting;
    /// <summary>
    /// When positive, ResetSetSeed keeps multiplayerSeed instead of drawing a new one.
    /// </summary>
    public int multiplayerSeedIsFixed = 0;
    public uint multiplayerSeed;
    void Awake()
    {
        buildNumber = "1.0.6";
        debugModeCE = 0; // 0 = Release, 1 = Debug
        // Runs after debugModeCE is set to 0, so a debug argument can still raise it.
        GetCommandLineArguments();

        quickStart = 0;
        defaultActivePlayersNr = 1;
        loadContent = 1;
        if(loadContent > 0)
        {
            loadSounds = 1;
            loadFullGraphics = 1;
        }
        else
        {
            loadSounds = 0;
            loadFullGraphics = 0;
        }
        debugShowAIs = 0;
        testResources = 0;
        isNetworkGame = 0;
        temporarilyIgnoreWarnings = 0;
        determinismCheckGameStep = -1;
        ignoreLossCondition = 0;
        autoSaveReplays = 0;
        runPlayerScripts = 0;
        multiplayerSeedIsFixed = 0;
        // isNetworkGame was just set to 0, so a seed from 10000 up to 99999998 is drawn here;
        // ResetSetSeed draws again at game start unless the seed is fixed.
        if(isNetworkGame <= 0)
        {
            multiplayerSeed = (uint)(Mathf.RoundToInt(Random.Range(10000, 99999999)));
        }
        else
        {
            multiplayerSeed = 18;
        }

        if(isNetworkGame > 0)
        {
            // Integer division: 1000 * 1 / 60 = 16 ms at normal time scale, the same as the 16 ms
            // gameFrameDuration StartGame uses.
            dTime = 1000 * Mathf.RoundToInt(Time.timeScale) / 60;
        }

        passivePlayersNr = 4;
        activePlayersNr = defaultActivePlayersNr;
		// Passive players take ids 0 to 3, so the first human or AI player is id 4, and
		// RefreshPlayersNr gives playersNr = 4 + 1 = 5.
		firstPlayerIdThatsHumanOrAI = passivePlayersNr;

        recordLocalLog = 0;
        RefreshPlayersNr();

        // World geometry constants; circle and connection sizes feed circleCornerOffset and the
        // grid lookup in CircleWithPoint.
        nodeSize = 128;
        circleSizeInNodes = 10000;
        halfConnectionLength = 500;
        connectionWidth = 2000;
        vspeedLimit = nodeSize / 4;
        levelInitDone = 0;
        roomWidth = 500;
        workDistance = 1200;
        // Healing reaches twice the work distance, 2400.
        healDistance = workDistance * 2;
        // testResources is 0 here, so players start with 500 wood, 500 food and no gold or
        // diamonds.
        startWood = 500 + testResources;
        startFood = 500 + testResources;
        startGold = testResources;
        startDiamonds = testResources;
        circleRefreshTimer = 100;
        layerNrBuildings = 23;
        layerNrMobiles = 26;
        meleeRange = 1200;
        moveAgainToTargetTimer = 1000;
        timeBeforeCircleUnDiscoversItself = 10000;
        levelDuration = 0;
        currentGameStepId = 0;

        // Must run before the three lookups below, which index the lists it fills: difficulty
        // 2000, AI strength 850 and map size 4.
        ListDifficultyLevelsAndMapSizes();
        difficulty = difficultyLevelMultipliers[2];
        activeAIStrength = aiDifficultyLevelMultipliers[1];
        mapSize = mapSizeSizes[2];
        difficultyProgressionPower = 4;
        circleBaseDifficultyMin = 100;
        circleBaseRichnessMin = 300;
        // The app starts paused in the main menu; StartGame unpauses once the map is ready.
        isPaused = 1;
		isInMainMenu = 1;
        speedMax = 1000;
        slowTimer = 0;
        harvestingMultiplier = 2;
        bossDifficultyMultiplierMax = 5;

        // -999 marks both countdowns as inactive; Update and RefreshWorld skip them while they
        // hold it.
        loadingDelay = -999;
        certainVictoryDelay = -999;

        playerName = "You";
        maxMapSize = 18;

        victoryCondition = 0;

        // Sized so any mapSize up to maxMapSize can be indexed on both axes, 19 by 19 here.
        circlesGrid = new Circle[maxMapSize + 1, maxMapSize + 1];

        // (10000 / 2 + 500, 10000 / 2 + 500) = (5500, 5500).
        circleCornerOffset = new V2Int(circleSizeInNodes / 2 + halfConnectionLength, circleSizeInNodes / 2 + halfConnectionLength);

        lastOddOrEven = 0;
        unEvenOnes = 0;
        unEvenZeros = 0;

        GetAimMaps();

        failedGenerationAttempts = 0;
        deconstructRefundFactor = 300;

        // Create some reference that are not set from the inspector
        manageUI = GetComponent<ManageUI>();
        manageContent = GetComponent<ManageContent>();
        treasury = GetComponent<Treasury>();
        generateMap = GetComponent<GenerateMap>();
        aStar = GetComponent<AStar>();
        saving = GetComponent<Saving>();
        manageSound = GetComponent<ManageSound>();
        manageAnalytics = GetComponent<ManageAnalytics>();
        ai = GetComponent<AI>();
        dateManager = GetComponent<DateManager>();
        manageReplays = GetComponent<ManageReplays>();
        net = GetComponent<Net>();
        manageUpdates = GetComponent<ManageUpdates>();
        localizationManager = GetComponent<LocalizationManager>();
        tutorialManager = GetComponent<TutorialManager>();
        steamManager = GetComponent<SteamManager>();
        steamStatsAndAchievements = GetComponent<SteamStatsAndAchievements>();
        manageCursors = GetComponent<ManageCursors>();
        // Needs manageUI.introMenu to have a child named IntroVideo with an IntroVideo component;
        // Update reads its startDone.
        introVideo = manageUI.introMenu.transform.Find("IntroVideo").GetComponent<IntroVideo>();

        ignoreToggleActions = 0;
        noMoreIntro = 0;
        lastAssignedThingPermaId = -1;
        isWatchingReplay = 0;
        replayLastGameStep = 100;
        checkSumMissMatches = 0;
        // A value of 1 keeps CheckVictoryCondition and CheckLossCondition inactive until a game
        // starts.
        levelIsFinished = 1;
        score = 10000;
        highScore = 0;
        totalScoreEver = 0;
        steamLanguage = "English";
        // 60 at normal time scale.
        gameFramesPerSecond = Mathf.RoundToInt(60.0f * Time.timeScale);
        lastGameStepWhereThingWasRightClicked = -1;

        // Seeds rnd and playerScriptRnd now so both exist before the first StartGame.
        ResetSetSeed();
        checkSumHistoryLength = 2;
        sessionRandomNumber = Mathf.RoundToInt(Random.Range(0, 10000));
        hasReceivedTheMoveOrderTesting = 0;
        angleY = 750;
        manageUI.buildNumberText.text = "" + buildNumber;
        manageUI.buildNumberTextShadow.text = "" + buildNumber;
        g = -200;

        // GetSettings reads race data, camera settings, the UI canvas and localization, so it runs
        // 0.2 s later through LateInit rather than in Awake.
        Invoke("LateInit", 0.2f);

        appRunTime = 0.0f;
    }

    public void LateInit()
    {
        // Applies PlayerPrefs over the defaults; the unlock tables built in Awake must exist by
        // now.
        GetSettings();
        // With quickStart positive the menu and intro are skipped and a game starts at once with a
        // fresh seed.
        if(quickStart > 0)
        {
            autoSaveReplays = 0;
            playerName = "You";
            isInMainMenu = 0;
            noMoreIntro = 1;
            Destroy(manageUI.introText);

            StartGame(1);
        }
    }

    public void StartGame(int resetSeed)
    {
        // A positive resetSeed draws a new seed; the retry after a failed map passes 0, so the
        // generators continue from their current state.
        if(resetSeed > 0)
        {
            ResetSetSeed();
        }
        manageAnalytics.LevelStart();
        // Tears down the previous match first, because CreatePlayers appends to players and
        // startPositions and needs them empty.
        CleanLastGameStuff();

        manageUI.lastGameStepOfMovingSelectedUnits = -1;
        manageUI.RefreshScaleSensitiveUI();
        manageUI.RefreshLocalizationSensitiveUI();
        manageUI.ShowUI();

        // The main menu theme is stopped by destroying its object.
        if(manageSound.mainThemeAudioSource != null)
        {
            Destroy(manageSound.mainThemeAudioSource.gameObject);
        }

        levelDuration = 0;
        currentGameStepId = 0;
        currentLockStepId = 0;
        isWatchingReplay = 0;
        accumulatedTime = 0;
        // Each game step lasts 16 ms; network games group 10 steps per lock step, while single
        // player takes orders every step.
        gameFrameDuration = 16;
        if(isNetworkGame > 0)
        {
            gameStepsPerLockstep = 10;
        }
        else
        {
            gameStepsPerLockstep = 1;
        }

        // 16 * 10 = 160 ms per lock step in network games, 16 ms otherwise.
        lockStepTurnDuration = gameFrameDuration * gameStepsPerLockstep;
        nrOfOrdersThatDidntProcessBecauseLockstepWasPassed = 0;
        lastAssignedThingPermaId = 1;
        lastGameStepWhereThingWasRightClicked = -1;
        checkSumMissMatches = 0;
        levelIsFinished = 0;
        levelFinishResult = 0;
        // A match with more than one active player and no chosen condition is switched to
        // condition 1.
        if(activePlayersNr > 1 && victoryCondition == 0)
        {
            victoryCondition = 1;//circleowner conquer
        }

        CreatePlayers();

        // Runs before races are assigned, so the AI bonus is the same for every race; race start
        // bonuses are added afterwards.
        GiveAIBonusResources();

        // Draws from rnd, so the races picked depend on the seed and on every earlier draw.
        AssignRandomRacesToActiveAIPlayers();

        // The local player is human, so the random race assignment skipped it; it gets the race
        // chosen in the menu.
        locallyControlledPlayer.race = selectedRace;
        foreach(Player tplayer in players)
        {
            for(int i = 0; i < manageContent.resourceTypes.Count; i++)
            {
                // Adds each race start bonus by resource index and clamps at 0: 100 wood with a
                // -150 bonus becomes 0 rather than -50.
                tplayer.resources[i] = Mathf.Max(tplayer.resources[i] + tplayer.race.startResourceBonuses[i], 0);
            }
        }

        generateMap.GenerationProcess();
        
        // An unpathable map is rebuilt by calling StartGame again, which cleans up and recreates
        // the players; once 8 attempts have failed, the map is accepted and the counter is reset.
        if(generateMap.ValidatePathing() == 0 && failedGenerationAttempts < 8)
        {
            failedGenerationAttempts++;
            Debug.LogWarning("Map generation failed due to invalid pathing");
            // resetSeed 0 skips ResetSetSeed, so the retry continues from the generators' current
            // state instead of reseeding.
            StartGame(0);
        }
        else
        {
            failedGenerationAttempts = 0;
            manageUI.SwitchToButtonsGroup(0, null);
            manageUI.HideAllMenus();
            manageUI.inGameUI.SetActive(true);
            manageUI.UpdateResourceShowing();
            manageUI.CameraDistanceReset();
            // Unpauses only after the UI and AIs are set up; the intro branch below pauses again.
            isPaused = 0;
            manageUI.UpdateDifficultyName();
            ai.StartAIs();

            manageUI.cameraMoves.EnableSky();

            // The first start of a session shows the intro text while paused; RestartLevel sets
            // noMoreIntro, so restarts go straight to the camera zoom.
            if(noMoreIntro == 0)
            {
                Pause();
                manageUI.introText.SetActive(true);
            }
            else
            {
                manageUI.cameraMoves.ZoomAndPanForGameStart(locallyControlledPlayer.startCircle);
            }
        }
    }

    /// <summary>
    /// Clears everything that belongs to the previous match: created UI, map objects, players,
    /// audio sources, and the pending order, spawn, destroy and upgrade queues.
    /// </summary>
    public void CleanLastGameStuff()
    {
        manageUI.RemoveAllCreatedUI();
        generateMap.RemoveAllGameObjects();
        RemovePlayers();

        manageSound.DestroyAllAudioSources();

        orders.Clear();
        ordersBacklog.Clear();
        myListOfOrders.Clear();
        manageSound.ResetSounds();
        createThingRequests.Clear();
        destroyThings.Clear();
        upgradeThings.Clear();
    }

    /// <summary>
    /// Seconds since Awake reset it; read only to hold the menu theme back for half a second.
    /// </summary>
    public float appRunTime;
    void Update()
    {
        appRunTime += Time.deltaTime;
        // The menu theme waits until 0.5 s have passed, the intro video has started and the intro
        // menu is closed.
        if(isInMainMenu > 0 && appRunTime > 0.5f && introVideo.startDone > 0 && manageUI.introMenu.activeSelf == false)
        {
            manageSound.PlayMainThemeIfNotPlaying();
        }

        if(manageContent.monsterHuntTypes[0].locked > 0)
        {
            Debug.Log("Maugor is locked!!!");
        }

        // Single player derives the step length from the real frame time, e.g. 0.0167 s becomes 17
        // ms; network games keep the fixed dTime.
        if(isNetworkGame <= 0)
        {
            dTime = Mathf.RoundToInt(Time.deltaTime * 1000.0f);
        }

        // The load countdown runs before the pause check, so StartLoading also works from the menu
        // or a paused game.
        if(loadingDelay != -999)
        {
            loadingDelay -= dTime;
            if(loadingDelay <= 0)
            {
                loadingDelay = -999;
                manageUI.ShowUI();
                saving.Load(saving.pathToLoad);
                manageUI.SwitchToButtonsGroup(0, null);
            }
        }

        // Called every frame, even while paused.
        net.CheckToStartGameAsServer();
        if(isPaused > 0)
        {
            return;
        }

        // Network games run fixed 16 ms steps from accumulated time: with dTime 16 the first frame
        // leaves 16, which is not greater than 16, so no step runs; from the second frame on, each
        // frame runs one step and keeps 16 in reserve.
        if(isNetworkGame > 0)
        {
            accumulatedTime += dTime; 
            while(accumulatedTime > gameFrameDuration)
            {
                CustomUpdate();
                accumulatedTime = accumulatedTime - gameFrameDuration;
            }
        }
        else
        {
            // Single player runs exactly one step per rendered frame, with a variable dTime.
            CustomUpdate();
        }
    }

    void CustomUpdate()
    {
        durationOfCurrentGameStep += dTime;

        // A step that has not advanced for over 10 s is logged once; -99999 keeps the message from
        // repeating until the next advance resets the counter to 0.
        if(durationOfCurrentGameStep > 10000)
        {
            net.AddLog("Current gamestep took too long!");
            SaveLocalLog();
            durationOfCurrentGameStep = -99999;
        }

        // Player scripts run before orders are collected, so the orders they queue are handed on
        // in this same call.
        UpdatePlayerScrips();

        // Only steps on a lock step boundary wait for net.LockStepTurn: every step in single
        // player, where a lock step is one step, and steps 0, 10, 20 and so on in network games.
        if(currentGameStepId % gameStepsPerLockstep == 0)
        {
            // When LockStepTurn is not positive the step id stays the same, so the same boundary
            // is tried again on the next call.
            if(net.LockStepTurn() > 0)
            {
                if(isNetworkGame > 0)
                {
                    net.SendLocalPlayersOrders();
                }
                else
                {
                    // Single player moves its own queued orders straight into the order lists.
                    TakeMySinglePlayerOrders();
                }
                RefreshWorld();
                currentGameStepId++;

                durationOfCurrentGameStep = 0;

                UpdateLocalLog();

                DeleteOldCheckSums();

                // One checksum per advanced step, so the replay check below reads this step's
                // checksum at index currentGameStepId - 1.
                locallyControlledPlayer.checkSums.Add(CheckSumOfGame());

                // Compares only while the replay has entries beyond the current step and its entry
                // for this step is not null.
                if(isWatchingReplay > 0 && currentGameStepId > 0 && gameStepCheckSumsFromReplay.Count - 1 > currentGameStepId && gameStepCheckSumsFromReplay[currentGameStepId - 1] != null)
                {
                    if(locallyControlledPlayer.checkSums[currentGameStepId - 1].sum != gameStepCheckSumsFromReplay[currentGameStepId-1].sum)
                    {
                        Pause();
                        Debug.LogError("Checksum missmatch. Step: " + currentGameStepId);
                    }
                }
                // A replay ends once the step id passes replayLastGameStep, and that end is
                // recorded as finish result 2.
                if(isWatchingReplay > 0 && currentGameStepId > replayLastGameStep)
                {
                    levelIsFinished = 1;
                    levelFinishResult = 2;
                    Pause();
                    manageUI.ShowGameFinished();
                }
            }
        }
        else
        {
            // Steps inside a lock step advance without waiting on the network and do the same
            // bookkeeping as a boundary step.
            RefreshWorld();
            currentGameStepId++;
            durationOfCurrentGameStep = 0;
            UpdateLocalLog();

            DeleteOldCheckSums();
            locallyControlledPlayer.checkSums.Add(CheckSumOfGame());
        }
    }

    void RefreshWorld()
    {
        // Arrows and things are stepped here only in network games. Each gets one CustomUpdate and
        // one CustomFixedUpdate for every whole step of Time.timeScale, rounded up: 1 gives one
        // call, 2 gives two, and 1.5 also gives two because j = 1 is still below 1.5.
        if(isNetworkGame > 0)
        {
            for(int i = 0; i < arrows.Count; i++)
            {
                if(arrows[i] != null)
                {
                    arrows[i].CustomUpdate();
                    for(int j = 0; j < Time.timeScale; j++)
                    {
                        // Re-checks the index because an update can shrink the list.
                        if(i < arrows.Count && arrows[i] != null)
                        {
                            arrows[i].CustomFixedUpdate();
                        }
                    }
                }
            }
        }

        for(int i = 0; i < circles.Count; i++)
        {
            if(circles[i] != null)
            {
                circles[i].CustomUpdate();
            }
        }
        for(int i = 0; i < deadThings.Count; i++)
        {
            if(deadThings[i] != null)
            {
                deadThings[i].CustomUpdate();
            }
        }
        if(isNetworkGame > 0)
        {
            for(int i = 0; i < allThings.Count; i++)
            {
                if(allThings[i] != null)
                {
                    allThings[i].CustomUpdate();
                    for(int j = 0; j < Time.timeScale; j++)
                    {
                        if(i < allThings.Count && allThings[i] != null)
                        {
                            allThings[i].CustomFixedUpdate();
                        }
                    }
                }
            }
        }

        // Queued upgrades and destroys are applied only after every object above has been updated
        // for this step.
        for(int i = 0; i < upgradeThings.Count; i++)
        {
            if(upgradeThings[i] != null)
            {
                upgradeThings[i].ActualUpgrade();
            }
        }

        for(int i = 0; i < destroyThings.Count; i++)
        {
            // Only entries that already carry the hasBeenDestroyed flag are removed.
            if(destroyThings[i] != null && destroyThings[i].hasBeenDestroyed > 0)
            {
                destroyThings[i].ActualDestroy();
            }
        }

        // Always handles index 0 and then removes it; requests added while a thing is being
        // created land at the end and are handled in the same pass.
        for(int i = 0; i < createThingRequests.Count; i++)
        {
            generateMap.CreateThingFromRequest(createThingRequests[i]);
            createThingRequests.RemoveAt(i);
            i--;
        }

        for(int i = 0; i < manageUI.inGameActionButtons.Count; i++)
        {
            if(manageUI.inGameActionButtons[i] != null)
            {
                manageUI.inGameActionButtons[i].CustomUpdate();
            }
        }

        manageUI.creatingThing.CustomUpdate();

        ai.CustomUpdate();

        // Game time advances by dTime per step, so levelDuration is in milliseconds.
        levelDuration += dTime;
        slowTimer += dTime;
        // Victory and loss are checked once every 5 s of game time rather than on every step.
        if(slowTimer > 5000)
        {
            slowTimer = 0;
            CheckVictoryCondition();
            CheckLossCondition();
        }
        // The countdown started by DeclareVictoryWithDelay; DeclareVictory puts it back to -999,
        // so it fires once.
        if(certainVictoryDelay != -999)
        {
            certainVictoryDelay -= dTime;
            if(certainVictoryDelay <= 0)
            {
                DeclareVictory();
            }
        }

        // Rebuilt from circle owners every step, so each player's circle list matches ownership
        // after this step's changes.
        RefreshPlayerCircles();
    }

    /// <summary>
    /// Rounds toward zero to a multiple of 1000: 2750 becomes 2000 and -2750 becomes -2000.
    /// </summary>
    public int ToGrid(int t)
    {
        return ((t / 1000) * 1000);
    }

    public Circle CircleWithPoint(int xx, int yy, int padding)
    {
        // Shifts the point by half a circle plus half a connection and divides by the 11000 cell
        // pitch: x = 16000 gives (5500 + 16000) / 11000 = 1. Division truncates toward zero, so
        // points slightly below zero also land in cell 0; PointIsInCircle with the padding makes
        // the final decision.
        int circleXId = (circleSizeInNodes / 2 + halfConnectionLength + xx) / (circleSizeInNodes + 2 * halfConnectionLength);
        int circleYId = (circleSizeInNodes / 2 + halfConnectionLength + yy) / (circleSizeInNodes + 2 * halfConnectionLength);

        // Outside 0 to mapSize on either axis there is no circle.
        if(circleXId < 0 || circleYId < 0 || circleXId > mapSize || circleYId > mapSize)
        {
            return null;
        }
        Circle tcircle = circlesGrid[circleXId, circleYId];

        if(tcircle == null)
        {
            return null;
        }

        if(tcircle.PointIsInCircle(xx, yy, padding, 0) == 1)
        {
            return tcircle;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Linear scan with a strict comparison, so the earliest circle wins ties; circles must not be
    /// empty because the search starts from circles[0].
    /// </summary>
    public Circle ClosestCircleToPoint(int xx, int yy)
    {
        int cDistance = 9999999;
        V2Int tv2 = new V2Int(xx, yy);
        Circle retCircle = circles[0];
        int dist;
        foreach(Circle tcircle in circles)
        {
            dist = V2Int.Distance(tcircle.currentPos, tv2);
            if(dist < cDistance)
            {
                cDistance = dist;
                retCircle = tcircle;
            }
        }
        return retCircle;
    }

    /// <summary>
    /// Only circles owned by matchPlayer count, or every circle when it is null; returns null when
    /// nothing matches or the list is empty, and ties go to the earlier circle.
    /// </summary>
    public Circle ClosestCircleToPointFromCircleList(int xx, int yy, List<Circle> tcircles, Player matchPlayer)
    {
        int cDistance = 9999999;
        V2Int tv2 = new V2Int(xx, yy);
        Circle retCircle = null;
        int dist;
        foreach(Circle tcircle in tcircles)
        {
            if(tcircle.owner == matchPlayer || matchPlayer == null)
            {
                dist = V2Int.Distance(tcircle.currentPos, tv2);
                if(dist < cDistance)
                {
                    cDistance = dist;
                    retCircle = tcircle;
                }
            }
        }
        return retCircle;
    }

    /// <summary>
    /// Lowest player id that is not passive; Awake sets it to passivePlayersNr, which is 4.
    /// </summary>
    public int firstPlayerIdThatsHumanOrAI;
    public void CreatePlayers()
    {
        // Player i is created at list index i, which RefreshPlayerCircles relies on when it
        // indexes players by owner id.
        monstersId = 0;
        kingdomId = 1;
        barbariansId = 2;
        banditsId = 3;
        for(int i = 0; i < playersNr; i++)
        {
            players.Add(new Player(i));
            startPositions.Add(new V2Int(-9999, -9999));
        }

        int playerId = 0;

        if(isNetworkGame > 0)
        {
            // The local player is chosen by network id: net id 1 maps to player 4 and net id 2 to
            // player 5, and both slots are marked human and visible when there are two active
            // players.
            playerId = firstPlayerIdThatsHumanOrAI - 1 + net.myPlayerNetid;
            players[firstPlayerIdThatsHumanOrAI].isHumanPlayer = 1;
            players[firstPlayerIdThatsHumanOrAI].isVisible = 1;
            if(activePlayersNr > 1)
            {
                players[firstPlayerIdThatsHumanOrAI + 1].isHumanPlayer = 1;
                players[firstPlayerIdThatsHumanOrAI + 1].isVisible = 1;
            }
        }
        else
        {
            // Single player always controls the first non-passive player, id 4.
            playerId = firstPlayerIdThatsHumanOrAI;
        }

        locallyControlledPlayer = players[playerId];

        GainControlOfLocallyControlledPlayer();
    }

    public void AssignRandomRacesToActiveAIPlayers()
    {
        foreach(Player p in players)
        {
            // Only non-human players that can discover get a random race; every other player is
            // skipped.
            if(p != null && p.isHumanPlayer <= 0 && p.canDiscover > 0)
            {
                p.race = manageContent.racesRecommendedForAI[rnd.Range(0, manageContent.racesRecommendedForAI.Count)];
            }
        }
    }

    public void GainControlOfLocallyControlledPlayer()
    {
        locallyControlledPlayer.isVisible = 1;
        locallyControlledPlayer.isHumanPlayer = 1;
    }

    /// <summary>
    /// Empties each player's resource and per-type count lists before clearing players and
    /// startPositions; with no players it does nothing.
    /// </summary>
    public void RemovePlayers()
    {
        if(players.Count <= 0)
        {
            return;
        }
        for(int i = 0; i < players.Count; i++)
        {
            if(players[i] != null)
            {
                for(int j = 0; j < manageContent.resourceTypes.Count; j++)
                {
                    players[i].resources.Clear();
                }
                for(int j = 0; j < manageContent.thingTypes.Count; j++)
                {
                    players[i].thingsOfType.Clear();
                    players[i].thingsOfTypeCreatedEver.Clear();
                    players[i].thingsOfTypeFraggedEver.Clear();
                }
            }
        }
        players.Clear();
        startPositions.Clear();
    }

    /// <summary>
    /// Returns 1 when every resource covers price * count: 250 wood against a price of 100 and a
    /// count of 3 fails because 250 &lt; 300. Price i is checked against resource i, so resources
    /// needs at least as many entries as prices.
    /// </summary>
    public int HasResourcesToBuy(Player tplayer, ThingType tthingType, int count)
    {
        for(int i = 0; i < tthingType.prices.Count; i++)
        {
            if(tplayer.resources[i] < tthingType.prices[i] * count)
            {
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// Subtracts without any check, so balances go below zero unless the caller confirmed
    /// affordability first.
    /// </summary>
    public void SpendResourcesList(Player tplayer, List<int> prices)
    {
        for(int i = 0; i < prices.Count; i++)
        {
            tplayer.resources[i] -= prices[i];
        }
    }

    /// <summary>
    /// Charges one unit of the type's price, index by index, without an affordability check.
    /// </summary>
    public void RemoveResourcesForBuying(Player tplayer, ThingType tthingType)
    {
        for(int i = 0; i < tthingType.prices.Count; i++)
        {
            tplayer.resources[i] -= tthingType.prices[i];
        }
    }

    /// <summary>
    /// Rescans every thing type, not only those that depend on the new one: a locked type is
    /// unlocked once tplayer has built each of its non-null requirements at least once. Types
    /// without requirements are left as they are.
    /// </summary>
    public void UnLockThingsFromNewThing(Player tplayer, ThingType tthingType)
    {
        int needRefreshButtons = 0;
        foreach(ThingType t in manageContent.thingTypesInUiOrder)
        {
            if(t.unlockRequirements.Count > 0)
            {
                int remains = 0;
                foreach(ThingType tt in t.unlockRequirements)
                {
                    if(tt != null && tplayer.thingTypeHasBeenBuilt[tt.id] == 0)
                    {
                        remains = 1;
                        break;
                    }
                }
                if(remains == 0 && tplayer.thingTypeIsLocked[t.id] == 1)
                {
                    tplayer.thingTypeIsLocked[t.id] = 0;
                    if(t.isBuildable == 1)
                    {
                        needRefreshButtons = 1;
                    }
                }
            }
        }
        // Buttons are rebuilt only for the local player and only when a buildable type was
        // unlocked.
        if(needRefreshButtons == 1 && tplayer == locallyControlledPlayer)
        {
            manageUI.SwitchToButtonsGroup(manageUI.activeButtonsGroup, manageUI.activeButtonsGroupOwner);
        }
    }

    /// <summary>
    /// The same scan for techs: a locked tech with requirements unlocks once every requirement is
    /// researched, and a tech with an empty requirement list is never unlocked here.
    /// </summary>
    public void UnLockTechsFromNewTech(Player tplayer, TechType ttechType)
    {
        int needRefreshButtons = 0;
        foreach(TechType t in manageContent.techTypesInUiOrder)
        {
            if(tplayer.techTypeIsLocked[t.id] == 1 && t.unlockRequirements.Count > 0)
            {
                int remains = 0;
                foreach(TechType tt in t.unlockRequirements)
                {
                    if(tplayer.techTypeIsResearched[tt.id] <= 0)
                    {
                        remains = 1;
                        break;
                    }
                }
                if(remains == 0 && tplayer.techTypeIsLocked[t.id] == 1)
                {
                    tplayer.techTypeIsLocked[t.id] = 0;
                    needRefreshButtons = 1;
                }
            }
        }

        // Unlike the thing version, this refreshes the buttons whichever player unlocked the tech.
        if(needRefreshButtons == 1)
        {
            manageUI.SwitchToButtonsGroup(manageUI.activeButtonsGroup, manageUI.activeButtonsGroupOwner, 1);
        }
    }

    /// <summary>
    /// Returns the displacement of length distance from p1 toward p2, not the moved point; zero
    /// distance returns a zero vector without dividing.
    /// </summary>
    public static V2Int TranslateTowardsPoint(V2Int p1, V2Int p2, int distance)
    {
        if(distance == 0)
        {
            return V2Int.Zero();
        }
        V2Int tv2 = V2Int.AMinusB(p2, p1);
        V2Int unitVector = V2Int.ADividedByIntB(tv2, tv2.magnitude);
        return V2Int.ATimesIntB(unitVector, distance);
    }

    /// <summary>
    /// Float version with the same contract: a zero vector for zero distance, otherwise the unit
    /// direction from p1 to p2 times distance.
    /// </summary>
    public static Vector2 TranslateTowardsPointVector2(Vector2 p1, Vector2 p2, float distance)
    {
        if(distance == 0)
        {
            return Vector2.zero;
        }
        Vector2 a = p2 - p1;
        Vector2 b = a / a.magnitude;
        return b * distance;
    }

    /// <summary>
    /// Both components come from rnd, so the direction repeats for the same seed and call order.
    /// Scaling multiplies before dividing to keep integer precision: with magnitude 500 and
    /// distance 1000, a component of 300 becomes 300 * 1000 / 500 = 600, while dividing first would
    /// give 0.
    /// </summary>
    public V2Int TranslateInRandomDirectionDeterministic(V2Int p1, int distance)
    {
        if(distance == 0)
        {
            return V2Int.Zero();
        }
        V2Int tv2 = new V2Int(rnd.Range(-1000, 1001), rnd.Range(-1000, 1001));
        return V2Int.ADividedByIntB(V2Int.ATimesIntB(tv2, distance), tv2.magnitude);
    }

    /// <summary>
    /// Four-way direction code from the first point to the second: 2 when the second lies to the
    /// left, else 1 when y grows, 3 when y shrinks, otherwise 0. The x test wins, so a point that
    /// is left and above gives 2; (0,0) to (5,-3) gives 3, and (0,0) to (5,0) gives 0.
    /// </summary>
    public static int PointDirection(int x1, int y1, int x2, int y2)
    {
        int retVal = 0;
        if(x2 < x1)
        {
            retVal = 2;
        }
        else if(y2 > y1)
        {
            retVal = 1;
        }
        else if(y2 < y1)
        {
            retVal = 3;
        }
        return retVal;
    }

    /// <summary>
    /// Passes every argument straight to aStar.Search and returns its path.
    /// </summary>
    public ThreadSafeList<V2Int> DoAstar(V2Int startV2, V2Int targetV2, Circle circle1, Circle circle2, int circleArea1, int circleArea2, Player tplayer)
    {
        return aStar.Search(startV2, targetV2, circle1, circle2, circleArea1, circleArea2, tplayer);
    }

    /// <summary>
    /// The level is lost only when the local player owns no circle and has no mobile unit that can
    /// attack; the first 2 s of a level, a finished level and a running load are exempt.
    /// </summary>
    public void CheckLossCondition()
    {
        if(ignoreLossCondition > 0)
        {
            return;
        }
        if(levelDuration < 2000)
        {
            return;
        }

        if(levelIsFinished == 1)
        {
            return;
        }

        if(saving.loadingIsInProgress == 1)
        {
            return;
        }

        // Any owned circle, or any mobile unit able to attack, keeps the game going.
        foreach(Circle c in circles)
        {
            if(c.owner == locallyControlledPlayer)
            {
                return;
            }
        }

        foreach(Thing t in locallyControlledPlayer.things)
        {
            if(t != null && t.thingType.isMobile > 0 && t.thingType.canAttack > 0)
            {
                return;
            }
        }

        LoseLevel();
    }

    public void LoseLevel()
    {
        manageAnalytics.LevelLost();

        levelIsFinished = 1;
        levelFinishResult = 0;

        // The defeat sound needs both a non-zero sound setting and loaded sounds.
        if(soundSetting > 0 && loadSounds > 0)
        {
            manageSound.StopInGameMusic();
            manageSound.PlaySoundOnScreen(manageSound.levelLostSound, manageSound.levelLostSound.volume);
        }

        Pause();
        manageUI.ShowGameFinished();
    }
    /// <summary>
    /// Victory needs at least 5 s of game time, at least one circle, and every circle owned by the
    /// local player; it only starts the delayed victory.
    /// </summary>
    public void CheckVictoryCondition()
    {
        if(levelIsFinished != 0)
        {
            return;
        }
        if(levelDuration < 5000)
        {
            return;
        }

        if(circles.Count <= 0)
        {
            return;
        }

        foreach(Circle tcircle in circles)
        {
            if(tcircle.owner != locallyControlledPlayer)
            {
                return;
            }
        }
        DeclareVictoryWithDelay();
    }

    public void DeclareVictory()
    {
        manageAnalytics.LevelWon();

        levelIsFinished = 1;
        levelFinishResult = 1;
        certainVictoryDelay = -999;
        int unlockedSomething = 0;

        // Race unlocks use the higher of the two level indexes: difficulty 2000 has index 2 and AI
        // strength 850 has index 1, so races with unlockDifficultyId up to 2 unlock. A multiplier
        // missing from its list counts as -1.
        int bestDifficulty = Mathf.Max(DifficultyLevelIdFromMultiplier(difficulty), AiDifficultyLevelIdFromMultiplier(activeAIStrength));
        foreach(Race r in manageContent.races)
        {
            // A locked race can meet several criteria; each one calls UnlockRace, which records
            // the race only once. A race with all three criteria set to -1 unlocks on any win.
            if(r.locked > 0)
            {
                if(r.unlockDifficultyId <= bestDifficulty && r.unlockDifficultyId != -1)
                {
                    UnlockRace(r);
                    unlockedSomething = 1;
                }
                if(r.unlockMapSizeId != -1 && mapSizeSizes[r.unlockMapSizeId] == mapSize)
                {
                    UnlockRace(r);
                    unlockedSomething = 1;
                }
                if(r.unlockWinWithRaceId == locallyControlledPlayer.race.id && r.unlockWinWithRaceId != -1)
                {
                    UnlockRace(r);
                    unlockedSomething = 1;
                }
                if(r.unlockDifficultyId == -1 && r.unlockMapSizeId == -1 && r.unlockWinWithRaceId == -1)
                {
                    Debug.LogWarning("Unlocking a locked leader because all criterias are unset");
                    UnlockRace(r);
                    unlockedSomething = 1;
                }
            }
        }

        // The smallest map size unlocks on any win; the largest unlocks on a win where mapSize is
        // at least mapSizeSizes[3], which is 5.
        if(mapSizeLocked[0] > 0)
        {
            UnlockMapSize(0);
            unlockedSomething = 1;
        }

        if(mapSizeLocked[4] > 0 && mapSize >= mapSizeSizes[3])
        {
            UnlockMapSize(4);
            unlockedSomething = 1;
        }

        // Game modes 0 and 1 count difficulty victories, indexed by the level's position, so
        // difficulty must be a listed multiplier. Level 3 unlocks on any win, level 4 on a win at
        // 4000 or more, and level 5 at 6000 or more.
        if(gameMode == manageContent.gameModes[1] || gameMode == manageContent.gameModes[0])
        {
            difficultyLevelVictories[DifficultyLevelIdFromMultiplier(difficulty)]++;

            if(difficultyLevelLocked[3] > 0)
            {
                UnlockDifficultyLevel(3);
                unlockedSomething = 1;
            }
            if(difficultyLevelLocked[4] > 0 && difficulty >= difficultyLevelMultipliers[3])
            {
                UnlockDifficultyLevel(4);
                unlockedSomething = 1;
            }
            if(difficultyLevelLocked[5] > 0 && difficulty >= difficultyLevelMultipliers[4])
            {
                UnlockDifficultyLevel(5);
                unlockedSomething = 1;
            }
        }
        // Game mode 2 counts AI difficulty victories instead: AI level 3 unlocks on any win, and
        // level 4 on a win at AI strength 1001 or more.
        if(gameMode == manageContent.gameModes[2])
        {
            aiDifficultyLevelVictories[AiDifficultyLevelIdFromMultiplier(activeAIStrength)]++;

            if(aiDifficultyLevelLocked[3] > 0)
            {
                UnlockAiDifficultyLevel(3);
                unlockedSomething = 1;
            }
            if(aiDifficultyLevelLocked[4] > 0 && activeAIStrength >= aiDifficultyLevelMultipliers[3])
            {
                UnlockAiDifficultyLevel(4);
                unlockedSomething = 1;
            }
        }

        // Victory counts are saved on every win; lock flags are saved only when something was
        // unlocked.
        SaveVictoryCounts();

        if(unlockedSomething > 0)
        {
            SaveUnlockedStatuses();
        }
        // Mutes each circle's ambient sound by resetting it with a sound level of 0.
        TurnOffAllCircleAmbients();
        Pause();
        manageUI.ShowGameFinished();

        // In game mode 0 the next monster hunt is unlocked when one exists and is still locked.
        if(gameMode == manageContent.gameModes[0] &&
            selectedMonsterHuntType.id < manageContent.monsterHuntTypes.Count - 1 &&
            manageContent.monsterHuntTypes[selectedMonsterHuntType.id + 1].locked > 0)
        {
            UnlockNextMonsterHunt();
        }

        // Map size achievements exist for mapSizeSizes[3] and mapSizeSizes[4]; smaller maps award
        // none.
        if(mapSize == mapSizeSizes[3])
        {
            steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.WORLD_CONQUEROR));
        }
        else if(mapSize == mapSizeSizes[4])
        {
            steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.THE_WORLD_IS_NOT_TOO_BIG_FOR_US));
        }

        if(gameMode == manageContent.gameModes[0])
        {
            // One achievement for each monster hunt id from 0 to 11; any other id awards nothing.
            switch(selectedMonsterHuntType.id)
            {
                case 0:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_MAUGOR_THE_MONSTER));
                    break;
                case 1:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_SUDOGAR_THE_SORCERER));
                    break;
                case 2:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_ARG_THE_ANGER_LORD));
                    break;
                case 3:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_REEKER_THE_RED_DRAGON));
                    break;
                case 4:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_RON_THE_REBEL_KING));
                    break;
                case 5:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_GELD_ZOM_THE_GHASTLY));
                    break;
                case 6:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_MORGANA_THE_MOTHER_OF_MONSTERS));
                    break;
                case 7:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_GRUFF_THE_GOBLIN_GENERAL));
                    break;
                case 8:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_VOLTAIRE_THE_VICIOUS_VAMPIRE));
                    break;
                case 9:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_HUR_THE_HUNGRY_DRAGON));
                    break;
                case 10:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_NEU_MORG_THE_MASTER_NECROMANCER));
                    break;
                case 11:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.DEFEATED_MAHU_THE_MAD_DRAGON));
                    break;
            }
        }
        else if(gameMode == manageContent.gameModes[1])
        {
            // Difficulty achievements cover indexes 1 to 5; the easiest level, index 0, has none.
            switch(DifficultyLevelIdFromMultiplier(difficulty))
            {
                case 1:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.PROVINCIAL_EXPANDER));
                    break;
                case 2:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.IMPERIAL_TACTICIAN));
                    break;
                case 3:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.IMPERIAL_EXPERT_TACTICIAN));
                    break;
                case 4:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.IMPERIAL_WIZARD_TACTICIAN));
                    break;
                case 5:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.MASTERFUL_STRATEGIST));
                    break;
            }
        }
        else if(gameMode == manageContent.gameModes[2])
        {
            // AI difficulty achievements cover every index from 0 to 4.
            switch(AiDifficultyLevelIdFromMultiplier(activeAIStrength))
            {
                case 0:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.NOVICE_EMPEROR));
                    break;
                case 1:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.IMPERIAL_BLOOD));
                    break;
                case 2:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.WISE_EMPEROR));
                    break;
                case 3:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.RESILIENT_EMPEROR));
                    break;
                case 4:
                    steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.ULTIMATE_EMPEROR));
                    break;
            }
        }
    }

    /// <summary>
    /// Starts the countdown only while it still holds -999: 10 s in game mode 0, 4 s otherwise. The
    /// win sound plays when the countdown starts, and RefreshWorld calls DeclareVictory when it
    /// runs out.
    /// </summary>
    public void DeclareVictoryWithDelay()
    {
        if(certainVictoryDelay == -999)
        {
            if(gameMode == manageContent.gameModes[0])
            {
                certainVictoryDelay = 10000;
            }
            else
            {
                certainVictoryDelay = 4000;
            }

            if(soundSetting > 0 && loadSounds > 0)
            {
                manageSound.StopInGameMusic();
                manageSound.PlaySoundOnScreen(manageSound.levelWinSound, manageSound.levelWinSound.volume);
            }
        }
    }

    /// <summary>
    /// Restarts with a new seed and skips the intro.
    /// </summary>
    public void RestartLevel()
    {
        noMoreIntro = 1;
        StartGame(1);
    }

    public void Pause()
    {
        isPaused = 1;
    }

    public void UnPause()
    {
        isPaused = 0;
    }

    /// <summary>
    /// In-place shuffle driven by rnd: each position i swaps with the index rnd.Range(i, Count)
    /// returns, so the same seed and list give the same order. The list passed in is changed and
    /// also returned.
    /// </summary>
    public List<Thing> ListThingShuffledDeterministic(List<Thing> tthings)
    {
        Thing tResultingThing;
        int swapIndex;
        for(int i = 0; i < tthings.Count; i++)
        {
            tResultingThing = tthings[i];
            swapIndex = rnd.Range(i, tthings.Count);
            tthings[i] = tthings[swapIndex];
            tthings[swapIndex] = tResultingThing;
        }
        return tthings;
    }

    /// <summary>
    /// The same in-place rnd shuffle for thing types.
    /// </summary>
    public List<ThingType> ListThingTypeShuffledDeterministic(List<ThingType> ttypes)
    {
        ThingType t;
        int tempInt;
        for(int i = 0; i < ttypes.Count; i++)
        {
            t = ttypes[i];
            tempInt = rnd.Range(i, ttypes.Count);
            ttypes[i] = ttypes[tempInt];
            ttypes[tempInt] = t;
        }
        return ttypes;
    }

    /// <summary>
    /// The same in-place rnd shuffle for circles.
    /// </summary>
    public List<Circle> ListCircleShuffledDeterministic(List<Circle> tlist)
    {
        Circle t;
        int tempInt;
        for(int i = 0; i < tlist.Count; i++)
        {
            t = tlist[i];
            tempInt = rnd.Range(i, tlist.Count);
            tlist[i] = tlist[tempInt];
            tlist[tempInt] = t;
        }
        return tlist;
    }

    /// <summary>
    /// Builds the option tables as parallel lists indexed by level; Awake calls it once, and a
    /// second call would append duplicate entries. Lookups go by multiplier value and return the
    /// first match, so each value must be unique within its list.
    /// </summary>
    void ListDifficultyLevelsAndMapSizes()
    {
        difficultyLevelNames.Add("Easy");
        difficultyLevelDescriptions.Add("This is great for people who are new to strategy games.");
        difficultyLevelMultipliers.Add(700);

        difficultyLevelNames.Add("Normal");
        difficultyLevelDescriptions.Add("The recommended settings for first time players who have played a few strategy games before. Losing is very unlikely but it is not a free victory either.");
        difficultyLevelMultipliers.Add(1000);

        difficultyLevelNames.Add("Hard");
        difficultyLevelDescriptions.Add("This will be fairly challenging.");
        difficultyLevelMultipliers.Add(2000);

        difficultyLevelNames.Add("Extreme");
        difficultyLevelDescriptions.Add("You will face very strong enemies straight from the beginning and it will prove to be a serious challenge.");
        difficultyLevelMultipliers.Add(4000);

        difficultyLevelNames.Add("Nightmare");
        difficultyLevelDescriptions.Add("Beating this is immensely difficult. The map is filled with strongest monsters and they are super agressive.");
        difficultyLevelMultipliers.Add(6000);

        difficultyLevelNames.Add("Impossible");
        difficultyLevelDescriptions.Add("With some luck and unspeakable skill one has a chance of reaching victory but very few have done this.");
        difficultyLevelMultipliers.Add(12000);

        // The lock, unlock text and victory lists get one entry per level, all unlocked, and then
        // levels 3, 4 and 5 are locked.
        for(int i = 0; i < difficultyLevelNames.Count; i++)
        {
            difficultyLevelLocked.Add(0);
            difficultyLevelUnlockDescription.Add("");
            difficultyLevelVictories.Add(0);
        }
        difficultyLevelLocked[3] = 1;
        difficultyLevelLocked[4] = 1;
        difficultyLevelLocked[5] = 1;

        aiDifficultyLevelNames.Add("Friendly");
        aiDifficultyLevelDescriptions.Add("This will be a rather friendly match. Recommended if you are new to strategy games.");
        aiDifficultyLevelMultipliers.Add(750);
        aiDifficultyBonusResources.Add(0);
        // Map difficulties are copied by value from difficultyLevelMultipliers, which must
        // therefore be filled first.
        aiDifficultyMapDifficulties.Add(difficultyLevelMultipliers[1]);

        aiDifficultyLevelNames.Add("Medium");
        aiDifficultyLevelDescriptions.Add("Recommended setting if you have some experience with strategy games. The computer players play quite good.");
        aiDifficultyLevelMultipliers.Add(850);
        aiDifficultyBonusResources.Add(0);
        aiDifficultyMapDifficulties.Add(difficultyLevelMultipliers[1]);

        aiDifficultyLevelNames.Add("Agressive");
        aiDifficultyLevelDescriptions.Add("This will be very hard, especially on bigger maps. The computer players will do anything to win. However they will not cheat or gain any extra resources.");
        aiDifficultyLevelMultipliers.Add(1000);
        aiDifficultyBonusResources.Add(0);
        aiDifficultyMapDifficulties.Add(difficultyLevelMultipliers[1]);

        aiDifficultyLevelNames.Add("Brutal");
        aiDifficultyLevelDescriptions.Add("The map is filled with stronger enemies and AI players get bonus resources.");
        // Distinct from 1000, these values keep the value lookups apart, and DeclareVictory's
        // activeAIStrength >= 1001 test singles out these two top levels.
        aiDifficultyLevelMultipliers.Add(1001);
        aiDifficultyBonusResources.Add(2000);
        aiDifficultyMapDifficulties.Add(difficultyLevelMultipliers[3]);

        aiDifficultyLevelNames.Add("Insane");
        aiDifficultyLevelDescriptions.Add("The neutral creatures are impossible to beat and on top of that your rivals get an enormous resource bonus.");
        aiDifficultyLevelMultipliers.Add(1002);
        aiDifficultyBonusResources.Add(50000);
        aiDifficultyMapDifficulties.Add(difficultyLevelMultipliers[5]);

        for(int i = 0; i < aiDifficultyLevelNames.Count; i++)
        {
            aiDifficultyLevelLocked.Add(0);
            aiDifficultyLevelUnlockDescription.Add("");
            aiDifficultyLevelVictories.Add(0);
        }
        aiDifficultyLevelLocked[3] = 1;
        aiDifficultyLevelLocked[4] = 1;

        mapSizeNames.Add("XS");
        mapSizeDescriptions.Add("There will be 4 Circles. Usually lasts for 5-10 minutes.");
        // Each size is the side length of the square grid, in line with the described counts: 2
        // gives 4 circles and 7 gives 49.
        mapSizeSizes.Add(2);

        mapSizeNames.Add("S");
        mapSizeDescriptions.Add("There will be 9 Circles. Usually lasts for 15 minutes.");
        mapSizeSizes.Add(3);

        mapSizeNames.Add("M");
        mapSizeDescriptions.Add("There will be 16 Circles. Usually lasts for half an hour.");
        mapSizeSizes.Add(4);

        mapSizeNames.Add("L");
        mapSizeDescriptions.Add("There will be 25 Circles. Usually lasts for an hour.");
        mapSizeSizes.Add(5);

        mapSizeNames.Add("XL");
        mapSizeDescriptions.Add("There will be 49 Circles. Usually lasts for an hour or several hours depending on difficulty.");
        mapSizeSizes.Add(7);

        for(int i = 0; i < mapSizeNames.Count; i++)
        {
            mapSizeLocked.Add(0);
            mapSizeUnlockDescription.Add("");
        }
        // XS and XL start locked; DeclareVictory unlocks them.
        mapSizeLocked[0] = 1;
        mapSizeLocked[4] = 1;

    }

    /// <summary>
    /// Builds the hint text for each locked entry from localization keys; the conditions match the
    /// checks in DeclareVictory. It needs a filled localizationManager.dictionary, and a missing
    /// key throws KeyNotFoundException from the indexer.
    /// </summary>
    public void UpdateMapSizeAndDifficultyLockedCriteria()
    {
        Dictionary<string, string> dict = localizationManager.dictionary;
        mapSizeUnlockDescription[0] = dict["leaders_general_win_a_game_conditions"] + " " + dict["leaders_general_to_unlock"];
        mapSizeUnlockDescription[4] = dict["leaders_general_win_a_game_conditions"] + " " + dict["leaders_general_on"] + " " + dict["map_sizes_3_name"] + " " + dict["leaders_general_map_size"] + " " + dict["leaders_general_to_unlock"];

        aiDifficultyLevelUnlockDescription[3] = dict["leaders_general_win_a_game_conditions"] + " " + dict["leaders_general_on"] + " " + dict["ai_difficulty_levels_2_name"] + " " + dict["leaders_general_to_unlock"];
        aiDifficultyLevelUnlockDescription[4] = dict["leaders_general_win_a_game_conditions"] + " " + dict["leaders_general_on"] + " " + dict["ai_difficulty_levels_3_name"] + " " + dict["leaders_general_to_unlock"];

        difficultyLevelUnlockDescription[4] = dict["leaders_general_win_a_game_conditions"] + " " + dict["leaders_general_on"] + " " + dict["difficulty_levels_3_name"] + " " + dict["leaders_general_to_unlock"];
        difficultyLevelUnlockDescription[3] = dict["leaders_general_win_a_game_conditions"] + " " + dict["leaders_general_to_unlock"];
        difficultyLevelUnlockDescription[5] = dict["leaders_general_win_a_game_conditions"] + " " + dict["leaders_general_on"] + " " + dict["difficulty_levels_4_name"] + " " + dict["leaders_general_to_unlock"];
    }

    /// <summary>
    /// One level down from the current difficulty, clamped at the ends: 2000 at index 2 gives 1000,
    /// and 700 stays 700. A difficulty not in the list has index -1 and yields the easiest level.
    /// </summary>
    public int EasierDifficulty()
    {
        int levelIndex = difficultyLevelMultipliers.IndexOf(difficulty);
        levelIndex = Mathf.Clamp(levelIndex - 1, 0, difficultyLevelMultipliers.Count - 1);
        return difficultyLevelMultipliers[levelIndex];
    }

    /// <summary>
    /// AI version: 850 gives 750, and 750 stays 750.
    /// </summary>
    public int EasierAIDifficulty()
    {
        int levelIndex = aiDifficultyLevelMultipliers.IndexOf(activeAIStrength);
        levelIndex = Mathf.Clamp(levelIndex - 1, 0, aiDifficultyLevelMultipliers.Count - 1);
        return aiDifficultyLevelMultipliers[levelIndex];
    }

    /// <summary>
    /// One level up with the same clamp: 2000 gives 4000 and 12000 stays 12000. An unlisted value
    /// moves from index -1 to 0, the easiest level.
    /// </summary>
    public int HarderDifficulty()
    {
        int levelIndex = difficultyLevelMultipliers.IndexOf(difficulty);
        levelIndex = Mathf.Clamp(levelIndex + 1, 0, difficultyLevelMultipliers.Count - 1);
        return difficultyLevelMultipliers[levelIndex];
    }

    /// <summary>
    /// AI version: 1001 gives 1002, and 1002 stays 1002.
    /// </summary>
    public int HarderAIDifficulty()
    {
        int levelIndex = aiDifficultyLevelMultipliers.IndexOf(activeAIStrength);
        levelIndex = Mathf.Clamp(levelIndex + 1, 0, aiDifficultyLevelMultipliers.Count - 1);
        return aiDifficultyLevelMultipliers[levelIndex];
    }

    /// <summary>
    /// Linear search by value; returns "Not known" when no level has this multiplier.
    /// </summary>
    public string DifficultyNameFromMultiplier(int m)
    {
        for(int i = 0; i < difficultyLevelMultipliers.Count; i++)
        {
            if(difficultyLevelMultipliers[i] == m)
            {
                return difficultyLevelNames[i];
            }
        }
        return "Not known";
    }

    /// <summary>
    /// Returns -1 when the value is not listed, so callers that index lists with the result need a
    /// listed value.
    /// </summary>
    public int DifficultyLevelIdFromMultiplier(int m)
    {
        for(int i = 0; i < difficultyLevelMultipliers.Count; i++)
        {
            if(difficultyLevelMultipliers[i] == m)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same search over the AI multipliers, also returning -1 for an unlisted value.
    /// </summary>
    public int AiDifficultyLevelIdFromMultiplier(int m)
    {
        for(int i = 0; i < aiDifficultyLevelMultipliers.Count; i++)
        {
            if(aiDifficultyLevelMultipliers[i] == m)
            {
                return i;
            }
        }
        return -1;
    }


    public string AIDifficultyNameFromMultiplier(int m)
    {
        for(int i = 0; i < aiDifficultyLevelMultipliers.Count; i++)
        {
            if(aiDifficultyLevelMultipliers[i] == m)
            {
                return aiDifficultyLevelNames[i];
            }
        }
        return "Not known";
    }
    /// <summary>
    /// Matches by grid side length, so 4 gives "M".
    /// </summary>
    public string MapSizeNameFromMultiplier(int m)
    {
        for(int i = 0; i < mapSizeSizes.Count; i++)
        {
            if(mapSizeSizes[i] == m)
            {
                return mapSizeNames[i];
            }
        }
        return "Not known";
    }

    /// <summary>
    /// Defers the load: Update counts loadingDelay down from 500 ms and then calls saving.Load on
    /// pathToLoad, while the overlay is shown for the same 500. A missing file is rejected before
    /// anything changes.
    /// </summary>
    public void StartLoading(string path)
    {
        if(!File.Exists(path))
        {
            Debug.LogWarning("Trying to load non existing file");
            return;
        }
        Debug.Log("Start loading");
        loadingDelay = 500;
        manageUI.ShowInGameOverlay(loadingDelay, localizationManager.dictionary["other_loading"] + "...");
        saving.pathToLoad = path;
    }

    /// <summary>
    /// Counts circles that are visible now or were ever owned by the local player.
    /// </summary>
    public int CountDiscoveredCircles()
    {
        int count = 0;
        foreach(Circle tcircle in circles)
        {
            if(tcircle.isVisible == 1 || tcircle.hasBeenOwnedByPlayers[locallyControlledPlayer.id] == 1)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Sums creation counts over every thing type index.
    /// </summary>
    public int PlayerTotalCreatedUnits(Player tplayer)
    {
        int count = 0;
        for(int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            count += tplayer.thingsOfTypeCreatedEver[i];
        }
        return count;
    }

    /// <summary>
    /// Counts only types flagged countsAsSkillsInStatistics; PlayerTotalDestroyedNonKillableUnits
    /// sums the other types, so together the two cover every destroyed thing.
    /// </summary>
    public int PlayerTotalFraggedUnits(Player tplayer)
    {
        int count = 0;
        for(int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            if(manageContent.thingTypes[i].countsAsSkillsInStatistics > 0)
            {
                count += tplayer.thingsOfTypeFraggedEver[i];
            }
        }
        return count;
    }

    public int PlayerTotalDestroyedNonKillableUnits(Player tplayer)
    {
        int count = 0;
        for(int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            if(manageContent.thingTypes[i].countsAsSkillsInStatistics <= 0)
            {
                count += tplayer.thingsOfTypeFraggedEver[i];
            }
        }
        return count;
    }

    /// <summary>
    /// Only pairs that include area 4 are handled, and the wall comes from the other area: (4, 2)
    /// and (2, 4) both give wallPoints[2]. Any other pair logs an error and returns null.
    /// </summary>
    public Thing WallBetweenTouchingCircleAreas(Circle tcircle, int ca1, int ca2)
    {
        if(ca1 == 4)
        {
            return tcircle.wallPoints[ca2].thing;
        }
        else if(ca2 == 4)
        {
            return tcircle.wallPoints[ca1].thing;
        }
        else
        {
            Debug.LogError("WallBetweenTouchingCircleAreas can't be called for non-toucing circle areas: " + ca1 + " and " + ca2);
            return null;
        }
    }

    /// <summary>
    /// Maps the four codes from PointDirection to their opposites, 0 with 2 and 1 with 3; any other
    /// input warns and returns -1.
    /// </summary>
    public int OppositeDirection(int directionIn4Ways)
    {
        int opp = -1;
        switch(directionIn4Ways)
        {
            case 0:
                opp = 2;
                break;
            case 1:
                opp = 3;
                break;
            case 2:
                opp = 0;
                break;
            case 3:
                opp = 1;
                break;
            default:
                break;
        }
        if(opp == -1)
        {
            Debug.LogWarning("Opposite direction: result = -1");
        }
        return opp;
    }

    /// <summary>
    /// Creates one AimMap per index pair from 0 to 11.
    /// </summary>
    void GetAimMaps()
    {
        int aimMapsPerSide = 12;
        aimMaps = new AimMap[aimMapsPerSide + 1, aimMapsPerSide + 1];
        for(int i = 0; i < aimMapsPerSide; i++)
        {
            for(int j = 0; j < aimMapsPerSide; j++)
            {
                aimMaps[i, j] = new AimMap(i, j);
            }
        }
    }

    /// <summary>
    /// Alternates on each call, starting with 1 after the Awake reset: 1, 0, 1, 0.
    /// </summary>
    public int EvenlySplitZeroOrOne()
    {
        if(lastOddOrEven == 0)
        {
            lastOddOrEven = 1;
        }
        else
        {
            lastOddOrEven = 0;
        }
        return lastOddOrEven;
    }

    /// <summary>
    /// Returns 0 only when half the ones handed out so far exceed the zeros: from a reset the calls
    /// give 1, 1, 0, 1, 1, 0, about two ones per zero.
    /// </summary>
    public int UnEvenlySplitZeroOrOne()
    {
        int turns = 2;
        if(unEvenOnes / turns > unEvenZeros)
        {
            unEvenZeros++;
            return 0;
        }
        else
        {
            unEvenOnes++;
            return 1;
        }
    }

    /// <summary>
    /// Returns 1 when any player with an id below playersNr starts in this circle.
    /// </summary>
    public int IsAPlayersStartCircle(Circle tcircle)
    {
        foreach(Player player in players)
        {
            if(player.id <= playersNr - 1 && player.startCircle == tcircle)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Needs every circle to have an owner and each player to sit at the list index equal to its
    /// id.
    /// </summary>
    public void RefreshPlayerCircles()
    {
        foreach(Player p in players)
        {
            p.circles.Clear();
        }
        foreach(Circle c in circles)
        {
            players[c.owner.id].circles.Add(c);
        }
    }

    /// <summary>
    /// Has to run again whenever the passive or active count changes, before CreatePlayers uses
    /// playersNr.
    /// </summary>
    public void RefreshPlayersNr()
    {
        playersNr = passivePlayersNr + activePlayersNr;
    }

    /// <summary>
    /// The same in-place rnd shuffle for integers.
    /// </summary>
    public List<int> ListIntShuffledDeterministic(List<int> list)
    {
        int tempval;
        int tempvalId;
        for(int i = 0; i < list.Count; i++)
        {
            tempval = list[i];
            tempvalId = rnd.Range(i, list.Count);
            list[i] = list[tempvalId];
            list[tempvalId] = tempval;
        }
        return list;
    }

    void GetSettings()
    {
        // Defaults are set first; each Set method returns early when the value equals the current
        // one, so a missing preference that matches the default changes and writes nothing.
        soundSetting = 700;
        musicSetting = 700;
        QualitySettings.SetQualityLevel(0);
        treasuryHelpModalHasBeenShown = 0;

        SetSound(PlayerPrefs.GetInt("sound", soundSetting));
        SetMusic(PlayerPrefs.GetInt("music", musicSetting));
        SetFullScreen(PlayerPrefs.GetInt("full_screen", 1));
        SetScrollSpeed(PlayerPrefs.GetFloat("scroll_speed", 3.0f));
        SetEdgeScroll(PlayerPrefs.GetInt("edge_scroll", 0));
        SetZoomSpeed(PlayerPrefs.GetFloat("zoom_speed", 4.0f));
        SetQuality(PlayerPrefs.GetInt("quality", 0));
        // Unlocking hunts up to the stored index adds entries to recentlyUnlockedItems, which the
        // next line discards, so this call must stay before it.
        SetLastUnlockedMonsterHunt(PlayerPrefs.GetInt("monster_hunt", 0));
        recentlyUnlockedItems.Clear(); // restored, not newly unlocked
        highScore = PlayerPrefs.GetInt("highScore", 0);
        // A save without a total falls back to the high score.
        totalScoreEver = PlayerPrefs.GetInt("totalScore", highScore);
        treasuryHelpModalHasBeenShown = PlayerPrefs.GetInt("treasuryHelpModalHasBeenShown", treasuryHelpModalHasBeenShown);
        SetLocalization(PlayerPrefs.GetString("localization", steamLanguage));

        float defaultScale = 1.0f;
        // Screens larger than 1920 by 1080 in both dimensions get a default UI scale of 1.5.
        if(Screen.width > 1920 && Screen.height > 1080)
        {
            defaultScale = 1.5f;
        }
        // A stored scale wins when present; otherwise the screen-based default is applied.
        if(PlayerPrefs.HasKey("ui_scale"))
        {
            SetUIScale(PlayerPrefs.GetFloat("ui_scale", defaultScale));
        }
        else
        {
            SetUIScale(defaultScale);
        }


        // Each lock flag falls back to the value it already holds, so missing keys keep the
        // defaults from ListDifficultyLevelsAndMapSizes or the race data.
        foreach(Race tRace in manageContent.races)
        {
            if(tRace != null)
            {
                tRace.locked = PlayerPrefs.GetInt("race_locked" + tRace.technicalName, tRace.locked);
            }
        }

        for(int i = 0; i < mapSizeNames.Count; i++)
        {
            mapSizeLocked[i] = PlayerPrefs.GetInt("map_size_locked" + i, mapSizeLocked[i]);
        }
        for(int i = 0; i < difficultyLevelNames.Count; i++)
        {
            difficultyLevelLocked[i] = PlayerPrefs.GetInt("difficulty_level_locked" + i, difficultyLevelLocked[i]);
            difficultyLevelVictories[i] = PlayerPrefs.GetInt("difficulty_level_victories" + i, difficultyLevelVictories[i]);
        }

        for(int i = 0; i < aiDifficultyLevelLocked.Count; i++)
        {
            aiDifficultyLevelLocked[i] = PlayerPrefs.GetInt("ai_difficulty_level_locked" + i, aiDifficultyLevelLocked[i]);
            aiDifficultyLevelVictories[i] = PlayerPrefs.GetInt("ai_difficulty_level_victories" + i, aiDifficultyLevelVictories[i]);
        }

        // ignoreToggleActions is 1 only while the quality toggle is set from code to reflect
        // whether quality level 0 is active.
        ignoreToggleActions = 1;
        if(QualitySettings.GetQualityLevel() == 0)
        {
            manageUI.qualityToggle.isOn = true;
        }
        else
        {
            manageUI.qualityToggle.isOn = false;
        }
        ignoreToggleActions = 0;
    }

    /// <summary>
    /// Writes every lock flag under the keys GetSettings reads: race_locked plus the race's
    /// technical name, and map_size_locked, difficulty_level_locked and ai_difficulty_level_locked
    /// plus the index.
    /// </summary>
    public void SaveUnlockedStatuses()
    {
        foreach(Race tRace in manageContent.races)
        {
            if(tRace != null)
            {
                PlayerPrefs.SetInt("race_locked" + tRace.technicalName, tRace.locked);
            }
        }
        for(int i = 0; i < mapSizeNames.Count; i++)
        {
            PlayerPrefs.SetInt("map_size_locked" + i, mapSizeLocked[i]);
        }
        for(int i = 0; i < difficultyLevelNames.Count; i++)
        {
            PlayerPrefs.SetInt("difficulty_level_locked" + i, difficultyLevelLocked[i]);
        }
        for(int i = 0; i < aiDifficultyLevelLocked.Count; i++)
        {
            PlayerPrefs.SetInt("ai_difficulty_level_locked" + i, aiDifficultyLevelLocked[i]);
        }
    }

    /// <summary>
    /// Writes both victory count lists; the AI loop is bounded by the AI lock list, which has one
    /// entry per AI level, like the AI victory list.
    /// </summary>
    public void SaveVictoryCounts()
    {
        for(int i = 0; i < difficultyLevelNames.Count; i++)
        {
            PlayerPrefs.SetInt("difficulty_level_victories" + i, difficultyLevelVictories[i]);
        }
        for(int i = 0; i < aiDifficultyLevelLocked.Count; i++)
        {
            PlayerPrefs.SetInt("ai_difficulty_level_victories" + i, aiDifficultyLevelVictories[i]);
        }
    }

    /// <summary>
    /// Unchanged values are ignored. A positive value resets sounds before being stored, and during
    /// a game every circle's ambient sound is reapplied with the new setting.
    /// </summary>
    public void SetSound(int newValue)
    {
        if(newValue == soundSetting)
        {
            return;
        }
        if(newValue > 0)
        {
            manageSound.ResetSounds();
        }

        soundSetting = newValue;
        PlayerPrefs.SetInt("sound", soundSetting);

        if(isInMainMenu <= 0)
        {
            foreach(Circle c in circles)
            {
                if(c != null)
                {
                    c.ResetSoundBasedOnSoundSetting(soundSetting);
                }
            }
        }
    }

    /// <summary>
    /// Volumes are setting / 1000, so 700 gives 0.7. In the menu a positive value adjusts the main
    /// theme and 0 or less destroys it; in a game 0 or less stops in-game music.
    /// </summary>
    public void SetMusic(int newValue)
    {
        if(newValue == musicSetting)
        {
            return;
        }
        musicSetting = newValue;
        PlayerPrefs.SetInt("music", musicSetting);

        if(isInMainMenu > 0)
        {

            if(musicSetting > 0)
            {
                if(manageSound.mainThemeAudioSource != null)
                {
                    manageSound.mainThemeAudioSource.audioSource.volume = musicSetting / 1000.0f;
                }
            }
            else
            {
                if(manageSound.mainThemeAudioSource != null)
                {
                    Destroy(manageSound.mainThemeAudioSource.gameObject);
                }
            }
        }
        else
        {
            if(musicSetting <= 0)
            {
                manageSound.StopInGameMusic();
            }
            else
            {
                if(manageSound.musicAudioSource != null)
                {
                    manageSound.musicAudioSource.audioSource.volume = musicSetting / 1000.0f;
                }
            }
        }
    }

    /// <summary>
    /// Any positive value means full screen; unchanged values are ignored.
    /// </summary>
    public void SetFullScreen(int newValue)
    {
        if(newValue == fullScreenSetting)
        {
            return;
        }
        fullScreenSetting = newValue;
        if(newValue <= 0)
        {
            Screen.fullScreen = false;
        }
        else
        {
            Screen.fullScreen = true;
        }
        PlayerPrefs.SetInt("full_screen", fullScreenSetting);
    }

    /// <summary>
    /// Stored on the camera mover and persisted; unchanged values are ignored.
    /// </summary>
    public void SetScrollSpeed(float newValue)
    {
        if(newValue == manageUI.cameraMoves.scrollSpeed)
        {
            return;
        }
        manageUI.cameraMoves.scrollSpeed = newValue;
        PlayerPrefs.SetFloat("scroll_speed", manageUI.cameraMoves.scrollSpeed);
    }

    public void SetEdgeScroll(int newValue)
    {
        if(newValue == edgeScrollSetting)
        {
            return;
        }
        edgeScrollSetting = newValue;
        PlayerPrefs.SetInt("edge_scroll", edgeScrollSetting);
    }

    /// <summary>
    /// Stored on the camera mover and persisted; unchanged values are ignored.
    /// </summary>
    public void SetZoomSpeed(float newValue)
    {
        if(newValue == manageUI.cameraMoves.zoomSpeed)
        {
            return;
        }
        manageUI.cameraMoves.zoomSpeed = newValue;
        PlayerPrefs.SetFloat("zoom_speed", manageUI.cameraMoves.zoomSpeed);
    }

    /// <summary>
    /// Scales the canvas and sets referencePixelsPerUnit to 100 / scale, e.g. about 66.7 for 1.5,
    /// before persisting the scale.
    /// </summary>
    public void SetUIScale(float newValue)
    {
        if(newValue == manageUI.canvasScaler.scaleFactor)
        {
            return;
        }
        manageUI.canvasScaler.scaleFactor = newValue;
        manageUI.canvasScaler.referencePixelsPerUnit = 100 / newValue;
        PlayerPrefs.SetFloat("ui_scale", manageUI.canvasScaler.scaleFactor);
    }
    /// <summary>
    /// Persists only after a successful switch, storing the file name of the localization now
    /// active rather than the argument.
    /// </summary>
    public void SetLocalization(string fname)
    {
        int success = localizationManager.SwitchToLocalization(fname);
        if(success > 0)
        {
            PlayerPrefs.SetString("localization", localizationManager.currentLocalization.fname);
        }
    }

    /// <summary>
    /// Passing 0 silences each circle's ambient sound without changing soundSetting.
    /// </summary>
    public void TurnOffAllCircleAmbients()
    {
        foreach(Circle c in circles)
        {
            if(c != null)
            {
                c.ResetSoundBasedOnSoundSetting(0);
            }
        }
    }

    /// <summary>
    /// Stores the level QualitySettings reports after the call, not the requested value.
    /// </summary>
    public void SetQuality(int newValue)
    {
        QualitySettings.SetQualityLevel(newValue, true);
        PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// Unlocks every hunt from index 0 up to index, capped at the last hunt, then stores index: 3
    /// unlocks hunts 0 to 3. A negative index unlocks nothing but is still stored.
    /// </summary>
    public void SetLastUnlockedMonsterHunt(int index)
    {
        for(int i = 0; i <= Mathf.Min(manageContent.monsterHuntTypes.Count - 1, index); i++)
        {
            if(manageContent.monsterHuntTypes[i] != null)
            {
                if(manageContent.monsterHuntTypes[i].locked > 0)
                {
                    UnlockMonsterHuntType(manageContent.monsterHuntTypes[i]);
                } // Else it is already unlocked
            }
        }

        PlayerPrefs.SetInt("monster_hunt", index);
    }

    /// <summary>
    /// Returns the hunt before the first locked one, scanning from index 1, or the last hunt when
    /// none is locked: lock flags 0, 0, 1, 1 give hunt 1. Null entries are skipped; with fewer than
    /// two hunts, or a null last entry and nothing locked, it logs an error and returns null.
    /// </summary>
    public MonsterHuntType GetLastUnlockedMonsterHunt()
    {
        for(int i = 1; i < manageContent.monsterHuntTypes.Count; i++)
        {
            if(manageContent.monsterHuntTypes[i] != null)
            {
                if(i < manageContent.monsterHuntTypes.Count - 1)
                {
                    if(manageContent.monsterHuntTypes[i].locked == 1)
                    {
                        return manageContent.monsterHuntTypes[i - 1];
                    }
                }
                else
                {
                    if(manageContent.monsterHuntTypes[i].locked == 1)
                    {
                        return manageContent.monsterHuntTypes[i - 1];
                    }
                    return manageContent.monsterHuntTypes[i];
                }
            }
        }
        Debug.LogError("GetLastUnlockedMonsterHunt: last monsterhunt type null");
        return null;
    }

    /// <summary>
    /// Persists the flag only when it changes.
    /// </summary>
    public void SetTreasuryHelpModalHasBeenShown(int newValue)
    {
        if(newValue == treasuryHelpModalHasBeenShown)
        {
            return;
        }
        treasuryHelpModalHasBeenShown = newValue;
        PlayerPrefs.SetInt("treasuryHelpModalHasBeenShown", treasuryHelpModalHasBeenShown);
    }

    /// <summary>
    /// Lookup table for armor 0 to 80, falling from 1000 at armor 0 to 172 at armor 80; any other
    /// value, including negative armor and armor above 80, gives 171.
    /// </summary>
    public int CalcDamageTakeFactor(int armor)
    {
        int retVal = 1000;
        switch(armor)
        {
            case 0:
                retVal = 1000;
                break;
            case 1:
                retVal = 943;
                break;
            case 2:
                retVal = 893;
                break;
            case 3:
                retVal = 847;
                break;
            case 4:
                retVal = 806;
                break;
            case 5:
                retVal = 769;
                break;
            case 6:
                retVal = 735;
                break;
            case 7:
                retVal = 704;
                break;
            case 8:
                retVal = 676;
                break;
            case 9:
                retVal = 649;
                break;
            case 10:
                retVal = 625;
                break;
            case 11:
                retVal = 602;
                break;
            case 12:
                retVal = 581;
                break;
            case 13:
                retVal = 562;
                break;
            case 14:
                retVal = 543;
                break;
            case 15:
                retVal = 526;
                break;
            case 16:
                retVal = 510;
                break;
            case 17:
                retVal = 495;
                break;
            case 18:
                retVal = 481;
                break;
            case 19:
                retVal = 467;
                break;
            case 20:
                retVal = 455;
                break;
            case 21:
                retVal = 442;
                break;
            case 22:
                retVal = 431;
                break;
            case 23:
                retVal = 420;
                break;
            case 24:
                retVal = 410;
                break;
            case 25:
                retVal = 400;
                break;
            case 26:
                retVal = 391;
                break;
            case 27:
                retVal = 382;
                break;
            case 28:
                retVal = 373;
                break;
            case 29:
                retVal = 365;
                break;
            case 30:
                retVal = 357;
                break;
            case 31:
                retVal = 350;
                break;
            case 32:
                retVal = 342;
                break;
            case 33:
                retVal = 336;
                break;
            case 34:
                retVal = 329;
                break;
            case 35:
                retVal = 323;
                break;
            case 36:
                retVal = 316;
                break;
            case 37:
                retVal = 311;
                break;
            case 38:
                retVal = 305;
                break;
            case 39:
                retVal = 299;
                break;
            case 40:
                retVal = 294;
                break;
            case 41:
                retVal = 289;
                break;
            case 42:
                retVal = 284;
                break;
            case 43:
                retVal = 279;
                break;
            case 44:
                retVal = 275;
                break;
            case 45:
                retVal = 270;
                break;
            case 46:
                retVal = 266;
                break;
            case 47:
                retVal = 262;
                break;
            case 48:
                retVal = 258;
                break;
            case 49:
                retVal = 254;
                break;
            case 50:
                retVal = 250;
                break;
            case 51:
                retVal = 246;
                break;
            case 52:
                retVal = 243;
                break;
            case 53:
                retVal = 239;
                break;
            case 54:
                retVal = 236;
                break;
            case 55:
                retVal = 233;
                break;
            case 56:
                retVal = 229;
                break;
            case 57:
                retVal = 226;
                break;
            case 58:
                retVal = 223;
                break;
            case 59:
                retVal = 220;
                break;
            case 60:
                retVal = 217;
                break;
            case 61:
                retVal = 215;
                break;
            case 62:
                retVal = 212;
                break;
            case 63:
                retVal = 209;
                break;
            case 64:
                retVal = 207;
                break;
            case 65:
                retVal = 204;
                break;
            case 66:
                retVal = 202;
                break;
            case 67:
                retVal = 199;
                break;
            case 68:
                retVal = 197;
                break;
            case 69:
                retVal = 195;
                break;
            case 70:
                retVal = 192;
                break;
            case 71:
                retVal = 190;
                break;
            case 72:
                retVal = 188;
                break;
            case 73:
                retVal = 186;
                break;
            case 74:
                retVal = 184;
                break;
            case 75:
                retVal = 182;
                break;
            case 76:
                retVal = 180;
                break;
            case 77:
                retVal = 178;
                break;
            case 78:
                retVal = 176;
                break;
            case 79:
                retVal = 174;
                break;
            case 80:
                retVal = 172;
                break;
            default:
                retVal = 171;
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Orders are created for currentLockStepId + 1 and raised by one more here, so an order made
    /// at lock step 5 gets step id 7 and is picked by ApplyTurnsOrders once currentLockStepId is 6.
    /// While the orders list is locked they go to the backlog instead.
    /// </summary>
    void TakeMySinglePlayerOrders()
    {
        foreach(Order o in myListOfOrders)
        {
            o.stepId++;
            if(ordersListIsLockedForAMoment <= 0)
            {
                orders.Add(o);
            }
            else
            {
                ordersBacklog.Add(o);
            }
        }
        myListOfOrders.Clear();
    }

    /// <summary>
    /// During a replay no new orders are queued, so input while watching is dropped.
    /// </summary>
    void AddOrder(Order o)
    {
        if(isWatchingReplay > 0)
        {
            return;
        }
        myListOfOrders.Add(o);
    }

    public void ApplyTurnsOrders(int stepid)
    {
        List<Order> ordersToProcess = new List<Order>();
        // Held while collecting, so orders handed in meanwhile go to ordersBacklog.
        ordersListIsLockedForAMoment = 1;

        for(int i = 0; i < orders.Count; i++)
        {
            if(orders[i] != null && orders[i].stepId == currentLockStepId + 1)
            {
                ordersToProcess.Add(orders[i]);
            }
        }

        ordersListIsLockedForAMoment = 0;

        // Backlog orders move into orders for a later selection; their slots become null rather
        // than being removed, so the backlog keeps its length.
        for(int i = 0; i < ordersBacklog.Count; i++)
        {
            if(ordersBacklog[i] != null)
            {
                orders.Add(ordersBacklog[i]);
                ordersBacklog[i] = null;
            }
        }

        // Players are served in list order and each player's orders in list order, so the outcome
        // depends only on those two orders.
        for(int i = 0; i < players.Count; i++)
        {
            if(players[i] != null && players[i].isHumanPlayer > 0)
            {
                Player tplayer = players[i];
                foreach(Order o in ordersToProcess)
                {
                    // An order applies only to the human player whose network id it carries.
                    if(o.playerNetId != tplayer.netPlayerNetid)
                    {
                        continue;
                    }

                    switch(o.orderType)
                    {
                        case 0:
                            WallPoint tWallPoint = null;
                            // The wall area travels as a byte: 0 to 4 selects a wall point of the
                            // circle, and the 99 that AddOrderBuy writes for no wall leaves it
                            // null.
                            if(o.b >= 0 && o.b <= 4)
                            {
                                tWallPoint = circles[o.i2].wallPoints[o.b];
                            }
                            generateMap.Buy(o.xTimesK, o.yTimesK, manageContent.thingTypes[o.i1], circles[o.i2], tWallPoint, tplayer);

                            break;
                        case 1:
                            // A selection order replaces the previous selection; ids with no
                            // matching thing, including the -1 written for null entries, are
                            // skipped.
                            tplayer.netSelectedThings.Clear();
                            if(o.ids != null)
                            {
                                Thing t;
                                for(int j = 0; j < o.ids.Length; j++)
                                {
                                    t = FindPlayerThing(tplayer, o.ids[j]);
                                    if(t != null)
                                    {
                                        tplayer.netSelectedThings.Add(t);
                                    }
                                }
                            }
                            break;
                        case 2:
                            for(int j = 0; j < tplayer.netSelectedThings.Count; j++)
                            {
                                if(tplayer.netSelectedThings[j] != null)
                                {
                                    tplayer.netSelectedThings[j].ApplyMouseMovementOrder(o.xTimesK, o.yTimesK);
                                }
                            }
                            break;
                        case 3:
                            // The target is searched among the things of the player whose id the
                            // order carries, not among the ordering player's things.
                            Thing tthing = FindPlayerThing(players[o.i2], o.i1);
                            if(tthing != null)
                            {
                                for(int j = 0; j < tplayer.netSelectedThings.Count; j++)
                                {
                                    if(tplayer.netSelectedThings[j] != null)
                                    {
                                        tplayer.netSelectedThings[j].ApplyRightClickingAction(tthing);
                                    }
                                }
                            }
                            else
                            {
                                Debug.Log("Applying right clicked a thing. Didng find clicked thing. O.i1: " + o.i1 + " o.i2: " + o.i2);
                            }
                            break;
                        case 4:
                            ApplyActionButtonOrder(o, tplayer);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs a buy into an order for the next lock step: the thing type id, the circle's index in
    /// circles (so the circle must be in that list), the wall area byte or 99, and the coordinates.
    /// Only human players can order; others get a warning and null.
    /// </summary>
    public Order AddOrderBuy(int xx, int yy, ThingType tthingType, Circle tcircle, WallPoint wallPoint, Player tplayer)
    {
        if(isWatchingReplay > 0)
        {
            return null;
        }
        if(tplayer.isHumanPlayer > 0)
        {
            byte circleAreaToSplit = 99;
            if(wallPoint != null)
            {
                circleAreaToSplit = (byte)wallPoint.circleAreaToSplit;
            }
            Order o = new Order(currentLockStepId + 1, tplayer.netPlayerNetid, 0, tthingType.id, circles.IndexOf(tcircle), circleAreaToSplit, xx, yy, null);
            AddOrder(o);
            return o;
        }
        else
        {
            Debug.LogWarning("Trying to add buy order for non-human player");
            return null;
        }
    }

    /// <summary>
    /// Sends things as perma ids, with -1 for null entries; a null list sends no ids, which clears
    /// the selection when applied.
    /// </summary>
    public Order AddOrderSelect(List<Thing> tthings, Player tplayer)
    {
        if(isWatchingReplay > 0)
        {
            return null;
        }
        if(tplayer.isHumanPlayer > 0)
        {
            int[] ids;
            if(tthings != null)
            {
                ids = new int[tthings.Count];
                for(int i = 0; i < tthings.Count; i++)
                {
                    if(tthings[i] != null)
                    {
                        ids[i] = tthings[i].permaId;
                    }
                    else
                    {
                        ids[i] = -1;
                    }
                }
            }
            else
            {
                ids = null;
            }

            Order o = new Order(currentLockStepId + 1, tplayer.netPlayerNetid, 1, 0, 0, 0, 0, 0, ids);
            AddOrder(o);
            return o;
        }
        else
        {
            Debug.LogWarning("Trying to add select order for non-human player");
            return null;
        }
    }

    /// <summary>
    /// Carries only the target point; the things that move are whatever this player's selection
    /// holds when the order is applied.
    /// </summary>
    public Order AddOrderMoveAllSelected(int xx, int yy, Player tplayer)
    {
        if(isWatchingReplay > 0)
        {
            return null;
        }
        if(tplayer.isHumanPlayer > 0)
        {
            Order o = new Order(currentLockStepId + 1, tplayer.netPlayerNetid, 2, 0, 0, 0, xx, yy, null);
            AddOrder(o);
            return o;
        }
        else
        {
            Debug.LogWarning("Trying to add move order for non-human player");
            return null;
        }
    }

    /// <summary>
    /// Identifies the target by perma id and owner player id so ApplyTurnsOrders can find it again.
    /// </summary>
    public Order AddOrderRightClickAThing(Thing tthing, Player clickingPlayer)
    {
        if(isWatchingReplay > 0)
        {
            return null;
        }
        if(clickingPlayer.isHumanPlayer > 0)
        {
            Order o = new Order(currentLockStepId + 1, clickingPlayer.netPlayerNetid, 3, tthing.permaId, tthing.player.id, 0, 0, 0, null);
            AddOrder(o);
            return o;
        }
        else
        {
            Debug.LogWarning("Trying to add right-click-a-thing order for non-human player");
            return null;
        }
    }

    /// <summary>
    /// Button types 7 and 8 may come without an owning thing, which is then sent as perma id -1;
    /// the button type is cast to a byte.
    /// </summary>
    public Order AddOrderActionButton(int tbuttonType, int furtherType, Thing owningThing, Player owningPlayer)
    {
        if(isWatchingReplay > 0)
        {
            return null;
        }

        if(owningThing == null && tbuttonType != 7 && tbuttonType != 8)
        {
            Debug.LogWarning("add order action button: owning thing null");
            return null;
        }

        Player tplayer = owningPlayer;
        int owningThingPermaId = -1;
        if(owningThing != null)
        {
            owningThingPermaId = owningThing.permaId;
        }

        if(tplayer == null)
        {
            Debug.LogWarning("Add order action button tplayer null");
            return null;
        }

        if(tplayer.isHumanPlayer > 0)
        {
            Order o = new Order(currentLockStepId + 1, tplayer.netPlayerNetid, 4, owningThingPermaId, furtherType, (byte)tbuttonType, 0, 0, null);
            AddOrder(o);
            return o;
        }
        else
        {
            Debug.LogWarning("Trying to add action-button order for non-human player");
            return null;
        }
    }

    void ApplyActionButtonOrder(Order o, Player tplayer)
    {
        if(tplayer == null)
        {
            Debug.LogWarning("Apply actionbuttonorder tplayer null");
        }

        int buttonType = o.b;
        int furtherType = o.i2;
        Thing owningThing = FindPlayerThing(tplayer, o.i1);

        if(owningThing == null && buttonType != 7 && buttonType != 8)
        {
            Debug.LogWarning("Apply actionbutton order: Owningthing null. o.i1 = " + o.i1);
        }
        net.AddLog("Applying action button order. Type: " + buttonType + " furthertype: " + furtherType + " owningthing: " + owningThing);
        switch(buttonType)
        {
            case 1://unload cargo
                Thing transportingThing = manageUI.FirstSelectedTransportWithThing(tplayer);
                if(transportingThing != null)
                {
                    transportingThing.UnLoadTransportingThing(1);
                }
                break;
            case 2://Cargo to grp 1
                if(manageUI.CanSelectCargo(owningThing) == 1)
                {
                    transportingThing = manageUI.FirstSelectedTransportWithThing(tplayer);
                    manageUI.SelectOne(transportingThing.transportingThing);
                }
                break;
            case 3://drop lives
                if(manageUI.CanDropExtraLives(owningThing) > 0)
                {
                    int createdSouls = 0;
                    // Every thing in the owning thing's circle gives up all its extra lives, each
                    // one spawning a thing of type 67 at its position for its own player; the
                    // price is charged once if at least one was spawned.
                    for(int i = 0; i < owningThing.circle.things.Count; i++)
                    {
                        Thing livesOwner = owningThing.circle.things[i];
                        for(int j = livesOwner.extraLives; j > 0; j--)
                        {
                            createdSouls = 1;
                            livesOwner.LooseExtraLife();
                            CreateCreateThingRequest(livesOwner.currentPos.x, livesOwner.currentPos.y,
                                livesOwner.manageContent.thingTypes[67], livesOwner.circle,
                                livesOwner.player, null, 0, 0, 0, "", 0, null, 0, 0, 0, 0, 0, null, null);
                        }
                    }
                    if(createdSouls == 1)
                    {
                        SpendResourcesList(tplayer, manageUI.GetPricesForActionButton(buttonType, owningThing, furtherType));
                    }
                }
                break;
            case 4://deconstruct
                if(owningThing == null)
                {
                    net.AddLog("Deconstruct owningthing null!");
                    break;
                }

                List<int> resourcesWithSomethingBackThisMuch = new List<int>();
                // Refund = hp * price / hpMax * deconstructRefundFactor / 1000, rounded down to a
                // multiple of 10, in long so hp * price cannot overflow: hp 500 of 600 with price
                // 200 gives 166, then 49, then 40. Only wood, food and gold are refunded.
                resourcesWithSomethingBackThisMuch.Add((int)((long)owningThing.hp * owningThing.thingType.prices[ResourceType.WOOD] / owningThing.hpMax * deconstructRefundFactor / 1000 / 10 * 10));
                resourcesWithSomethingBackThisMuch.Add((int)((long)owningThing.hp * owningThing.thingType.prices[ResourceType.FOOD] / owningThing.hpMax * deconstructRefundFactor / 1000 / 10 * 10));
                resourcesWithSomethingBackThisMuch.Add((int)((long)owningThing.hp * owningThing.thingType.prices[ResourceType.GOLD] / owningThing.hpMax * deconstructRefundFactor / 1000 / 10 * 10));

                tplayer.resources[ResourceType.WOOD] += resourcesWithSomethingBackThisMuch[ResourceType.WOOD];
                tplayer.resources[ResourceType.FOOD] += resourcesWithSomethingBackThisMuch[ResourceType.FOOD];
                tplayer.resources[ResourceType.GOLD] += resourcesWithSomethingBackThisMuch[ResourceType.GOLD];

                string flyingLabelString = "";
                // The label lists only the resources with a non-zero refund, using the same index
                // as the refund list.
                for(int i = 0; i < resourcesWithSomethingBackThisMuch.Count; i++)
                {
                    if(resourcesWithSomethingBackThisMuch[i] != 0)
                    {
                        flyingLabelString += manageContent.resourceTypes[i].name + ": "
                               + resourcesWithSomethingBackThisMuch[i] + " ";
                    }
                }
                manageUI.CreateFlyingLabel(owningThing.currentPos.x, owningThing.currentPos.y + 500, flyingLabelString, Color.white);
                generateMap.CreateParticlesInWorld(owningThing.currentPos, 1);
                owningThing.DestroyDetailed(null, null, 1, 0);
                net.AddLog("Finished appling action button order. Type: " + buttonType + " furthertype: " + furtherType + " owningthing: " + owningThing);
                break;
            case 5://repair
                if(manageUI.CanRepair(owningThing) == 1)
                {
                    SpendResourcesList(tplayer, manageUI.GetPricesForActionButton(buttonType, owningThing, furtherType));
                    // Heals by the missing amount, bringing hp to hpMax.
                    owningThing.GainHealth(owningThing.hpMax - owningThing.hp, 0);
                }
                break;
            case 6://upgrade
                if(owningThing == null)
                {
                    net.AddLog("Upgrade owningthing null!");
                }
                else if(tplayer == null)
                {
                    net.AddLog("Upgrade tplayer null!");
                }
                else
                {
                    net.AddLog("Starting upgrading " + owningThing.thingType.name);
                    if(manageUI.CanUpgrade(owningThing, tplayer) == 1)
                    {
                        // The upgrade itself happens in RefreshWorld through upgradeThings.
                        upgradeThings.Add(owningThing);
                    }
                    net.AddLog("Finished upgrading ");
                }
                break;
            case 7://technology
				// Research is checked, charged and granted in that order; owningThing may be null
				// for this button type.
				if(manageUI.CanResearch(furtherType, tplayer) == 1)
                {
                    manageAnalytics.TechResearched(manageContent.techTypes[furtherType]);
                    SpendResourcesList(tplayer, manageUI.GetPricesForActionButton(buttonType, owningThing, furtherType));
                    tplayer.GainTech(furtherType);
                }
                break;
        }
    }

    /// <summary>
    /// Linear search by perma id in the player's own things; returns null when no thing matches.
    /// </summary>
    public Thing FindPlayerThing(Player tplayer, int tpermaId)
    {
        for(int i = 0; i < tplayer.things.Count; i++)
        {
            if(tplayer.things[i].permaId == tpermaId)
            {
                return tplayer.things[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Single player without a fixed seed draws a new seed; otherwise multiplayerSeed is kept, so
    /// network participants start from the same value. Both generators start from that same seed.
    /// </summary>
    public void ResetSetSeed()
    {
        if(isNetworkGame <= 0 && multiplayerSeedIsFixed <= 0)
        {
            multiplayerSeed = (uint)(Mathf.RoundToInt(Random.Range(10000, 99999999)));
        }
        seed = multiplayerSeed;

        rnd = new RandomMT(seed);
        playerScriptRnd = new RandomMT(seed);
    }

    public CheckSum CheckSumOfGame()
    {
        return new CheckSum();
    }

    /// <summary>
    /// The list keeps growing, but one old entry per step is nulled: with history 2, once there are
    /// more than 52 entries, index Count - 51 is cleared, e.g. index 2 when Count is 53. Recent
    /// entries, which the replay check reads, stay.
    /// </summary>
    void DeleteOldCheckSums()
    {
        if(locallyControlledPlayer.checkSums.Count > checkSumHistoryLength + 50)
        {
            locallyControlledPlayer.checkSums[locallyControlledPlayer.checkSums.Count - (checkSumHistoryLength + 49)] = null;
        }
    }

    /// <summary>
    /// Scans players from the first non-passive id; the isHumanPlayer &gt;= 0 test also admits
    /// players whose flag is 0, so AI start circles count. Returns 9999999 when no start circle is
    /// set.
    /// </summary>
    public int DistanceToClosestHumanPlayerStartCircle(V2Int v2)
    {
        int closestDist = 9999999;

        for(int i = firstPlayerIdThatsHumanOrAI; i < players.Count; i++)
        {
            Player p = players[i];
            if(p.isHumanPlayer >= 0)
            {
                if(p.startCircle != null)
                {
                    int dist = V2Int.Distance(p.startCircle.currentPos, v2);
                    if(dist < closestDist)
                    {
                        closestDist = dist;
                    }
                }
                else
                {
                    Debug.LogWarning("Player " + p.id + " startcircle null, checkind distance to closet player start circle");
                }
            }
        }
        return closestDist;
    }

    /// <summary>
    /// Returns the first player with this network id, or null after logging.
    /// </summary>
    public Player PlayerWithNetId(int netidValue)
    {
        foreach(Player p in players)
        {
            if(p.netPlayerNetid == netidValue)
            {
                return p;
            }
        }
        net.AddLog("Playerwithnetid null");
        return null;
    }

    /// <summary>
    /// Uses playerScriptRnd instead of rnd, so shuffling for player scripts leaves the gameplay
    /// sequence unchanged.
    /// </summary>
    public List<Player> ListPlayersShuffledPlayerScript(List<Player> tplayers)
    {
        Player tPlayer;
        int swapIndex;
        for(int i = 0; i < tplayers.Count; i++)
        {
            tPlayer = tplayers[i];
            swapIndex = playerScriptRnd.Range(i, tplayers.Count);
            tplayers[i] = tplayers[swapIndex];
            tplayers[swapIndex] = tPlayer;
        }
        return tplayers;
    }

    /// <summary>
    /// Queues a spawn instead of creating it; the next create pass in RefreshWorld builds it. A
    /// null circle only triggers warnings and is still queued.
    /// </summary>
    public void CreateCreateThingRequest(int xx, int yy, ThingType tthingType, Circle tcircle, Player tplayer,
        WallPoint wallPoint, int ignoreFreePlaceFinding = 0, int wasBought = 0, int selectResultingThing = 0,
        string textBubbleText = "", int textBubbleDuration = 0, Thing addToThisThingsNoTargetSpawnedThings = null,
        int preLevelUpPermaId = 0, int makeBoss = 0, int usedUpResources = 0, int gainExtraLives = 0, int gainXp = 0,
        List<int> controlGroups = null, Traits traits = null, ThingType resourceThingType = null, int resourceAmount = 0)
    {
        if(tcircle == null)
        {
            Debug.LogWarning("Create creatething request: circle null");
        }
        CreateThingRequest tRequest = new CreateThingRequest(xx, yy, tthingType, tcircle, tplayer, wallPoint, ignoreFreePlaceFinding,
            wasBought, selectResultingThing, textBubbleText, textBubbleDuration, addToThisThingsNoTargetSpawnedThings,
            preLevelUpPermaId, makeBoss, usedUpResources, gainExtraLives, gainXp, controlGroups,
            traits, resourceThingType, resourceAmount);
        if(tRequest.circle == null)
        {
            Debug.LogWarning("Create creatething request after creating: circle null");
        }
        createThingRequests.Add(tRequest);
    }

    /// <summary>
    /// Does nothing unless runPlayerScripts is positive. Only the local human player runs a script,
    /// and only once its ignore step is reached; the shuffle works on a copy, so players keeps its
    /// order.
    /// </summary>
    void UpdatePlayerScrips()
    {
        if(runPlayerScripts <= 0)
        {
            return;
        }

		List<Player> listPlayers = new List<Player>(players);
        listPlayers = ListPlayersShuffledPlayerScript(listPlayers);
        foreach(Player tplayer in listPlayers)
        {
            if(tplayer.isHumanPlayer > 0 && tplayer == locallyControlledPlayer && tplayer.playerScriptIgnoreOrdersUntilGameStep <= currentGameStepId)
            {
                PlayerScriptUpdate(tplayer);
            }
        }
    }

    /// <summary>
    /// Blocks further runs until the next step, then at step 15 queues one buy of thing type 2 and
    /// up to 100 of type 0 in the start circle. The affordability check reserves nothing, so all
    /// 100 checks see the same amounts.
    /// </summary>
    void PlayerScriptUpdate(Player tplayer)
    {
        int i = 0;

        tplayer.playerScriptIgnoreOrdersUntilGameStep = currentGameStepId + 1;
        int stepid = currentGameStepId;
        if(stepid == 15)
        {
            BuyIfPossible(tplayer, tplayer.startCircle, 2);
            for(i = 0; i < 100; i++)
            {
                BuyIfPossible(tplayer, tplayer.startCircle, 0);
            }
        }
    }

    /// <summary>
    /// Queues a selection of this player's fighters in the circle.
    /// </summary>
    void SelectFightersInCircle(Player tplayer, Circle tcircle)
    {
        AddOrderSelect(tcircle.PlayerThingsInCircleFighters(tplayer), tplayer);
    }

    /// <summary>
    /// Queues a buy at the circle's current position only when the player owns the circle and can
    /// pay for one unit.
    /// </summary>
    void BuyIfPossible(Player tplayer, Circle tcircle, int ttypeId)
    {
        ThingType buyThing = manageContent.thingTypes[ttypeId];
        if(HasResourcesToBuy(tplayer, buyThing, 1) > 0 && tcircle.owner == tplayer)
        {
            AddOrderBuy(tcircle.currentPos.x, tcircle.currentPos.y, buyThing, tcircle, null, tplayer);
        }
    }

    void SendSelectedThingsToAttackThing(Player tplayer, Thing tthing)
    {
        AddOrderRightClickAThing(tthing, tplayer);
    }

    /// <summary>
    /// Appends at most the last 40 snapshots to locallog_ plus the session number, .txt, in the
    /// persistent data path, each after a newline; calling it twice appends overlapping entries
    /// again.
    /// </summary>
    public void SaveLocalLog()
    {
        net.AddLog("Saving locallog...");
        int i = Mathf.Max(0, localLog.Count - 40);
        for(; i < localLog.Count; i++)
        {
            File.AppendAllText(UnityEngine.Application.persistentDataPath + "/locallog_" + sessionRandomNumber + ".txt", System.Environment.NewLine + localLog[i]);
        }
        net.AddLog("Locallog is saved in " + UnityEngine.Application.persistentDataPath);
    }

    /// <summary>
    /// Adds one text snapshot per step: the step and lock step ids, a line per thing with position,
    /// target, first path point, xp and destroy flag, then every order. The list is not trimmed
    /// here.
    /// </summary>
    void UpdateLocalLog()
    {
        if(recordLocalLog <= 0)
        {
            return;
        }
        string localLogString = "";
        localLogString += "gst " + currentGameStepId + " lst " + currentLockStepId + System.Environment.NewLine;
        foreach(Thing t in allThings)
        {
            if(t != null)
            {
                // (-1, -1) and "-" mark a thing without a path or a target.
                V2Int v2 = new V2Int(-1, -1);
                string thingName = "-";
                if(t.targetThing != null)
                {
                    thingName = t.targetThing.thingType.name + "(pid: " + t.targetThing.permaId + ") ";
                }

                if(t.movementList.Count > 0)
                {
                    v2 = t.movementList[0];
                }

                localLogString += t.thingType.name + " pid " + t.permaId + " cpos: " + t.currentPos
                    + " targetth: " + thingName
                    + " mlist[0]: " + v2
                    + " xp " + t.xp + "/" + t.xpMax
                    + " HBD " + t.hasBeenDestroyed
                    + " prevThingPid " + t.preLevelUpThingPid + System.Environment.NewLine;
            }
            else
            {
                localLogString += "tthing null" + System.Environment.NewLine;
            }

        }

        localLogString += "orders" + System.Environment.NewLine;
        foreach(Order o in orders)
        {
            localLogString += "o: " + o.ToStringCustom() + System.Environment.NewLine;
        }

        localLog.Add(localLogString);
    }

    /// <summary>
    /// GetComponentsInChildren includes the root's own Transform, so trans is returned too when it
    /// carries the tag. Entries without the tag are removed in place, and the index advances only
    /// past a kept entry.
    /// </summary>
    public List<Transform> GetChildrenTransformsWithTag(Transform trans, string ttag)
    {
        List<Transform> trList = new List<Transform>(trans.GetComponentsInChildren<Transform>());
        int i = 0;
        while(i < trList.Count)
        {
            if(trList[i].tag != ttag)
            {
                trList.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        return trList;
    }

    /// <summary>
    /// Unlocks up to the hunt after the selected one, or stores the selected index again when it is
    /// already the last hunt.
    /// </summary>
    void UnlockNextMonsterHunt()
    {
        if(selectedMonsterHuntType != manageContent.monsterHuntTypes[manageContent.monsterHuntTypes.Count - 1])
        {
            SetLastUnlockedMonsterHunt(selectedMonsterHuntType.id + 1);
        }
        else
        {
            SetLastUnlockedMonsterHunt(selectedMonsterHuntType.id);
        }
    }

    /// <summary>
    /// Sums, over thing types, the created and destroyed counts times the larger of aiValue and
    /// richnessValue, divided by 10 per term: 3 created at value 25 add 75 / 10 = 7. It replaces
    /// score and leaves highScore as it is.
    /// </summary>
    public void CalculateScore(Player tplayer)
    {
        int total = 0;
        foreach(ThingType ttype in manageContent.thingTypes)
        {
            total += tplayer.thingsOfTypeCreatedEver[ttype.id] * Mathf.Max(ttype.aiValue, ttype.richnessValue) / 10;
            total += tplayer.thingsOfTypeFraggedEver[ttype.id] * Mathf.Max(ttype.aiValue, ttype.richnessValue) / 10;
        }

        score = total;
    }

    /// <summary>
    /// Persists both scores and unlocks every achievement whose threshold totalScoreEver has
    /// reached, so 12000 unlocks the first three.
    /// </summary>
    public void SetScores()
    {
        PlayerPrefs.SetInt("highScore", highScore);
        PlayerPrefs.SetInt("totalScore", totalScoreEver);
        if(totalScoreEver >= 1000)
        {
            steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.HUMBLE_BEGINNINGS));
        }
        if(totalScoreEver >= 5000)
        {
            steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.CONSIDERABLE_RENOWN));
        }
        if(totalScoreEver >= 10000)
        {
            steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.WEALTH_COLLECTION_SPECIALIST));
        }
        if(totalScoreEver >= 100000)
        {
            steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.WILD_WEALTH));
        }
        if(totalScoreEver >= 1000000)
        {
            steamStatsAndAchievements.UnlockAchievement(steamStatsAndAchievements.FindAchievementById(Achievement.GREED_MANAGEMENT_LORD));
        }
    }

    /// <summary>
    /// Finds the index of activeAIStrength and gives every discovering AI player that bonus in
    /// wood, food and gold: 1001 is index 3 and adds 2000 of each. An unlisted strength leaves the
    /// index at the list length, so activeAIStrength must be a listed value.
    /// </summary>
    void GiveAIBonusResources()
    {
        int aiLevel = 0;

        for(aiLevel = 0; aiLevel < aiDifficultyLevelMultipliers.Count; aiLevel++)
        {
            if(activeAIStrength == aiDifficultyLevelMultipliers[aiLevel])
            {
                break;
            }
        }

        foreach(Player tplayer in players)
        {
            if(tplayer.canDiscover > 0 && tplayer.isHumanPlayer <= 0)
            {
                tplayer.resources[ResourceType.WOOD] += aiDifficultyBonusResources[aiLevel];
                tplayer.resources[ResourceType.FOOD] += aiDifficultyBonusResources[aiLevel];
                tplayer.resources[ResourceType.GOLD] += aiDifficultyBonusResources[aiLevel];
            }
        }
    }

    /// <summary>
    /// Clears the lock flag and records the level in recentlyUnlockedItems only once; a repeated
    /// unlock changes nothing else.
    /// </summary>
    public void UnlockDifficultyLevel(int i)
    {
        difficultyLevelLocked[i] = 0;
        foreach(UnlockedItemData uid in recentlyUnlockedItems)
        {
            if(uid.difficultyLevelId == i)
            {
                return;
            }
        }
        UnlockedItemData ud = new UnlockedItemData();
        ud.difficultyLevelId = i;
        recentlyUnlockedItems.Add(ud);
    }

    /// <summary>
    /// The same pattern for AI difficulty levels.
    /// </summary>
    public void UnlockAiDifficultyLevel(int i)
    {
        aiDifficultyLevelLocked[i] = 0;
        foreach(UnlockedItemData uid in recentlyUnlockedItems)
        {
            if(uid.aiDifficultyLevelId == i)
            {
                return;
            }
        }
        UnlockedItemData ud = new UnlockedItemData();
        ud.aiDifficultyLevelId = i;
        recentlyUnlockedItems.Add(ud);
    }

    /// <summary>
    /// The same pattern for map sizes.
    /// </summary>
    public void UnlockMapSize(int i)
    {
        mapSizeLocked[i] = 0;
        foreach(UnlockedItemData uid in recentlyUnlockedItems)
        {
            if(uid.mapsizeId == i)
            {
                return;
            }
        }
        UnlockedItemData ud = new UnlockedItemData();
        ud.mapsizeId = i;
        recentlyUnlockedItems.Add(ud);
    }

    /// <summary>
    /// The same pattern for races, matched by reference.
    /// </summary>
    public void UnlockRace(Race r)
    {
        r.locked = 0;
        foreach(UnlockedItemData uid in recentlyUnlockedItems)
        {
            if(uid.race == r)
            {
                return;
            }
        }
        UnlockedItemData ud = new UnlockedItemData();
        ud.race = r;
        recentlyUnlockedItems.Add(ud);
    }

    /// <summary>
    /// The same pattern for monster hunts, matched by reference.
    /// </summary>
    public void UnlockMonsterHuntType(MonsterHuntType m)
    {
        m.locked = 0;
        foreach(UnlockedItemData uid in recentlyUnlockedItems)
        {
            if(uid.monsterHuntType == m)
            {
                return;
            }
        }
        UnlockedItemData ud = new UnlockedItemData();
        ud.monsterHuntType = m;
        recentlyUnlockedItems.Add(ud);
    }

    public void AddSteamAchievementToUnlockedThings(Achievement a)
    {
    }

    /// <summary>
    /// Matches any argument that contains "debug", also as part of a longer argument.
    /// </summary>
    void GetCommandLineArguments()
    {
        string[] args = System.Environment.GetCommandLineArgs();
        for(int i = 0; i < args.Length; i++)
        {
            if(args[i].Contains("debug"))
            {
                debugModeCE = 1;
            }
        }
    }

    public Race selectedRace;
    public int quickStart;
    private IntroVideo introVideo;
    /// <summary>
    /// Milliseconds of game time since StartGame.
    /// </summary>
    public int levelDuration;
    /// <summary>
    /// Holds a value from difficultyLevelMultipliers, not an index.
    /// </summary>
    public int difficulty;
    /// <summary>
    /// Side length of the circle grid, one of mapSizeSizes.
    /// </summary>
    public int mapSize;
    public Circle bossCircle;
    
    public int currentGameStepId;
    /// <summary>
    /// Reset by StartGame and read when orders are created and when ApplyTurnsOrders selects them.
    /// </summary>
    public int currentLockStepId;
    public int lastAssignedThingPermaId;

    public uint seed;

    /// <summary>
    /// The player controlled from this machine, set by CreatePlayers.
    /// </summary>
    public Player locallyControlledPlayer;
    public float cameraDistance;
    
    /// <summary>
    /// Milliseconds left until DeclareVictory, or -999 when no victory is pending.
    /// </summary>
    public int certainVictoryDelay;
    public string playerName;
    public MonsterHuntType selectedMonsterHuntType;
    public GameMode gameMode;
    public int victoryCondition;
    public int activePlayersNr;
    /// <summary>
    /// Holds a value from aiDifficultyLevelMultipliers, not an index.
    /// </summary>
    public int activeAIStrength;
    /// <summary>
    /// Overwritten by CalculateScore; Awake starts it at 10000.
    /// </summary>
    public int score = 0;
}
