using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GenerateMap : MonoBehaviour {
    public GameObject thingsGroup;
    public GameObject prefThing;
    public GameObject prefCircle;
    public GameObject prefSplashEffect;
    public GameObject prefDead;
    public GameObject prefDeadArrow;
    public GameObject prefParticlesSparkles;
    public GameObject prefParticlesDust;
    public GameObject prefParticlesBlood;
    public GameObject prefParticlesFireWorks;
    public GameObject prefParticlesResurrect;
    public GameObject prefOrb;
    public GameObject prefProp;


    public int mapWidth;
    public int mapHeight;
    public int maxDistanceBetweenConnectedCircles;


    GameObject manager;
    General general;
    ManageContent manageContent;
    ManageUI manageUI;

    void Awake () {
        manager = GameObject.Find ("Manager");
        general = manager.GetComponent<General> ();
        manageContent = manager.GetComponent<ManageContent> ();
        manageUI = manager.GetComponent<ManageUI> ();
    }

    public void GenerationProcess () {

        mapWidth = general.mapSize;
        mapHeight = general.mapSize;

        maxDistanceBetweenConnectedCircles = general.circleSizeInNodes + (2 * general.halfConnectionLength) + 1;



        //pass 1 create default circles
        TerrainType randomTerrainType;
        int difficulty;
        int maxIterations;
        int randomRichness;
        for (int ix = 0; ix < mapWidth; ix++) {
            for (int iy = 0; iy < mapHeight; iy++) {
                V2Int pos = new V2Int(ix * (general.circleSizeInNodes + (2 * general.halfConnectionLength)), iy * (general.circleSizeInNodes + (2 * general.halfConnectionLength)));
                CreateCircle (iy, pos.x, pos.y, manageContent.terrainTypes [0], general.circleBaseRichnessMin, general.circleBaseRichnessMin, 0);

            }
        }


        //pass 1.5. select player start circles

        maxIterations = 100 * general.mapSize * general.mapSize;

        int playerstartcircleindex = 2;
        int internalindex = 0;
        Circle playerStartCircle = general.circles [0];
        switch (general.mapSize) {
            case 2:
                playerstartcircleindex = 0;
                break;
            case 3:
                playerstartcircleindex = 0;
                break;
            case 4:
                playerstartcircleindex = 1;
                break;
            case 5:
                playerstartcircleindex = 1;
                break;
        }
        List<Circle> playerStartOptions = new List<Circle> ();
        List<Circle> AIOptions = new List<Circle> ();
        playerStartOptions.Add (general.circlesGrid [playerstartcircleindex, playerstartcircleindex]);
        playerStartOptions.Add (general.circlesGrid [general.mapSize - 1 - playerstartcircleindex, playerstartcircleindex]);
        playerStartOptions.Add (general.circlesGrid [playerstartcircleindex, general.mapSize - 1 - playerstartcircleindex]);
        playerStartOptions.Add (general.circlesGrid [general.mapSize - 1 - playerstartcircleindex, general.mapSize - 1 - playerstartcircleindex]);
        int randomPlayStartindex = general.rnd.Range (0, 4);
        playerStartCircle = playerStartOptions [randomPlayStartindex];
        if (playerStartCircle == null) {
            Debug.LogError ("Generatemap: Playerstartcircle null!");

        }
        general.players [general.firstPlayerIdThatsHumanOrAI].startCircle = playerStartCircle;
        playerStartCircle.terrainType = manageContent.terrainTypes [0];
        playerStartCircle.richness = 1000;
        playerStartCircle.RefreshWithTerrainType ();
        general.startPositions [1] = playerStartCircle.currentPos;
        switch (randomPlayStartindex) {
            case 0:
                AIOptions.Add (general.circlesGrid [general.mapSize - 1 - internalindex, internalindex]);
                AIOptions.Add (general.circlesGrid [internalindex, general.mapSize - 1 - internalindex]);
                AIOptions.Add (general.circlesGrid [general.mapSize - 1 - internalindex, general.mapSize - 1 - internalindex]);
                break;
            case 1:
                AIOptions.Add (general.circlesGrid [internalindex, internalindex]);
                AIOptions.Add (general.circlesGrid [internalindex, general.mapSize - 1 - internalindex]);
                AIOptions.Add (general.circlesGrid [general.mapSize - 1 - internalindex, general.mapSize - 1 - internalindex]);
                break;
            case 2:
                AIOptions.Add (general.circlesGrid [internalindex, internalindex]);
                AIOptions.Add (general.circlesGrid [general.mapSize - 1 - internalindex, internalindex]);
                AIOptions.Add (general.circlesGrid [general.mapSize - 1 - internalindex, general.mapSize - 1 - internalindex]);
                break;
            case 3:
                AIOptions.Add (general.circlesGrid [internalindex, internalindex]);
                AIOptions.Add (general.circlesGrid [general.mapSize - 1 - internalindex, internalindex]);
                AIOptions.Add (general.circlesGrid [internalindex, general.mapSize - 1 - internalindex]);
                break;
        }

        AIOptions = general.ListCircleShuffledDeterministic (AIOptions);

        foreach (Player p in general.players) {
            if (p.canDiscover == 1 && p.id != general.firstPlayerIdThatsHumanOrAI) {
                foreach (Circle c in AIOptions) {
                    if (general.IsAPlayersStartCircle (c) == 0) {
                        general.players [p.id].startCircle = c;
                        general.startPositions [p.id] = c.currentPos;
                        c.terrainType = manageContent.terrainTypes [0];
                        c.richness = 1000;
                        c.RefreshWithTerrainType ();
                        break;
                    }

                }
                if (p.startCircle == null) {
                    Debug.LogError ("AI player didnt find suitable start cirlce!");
                }
            }
        }


        if (general.gameMode == manageContent.gameModes [0]) {



            int BossCircleMinRange = (general.circleSizeInNodes + (2 * general.halfConnectionLength)) * general.mapSize / 2 ;
            if (general.mapSize <= 3) {
                BossCircleMinRange = (general.circleSizeInNodes + (2 * general.halfConnectionLength)) * 2100/1000;
            }
            if (general.mapSize <= 2) {
                BossCircleMinRange = -1;
            }
            maxIterations = 100 * general.mapSize * general.mapSize;
            general.bossCircle = general.circles [general.rnd.Range (0, general.circles.Count)];
            while (general.IsAPlayersStartCircle (general.bossCircle) == 1 || V2Int.Distance (general.bossCircle.currentPos, general.players [general.firstPlayerIdThatsHumanOrAI].startCircle.currentPos) < BossCircleMinRange) {
                general.bossCircle = general.circles [general.rnd.Range (0, general.circles.Count)];
                maxIterations--;
                if (maxIterations <= 0) {
                    Debug.Log ("Failed to find circle for boss. Victory: total cleanup");
                    general.victoryCondition = 1;
                    break;
                }
            }
            int availableBonus = (general.circleSizeInNodes + (2 * general.halfConnectionLength)) * general.mapSize * 400/1000;
            general.bossCircle.difficulty = (Mathf.Min (general.bossDifficultyMultiplierMax, general.mapSize * 2)) * GetDifficulty (general.bossCircle, availableBonus);
            if (general.selectedMonsterHuntType.terrainType != null) {
                general.bossCircle.terrainType = general.selectedMonsterHuntType.terrainType;
                general.bossCircle.RefreshWithTerrainType ();
            }

        } else {
            general.bossCircle = null;
        }



        //Third pass: difficulty and terrain, richness
        foreach (Circle c in general.circles) {
            if (general.IsAPlayersStartCircle (c) == 0 && c != general.bossCircle) {
                difficulty = GetDifficulty (c, 0);
                randomRichness = Mathf.Max (difficulty, general.circleBaseRichnessMin);
                randomTerrainType = GetRandomTerrainType (difficulty);
                c.difficulty = difficulty;
                c.richness = randomRichness;
                c.terrainType = randomTerrainType;
                c.RefreshWithTerrainType ();
            }
        }



        //Fourth pass: connections
        CreateConnections ();

        //fifth pass: set units
        CreateActivePlayersStartingThings (general.players[general.firstPlayerIdThatsHumanOrAI], general.players[general.firstPlayerIdThatsHumanOrAI].startCircle);
        foreach(Player p in general.players) {
            if (p.id >= general.firstPlayerIdThatsHumanOrAI + 1 && p.canDiscover == 1) {
                CreateActivePlayersStartingThings (p, p.startCircle);
            }
        }

        general.aStar.Reset ();

        manageUI.CameraToCircle (general.locallyControlledPlayer.startCircle);

    }




    void CreateActivePlayersStartingThings (Player p, Circle c) {
        if (p == null) {
            Debug.Log ("Create active palyers start things player null!!!");
        }
        foreach (ThingPack st in p.race.startThings) {
            int rInt = general.rnd.Range (st.countMin, st.countMax + 1);
            for (int i = 0; i < rInt; i++) {

                CreateThing (c.currentPos.x, c.currentPos.y, st.thingType, c, p, null,0,0);
            }
        }
        p.startCircle.RefreshOwnerAndTheAIValue (p);
        p.startCircle.RemoveHostiles (p);
        c.RemoveWalls ();
        c.CreateWallsAndReplaceLowerValueWalls (p.id,manageContent.thingTypes[92]);


    }


    public void CreateEveryCreature () {
        if (general.locallyControlledPlayer.startCircle == null) {
            return;
        }
        Player player;
        Circle c = general.locallyControlledPlayer.startCircle;
        for (int ix = 0; ix < manageContent.thingTypes.Count; ix++) {
            if (manageContent.thingTypes [ix].name != "A thing" && manageContent.thingTypes [ix].isWall <= 0 && manageContent.thingTypes [ix].name != "Santa") {
                player = general.locallyControlledPlayer;
                if (manageContent.thingTypes [ix].isDummy > 0) {
                    player = general.players [0];
                }
                CreateThing (c.currentPos.x, c.currentPos.y, manageContent.thingTypes [ix], c, player, null,0,0);
            }
        }
    }
    public void CreateHorseArchers (int count)
    {
        Player player;
        player = general.locallyControlledPlayer;
        Circle c = general.locallyControlledPlayer.startCircle;

        if (c == null) {
            Debug.LogError ("Circle c null");
            return;
        }
        for (int ix = 0; ix < count; ix++) {
            
            CreateThing (c.currentPos.x, c.currentPos.y, manageContent.thingTypes [55], c, player, null,0,0);
        }
    }
    public void CreateSuperDummy (int count) {
        Player player;
        player = general.players [0];

        Circle c = general.locallyControlledPlayer.startCircle;

        if (c == null) {
            return;
        }
        for (int ix = 0; ix < count; ix++) {

            CreateThing (c.currentPos.x, c.currentPos.y, manageContent.thingTypes [134], c, player, null, 0, 0);
        }
    }
    public void CreateDragons (int count) {
        Player player;
        player = general.locallyControlledPlayer;
        Circle c = general.locallyControlledPlayer.startCircle;

        if (c == null) {
            return;
        }
        for (int ix = 0; ix < count; ix++) {

            CreateThing (c.currentPos.x, c.currentPos.y, manageContent.thingTypes [34], c, player, null,0,0);
        }
    }



    TerrainType GetRandomTerrainType (int tdifficulty) {
        List<TerrainType> tlist = new List<TerrainType> (manageContent.terrainTypes);

        while (tlist.Count > 0) {
            int index = general.rnd.Range (0, tlist.Count);
            if (tlist [index].onlyBossCircles <= 0 && general.rnd.Range(0,tlist[index].rarity) < 1000 &&  tlist [index].minCircleDifficultyToSpawnIn <= tdifficulty) {
                return tlist [index];
            }
            else {
                tlist.RemoveAt (index);
            }
        }
        Debug.Log ("Failed to find terrain type");
        return null;
    }
    public int GetDifficulty (Circle tcircle,int OverWriteDistance) {
        int returnValue;


        int minDistance = 999999;
        if (tcircle == null) {
            Debug.LogError ("Getdifficulty tcircle null");
        }
        if (OverWriteDistance == 0) {
            for (int i = 0; i < general.playersNr; i++) {
                if (general.players [i].canDiscover == 1) {
                    if(general.players[i].startCircle == null) {
                        Debug.LogError ("Players " + i + " startcircle null");
                        continue;
                    }
                    minDistance = Mathf.Min (minDistance, V2Int.Distance (tcircle.currentPos, general.players [i].startCircle.currentPos));
                }
            }
            if(minDistance == 999999) {
                minDistance = 0;
            }
        } else {
            minDistance = OverWriteDistance;
        }
        minDistance = minDistance / 1000;
        returnValue = 20 + 9 * Mathf.RoundToInt(Mathf.Pow(((2 * minDistance) / 10),2));
        returnValue = Mathf.Max (general.circleBaseDifficultyMin, returnValue);
        returnValue = returnValue * general.difficulty / 1000;

        returnValue = Mathf.RoundToInt (returnValue);

        return returnValue;
    }



    public void RemoveAllGameObjects () {
        List<GameObject> arrowGameObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));
        for (int i=0; i<arrowGameObjects.Count; i++) {
            Destroy(arrowGameObjects[i].gameObject);
        }

        List<GameObject> deadThingGameObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("DeadThing"));
        for (int i=0; i<deadThingGameObjects.Count; i++) {
            Destroy(deadThingGameObjects[i].gameObject);
        }

        List<GameObject> particleObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("ParticleObject"));
        for (int i=0; i<particleObjects.Count; i++) {
            Destroy(particleObjects[i].gameObject);
        }



        for (int i=0; i<general.allThings.Count; i++) {
            if (general.allThings [i] != null) {
                Destroy(general.allThings[i].gameObject);
            }
        }
        general.allThings.Clear ();
        for (int i=0; i<general.circles.Count; i++) {
            Destroy(general.circles[i].gameObject);
        }
        general.circles.Clear ();


        List<ThingButton> thingButtonsToDestroy = new List<ThingButton>(manageUI.thingButtonsGroup.GetComponentsInChildren<ThingButton>());
        for (int i=0; i<thingButtonsToDestroy.Count; i++) { 

            Destroy(thingButtonsToDestroy[i].gameObject);
        }
        general.connections.Clear ();
    }

    public Thing CreateThing (int xx, int yy, ThingType tthingType, Circle tcircle, Player tplayer, WallPoint wallPoint,int ignoreFreePlaceFinding = 0, int wasBought = 0,int forceFreePlaceFindingForMobiles = 0) {

        Vector3 tpos;
        if (wallPoint == null) {
            tpos = new Vector3 ((float)xx / 1000, (float)yy / 1000 * general.angleY / 1000, 0);
        } else {
            tpos = new Vector3 ((float)wallPoint.currentPos.x / 1000, (float)wallPoint.currentPos.y / 1000 * general.angleY / 1000, 0);
            xx = wallPoint.currentPos.x;
            yy = wallPoint.currentPos.y;
        }

        GameObject tgo = Instantiate (prefThing, tpos, Quaternion.identity);
        tgo.transform.SetParent (thingsGroup.transform);
        Thing t = tgo.GetComponent<Thing> ();

        if(tplayer == null) {
            Debug.LogWarning ("Gen map create thing player = null");
        }
        if (general.saving.loadingIsInProgress == 0) {
            tplayer.thingsOfTypeCreatedEver [tthingType.id]++;
        }
        t.Init (xx, yy, tthingType, tcircle, tplayer, wallPoint,ignoreFreePlaceFinding,wasBought, forceFreePlaceFindingForMobiles);

        if (!tcircle.things.Contains (t)) {
            tcircle.AddThing (t);
        }
        if (!general.allThings.Contains (t)) {
            general.allThings.Add (t);
        }
        tplayer.things.Add (t);
        tplayer.thingsOfType [tthingType.id]++;

        return t;
    }
    

    public Thing CreateThingFromRequest (CreateThingRequest crt) {
        Thing createdThing = CreateThing (crt.xx,crt.yy,crt.thingType,crt.circle,crt.player,crt.wallPoint,crt.ignoreFreePlaceFinding,crt.wasBought,0);
        if (crt.selectResultingThing > 0) {
            manageUI.SelectOneMore (createdThing);
        }
        if (crt.textBubbleText != string.Empty) {
            manageUI.CreateTextBubble (crt.textBubbleText, createdThing.gameObject, crt.textBubbleDuration);
        }
        if (crt.addToThisThingsNoTargetSpawnedThings != null) {
            crt.addToThisThingsNoTargetSpawnedThings.noTargetSpawnedThings.Add (createdThing);
        }
        if (crt.preLevelUpPermaId > 0) {
            createdThing.preLevelUpThingPid = crt.preLevelUpPermaId;
        }
        if (crt.makeBoss > 0) {
            createdThing.MakeBoss ();
        }
        if (crt.usedUpResources != 0) {
            createdThing.resourceAmountTotal = Mathf.Max (1, createdThing.resourceAmountTotal - crt.usedUpResources);
        }
        if (crt.gainExtraLives > 0) {
            createdThing.GetExtraLives (crt.gainExtraLives, createdThing.currentPos);
        }
        if (crt.controlGroups != null && crt.controlGroups.Count > 0) {
            manageUI.AddThingToControlGroups (createdThing, crt.controlGroups);
        }
        if (crt.traits != null) {
            Traits tt = crt.traits;
            createdThing.traitHpMaxFactor = tt.hpMaxFactor;
            createdThing.traitXpMaxFactor = tt.xpMaxFactor;
            createdThing.traitDamageFactor = tt.damageFactor;
            createdThing.traitRegenFactor = tt.regenFactor;
            createdThing.traitProfitFactor = tt.profitFactor;
            createdThing.traitFireDamageFactor = tt.fireDamageFactor;
            createdThing.traitFreezeFactorFactor = tt.freezeFactorFactor;
            createdThing.traitPoisonDamageFactor = tt.poisonDamageFactor;
            createdThing.traitTerrainPenaltyFactor = tt.terrainPenaltyFactor;
            createdThing.ApplyTraitEffects ();
        }
        if (crt.resourceThingType != null) {
            createdThing.carringResourceType = crt.resourceThingType.resourceType;
            createdThing.carringResourceAmount = crt.resourceAmount;
            createdThing.ShowCarringResource (crt.resourceThingType.sprite);
        }
        if (crt.gainXp > 0) {
            createdThing.GainXp (crt.gainXp);
        }
        return createdThing;
    }


    public Circle CreateCircle (int id, int xx, int yy, TerrainType tterrainType, int tdifficulty, int trichness,int dontUnDiscover) {

        Vector3 tpos = new Vector3 ((float)(xx) / 1000, yy * general.angleY / 1000f / 1000, 0);
        GameObject tgo = Instantiate (prefCircle, tpos, Quaternion.identity);
        tgo.transform.SetParent (thingsGroup.transform);

        Circle c = tgo.GetComponent<Circle> ();
        general.circles.Add (c);

        int row = xx / (general.circleSizeInNodes + 2 * general.halfConnectionLength);
        int col = yy / (general.circleSizeInNodes + 2 * general.halfConnectionLength);
        general.circlesGrid [row, col] = c;

        c.Init (id, xx, yy, tterrainType, tdifficulty, trichness);

        return c;
    }
    public SplashEffect CreateSplashEffect (float xx, float yy, ThingType tthingType) {

        Vector3 tpos = new Vector3 (xx / 1000, yy / 1000 * general.angleY / 1000, 0);
        GameObject tgo = Instantiate (prefSplashEffect, tpos, Quaternion.identity);
        tgo.transform.SetParent (thingsGroup.transform);
        SplashEffect sp = tgo.GetComponent<SplashEffect> ();

        sp.Init (tthingType);
        return sp;
    }

    public Thing Buy (int xx, int yy, ThingType tthingType, Circle tcircle, WallPoint wallPoint, Player tplayer) {

        if (general.HasResourcesToBuy (tplayer, tthingType, 1) == 1) {
            Thing thing = CreateThing (xx, yy, tthingType, tcircle, tplayer, wallPoint,0,1,0);
            general.RemoveResourcesForBuying (tplayer, tthingType);
            return thing;
        } else {
            return null;
        }
    }

    public DeadThing CreateDeadThing (int xx, int yy, Circle tcircle, ThingType tthingType, Thing killingThing) {
        Vector3 tpos = new Vector3 ((float)xx / 1000, (float)yy / 1000 * general.angleY / 1000, 0);
        GameObject tgo = Instantiate (prefDead, tpos, Quaternion.identity);
        tgo.transform.SetParent (thingsGroup.transform);
        DeadThing d = tgo.GetComponent<DeadThing> ();
        d.Init (xx, yy, tcircle, tthingType,killingThing);

        if (!general.deadThings.Contains (d)) {
            general.deadThings.Add (d);
        }
        if (!tcircle.deadThings.Contains (d)) {
            tcircle.deadThings.Add (d);
        }
        return d;
    }

    public DeadArrow CreateDeadArrow (int xx, int yy, Quaternion rotation, Circle tcircle, ThingType tthingType) {
        Vector3 tpos = new Vector3 ((float)xx / 1000, (float)yy / 1000 * general.angleY / 1000, 0);

        GameObject tgo = Instantiate (prefDeadArrow, tpos, rotation);
        tgo.transform.SetParent (thingsGroup.transform);
        DeadArrow d = tgo.GetComponent<DeadArrow> ();
        d.Init (xx, yy, tcircle, rotation, tthingType);

        return d;
    }

    public ParticlesInWorld CreateParticlesInWorld (V2Int currentPos, int ttype) {
        Vector3 tpos = new Vector3 ((float)currentPos.x / 1000, (float)currentPos.y / 1000 * general.angleY / 1000, 0);
        GameObject prefParticles = null;
        switch (ttype) {
            case 0:
                prefParticles = prefParticlesSparkles;
                break;
            case 1:
                prefParticles = prefParticlesDust;
                break;
            case 2:
                prefParticles = prefParticlesBlood;
                break;
            case 3:
                prefParticles = prefParticlesFireWorks;
                break;
            case 4:
                prefParticles = prefParticlesResurrect;
                break;
        }
        if (prefParticles != null) {
            GameObject tgo = Instantiate (prefParticles, tpos, Quaternion.identity);
            tgo.transform.SetParent (thingsGroup.transform);
            return tgo.GetComponent<ParticlesInWorld> ();
        } 
        return null;
    }

    public Orb CreateOrb (Thing targetThing, int ttype, V2Int pos) {
        GameObject tgo = Instantiate (prefOrb, new Vector2 ((float)pos.x / 1000, (float)pos.y / 1000), Quaternion.identity);
        tgo.transform.SetParent (thingsGroup.transform);
        Orb orb = tgo.GetComponent<Orb> ();
        orb.Init (pos.x, pos.y, targetThing, ttype);
        return orb;
    }
    public Prop CreateProp (PropType ttype,int spriteIndex, Circle targetCircle, V2Int pos) {
        V2Int parentPos = new V2Int (Mathf.RoundToInt(this.transform.position.x * 1000), Mathf.RoundToInt (this.transform.position.y * 1000));
        GameObject tgo = Instantiate (prefProp, new Vector2 ((float)pos.x / 1000, (float)pos.y / 1000 * general.angleY / 1000), Quaternion.identity);
        tgo.transform.SetParent (targetCircle.propsGroup.transform);
        Prop prop = tgo.GetComponent<Prop> ();
        if (prop.Init (ttype,spriteIndex, targetCircle,parentPos) > 0) {
            return prop;
        } else {
            return null;
        }
        
    }


    public V2Int WallLocationFromCircleAndPoint (Circle tcircle, int xx,int yy) {
        int direction = General.PointDirection (tcircle.currentPos.x, tcircle.currentPos.y, xx, yy);
        int xWallpoint = 0;
        int yWallpoint = 0;
        switch (direction) {
            case 0:
                xWallpoint = -general.circleSizeInNodes  / 2;
                break;
            case 1:
                yWallpoint = general.circleSizeInNodes  / 2;
                break;
            case 2:
                xWallpoint = general.circleSizeInNodes  / 2;
                break;
            case 3:
                yWallpoint = -general.circleSizeInNodes  / 2;
                break;
        }
        return new V2Int (xWallpoint, yWallpoint);

    }


    public int ValidForNewConnection (Circle c1, Circle c2) {
        if (c1 == c2) return 0;

        if (V2Int.Distance (c1.currentPos, c2.currentPos) > maxDistanceBetweenConnectedCircles) {

            return 0;
        }
        foreach (Connection c in general.connections) {
            if (((c.circle1 == c1) && (c.circle2 == c2)) || ((c.circle2 == c1) && (c.circle1 == c2))) {
                return 0;
            }
        }
        return 1;
    }

    public void CreateConnections () {
        List<Circle> closeCircles = new List<Circle> ();
        int closeCircleIndex;
        int connectionsForCircle;
        foreach (Circle c in general.circles) {
            closeCircles.Clear ();
            foreach (Circle cc in general.circles) {
                if (c != cc) {
                    int dist = V2Int.DistanceLargeNumbers (c.currentPos, cc.currentPos,100);
                    if ((dist <= maxDistanceBetweenConnectedCircles) && (dist > 0)) {
                        closeCircles.Add (cc);
                    }
                }
            }
            if (closeCircles.Count > 4) {
                Debug.LogWarning ("closecircles count: " + closeCircles.Count);
            }

            //check how many connections circle already has, with a bit of
            //randomness, chance for creating more connecions is decreased
            //based on already existing number of connectoins
            //also, if circle is player base, a large amount of wall spots is need 
            //(thus more connections)
            connectionsForCircle = ConnectionsWithCircle(c);
            for (int ix = 0; ix < 4; ix++) {
                if (closeCircles.Count <= 0) {
                    break;
                }
                if (connectionsForCircle > 0 && general.rnd.Range(0,2 * connectionsForCircle)>=3 && general.IsAPlayersStartCircle(c) ==0) {
                    break;
                }
                closeCircleIndex = general.rnd.Range (0, closeCircles.Count);
                if (ValidForNewConnection (c, closeCircles [closeCircleIndex]) == 1) {
                    CreateConnection (c, closeCircles [closeCircleIndex], null, null);
                    closeCircles.RemoveAt (closeCircleIndex);
                    connectionsForCircle++;
                }
            }

        }
        ConfigureConnectionsForAllCircles ();
    }

    public Connection CreateConnection (Circle c1, Circle c2,ThingType tthingType, Player tplayer) {
        Connection c = new Connection (c1, c2);
        general.connections.Add (c);
        c1.connections.Add (c);
        c2.connections.Add (c);
        int direction = General.PointDirection (c1.currentPos.x, c1.currentPos.y, c2.currentPos.x, c2.currentPos.y);
        if (direction == 0 || direction == 2) {
            c.isHorisontal = 1;
        }

        int minLength = 2000;
        int connectionWidth = 1000;

        c.rectEntire = new RectInt(c.x - 1000, c.y - 1000, minLength, minLength);

        RectInt rect1;
        RectInt rect1Narrow;
        RectInt rect2;
        RectInt rect2Narrow;

        if (c.isHorisontal == 1) {
            if (c1.currentPos.x < c2.currentPos.x) {
                rect1 = new RectInt(c.x - 1000, c.y - 1000, minLength / 2, minLength);
                rect2 = new RectInt(c.x, c.y - 1000, minLength / 2, minLength);
                rect1Narrow = new RectInt(c.x - 1000, c.y - 1000 + (connectionWidth / 2), minLength / 2, minLength - connectionWidth);
                rect2Narrow = new RectInt(c.x, c.y - 1000 + (connectionWidth / 2), minLength / 2, minLength - connectionWidth);
            } else {
                rect1 = new RectInt(c.x, c.y - 1000, minLength / 2, minLength);
                rect2 = new RectInt(c.x - 1000, c.y - 1000, minLength / 2, minLength);
                rect1Narrow = new RectInt(c.x, c.y - 1000 + (connectionWidth / 2), minLength / 2, minLength - connectionWidth);
                rect2Narrow = new RectInt(c.x - 1000, c.y - 1000 + (connectionWidth / 2), minLength / 2, minLength - connectionWidth);
            }
        } else {
            if (c1.currentPos.y < c2.currentPos.y) {
                rect1 = new RectInt(c.x - 1000, c.y - 1000, minLength, minLength / 2);
                rect2 = new RectInt(c.x - 1000, c.y, minLength, minLength / 2);
                rect1Narrow = new RectInt(c.x - 1000 + (connectionWidth / 2), c.y - 1000, minLength - connectionWidth, minLength / 2);
                rect2Narrow = new RectInt(c.x - 1000 + (connectionWidth / 2), c.y, minLength - connectionWidth, minLength / 2);

            } else {
                rect1 = new RectInt(c.x - 1000, c.y, minLength, minLength / 2);
                rect2 = new RectInt(c.x - 1000, c.y - 1000, minLength, minLength / 2);
                rect1Narrow = new RectInt(c.x - 1000 + (connectionWidth / 2), c.y, minLength - connectionWidth, minLength / 2);
                rect2Narrow = new RectInt(c.x - 1000 + (connectionWidth / 2), c.y - 1000, minLength - connectionWidth, minLength / 2);

            }
        }

        c.rectC1 = rect1;
        c.rectC2 = rect2;
        c.rectC1Narrow = rect1Narrow;
        c.rectC2Narrow = rect2Narrow;

        return c;
    }
    public int ConnectionsWithCircle (Circle tcircle) {
        int returnValue = 0;
        foreach (Connection con in general.connections) {
            if (ConnectionHasCircle (con, tcircle) == 1) {
                returnValue++;
            }
        }
        return returnValue;
    }
    public void ConfigureConnectionsForAllCircles () {
        int direction;
        int direction2;
        foreach (Connection con in general.connections) {
            direction = General.PointDirection (con.circle1.currentPos.x, con.circle1.currentPos.y, con.circle2.currentPos.x, con.circle2.currentPos.y);
            direction2 = General.PointDirection (con.circle2.currentPos.x, con.circle2.currentPos.y, con.circle1.currentPos.x, con.circle1.currentPos.y);
            con.circle1.connectedCircles.Add (con.circle2);
            con.circle1.connectedCircleDirections.Add (direction);
            con.circle1.connectedCircleRects.Add (con.rectC1);
            con.circle1.connectedCircleNarrowRects.Add (con.rectC1Narrow);
            con.circle2.connectedCircles.Add (con.circle1);
            con.circle2.connectedCircleDirections.Add (direction2);
            con.circle2.connectedCircleRects.Add (con.rectC2);
            con.circle2.connectedCircleNarrowRects.Add (con.rectC2Narrow);
        }
        foreach (Circle c in general.circles) {
            
            c.HideNonExistingConnectionVisuals ();
            c.ResetReservations();
        }
    }
    public int ConnectionHasCircle (Connection tconnection, Circle tcircle) {
        if (tconnection.circle1 == tcircle) {
            return 1;
        }
        if (tconnection.circle2 == tcircle) {
            return 1;
        }
        return 0;
    }
    public Connection ConnectionBetweenCircles (Circle c1, Circle c2) {
        if (c1 == null || c2 == null) {
            Debug.Log ("Connection Between Circles, c1: " + c1 + " c2: " + c2);
            #if UNITY_EDITOR
            Debug.Break ();
            #endif
            return null;
        }
        if (c1 == c2) {
            Debug.Log ("c1 = c2");

            return null;
        }
        foreach (Connection c in c1.connections) {
            if (ConnectionHasCircle (c, c2) == 1) {
                return c;
            }
        }
        return null;
    }

    //method to check there is balid path from each circle to every other circle. 
    //this allows an ai opponent to find his way to attack anywhere
    public int ValidatePathing () {
        ThreadSafeList<V2Int> tempList;
        Circle firstCircle = general.circles [0];
        foreach (Circle c in general.circles) {
            if (firstCircle != c) {
                tempList = general.aStar.Search (firstCircle.currentPos, c.currentPos, firstCircle, c, 4, 4,general.players[general.firstPlayerIdThatsHumanOrAI]);
                if (tempList == null) {
                    return 0;
                }else {
                    if (tempList.Count < 2) {
                        return 0;
                    }
                }
            }
        }
        return 1;
    }
}
