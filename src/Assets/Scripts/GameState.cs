/*
 * Holds a snapshot of a match as plain public fields: level and camera settings, AI timer lists,
 * ten control groups of ids, and lists of thing, circle, arrow, connection and player data.
 * Nothing here computes or checks values, so keeping related lists in step is up to the code that
 * fills and reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Serializable with public fields lets Unity's serializer and JsonUtility write and read the
/// public fields below.
/// </summary>
[Serializable]
public class GameState
{
    public int levelDuration;
    /// <summary>
    /// Initialised to empty lists so a freshly constructed state has no null lists to guard against
    /// before filling.
    /// </summary>
    public List<int> startPositionsX = new List<int>();
    public List<int> startPositionsY = new List<int>();
    public List<int> aiUpdateTimers = new List<int>();
    public List<int> aiAttackTimers = new List<int>();
    public List<int> aiAttackTimerMaxs = new List<int>();
    public List<int> aiSlowActionTimers = new List<int>();
    public List<int> aiSlowActionTimerMaxs = new List<int>();
    /// <summary>
    /// Ten separate fields rather than a nested list, since Unity's serializer does not save a List
    /// of Lists.
    /// </summary>
    public List<int> controlGroup0Ids = new List<int>();
    public List<int> controlGroup1Ids = new List<int>();
    public List<int> controlGroup2Ids = new List<int>();
    public List<int> controlGroup3Ids = new List<int>();
    public List<int> controlGroup4Ids = new List<int>();
    public List<int> controlGroup5Ids = new List<int>();
    public List<int> controlGroup6Ids = new List<int>();
    public List<int> controlGroup7Ids = new List<int>();
    public List<int> controlGroup8Ids = new List<int>();
    public List<int> controlGroup9Ids = new List<int>();
    public List<ThingData> thingDatas = new List<ThingData>();
    public List<CircleData> circleDatas = new List<CircleData>();
    public List<ArrowData> arrowDatas = new List<ArrowData>();
    public List<ConnectionData> connectionDatas = new List<ConnectionData>();
    public List<PlayerData> playerDatas = new List<PlayerData>();
    public int difficulty;
    public int mapSize;
    public int bossCircleId;
    public float cameraDistance;
    public float cameraX;
    public float cameraY;
    public float cameraZ;
    public int certainVictoryDelay;
    public string playerName;
    public int victoryCondition;
    public int activePlayersNr;
    public int activeAIStrength;
    public int localControlledPlayerId;
    public int currentGameStepId;
    public int currentLockStepId;
    public int lastAssignedThingPermaId;
    public uint seed;
    public int selectedMonsterHuntTypeId;
    public int gameModeId;
    public int localControlledPlayerRaceId;
}
