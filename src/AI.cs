using System.Collections.Generic;
using UnityEngine;

public class AI : MonoBehaviour {

    public General general;
    public GenerateMap generateMap;
    public ManageContent manageContent;
    public ManageUI manageUI;

    int updateTimerMax;
    float startDone;
    int timeBeforeFirstAttack;
    int attackFrequencyFactor;
    public int sentAttacks;
    public int maxAttacks;
    public int removeOneSentAttackTimer;
    public int removeOneSentAttackTimerMax;
    public int timeOfLastAttack;

    public List<int> aiUpdateTimers = new List<int>();
    public List<int> aiAttackTimers = new List<int>();
    public List<int> aiAttackTimerMaxs = new List<int>();

    public Dictionary<int, List<Circle>> targetCircles = new Dictionary<int, List<Circle>>();
    public List<Circle> mainGatherCircles = new List<Circle>();
    public List<Circle> mainSafeCircles = new List<Circle>();

    public List<int> aiSlowActionTimers = new List<int>();
    public List<int> aiSlowActionTimerMaxs = new List<int>();

    void Awake(){
        general = GetComponent<General>();
        generateMap = general.generateMap;
        manageContent = general.manageContent;
        manageUI = general.manageUI;

        updateTimerMax = 1000;//1000
        startDone = 0;
        timeBeforeFirstAttack = 250000;
        attackFrequencyFactor = 2000;//2000

        removeOneSentAttackTimerMax = 20000;//20000
    }

    public void CleanLastGameAI(){
        aiUpdateTimers.Clear();
        aiSlowActionTimers.Clear();
        aiSlowActionTimerMaxs.Clear();
        aiAttackTimers.Clear();
        aiAttackTimerMaxs.Clear();

        targetCircles.Clear();
        mainGatherCircles.Clear();
        mainSafeCircles.Clear();
    }

    public void StartAIs()
    {
        CleanLastGameAI();

        startDone = 1;

        sentAttacks = 0;
        timeOfLastAttack = 0;
        removeOneSentAttackTimer = -999;

        maxAttacks = Mathf.Max(1,general.difficulty * 1200 / 1000 / 1000);
        if (general.difficulty <= general.difficultyLevelMultipliers[1])
        {
            maxAttacks = 1;
        }

        foreach (Player player in general.players)
        {
            aiUpdateTimers.Add(general.rnd.Range(1,10*updateTimerMax)/10);
            aiAttackTimers.Add(0);
            aiAttackTimerMaxs.Add(0);

            aiSlowActionTimers.Add(0);
            aiSlowActionTimerMaxs.Add(-1);
                       
            targetCircles.Add(player.id,new List<Circle>());
            mainGatherCircles.Add(null);
            mainSafeCircles.Add(null);
            
            switch (player.strategyId) {
            case 0:
                // passive
                BasicPassiveAwake(player.id);
                break;
            case 1:
                // basic agressive
                BasicAgressiveAwake(player.id);
                break;
            case 2:
                // basic standard
                BasicStandardAwake(player.id);
                break;
            case 3:
                // expanding
                FairExpandingAwake(player.id);
                break;
            }
        }
    }

    public void CustomUpdate()
    {
        if (startDone != 1)
        {
            return;
        }

        if (general.isPaused > 0)
        {
            return;
        }

        if (removeOneSentAttackTimer != -999)
        {
            removeOneSentAttackTimer -= general.dTime;
            if (removeOneSentAttackTimer <= 0)
            {
                sentAttacks -= 1;
                if (sentAttacks <= 0)
                {
                    removeOneSentAttackTimer = -999;
                    sentAttacks = 0;
                }
                else
                {
                    removeOneSentAttackTimer = removeOneSentAttackTimerMax;
                }
            }
        }

        for (int i = 0; i < general.players.Count; i++)
        {
            aiUpdateTimers[i] -= general.dTime;
            aiSlowActionTimers[i] -= general.dTime;
            if (aiUpdateTimers[i] <= 0)
            {
                aiUpdateTimers[i] = updateTimerMax;
                aiAttackTimers[i] -= updateTimerMax;
                if (general.players[i].isHumanPlayer <= 0)
                {
                    switch (general.players[i].strategyId) {
                    case 0:
                        // passive
                        break;
                    case 1:
                        // basic agressive
                        BasicAgressiveUpdate(i);
                        break;
                    case 2:
                        // basic conservative
                        BasicConservativeUpdate(i);
                        break;
                    case 3:
                        // newest fair strategy
                        FairExpandingUpdate(i);
                        break;
                    }


                }
            }
        }

    }
    //---------------------------------------------------------------------------

    void BasicPassiveAwake(int i)
    {
        aiAttackTimerMaxs[i] = -1;
        aiSlowActionTimerMaxs[i] = -1;
    }

    void BasicAgressiveAwake(int i)
    {
        aiAttackTimerMaxs[i] = (24 * (1500 + general.rnd.Range(0, 500)) * attackFrequencyFactor / 1000) ;//24
        if (general.difficulty <= general.difficultyLevelMultipliers[1])
        {
            aiAttackTimerMaxs[i] = (aiAttackTimerMaxs[i] * 1500 / 1000);
        }
        aiSlowActionTimerMaxs[i] = -1;
    }
    void BasicStandardAwake(int i)
    {
        aiAttackTimerMaxs[i] = 45 * (1500 + general.rnd.Range(0, 500)) * attackFrequencyFactor / 1000;
        if (general.difficulty <= general.difficultyLevelMultipliers[1])
        {
            aiAttackTimerMaxs[i] = (aiAttackTimerMaxs[i] * 1500 / 1000);
        }
        aiSlowActionTimerMaxs[i] = -1;  
    }

    void FairExpandingAwake(int i)
    {
        aiAttackTimerMaxs[i] = -1;
        aiSlowActionTimerMaxs[i] = Mathf.RoundToInt(5000/Mathf.Pow(general.activeAIStrength/1000f, 1.4f));
        RefreshTargetableCircles(general.players[i]);
        SelectMainGatherCircle(general.players[i]);
        SelectMainSafeCircle(general.players[i]);
    }
    //----------------------------------------------------------------------------------------------------
    void BasicAgressiveUpdate(int i)
    {
        if ((sentAttacks < maxAttacks)&&
            (general.levelDuration > timeBeforeFirstAttack*1000/Mathf.Min(2000,general.difficulty)) &&
            (aiAttackTimers[i] <= 0))
        {
            aiAttackTimers[i] = aiAttackTimerMaxs[i];
            
            foreach (Circle circle in general.circles)
            {
                if (general.rnd.Range(0, 10) <= 4 && circle.owner == general.players[i] &&
                    circle.terrainType.everyBodySleepsInitially <= 0 && 
                    circle != general.bossCircle &&
                    circle.HasNoHostiles(general.players[i]) == 1 &&
                    circle.HasPlayersThings(general.players[i]) == 1)
                {
                    Circle goToCircle = circle.ConnectedHostileEverDiscoveredCircleRandomDeterministic();
                    if (goToCircle == null)
                    {
                        goToCircle = circle.ConnectedFriendlyEverDiscoveredCircleRandomDeterministic();
                    }
                    if ((goToCircle != null) && (goToCircle != general.bossCircle))
                    {
                        SendCircleToAttackCircle(circle, goToCircle, general.players[i],0);
                        sentAttacks += 1;
                        timeOfLastAttack = general.levelDuration;
                        if (removeOneSentAttackTimer == -999)
                        {
                            removeOneSentAttackTimer = removeOneSentAttackTimerMax;
                        }
                        if (sentAttacks >= maxAttacks)
                        {
                            break;
                        }
                    }
                }
            }
        }

        if (aiSlowActionTimers[i] <= 0)
        {
            aiSlowActionTimers[i] = aiSlowActionTimerMaxs[i];
           
        }

    }
    void BasicConservativeUpdate(int i)
    {
        BasicAgressiveUpdate(i);
    }


    void FairExpandingUpdate(int i)
    {
        Player p = general.players[i];
        RefreshTargetableCircles(p);
        Circle gatherCircle = SelectMainGatherCircle(p);
        Circle safeCircle = SelectMainSafeCircle(p);

        int thingsCountLimit = 200;
        if(general.activeAIStrength<1 && general.rnd.Range(0,Mathf.RoundToInt(10*Mathf.Min(7,1/general.activeAIStrength)))/10>1)
        {
            return;
        }

        BuildHealerInSafeCircleIfNeeded(p);

        List<Circle> circlesSortedByFoodPotency = new List<Circle>(p.circles);
        circlesSortedByFoodPotency.Sort((Circle c1, Circle c2) => (c2.terrainType.aiFoodPotency.CompareTo(c1.terrainType.aiFoodPotency)));
        foreach (Circle circle in circlesSortedByFoodPotency)
        {
            if (CircleIsSafe(p, circle, Mathf.Min(5000, p.circles.Count * 1000)) > 0)
            {
                if (circle.IsValidForBuyingForPlayer(p, null) > 0)
                {
                    BuildStoreHouseInCircleIfNeeded(p, circle);
                    if (p.things.Count < thingsCountLimit - 50)
                    {
                        BuildWorkersInCircleIfNeeded(p, circle);
                    }
                    if (p.things.Count < thingsCountLimit - 40)
                    {
                        BuildFarmsInCircleIfNeeded(p, circle);
                    }
                }
            }
        }
        foreach (Circle circle in p.circles)
        {
            if (CircleIsSafe(p, circle, Mathf.Min(5000, p.circles.Count * 1000)) <= 0)
            {
                foreach (Circle friendlyCircle in circle.connectedCircles)
                {
                    if (CircleIsSafe(p, friendlyCircle, Mathf.Min(5000,p.circles.Count * 1000)) > 0)
                    {
                        RetreatWorkersFromDangerousCircle(p, circle, friendlyCircle);
                    }
                }
            }

            if (circle.HasNoHostiles(p) == 0)
            {
                RetreatReasonableThingToClosestOurCircle(p, circle);
            }

            if (mainSafeCircles[p.id] != null)
            {
                RetreatReasonableThingsToSafeCircle(p, circle);
            }

        }

        if (p.things.Count < thingsCountLimit && gatherCircle != null)
        {
            if (general.HasResourcesToBuy(p, manageContent.thingTypes[ConstantsAndTools.WORKER], 1) > 0 ||
                (p.thingsOfType[ConstantsAndTools.WORKER] + p.thingsOfType[45] > 20 && p.thingsOfType[ConstantsAndTools.WORKER] + p.thingsOfType[45] > 0.7 * p.things.Count))
            {
                if(p.thingsOfType[124]< Mathf.Max(2,p.circles.Count/2) && p.things.Count - p.thingsOfType[ConstantsAndTools.WORKER] - p.thingsOfType[45]>20 &&
                    general.HasResourcesToBuy(p, manageContent.thingTypes[124], 1) > 0)
                {
                    foreach (Circle circle in p.circles)
                    {
                        if (circle.HasNoHostiles(p) > 0 && circle.IsValidForBuyingForPlayer(p,manageContent.thingTypes[124]) > 0)
                        {
                            generateMap.Buy(circle.currentPos.x, circle.currentPos.y, manageContent.thingTypes[124], circle, null, p);
                        }
                    }
                }

                if (p.things.Count - p.thingsOfType[ConstantsAndTools.WORKER] - p.thingsOfType[45] > 20)
                {
                    foreach (TechType tech in manageContent.techTypes)
                    {
                        if (general.manageUI.CanResearch(tech.id, p) > 0)
                        {
                            general.SpendResourcesList(p, tech.prices);
                            p.GainTech(tech.id);
                        }
                    }
                }

                ThingType thingTypeToBuild = ChooseBuildableAgressiveThingType(p, gatherCircle);
                if (thingTypeToBuild != null)
                {
                    generateMap.Buy(gatherCircle.currentPos.x, gatherCircle.currentPos.y, thingTypeToBuild, gatherCircle, null, p);
                }
            }
        }

        if (aiSlowActionTimers[i] <= 0)
        {
            aiSlowActionTimers[i] = aiSlowActionTimerMaxs[i];
            if (gatherCircle != null && targetCircles[p.id][0] != null)
            {
                foreach (Circle sendCircle in p.circles)
                {
                    if(sendCircle.HasNoHostiles(general.players[i]) == 1 && 
                       sendCircle.HasPlayersThings(general.players[i]) == 1 &&
                       sendCircle != gatherCircle)
                    {
                        SendCircleToAttackCircle(sendCircle, gatherCircle, general.players[i], 1);
                    }
                }

                if (gatherCircle.HasNoHostiles(general.players[i]) > 0 && gatherCircle.HasPlayersThings(general.players[i]) == 1)
                {
                    Circle attackedCircle = targetCircles[p.id][0];
                    int gatherStrength = ThingListAttackCaseStrength(p,gatherCircle.things);
                    if (gatherStrength > attackedCircle.ownerCombinedAIValue*17/10+20)
                    {
                        SendCircleToAttackCircle(gatherCircle, attackedCircle, general.players[i],1);
                    }
                }
            }

            foreach (Circle circle in p.circles)
            {
                MoveWorkersToAnotherCircleIfNeeded(p, circle);
            }

        }

    }

    void SendCircleToAttackCircle(Circle c, Circle goToCircle, Player tplayer,int skipUnitsSmartly)
    {
        int sentThings = 0;
        foreach (Thing tthing in c.things)
        {
            if (tthing.player == tplayer && tthing.thingType.isMobile>0)
            {
                if (tthing.thingType.canAttack > 0 || tthing.thingType.isTransporter>0)
                {
                    if (tthing.ignoreTargetSeekingUntilStop <= 0)
                    {
                        if (ThingIsReasonableToRetreat(tthing) <= 0 &&
                            tthing.thingType.isDomesticUnitForAI <= 0 || skipUnitsSmartly == 0){
                            if (((tthing.thingType.waterWalkingType > 0) && (goToCircle.terrainType.isWater > 0)) ||
                                ((tthing.thingType.groundWalkingType > 0) && (goToCircle.terrainType.isGround > 0)))
                            {
                                tthing.ScreamCharge();
                                tthing.MoveToRandomPointInCircle(goToCircle);
                                if(general.activeAIStrength >= 500)
                                {
                                    tthing.seekTargetsInConnectedCircle = goToCircle;
                                }
                                sentThings++;
                            }
                        }
                    }
                }
            }
        }

        if(sentThings > 0)
        {
            if(goToCircle.owner ==general.locallyControlledPlayer && general.manageUI.cameraMoves.DistanceFromV2Point(goToCircle.currentPos) > 7 && 
               general.manageUI.EventBadgeOfTypeForPointExists(0,goToCircle.currentPos) <= 0)
            {
                general.manageUI.CreateEventBadge(0,goToCircle.currentPos);
            }
        }
    }

    Circle FindTargetableCircle(Player p)
    {
        if (targetCircles[p.id].Count > 0)
        {
            return targetCircles[p.id][0];
        }
        return null;
    }

    void RefreshTargetableCircles(Player p)
    {
        targetCircles[p.id].Clear();
        foreach (Circle circle in general.circles)
        {
            if (circle.owner != p && circle != general.bossCircle)
            {
                foreach (Circle buddyCircle in circle.connectedCircles)
                {
                    if (buddyCircle.owner == p)
                    {
                        targetCircles[p.id].Add(circle);
                        break;
                    }
                }
            }
        }
        targetCircles[p.id].Sort((Circle c1, Circle c2) => (c1.terrainType.poisonDuration != c2.terrainType.poisonDuration ?
            c1.terrainType.poisonDuration.CompareTo(c2.terrainType.poisonDuration) : c1.ownerCombinedAIValue.CompareTo(c2.ownerCombinedAIValue)));
    }

    Circle SelectMainGatherCircle(Player p)
    {
        if (targetCircles[p.id].Count > 0)
        {
            foreach (Circle circle in targetCircles[p.id][0].connectedCircles)
            {
                if (circle.owner == p && circle.terrainType.poisonDuration <= 0)
                {
                    mainGatherCircles[p.id] = circle;
                    return circle;
                }
            }
        }
        return null;
    }

    Circle SelectMainSafeCircle(Player p)
    {
        if (p.circles.Count <= 0)
        {
            return null;
        }
        Circle oldSafeCircle;
        if (mainSafeCircles[p.id] == null)
        {
            oldSafeCircle = p.circles[0];
        }
        else
        {
            oldSafeCircle = mainSafeCircles[p.id];
        }

        int timeSinceOldMainCircleBattleEnded = (general.levelDuration - oldSafeCircle.aiLastBattleEndedMoments[p.id]);
        foreach (Circle circle in p.circles)
        {
            if (CircleIsSafe(p, circle, timeSinceOldMainCircleBattleEnded + 1000) > 0)
            {
                foreach (Circle friendlyCircle in circle.connectedCircles)
                {
                    if (CircleIsSafe(p, friendlyCircle, 1000) > 0)
                    {
                        mainSafeCircles[p.id] = circle;
                        return circle;
                    }
                }
            }
        }
        return oldSafeCircle;
    }

    ThingType ChooseBuildableAgressiveThingType(Player p, Circle c)
    {
        int safetyBreaker = 100;
        int maxGoldPrice = 0;
        if (p.thingsOfType[15] > 0)
        {
            maxGoldPrice = 99999;
        }

        ThingType chosenThingType;


        if (p.things.Count - p.thingsOfType[ConstantsAndTools.WORKER] - p.thingsOfType[45] - //workerType, rafiterType
            p.thingsOfType[2] - p.thingsOfType[114] -//stockpile, throne
            p.thingsOfType[3] <= 50)//farm
        {
            chosenThingType = manageContent.buildableInitially[general.rnd.Range(0, manageContent.buildableInitially.Count)];
            while (safetyBreaker > 0 &&
                (chosenThingType.isMobile <= 0 || chosenThingType.isWorker == 1 ||
                    chosenThingType.healAmount > 0 ||
                    chosenThingType.prices[ResourceType.GOLD] > maxGoldPrice))
            {
                chosenThingType = manageContent.buildableInitially[general.rnd.Range(0, manageContent.buildableInitially.Count)];
                safetyBreaker -= 1;
            }
        }
        else
        {
            chosenThingType = manageContent.buildableInitiallyElite[general.rnd.Range(0, manageContent.buildableInitiallyElite.Count)];
            while (safetyBreaker > 0 &&
                ((chosenThingType.isMobile <= 0 || chosenThingType.isWorker == 1 || chosenThingType.healAmount > 0) ||
                    (p.thingsOfType[chosenThingType.id] >= chosenThingType.activeAIRecommendedMaxNrOfThis))) {
                chosenThingType = manageContent.buildableInitiallyElite[general.rnd.Range(0, manageContent.buildableInitiallyElite.Count)];
                safetyBreaker -= 1;
            }
        }

        if (safetyBreaker <= 0)
        {
            return null;
        }

        return chosenThingType;
    }

    void BuildStoreHouseInCircleIfNeeded(Player p, Circle c)
    {
        if (c.IsValidForBuyingForPlayer(p, null) <= 0)
        {
            return;
        }
        int currentDropOffs = 0;
        int dropOffLimit = 1;
        foreach (Thing t in c.things)
        {
            if (t.thingType.isDropOff == 1 && t.player == p)
            {
                currentDropOffs++;
                if (currentDropOffs >= dropOffLimit)
                {
                    break;
                }
            }
        }

        for (int i=0;i<dropOffLimit-currentDropOffs;i++)
        {
            generateMap.Buy(c.currentPos.x, c.currentPos.y, manageContent.thingTypes[2], c, null, p);
        }
    }

    void BuildWorkersInCircleIfNeeded(Player p, Circle c)
    {
        if (c.IsValidForBuyingForPlayer(p, null) <= 0)
        {
            return;
        }
        int currentWorkers = 0;
        int harvestEffort = c.totalHarvestEffort;
        if (CircleTerrainIsForFarming(c) > 0)
        {
            harvestEffort += 2 * manageContent.HarvestEffortOfThingTypeOnTerrainType(manageContent.thingTypes[3], c.terrainType);
        }
        int wantedWorkers = harvestEffort / 80;
        int dropOffPresent = 0;
        foreach (Thing t in c.things)
        {
            if (t.thingType.isDropOff > 0)
            {
                dropOffPresent = 1;
                break;
            }
        }
        if (dropOffPresent == 0)
        {
            return;
        }
        foreach (Thing t in c.things)
        {
            if (t.thingType.isWorker == 1 && t.player == p)
            {
                currentWorkers++;
                if (currentWorkers >= wantedWorkers)
                {
                    break;
                }
            }
        }

        for (int i = 0; i < Mathf.Min(wantedWorkers - currentWorkers,10); i++)
        {
            Thing boughtWorker = generateMap.Buy(c.currentPos.x, c.currentPos.y, manageContent.thingTypes[ConstantsAndTools.WORKER], c, null, p);
            if (boughtWorker != null)
            {
                boughtWorker.preferredResource = manageContent.resourceTypes[ResourceType.FOOD];
            }
            else
            {
                break;
            }
        }
    }

    void BuildFarmsInCircleIfNeeded(Player p, Circle c)
    {
        if (c.IsValidForBuyingForPlayer(p, null) <= 0)
        {
            return;
        }
        if (p.resources[ResourceType.WOOD] < p.resources[ResourceType.FOOD] && p.resources[ResourceType.FOOD] > 800)
        {
            return;
        }
        if (p.resources[ResourceType.FOOD] > 9000)
        {
            return; 
        }
        if (CircleTerrainIsForFarming(c) <= 0 && p.circles.Count > 2)
        {
            return;
        }
        int currentFarms = 0;
        int farmLimit = 2;
        foreach (Thing t in c.things)
        {
            if (t.thingType.isHarvestable == 1 && t.thingType.resourceType == manageContent.resourceTypes[ResourceType.FOOD])
            {
                currentFarms++;
                if (currentFarms >= farmLimit)
                {
                    break;
                }
            }
        }

        for (int i = 0; i < farmLimit - currentFarms; i++)
        {
            generateMap.Buy(c.currentPos.x, c.currentPos.y, manageContent.thingTypes[3], c, null, p);
        }
    }

    void BuildHealerInSafeCircleIfNeeded(Player p)
    {

        Circle safeCircle = mainSafeCircles[p.id];
        if (safeCircle == null)
        {
            return;
        }

        if(p.thingsOfType[15]+p.thingsOfType[36] >= 2)
        {
            return;
        }

        if (safeCircle.IsValidForBuyingForPlayer(p, null) <= 0)
        {
            return;
        }
        foreach (Thing t in safeCircle.things)
        {
            if (t.thingType.healAmount > 0)
            {
                return;
            }
        }

        generateMap.Buy(safeCircle.currentPos.x, safeCircle.currentPos.y, manageContent.thingTypes[15],
            safeCircle, null, p);

    }

    void MoveWorkersToAnotherCircleIfNeeded(Player p, Circle c)
    {
        int currentWorkers = 0;
        int idealWorkers = c.terrainType.aiIdealWorkerCount;
        foreach (Thing t in c.things)
        {
            if (t.thingType.isWorker == 1 && t.player == p)
            {
                currentWorkers++;
                if (currentWorkers > idealWorkers && t.IsCertainlyMovingToAnotherCircleOrCircleArea()==0)
                {
                    Circle resCircle = p.circles[general.rnd.Range(0,p.circles.Count)];
                    if (CircleIsSafe(p, resCircle, Mathf.Min(5000, p.circles.Count * 1000)) > 0)
                    {
                        t.StopAllMovements();
                        t.ResetTargetThing();
                        t.MoveToRandomPointInCircle(resCircle);
                        t.ignoreTargetSeekingUntilStop = 1;
                    }
                }
            }
        }
    }

    void RetreatWorkersFromDangerousCircle(Player p,Circle c,Circle destinationCircle)
    {
        foreach (Thing t in c.things)
        {
            if (t.thingType.isWorker == 1 && t.player == p && t.ignoreTargetSeekingUntilStop==0)
            {
                t.StopAllMovements();
                t.ResetTargetThing();
                t.MoveToRandomPointInCircle(destinationCircle);
                t.ignoreTargetSeekingUntilStop = 1;
            }
        }
    }

    void RetreatReasonableThingsToSafeCircle(Player p, Circle c)
    {
        foreach (Thing t in c.things)
        {
            if (t.player == p && t.ignoreTargetSeekingUntilStop == 0 && ThingIsReasonableToRetreat(t) > 0)
            {
                t.StopAllMovements();
                t.ResetTargetThing();
                t.MoveToRandomPointInCircle(mainSafeCircles[p.id]);
                t.ignoreTargetSeekingUntilStop = 1;
            }
        }
    }

    void RetreatReasonableThingToClosestOurCircle(Player p, Circle c)
    {
        foreach (Thing t in c.things)
        {
            if (t.player == p && t.ignoreTargetSeekingUntilStop == 0 && ThingIsReasonableToRetreat(t) > 0)
            {
                t.StopAllMovements();
                t.ResetTargetThing();
                Circle closestCircle = general.ClosestCircleToPointFromCircleList(t.currentPos.x, t.currentPos.y, c.connectedCircles,
                    p);
                if (closestCircle != null)
                {
                    t.MoveToRandomPointInCircle(closestCircle);
                    t.ignoreTargetSeekingUntilStop = 1;
                }
            }
        }
    }

    int CircleIsSafe(Player p, Circle c, int minTimeSinceLastKnowBattle)
    {
        if (c.aiLastBattleEndedMoments[p.id] + minTimeSinceLastKnowBattle > general.levelDuration)
        {
            return 0;
        }
        if (c.terrainType.poisonDuration > 0)
        {
            return 0;
        }
        if (c.HasNoHostiles(p) == 0)
        {
            return 0;
        }
        return 1;
    }

    int ThingIsReasonableToRetreat(Thing tthing) {
        if (tthing==null){
            return 0;
        }
        if(tthing.thingType.canAttack == 0||tthing.thingType.canBeAttacked == 0|| tthing.thingType.isWorker ==1)
        {
            return 0;
        }
        if(tthing.circle == mainSafeCircles[tthing.player.id])
        {
            return 0;
        }
        if(tthing.thingType.healAmount > 0)
        {
            return 1;
        }
        if(tthing.hp < tthing.hpMax/2 || (tthing.hp < 50000 && tthing.hpMax > 70000)){
            if(tthing.thingType.level > 0){
                return 1;
            }
            if(tthing.xp > tthing.xpMax/2 || tthing.xp > 50000 )
            {
                return 1;
            }
            if(tthing.hp < tthing.hpMax/4 || ( tthing.hp<15000 && tthing.hpMax > 25000))
            {
                return 1;
            }
        }
        return 0;
    }

    int ThingListAttackCaseStrength(Player p, List<Thing> tthings)
    {
        int r = 0;
        foreach (Thing tthing in tthings)
        {
            if (tthing != null && tthing.player == p && UsableForAttacking(tthing) > 0)
            {
                r += tthing.thingType.aiValue;
            }
        }
        return r;
    }

    int UsableForAttacking(Thing t)
    {
        if (t.thingType.isDomesticUnitForAI == 1)
        {
            return 0;
        }
        if (t.thingType.isMobile <= 0)
        {
            return 0;
        }
        if (t.thingType.canAttack <= 0)
        {
            return 0; 
        }
        if (ThingIsReasonableToRetreat(t) > 0)
        {
            return 0;
        }
        return 1;
    }

    int CircleTerrainIsForFarming(Circle c)
    {
        if (c.terrainType.nativeSpeedFactor > 0.7)
        {
            return 1; 
        }
        return 0;
    }
    
}
