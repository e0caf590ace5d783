/*
 * Writes the current match setup, the full order list and the local player's per-step checksums to
 * Replays/replay.ce with BinaryFormatter, and reads such a file back to replay the match. Loading
 * tears down the scene objects and the lists kept on General, restores seed, map and player
 * settings, restarts the game, and then hands it the saved orders and checksums. These steps run
 * in a fixed order: teardown, settings, StartGame, replay data. Replay is the serialized payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class ManageReplays : MonoBehaviour
{
    /// <summary>
    /// Set to 1 only while LoadReplay is rebuilding the game. A finally block resets it to 0 even
    /// if the rebuild throws.
    /// </summary>
    public int loadingIsInProgress;
    public int debugLastAction;
    public string fileName;

    public List<ThingData> thingDatas = new List<ThingData>();
    public List<CircleData> circleDatas = new List<CircleData>();
    public List<ArrowData> arrowDatas = new List<ArrowData>();
    public List<ConnectionData> connectionDatas = new List<ConnectionData>();
    public List<PlayerData> playerDatas = new List<PlayerData>();
    public List<string> lastreplayThingStrings = new List<string>();

    public List<string> loadedThingStrings = new List<string>();

    General general;
    GenerateMap generateMap;

    void Awake()
    {
        general = GetComponent<General>();
        generateMap = GetComponent<GenerateMap>();
        loadingIsInProgress = 0;
        debugLastAction = 0;
        fileName = "replay.ce";
    }


    /// <summary>
    /// Skips the whole save when general.autoSaveReplays is 0 or below. The path is relative to the
    /// process working directory, and File.Create overwrites any earlier replay with the same name.
    /// </summary>
    public void SaveReplay()
    {
        if (general.autoSaveReplays <= 0)
        {
            Debug.LogWarning("Saving replay is turned off atm");
            return;
        }
        Debug.Log("Saving Replay...");

        if (!Directory.Exists("Replays"))
        {
            Directory.CreateDirectory("Replays");
        }

        BinaryFormatter binaryFormatter = new BinaryFormatter();

        // Copies the orders and checksums into arrays, the form Replay stores.
        Order[] orders = new Order[general.orders.Count];
        for (int i = 0; i < general.orders.Count; i++)
        {
            orders[i] = general.orders[i];
        }

        CheckSum[] gameStepCheckSums = new CheckSum[general.locallyControlledPlayer.checkSums.Count];
        for (int i = 0; i < general.locallyControlledPlayer.checkSums.Count; i++)
        {
            gameStepCheckSums[i] = general.locallyControlledPlayer.checkSums[i];
        }



        // lastGameStep is stored as currentGameStepId + 1, so a game saved at step 499 records
        // 500.
        Replay replay = new Replay(general.seed, general.mapSize, general.difficulty, general.activeAIStrength, general.activePlayersNr, general.victoryCondition,
            general.currentGameStepId+1, orders, gameStepCheckSums);

        using (FileStream fileStream = File.Create("Replays/" + fileName))
        {
            binaryFormatter.Serialize(fileStream, replay);
        }
        Debug.Log("Successfully saved replay: " + fileName);
    }

    public void LoadReplay()
    {
        if (!Directory.Exists("Replays"))
        {
            Debug.LogWarning("Replays directory not existing");
            return;
        }
        Debug.Log("Loading Replay..");
        BinaryFormatter bf = new BinaryFormatter();
        // Type lookup during deserialization goes through SaveFileBinder instead of the
        // formatter's default resolution.
        bf.Binder = new SaveFileBinder();
        Replay ld;
        using (FileStream file = File.Open("Replays/" + fileName, FileMode.Open))
        {
            ld = (Replay)bf.Deserialize(file);
        }

        // Both flags are raised before teardown, so the teardown and the rebuild both run with
        // them already set.
        general.noMoreIntro = 1;
        loadingIsInProgress = 1;

        DestroyEverythingSavable();

        try
        {
            ReCreateEverythingFromReplay(ld);
        }
        finally
        {
            loadingIsInProgress = 0;
        }
        Debug.Log("Replay loaded successfully");
    }

    /// <summary>
    /// Object.Destroy takes effect only at the end of the frame, so the scene objects still exist
    /// after the General lists are cleared here. Connections and players only have their lists
    /// cleared.
    /// </summary>
    private void DestroyEverythingSavable()
    {
        general.manageUI.RemoveAllCreatedUI();
        general.manageUI.creatingThing.thingType = null;

        //Destroy all objects in the scene with tag "Thing"
        List<GameObject> thingGameObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("Thing"));
        if (thingGameObjects.Count <= 0)
        {
            Debug.Log("Destroying things. Things count: " + thingGameObjects.Count);
        }
        for (int i = 0; i < thingGameObjects.Count; i++)
        {
            Destroy(thingGameObjects[i]);
        }
        general.allThings.Clear();
        thingGameObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("Circle"));
        for (int i = 0; i < thingGameObjects.Count; i++)
        {
            Destroy(thingGameObjects[i]);
        }
        general.circles.Clear();
        thingGameObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));
        for (int i = 0; i < thingGameObjects.Count; i++)
        {
            Destroy(thingGameObjects[i]);
        }
        general.arrows.Clear();

        general.connections.Clear();

        general.players.Clear();
    }



    /// <summary>
    /// The seed, a fresh RandomMT, and the map, player and difficulty settings are all set before
    /// StartGame, so the new game starts from the saved setup. Map width and height both take the
    /// single saved mapSize. Orders and checksums are installed only after StartGame returns.
    /// </summary>
    private void ReCreateEverythingFromReplay(Replay d)
    {
        general.seed = d.seed;
        general.rnd = new RandomMT(general.seed);

        generateMap.mapWidth = d.mapSize;
        generateMap.mapHeight = d.mapSize;
        general.mapSize = d.mapSize;
        general.activePlayersNr = d.activePlayersNr;
        general.RefreshPlayersNr();
        general.difficulty = d.difficulty;
        general.victoryCondition = d.victoryCondition;
        general.activeAIStrength = d.activeAIStrength;
        general.manageUI.UpdateDifficultyName();

        general.noMoreIntro = 1;
        general.StartGame(0);

        general.isWatchingReplay = 1;
        general.replayLastGameStep = d.lastGameStep;

        // New lists are built from the arrays, so General can grow or change them without touching
        // the deserialized Replay.
        general.orders = new List<Order>(d.orders);
        general.gameStepCheckSumsFromReplay = new List<CheckSum>(d.gameStepCheckSums);
    }

}


/// <summary>
/// Marked Serializable so BinaryFormatter can write and read it. Every public field below becomes
/// part of the saved file.
/// </summary>
[Serializable]
public class Replay
{
    public uint seed;
    public int mapSize;
    public int difficulty;
    public int activeAIStrength;
    public int activePlayersNr;
    public int victoryCondition;
    /// <summary>
    /// One past the last game step id at save time, as written by SaveReplay.
    /// </summary>
    public int lastGameStep;
    public Order[] orders;
    public CheckSum[] gameStepCheckSums;


    public Replay(uint seed, int mapSize, int difficulty, int activeAIStrength, int activePlayersNr, int victoryCondition, int lastGameStep, 
        Order[] orders, CheckSum[] gameStepCheckSums)
    {
        this.seed = seed;
        this.mapSize = mapSize;
        this.difficulty = difficulty;
        this.activeAIStrength = activeAIStrength;
        this.activePlayersNr = activePlayersNr;
        this.victoryCondition = victoryCondition;
        this.lastGameStep = lastGameStep;
        this.orders = orders;
        this.gameStepCheckSums = gameStepCheckSums;
    }
    public void Refresh()
    {
        
    }
}
