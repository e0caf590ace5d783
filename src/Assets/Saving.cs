using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class Saving : MonoBehaviour
{
    public int loadingIsInProgress;
    public string pathToLoad;
    public string quickSaveGameName;
    public string saveGameDirectory;
    public string fNameToSave;
    public FileInfo[] saveFileInfos = new FileInfo[0];

    General general;
    GenerateMap generateMap;
    ManageContent manageContent;
    ManageUI manageUI;

    void Awake()
    {
        general = GetComponent<General>();
        generateMap = GetComponent<GenerateMap>();
        manageContent = GetComponent<ManageContent>();
        manageUI = GetComponent<ManageUI>();
        loadingIsInProgress = 0;
        pathToLoad = string.Empty;
        fNameToSave = string.Empty;
        quickSaveGameName = "quicksave.sav";
        saveGameDirectory = Application.persistentDataPath + "/Saves";
    }

    public void GetListOfSaveGames()
    {
        if (!Directory.Exists(saveGameDirectory))
        {
            Directory.CreateDirectory(saveGameDirectory);
        }
        saveFileInfos = new DirectoryInfo(saveGameDirectory).GetFiles("*.sav");
        System.Array.Sort(saveFileInfos, (FileInfo a, FileInfo b) => string.CompareOrdinal(a.Name, b.Name));
    }

    public void Save(string fileName)
    {
        if (general.locallyControlledPlayer == null || general.circles.Count <= 0)
        {
            Debug.LogWarning("Nothing to save");
            return;
        }
        if (!Directory.Exists(saveGameDirectory))
        {
            Directory.CreateDirectory(saveGameDirectory);
        }

        GameState gs = new GameState();
        gs.levelDuration = general.levelDuration;
        foreach (V2Int p in general.startPositions)
        {
            gs.startPositionsX.Add(p.x);
            gs.startPositionsY.Add(p.y);
        }
        gs.aiUpdateTimers = new List<int>(general.ai.aiUpdateTimers);
        gs.aiAttackTimers = new List<int>(general.ai.aiAttackTimers);
        gs.aiAttackTimerMaxs = new List<int>(general.ai.aiAttackTimerMaxs);
        gs.aiSlowActionTimers = new List<int>(general.ai.aiSlowActionTimers);
        gs.aiSlowActionTimerMaxs = new List<int>(general.ai.aiSlowActionTimerMaxs);
        gs.controlGroup0Ids = ThingIds(manageUI.controlGroup0);
        gs.controlGroup1Ids = ThingIds(manageUI.controlGroup1);
        gs.controlGroup2Ids = ThingIds(manageUI.controlGroup2);
        gs.controlGroup3Ids = ThingIds(manageUI.controlGroup3);
        gs.controlGroup4Ids = ThingIds(manageUI.controlGroup4);
        gs.controlGroup5Ids = ThingIds(manageUI.controlGroup5);
        gs.controlGroup6Ids = ThingIds(manageUI.controlGroup6);
        gs.controlGroup7Ids = ThingIds(manageUI.controlGroup7);
        gs.controlGroup8Ids = ThingIds(manageUI.controlGroup8);
        gs.controlGroup9Ids = ThingIds(manageUI.controlGroup9);

        for (int i = 0; i < general.allThings.Count; i++)
        {
            if (general.allThings[i] != null)
            {
                ThingData td = new ThingData(i);
                td.Refresh();
                gs.thingDatas.Add(td);
            }
        }
        for (int i = 0; i < general.circles.Count; i++)
        {
            CircleData cd = new CircleData(i);
            cd.Refresh();
            gs.circleDatas.Add(cd);
        }
        for (int i = 0; i < general.arrows.Count; i++)
        {
            ArrowData ad = new ArrowData(i);
            ad.Refresh();
            gs.arrowDatas.Add(ad);
        }
        for (int i = 0; i < general.connections.Count; i++)
        {
            ConnectionData cod = new ConnectionData(i);
            cod.Refresh();
            gs.connectionDatas.Add(cod);
        }
        for (int i = 0; i < general.players.Count; i++)
        {
            PlayerData pd = new PlayerData(i);
            pd.Refresh();
            gs.playerDatas.Add(pd);
        }

        gs.difficulty = general.difficulty;
        gs.mapSize = general.mapSize;
        gs.bossCircleId = general.circles.IndexOf(general.bossCircle);
        gs.cameraDistance = general.cameraDistance;
        gs.cameraX = Camera.main.transform.position.x;
        gs.cameraY = Camera.main.transform.position.y;
        gs.cameraZ = Camera.main.transform.position.z;
        gs.certainVictoryDelay = general.certainVictoryDelay;
        gs.playerName = general.playerName;
        gs.victoryCondition = general.victoryCondition;
        gs.activePlayersNr = general.activePlayersNr;
        gs.activeAIStrength = general.activeAIStrength;
        gs.localControlledPlayerId = general.players.IndexOf(general.locallyControlledPlayer);
        gs.currentGameStepId = general.currentGameStepId;
        gs.currentLockStepId = general.currentLockStepId;
        gs.lastAssignedThingPermaId = general.lastAssignedThingPermaId;
        gs.seed = general.seed;
        gs.selectedMonsterHuntTypeId = manageContent.monsterHuntTypes.IndexOf(general.selectedMonsterHuntType);
        gs.gameModeId = manageContent.gameModes.IndexOf(general.gameMode);
        gs.localControlledPlayerRaceId = general.locallyControlledPlayer.race.id;

        BinaryFormatter binaryFormatter = new BinaryFormatter();
        using (FileStream fileStream = File.Create(saveGameDirectory + "/" + fileName))
        {
            binaryFormatter.Serialize(fileStream, gs);
        }
        general.manageAnalytics.LevelSaved();
        Debug.Log("Saved game: " + fileName);
    }

    public void Load(string path)
    {
        if (!File.Exists(path))
        {
            Debug.LogWarning("Save game not found: " + path);
            return;
        }
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        binaryFormatter.Binder = new SaveFileBinder();
        GameState gs;
        using (FileStream fileStream = File.Open(path, FileMode.Open))
        {
            gs = (GameState)binaryFormatter.Deserialize(fileStream);
        }

        // The map is generated again from the saved seed and settings, then the saved state replaces what changed.
        general.difficulty = gs.difficulty;
        general.mapSize = gs.mapSize;
        general.victoryCondition = gs.victoryCondition;
        general.activePlayersNr = gs.activePlayersNr;
        general.RefreshPlayersNr();
        general.activeAIStrength = gs.activeAIStrength;
        general.gameMode = manageContent.gameModes[gs.gameModeId];
        general.selectedMonsterHuntType = manageContent.monsterHuntTypes[gs.selectedMonsterHuntTypeId];
        general.selectedRace = manageContent.races[gs.localControlledPlayerRaceId];
        general.playerName = gs.playerName;
        general.seed = gs.seed;
        general.rnd = new RandomMT(gs.seed);
        general.playerScriptRnd = new RandomMT(gs.seed);
        general.noMoreIntro = 1;
        general.StartGame(0);

        loadingIsInProgress = 1;

        foreach (Thing t in new List<Thing>(general.allThings))
        {
            if (t != null)
            {
                t.DestroySimple(null, 1);
                Destroy(t.gameObject);
            }
        }
        general.allThings.Clear();
        general.createThingRequests.Clear();

        general.bossCircle = null;
        if (gs.bossCircleId >= 0)
        {
            general.bossCircle = general.circles[gs.bossCircleId];
        }
        for (int i = 0; i < gs.startPositionsX.Count && i < general.startPositions.Count; i++)
        {
            general.startPositions[i] = new V2Int(gs.startPositionsX[i], gs.startPositionsY[i]);
        }
        if (gs.connectionDatas.Count != general.connections.Count)
        {
            Debug.LogWarning("Loaded map has " + general.connections.Count + " connections, the save " + gs.connectionDatas.Count);
        }

        foreach (PlayerData pd in gs.playerDatas)
        {
            Player p = general.players[pd.id];
            p.levelsGainedEver = pd.levelsGainedEver;
            p.resources = new List<int>(pd.resources);
            p.resourcesHarvestedEver = new List<int>(pd.resourcesHarvestedEver);
            if (pd.startCircleId >= 0)
            {
                p.startCircle = general.circles[pd.startCircleId];
            }
            for (int j = 0; j < pd.techTypeIsResearched.Count; j++)
            {
                if (pd.techTypeIsResearched[j] > 0)
                {
                    p.GainTech(j);
                }
            }
        }

        foreach (CircleData cd in gs.circleDatas)
        {
            Circle c = general.circles[cd.id];
            if (c.terrainType.id != cd.terrainTypeId)
            {
                c.terrainType = manageContent.terrainTypes[cd.terrainTypeId];
                c.RefreshWithTerrainType();
            }
            c.difficulty = cd.difficulty;
            c.richness = cd.richness;
            c.contentIsCreated = cd.contentIsCreated;
            c.hasEverBeenDiscovered = cd.hasEverBeenDiscovered;
            c.RefreshOwnerAndTheAIValue(general.players[cd.ownerId]);
            c.maxThingsToSpawn = new List<int>(cd.maxThingsToSpawn);
            c.thingsToSpawnCooldowns = new List<int>(cd.thingsToSpawnCooldowns);
            c.aiLastBattleEndedMoments = new List<int>(cd.aiLastBattleEndedMoments);
        }

        Dictionary<int, Thing> loadedThings = new Dictionary<int, Thing>();
        foreach (ThingData td in gs.thingDatas)
        {
            Circle c = general.circles[td.circleId];
            WallPoint wallPoint = null;
            if (td.wallPointCircleAreaToSplit >= 0)
            {
                wallPoint = c.wallPoints[td.wallPointCircleAreaToSplit];
            }
            Thing t = generateMap.CreateThing(td.x, td.y, manageContent.thingTypes[td.thingTypeId], c, general.players[td.playerId], wallPoint, 1, 0);
            loadedThings[td.id] = t;

            t.traitHpMaxFactor = td.traitHpMaxFactor;
            t.traitXpMaxFactor = td.traitXpMaxFactor;
            t.traitDamageFactor = td.traitDamageFactor;
            t.traitRegenFactor = td.traitRegenFactor;
            t.traitProfitFactor = td.traitProfitFactor;
            t.traitFireDamageFactor = td.traitFireDamageFactor;
            t.traitFreezeFactorFactor = td.traitFreezeFactorFactor;
            t.traitPoisonDamageFactor = td.traitPoisonDamageFactor;
            t.traitTerrainPenaltyFactor = td.traitTerrainPenaltyFactor;
            t.ApplyTraitEffects();

            t.hp = td.hp;
            t.xp = td.xp;
            t.extraLives = td.extraLives;
            if (td.isBoss > 0)
            {
                t.MakeBoss();
            }
            t.permaId = td.permaId;
            t.vspeed = td.vspeed;
            t.hspeed = td.hspeed;
            t.facingDirection = td.facingDirection;
            t.visualRotation = td.visualRotation;
            t.visualScale = td.visualScale;
            t.targetVisualScale = td.targetVisualScale;
            t.resourceAmountTotal = td.resourceAmountTotal;
            if (td.carringResourceTypeId >= 0)
            {
                t.carringResourceType = manageContent.resourceTypes[td.carringResourceTypeId];
                t.carringResourceAmount = td.carringResourceAmount;
                t.ShowCarringResource(t.carringResourceType.icon);
            }
            t.preferredResource = manageContent.resourceTypes[td.preferredResourceId];
            t.ignoreTargetSeekingUntilStop = td.ignoreTargetSeekingUntilStop;
            t.coolDown = td.coolDown;
            t.nonFightActivityCoolDown = td.nonFightActivityCoolDown;
            t.regenCoolDown = td.regenCoolDown;
            t.moveAgainToTargetTimer = td.moveAgainToTargetTimer;
            t.seekTargetTimer = td.seekTargetTimer;
            t.movementList.Clear();
            for (int j = 0; j < td.movementListX.Count; j++)
            {
                t.movementList.Add(new V2Int(td.movementListX[j], td.movementListY[j]));
            }
            t.poisonDuration = td.poisonDuration;
            t.poisonDps = td.poisonDps;
            t.burnDuration = td.burnDuration;
            t.burnDps = td.burnDps;
            t.freezeDuration = td.freezeDuration;
            t.freezeFactor = td.freezeFactor;
            t.beingKnockedBack = td.beingKnockedBack;
            t.knockBackTargetPos = new V2Int(td.knockBackTargetPosX, td.knockBackTargetPosY);
            t.haveBeenStandingTime = td.haveBeenStandingTime;
            t.sleepingUntil = td.sleepingUntil;
            t.passiveIncomeCoolDown = td.passiveIncomeCoolDown;
            t.certainPosIsSet = td.certainPosIsSet;
            if (td.certainPosIsSet > 0)
            {
                t.certainPos = new V2Int(td.certainPosX, td.certainPosY);
            }
            if (td.seekTargetsInConnectedCircleId >= 0)
            {
                t.seekTargetsInConnectedCircle = general.circles[td.seekTargetsInConnectedCircleId];
            }
            if (td.playerThatAppliedBurnOrPoisonId >= 0)
            {
                t.playerThatAppliedBurnOrPoison = general.players[td.playerThatAppliedBurnOrPoisonId];
            }
            t.idleTime = td.idleTime;
            t.extraLevelsGained = td.extraLevelsGained;
            t.UpdateHealthBar();
            t.UpdateXpBar();
            t.UpdateVisualsByFreezeEtc();
        }
        foreach (ThingData td in gs.thingDatas)
        {
            Thing t = loadedThings[td.id];
            t.targetThing = LoadedThing(loadedThings, td.targetThingId);
            t.preferredTargetThing = LoadedThing(loadedThings, td.preferredTargetThingId);
            t.lastThingThatAppliedPoison = LoadedThing(loadedThings, td.lastThingThatAppliedPoisonId);
            t.lastThingThatAppliedBurn = LoadedThing(loadedThings, td.lastThingThatAppliedBurnId);
            foreach (int id in td.noTargetSpawnedThingsIds)
            {
                Thing spawned = LoadedThing(loadedThings, id);
                if (spawned != null)
                {
                    t.noTargetSpawnedThings.Add(spawned);
                }
            }
        }

        foreach (PlayerData pd in gs.playerDatas)
        {
            Player p = general.players[pd.id];
            p.thingsOfTypeCreatedEver = new List<int>(pd.thingsOfTypeCreatedEver);
            p.thingsOfTypeFraggedEver = new List<int>(pd.thingsOfTypeFraggedEver);
            for (int j = 0; j < p.thingsOfTypeCreatedEver.Count; j++)
            {
                if (p.thingsOfTypeCreatedEver[j] > 0 && p.thingTypeHasBeenBuilt[j] == 0)
                {
                    p.thingTypeHasBeenBuilt[j] = 1;
                    general.UnLockThingsFromNewThing(p, manageContent.thingTypes[j]);
                }
            }
        }

        foreach (CircleData cd in gs.circleDatas)
        {
            Circle c = general.circles[cd.id];
            if (cd.isVisible > 0 && c.isVisible <= 0)
            {
                c.Discover(1);
            }
            else if (cd.isVisible <= 0 && c.isVisible > 0)
            {
                c.UnDiscover();
            }
            c.RefreshOwnerAndTheAIValue(general.players[cd.ownerId]);
            c.hasBeenOwnedByPlayers = new List<int>(cd.hasBeenOwnedByPlayers);
            c.reUnDiscoverTimer = cd.reUnDiscoverTimer;
            c.shortTimer = cd.shortTimer;
        }
        general.RefreshPlayerCircles();

        general.levelDuration = gs.levelDuration;
        general.currentGameStepId = gs.currentGameStepId;
        general.currentLockStepId = gs.currentLockStepId;
        general.lastAssignedThingPermaId = gs.lastAssignedThingPermaId;
        general.certainVictoryDelay = gs.certainVictoryDelay;

        LoadControlGroup(manageUI.controlGroup0, gs.controlGroup0Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup1, gs.controlGroup1Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup2, gs.controlGroup2Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup3, gs.controlGroup3Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup4, gs.controlGroup4Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup5, gs.controlGroup5Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup6, gs.controlGroup6Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup7, gs.controlGroup7Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup8, gs.controlGroup8Ids, loadedThings);
        LoadControlGroup(manageUI.controlGroup9, gs.controlGroup9Ids, loadedThings);

        if (gs.aiUpdateTimers.Count == general.ai.aiUpdateTimers.Count)
        {
            general.ai.aiUpdateTimers = new List<int>(gs.aiUpdateTimers);
            general.ai.aiAttackTimers = new List<int>(gs.aiAttackTimers);
            general.ai.aiAttackTimerMaxs = new List<int>(gs.aiAttackTimerMaxs);
            general.ai.aiSlowActionTimers = new List<int>(gs.aiSlowActionTimers);
            general.ai.aiSlowActionTimerMaxs = new List<int>(gs.aiSlowActionTimerMaxs);
        }

        general.cameraDistance = gs.cameraDistance;
        manageUI.cameraMoves.cameraDistanceTarget = -1;
        Camera.main.transform.position = new Vector3(gs.cameraX, gs.cameraY, gs.cameraZ);

        manageUI.UpdateResourceShowing();
        loadingIsInProgress = 0;
        general.manageAnalytics.LevelLoaded();
        Debug.Log("Loaded game: " + path);
    }

    List<int> ThingIds(List<Thing> things)
    {
        List<int> ids = new List<int>();
        foreach (Thing t in things)
        {
            if (t != null)
            {
                ids.Add(general.allThings.IndexOf(t));
            }
        }
        return ids;
    }

    Thing LoadedThing(Dictionary<int, Thing> loadedThings, int id)
    {
        Thing t;
        if (id >= 0 && loadedThings.TryGetValue(id, out t))
        {
            return t;
        }
        return null;
    }

    void LoadControlGroup(List<Thing> controlGroup, List<int> ids, Dictionary<int, Thing> loadedThings)
    {
        controlGroup.Clear();
        foreach (int id in ids)
        {
            Thing t = LoadedThing(loadedThings, id);
            if (t != null)
            {
                controlGroup.Add(t);
            }
        }
    }
}

// Lets a save or replay file name only the types the game writes into one (its save and replay data and the lists
// of them; arrays are bound by their element type), so that loading a file from elsewhere builds no other object.
public class SaveFileBinder : SerializationBinder
{
    static readonly HashSet<Type> savedTypes = new HashSet<Type> {
        typeof(GameState), typeof(ThingData), typeof(CircleData), typeof(ArrowData), typeof(ConnectionData), typeof(PlayerData),
        typeof(List<int>), typeof(List<ThingData>), typeof(List<CircleData>), typeof(List<ArrowData>), typeof(List<ConnectionData>), typeof(List<PlayerData>),
        typeof(Replay), typeof(Order), typeof(CheckSum) };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !savedTypes.Contains(type))
        {
            throw new SerializationException("Not a type of a save or replay: " + typeName);
        }
        return type;
    }
}
