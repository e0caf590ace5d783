using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CircleData
{
    public int id;
    public int x;
    public int y;
    public int terrainTypeId;
    public int difficulty;
    public int richness;
    public int ownerId;
    public int isVisible;
    public int contentIsCreated;
    public int hasEverBeenDiscovered;
    public int reUnDiscoverTimer;
    public int shortTimer;
    public List<int> hasBeenOwnedByPlayers = new List<int>();
    public List<int> maxThingsToSpawn = new List<int>();
    public List<int> thingsToSpawnCooldowns = new List<int>();
    public List<int> aiLastBattleEndedMoments = new List<int>();

    public CircleData(int tid)
    {
        id = tid;
    }

    public void Refresh()
    {
        General general = GameObject.Find("Manager").GetComponent<General>();
        Circle c = general.circles[id];
        x = c.currentPos.x;
        y = c.currentPos.y;
        terrainTypeId = c.terrainType.id;
        difficulty = c.difficulty;
        richness = c.richness;
        ownerId = general.players.IndexOf(c.owner);
        isVisible = c.isVisible;
        contentIsCreated = c.contentIsCreated;
        hasEverBeenDiscovered = c.hasEverBeenDiscovered;
        reUnDiscoverTimer = c.reUnDiscoverTimer;
        shortTimer = c.shortTimer;
        hasBeenOwnedByPlayers = new List<int>(c.hasBeenOwnedByPlayers);
        maxThingsToSpawn = new List<int>(c.maxThingsToSpawn);
        thingsToSpawnCooldowns = new List<int>(c.thingsToSpawnCooldowns);
        aiLastBattleEndedMoments = new List<int>(c.aiLastBattleEndedMoments);
    }
}
