/*
 * Player holds one faction's runtime state: strategy, race, icon and color chosen by id in the
 * constructor, plus counters and lock flags in lists indexed by resource, thing and tech type ids.
 * The constructor builds those lists from ManageContent, so their lengths match the content, and
 * fills them before writing starting resources. GainTech marks a tech researched, applies it to
 * owned things and triggers further unlocks, and CheckSumsUpToGameStep returns a window of
 * checksum history for network comparison. PlayerData is a serializable snapshot that Refresh
 * fills from the matching player in General.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player
{
    public Color color;
    public int id;
    public Sprite badge;

    public int strategyId; // Determines who runs it

    public int isVisible;
    public int canDiscover;
    public int minSpawnDistanceFromStart;
    public int isHumanPlayer;

    public List<Thing> things = new List<Thing>();
    public List<int> thingsOfType = new List<int>();
    public List<int> thingsOfTypeCreatedEver = new List<int>();
    public List<int> thingsOfTypeFraggedEver = new List<int>();

    public List<Circle> circles = new List<Circle>();

    public List<int> resources = new List<int>();
    public List<int> resourcesHarvestedEver = new List<int>();

    public List<Thing> netSelectedThings = new List<Thing>();

    public List<int> thingTypeHasBeenBuilt = new List<int>();
    public List<int> thingTypeIsLocked = new List<int>();

    public List<int> techTypeIsResearched = new List<int>();
    public List<int> techTypeIsLocked = new List<int>();

    /// <summary>
    /// Stays -1 for ids 0 to 3; ids 4 to 7 get 1 to 4.
    /// </summary>
    public int netPlayerNetid;

    public int playerScriptIgnoreOrdersUntilGameStep; // Ugly but works

    GameObject manager;
    General general;
    ManageContent manageContent;

    public Sprite icon;

    public int levelsGainedEver;

    public List<CheckSum> checkSums = new List<CheckSum>();
    public Circle startCircle;

    public Race race;

    public PlayerType playerType;

    public ThreadSafeList<SavedPath> savedPaths = new ThreadSafeList<SavedPath>();

    public Player(int tid)
    {
        manager = GameObject.FindGameObjectWithTag("Manager");

        general = manager.GetComponent<General>();
        manageContent = manager.GetComponent<ManageContent>();

        id = tid;

        strategyId = 0;
        isVisible = 0;
        canDiscover = 0;
        minSpawnDistanceFromStart = -1;
        isHumanPlayer = 0;
        netPlayerNetid = -1;
        startCircle = null;

        playerScriptIgnoreOrdersUntilGameStep = -1;

        race = manageContent.races[0];

        // playerTypes is indexed by id before the switch, so id must be a valid index there too.
        playerType = manageContent.playerTypes[id];

        /*0 Neutral - Monsters*/
        /*1 Human - Kingdom*/
        /*2 AI - Barbars*/
        /*3 AI - Bandits*/
        /*4 MP - PlayerName1*/
        /*5 MP- PlayerName2*/
        /*6 MP- PlayerName3*/
        /*7 MP - PlayerName4*/

        switch (id)
        {
            case 0: // Faction 0
                strategyId = 2;

                // Icon
                icon = manageContent.iconFactionMonsters;

                break;

            case 1: // Faction 1
                strategyId = 2;

                // Icon
                icon = manageContent.iconFactionKingdom;

                break;

            case 2: // Faction 2
                strategyId = 1;
                // Only id 2 gets a minimum spawn distance, 2.2 times the circle size in integer
                // math, e.g. 10 gives 22; every other id keeps -1.
                minSpawnDistanceFromStart = (general.circleSizeInNodes * 22 / 10);

                // Icon
                icon = manageContent.iconFactionBarbars;

                break;

            case 3: // Faction 3
                strategyId = 2;

                // Icon
                icon = manageContent.iconFactionBandits;

                break;

            case 4: // Mulltiplayer
                strategyId = 3;
                race = manageContent.races[1];
                canDiscover = 1;
                netPlayerNetid = 1; // can be anything above 0
                break;

            case 5: // Faction 4
                strategyId = 3;
                race = manageContent.races[3];
                // These factions start visible only when General's debugShowAIs is 1.
                if (general.debugShowAIs == 1) { isVisible = 1; }
                canDiscover = 1;
                netPlayerNetid = 2; // can be anything above 0
                // Icon
                icon = manageContent.iconFactionInvaders;
                break;

            case 6: // Faction 5
                strategyId = 3;
                race = manageContent.races[2];
                if (general.debugShowAIs == 1) { isVisible = 1; }
                canDiscover = 1;
                netPlayerNetid = 3; // can be anything above 0

                // Icon
                icon = manageContent.iconFactionCult;
                break;

            case 7: // Faction 6
                strategyId = 3;
                race = manageContent.races[1];
                if (general.debugShowAIs == 1) { isVisible = 1; }
                canDiscover = 1;
                netPlayerNetid = 4; // can be anything above 0

                // Icon
                icon = manageContent.iconFactionRebels;

                break;

            // An unknown id keeps the defaults set above and only gets the monsters icon.
            default:
                Debug.LogWarning("Player " + tid + " id invalid: " + id);
                // Icon
                icon = manageContent.iconFactionMonsters;
                break;
        }

        // The color is looked up by id, so playerColors needs an entry for every player id.
        color = GameObject.Find("Manager").GetComponent<ManageUI>().playerColors[id];

        levelsGainedEver = 0;

        // One zero per resource type, so resource type ids index these lists directly.
        for (int i = 0; i < manageContent.resourceTypes.Count; i++)
        {
            resources.Add(0);
            resourcesHarvestedEver.Add(0);
        }

        if (resources.Count <= 0)
        {
            Debug.LogError("player.resources.count <= 0");
        }

        // Starting amounts are written only after the lists are filled, since indexing an empty
        // list would throw.
        resources[ResourceType.WOOD] = general.startWood;
        resources[ResourceType.FOOD] = general.startFood;
        resources[ResourceType.GOLD] = general.startGold;

        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            thingsOfType.Add(0);
            thingsOfTypeCreatedEver.Add(0);
            thingsOfTypeFraggedEver.Add(0);
        }

        foreach (ThingType thingType in manageContent.thingTypes)
        {
            thingTypeHasBeenBuilt.Add(0);
            // A thing type with any unlock requirement starts locked; the tech loop below does the
            // same for techs.
            if (thingType.unlockRequirements.Count > 0) { thingTypeIsLocked.Add(1); }
            else { thingTypeIsLocked.Add(0); }
            
        }

        foreach (TechType techType in manageContent.techTypes)
        {
            techTypeIsResearched.Add(0);
            if (techType.unlockRequirements.Count > 0) { techTypeIsLocked.Add(1); }
            else { techTypeIsLocked.Add(0); }
        }
    }

    public void GainResource(int resourceTypeId, int tamount)
    {
        // The amount goes into both the current stock and the lifetime total, so a negative amount
        // lowers both.
        resources[resourceTypeId] += tamount;
        resourcesHarvestedEver[resourceTypeId] += tamount;
    }

    public void GainTech(int techTypeId)
    {
        // A tech already researched is ignored, so its effects and unlocks run once per tech.
        if (techTypeIsResearched[techTypeId] > 0)
        {
            return;
        }

        techTypeIsResearched[techTypeId] = 1;

        foreach (Thing t in things)
        {
            if (t != null)
            {
                // Only non-null things whose type lists this tech receive it.
                if (t.thingType.applicableTechs.Contains(manageContent.techTypes[techTypeId]))
                {
                    t.GainTechIfApplicable(manageContent.techTypes[techTypeId]);
                }
            }
        }

        general.UnLockTechsFromNewTech(this, manageContent.techTypes[techTypeId]);
    }

    public CheckSum[] CheckSumsUpToGameStep(int lastStepid)
    {
        // Returns game steps from lastStepid minus the history length up to lastStepid inclusive,
        // up to history length plus one entries: with a length of 10 and lastStepid 32 it gives
        // steps 22 to 32, and with lastStepid 4 steps 0 to 4. checkSums must already hold an entry
        // for lastStepid; null entries are kept and only warned about.
        int firstLockStepId = Mathf.Max(0, lastStepid - general.checkSumHistoryLength);
        List<CheckSum> latestSums = new List<CheckSum>();
        for (int i = firstLockStepId; i <= lastStepid; i++)
        {
            latestSums.Add(checkSums[i]);
            if (checkSums[i] == null)
            {
                Debug.LogWarning("Cheksumsuptogamestep checksums[ " + i + " ] = null");
            }
        }

        CheckSum[] finalArray = new CheckSum[latestSums.Count];
        for (int i = 0; i < latestSums.Count; i++)
        {
            finalArray[i] = latestSums[i];
        }
        return finalArray;
    }
}

[Serializable]
public class PlayerData
{
    public int id;
    public int levelsGainedEver;
    public int startCircleId;
    public List<int> resources = new List<int>();
    public List<int> resourcesHarvestedEver = new List<int>();
    public List<int> thingsOfTypeCreatedEver = new List<int>();
    public List<int> thingsOfTypeFraggedEver = new List<int>();
    public List<int> techTypeIsResearched = new List<int>();

    public PlayerData(int tid)
    {
        id = tid;
    }

    public void Refresh()
    {
        General general = GameObject.Find("Manager").GetComponent<General>();
        // Expects general.players to have an entry at this id.
        Player p = general.players[id];
        levelsGainedEver = p.levelsGainedEver;
        // IndexOf gives -1 when the player has no start circle or it is not in General's list.
        startCircleId = general.circles.IndexOf(p.startCircle);
        // The lists are assigned by reference, so the snapshot shares them with the player and
        // shows its later changes.
        resources = p.resources;
        resourcesHarvestedEver = p.resourcesHarvestedEver;
        thingsOfTypeCreatedEver = p.thingsOfTypeCreatedEver;
        thingsOfTypeFraggedEver = p.thingsOfTypeFraggedEver;
        techTypeIsResearched = p.techTypeIsResearched;
    }
}
