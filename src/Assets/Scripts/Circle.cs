/*
 * Keeps the state, visuals and content of one map circle, a round area joined to neighbouring
 * circles by up to four connections numbered 0 right, 1 up, 2 left and 3 down. Awake caches the
 * manager components and named child objects, and Init must run after it to place the circle, set
 * sprite sorting, give ownership to the monsters player and hide the circle. Discover generates
 * natural, AI-faction and boss content once, then shows the circle on request. CustomUpdate hides
 * it again after a countdown once no thing of a visible player is here or next door, and
 * periodically asks for monster respawns. AddThing and RemoveThing keep the things list,
 * per-player caches, circle bonuses, AI value and ownership in step, and RefreshOwnerAndTheAIValue
 * moves capturable things to a new owner. A reservation grid built by ResetReservations lets
 * FindUnReservedNode hand out free cells near a position.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Most yes/no fields and query results here are ints, with 1 for true and 0 (or anything at or
/// below 0) for false, and callers test them with &gt; 0 or &lt;= 0 rather than equality.
/// </summary>
public class Circle : MonoBehaviour
{
    /// <summary>
    /// Set by Init; the rest of this class never reads it.
    /// </summary>
    public int id;

    /// <summary>
    /// A* search fields, with aStarParent as the predecessor link; this class declares them but
    /// never sets or reads them.
    /// </summary>
    public int aStarF;
    public int aStarG;
    public int aStarH;
    public Circle aStarParent = null;

    /// <summary>
    /// Filled in Awake with the children tagged CircleElement; Init lowers their sorting order by
    /// the circle's rounded y so that circles further up draw behind lower ones.
    /// </summary>
    public List<Transform> circleElementTransforms = new List<Transform>();
    /// <summary>
    /// Direct children of CloudsGroup, collected in Awake; Init shifts their sorting order by the
    /// circle's x instead of y.
    /// </summary>
    public List<Transform> cloudTransforms = new List<Transform>();
    /// <summary>
    /// Child objects looked up by exact name in Awake; Discover and UnDiscover toggle them
    /// together, so a renamed child in the prefab makes Awake throw.
    /// </summary>
    public GameObject visualCircle = null;
    public GameObject visualBase = null;
    public GameObject visualCircleDetail = null;
    public GameObject visualConnectionRight = null;
    public GameObject visualConnectionUp = null;
    public GameObject visualConnectionLeft = null;
    public GameObject visualConnectionDown = null;
    public GameObject notDiscoveredMark = null;
    public GameObject propsGroup = null;

    /// <summary>
    /// Renderers cached in Awake from the objects above; RefreshWithTerrainType swaps their
    /// sprites, and spriteRendererCircleEdge and spriteRendererBase both come from the same
    /// VisualBase object.
    /// </summary>
    public SpriteRenderer spriteRendererCircle = null;
    public SpriteRenderer spriteRendererCircleEdge = null;
    public SpriteRenderer spriteRendererCRight = null;
    public SpriteRenderer spriteRendererCRightBase = null;
    public SpriteRenderer spriteRendererCUp = null;
    public SpriteRenderer spriteRendererCLeft = null;
    public SpriteRenderer spriteRendererCLeftBase = null;
    public SpriteRenderer spriteRendererCDown = null;
    public SpriteRenderer spriteRendererCDownBase = null;
    public SpriteRenderer spriteRendererBase = null;
    public SpriteRenderer spriteRendererCircleDetail = null;

    /// <summary>
    /// Filled with GetComponent&lt;Circle&gt;() on this object, so it is this very component; it is
    /// passed wherever other code needs a Circle reference to this one.
    /// </summary>
    public Circle thisCircle = null;
    /// <summary>
    /// Centre of the circle in node coordinates; distance checks, spawn requests and sorting all
    /// work from it.
    /// </summary>
    public V2Int currentPos;
    /// <summary>
    /// Corner of the square that covers the circle plus half a connection on each side: centre
    /// minus half the circle size minus halfConnectionLength on both axes. The reservation grid is
    /// laid out from this point.
    /// </summary>
    public V2Int lowerLeftCornerPos;
    /// <summary>
    /// Rectangles covering the connection strips, wide and narrow variants. AreaWithPoint pairs
    /// connectedCircleRects[i] with connectedCircleDirections[i], so both lists must be in the same
    /// order.
    /// </summary>
    public List<RectInt> connectedCircleRects = new List<RectInt>();
    public List<RectInt> connectedCircleNarrowRects = new List<RectInt>();
    /// <summary>
    /// Created on the first visible Discover and destroyed by UnDiscover; RefreshAIValue refreshes
    /// it when present.
    /// </summary>
    public CircleBadge circleBadge;
    /// <summary>
    /// Both sums come from RefreshAIValue. The WithoutCapturables sum leaves out things whose type
    /// follows the circle owner, and AddThing and RemoveThing only let ownership change when it is
    /// zero or below.
    /// </summary>
    public int ownerCombinedAIValue;
    public int ownerCombinedAIValueWithoutCapturables;
    public int ownerCombinedAIValueIncludingTerrain;

    /// <summary>
    /// Every thing currently in the circle; AddThing and RemoveThing are the paths that keep it in
    /// step with the per-player caches and the AI value.
    /// </summary>
    public List<Thing> things = new List<Thing>();
    public List<DeadThing> deadThings = new List<DeadThing>();
    public List<Prop> props = new List<Prop>();
    /// <summary>
    /// One entry per player, indexed by player id and created in Awake; each holds that player's
    /// own things, the things it can fight and the things hostile to it in this circle.
    /// </summary>
    public List<CirclePlayerList> circlePlayerLists = new List<CirclePlayerList>();
    /// <summary>
    /// Four wall points created in Init with indexes 0 to 3, matching the direction numbering used
    /// by WallPointTowardsAPointOutsideOfTheInnerCircle.
    /// </summary>
    public List<WallPoint> wallPoints = new List<WallPoint>();

    /// <summary>
    /// Flag objects found in Awake; the flag colour shows the owner, and Init derives the sorting
    /// order from world y.
    /// </summary>
    public GameObject flagGroup;
    public GameObject flagFlagObject;
    public SpriteRenderer flagFlag;
    public GameObject flagPoleObject;
    public SpriteRenderer flagPole;
    public GameObject flagShadowObject;
    public SpriteRenderer flagBadge;

    /// <summary>
    /// Counts down by general.dTime in CustomUpdate. It starts at half of shortTimerDuration
    /// (2000), so the first ShortTimerEvent comes after 1000 and later ones every 2000.
    /// </summary>
    public int shortTimer;
    public int shortTimerDuration;

    public GameObject cloudsGroup;
    public GameObject cloudObject0;
    public GameObject cloudObject1;
    public GameObject cloudObject2;
    public GameObject cloudObject3;

    /// <summary>
    /// Reservation grid state. A cell counts as free when its value is below general.levelDuration;
    /// blocked cells hold 999999 * 1000 = 999,999,000, which still fits in an int, and free cells
    /// start at 0 and are listed in reservationsValidNodes.
    /// </summary>
    public List<V2Int> reservationsValidNodes = new List<V2Int>();
    public int[,] reservations;
    /// <summary>
    /// Side length of the square grid, computed in Awake; grid cells are 500 nodes apart.
    /// </summary>
    public int reservationsGridSize;
    /// <summary>
    /// Per-player factors indexed by player id, in per-mille with 1000 meaning no change;
    /// RefreshCircleBonuses rebuilds them from the things in the circle.
    /// </summary>
    public List<int> realRegenFactors = new List<int>();
    public List<int> realCoolDownReductions = new List<int>();
    /// <summary>
    /// Sum over respawning thing types of spawn cap times harvest effort on this terrain, set by
    /// CalculateTotalHarvestEffort.
    /// </summary>
    public int totalHarvestEffort;
    public int poisonDurationMultiplier;
    public int poisonEffectMultiplier;
    public int burnDurationMultiplier;
    public int burnEffectMultiplier;
    public int freezeDurationMultiplier;
    public int freezeEffectMultiplier;
    /// <summary>
    /// Offsets in nodes from lowerLeftCornerPos to cell (0,0) of the reservation grid. Awake sets Y
    /// to 500, but ResetReservations sets it to 0 before it builds the grid.
    /// </summary>
    public int reservationsOffX;
    public int reservationsOffY;

    /// <summary>
    /// Parallel lists: connectedCircleDirections[i] gives the direction (0 right, 1 up, 2 left, 3
    /// down) in which connectedCircles[i] lies.
    /// </summary>
    public List<Circle> connectedCircles = new List<Circle>();
    public List<int> connectedCircleDirections = new List<int>();
    /// <summary>
    /// Connections touching this circle; show and hide also reach the thing sitting on each
    /// connection.
    /// </summary>
    public List<Connection> connections = new List<Connection>();
    /// <summary>
    /// Per thing type spawn cap and cooldown, indexed by position in manageContent.thingTypes.
    /// CreateCircleNaturalContent indexes the cap by thingType.id, so a type's id must equal its
    /// index.
    /// </summary>
    public List<int> maxThingsToSpawn = new List<int>();
    public List<int> thingsToSpawnCooldowns = new List<int>();
    public GameObject badgeLocation;
    public WorldAudioSource ambientAudioSource;

    /// <summary>
    /// One moment per player, all starting at 0.
    /// </summary>
    public List<int> aiLastBattleEndedMoments = new List<int>();

    /// <summary>
    /// The object tagged Manager must exist when Awake runs; every manager component below comes
    /// from it.
    /// </summary>
    GameObject manager;
    public ManageContent manageContent;
    public GenerateMap generateMap;
    public General general;
    public ManageUI manageUI;
    public ManageSound manageSound;

    /// <summary>
    /// Visibility state: isVisible is 1 while shown, contentIsCreated becomes 1 after the one-time
    /// content generation, and reUnDiscoverTimer uses -999 to mean that no hide countdown is
    /// running.
    /// </summary>
    public int isVisible;
    public int contentIsCreated;
    public int reUnDiscoverTimer;

    /// <summary>
    /// Generation inputs set by Init: difficulty is the AI-value budget and richness the richness
    /// budget spent by CreateCircleNaturalContent.
    /// </summary>
    public TerrainType terrainType;
    public int difficulty;
    public int richness;
    public Player owner;
    /// <summary>
    /// Set to 1 by the first visible Discover and never cleared here; the connected-circle queries
    /// only consider circles with it set.
    /// </summary>
    public int hasEverBeenDiscovered;
    /// <summary>
    /// One flag per player, sized to general.playersNr in Awake, while the other per-player lists
    /// are sized to general.players.Count.
    /// </summary>
    public List<int> hasBeenOwnedByPlayers;

    /// <summary>
    /// Must finish before Init, which uses the cached renderers, wall list sizes and per-player
    /// lists.
    /// </summary>
    private void Awake()
    {
        // general must be fetched before manageSound, which is read from it.
        manager = GameObject.FindGameObjectWithTag("Manager");
        manageContent = manager.GetComponent<ManageContent>();
        generateMap = manager.GetComponent<GenerateMap>();
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();
        manageSound = general.manageSound;

        // Every transform.Find below needs a child of that exact name; a missing one returns null
        // and the .gameObject access throws.
        thisCircle = GetComponent<Circle>();

        visualCircle = transform.Find("VisualCircle").gameObject;
        visualBase = transform.Find("VisualBase").gameObject;
        visualCircleDetail = transform.Find("CircleDetail").gameObject;
        visualConnectionRight = transform.Find("VisualConnectionRight").gameObject;
        visualConnectionUp = transform.Find("VisualConnectionUp").gameObject;
        visualConnectionLeft = transform.Find("VisualConnectionLeft").gameObject;
        visualConnectionDown = transform.Find("VisualConnectionDown").gameObject;
        notDiscoveredMark = transform.Find("NotDiscoveredMark").gameObject;
        flagGroup = transform.Find("FlagGroup").gameObject;
        cloudsGroup = transform.Find("CloudsGroup").gameObject;
        propsGroup = transform.Find("PropsGroup").gameObject;
        badgeLocation = transform.Find("BadgeLocation").gameObject;

        circleElementTransforms = general.GetChildrenTransformsWithTag(transform, "CircleElement");
        foreach (Transform c in cloudsGroup.transform)
        {
            cloudTransforms.Add(c);
        }

        spriteRendererCircle = visualCircle.GetComponent<SpriteRenderer>();
        spriteRendererCircleEdge = visualBase.GetComponent<SpriteRenderer>();
        spriteRendererCRight = visualConnectionRight.GetComponent<SpriteRenderer>();
        spriteRendererCRightBase = spriteRendererCRight.transform.Find("VisualConnectionRightBase").gameObject.GetComponent<SpriteRenderer>();
        spriteRendererCUp = visualConnectionUp.GetComponent<SpriteRenderer>();
        spriteRendererCLeft = visualConnectionLeft.GetComponent<SpriteRenderer>();
        spriteRendererCLeftBase = spriteRendererCLeft.transform.Find("VisualConnectionLeftBase").gameObject.GetComponent<SpriteRenderer>();
        spriteRendererCDown = visualConnectionDown.GetComponent<SpriteRenderer>();
        spriteRendererCDownBase = spriteRendererCDown.transform.Find("VisualConnectionDownBase").gameObject.GetComponent<SpriteRenderer>();
        spriteRendererBase = visualBase.GetComponent<SpriteRenderer>();
        spriteRendererCircleDetail = visualCircleDetail.GetComponent<SpriteRenderer>();

        flagPoleObject = flagGroup.transform.Find("FlagPole").gameObject;
        flagFlagObject = flagPoleObject.transform.Find("FlagFlag").gameObject;
        flagFlag = flagFlagObject.GetComponent<SpriteRenderer>();
        flagPole = flagPoleObject.GetComponent<SpriteRenderer>();
        flagShadowObject = flagGroup.transform.Find("FlagShadow").gameObject;

        // Start hidden, with no content and no hide countdown running.
        isVisible = 0;
        contentIsCreated = 0;
        reUnDiscoverTimer = -999;

        // Sized so that RefreshOwnerAndTheAIValue and CheckToCreateAutoSpawnThing can index it by
        // player id.
        for (int i = 0; i < general.playersNr; i++)
        {
            hasBeenOwnedByPlayers.Add(0);
        }

        hasEverBeenDiscovered = 0;
        circleBadge = null;

        shortTimerDuration = 2000;
        // Half the period, so the first spawn check comes sooner than the later ones.
        shortTimer = shortTimerDuration / 2;

        // Integer division runs before CeilToInt, so the ceiling has no effect. Example:
        // circleSizeInNodes 6000 and halfConnectionLength 1500 give 2 * (6 + 3000 / 1000) = 18
        // cells, which at 500 nodes each span 9000 nodes, the full width of the square from
        // lowerLeftCornerPos.
        reservationsGridSize = Mathf.CeilToInt(2 * (general.circleSizeInNodes / 1000 + 2 * general.halfConnectionLength / 1000));

        reservationsOffX = 250;
        reservationsOffY = 500;
        
        // One entry per player for regen (1000 = neutral), cooldown (1000 = neutral), last battle
        // moment and cached thing lists.
        for (int i = 0; i < general.players.Count; i++)
        {
            realRegenFactors.Add(1000);
            realCoolDownReductions.Add(1000);
            aiLastBattleEndedMoments.Add(0);
            circlePlayerLists.Add(new CirclePlayerList());
        }
    }

    /// <summary>
    /// Must run after Awake and only once, since it appends the wall points, the spawn caps and the
    /// cooldowns.
    /// </summary>
    public void Init(int id, int xx, int yy, TerrainType tterrainType, int tdifficulty, int trichness)
    {
        this.id = id;
        SetCurrentPos(new V2Int(xx, yy));
        terrainType = tterrainType;
        richness = trichness;
        difficulty = tdifficulty;

        // Example: centre (20000, 12000), circle size 6000 and half connection 1500 give a corner
        // at (15500, 7500).
        lowerLeftCornerPos = new V2Int(currentPos.x - general.circleSizeInNodes / 2 - general.halfConnectionLength, currentPos.y - general.circleSizeInNodes / 2 - general.halfConnectionLength);

        // Index order matters: 0 right, 1 up, 2 left, 3 down, as
        // WallPointTowardsAPointOutsideOfTheInnerCircle returns them by index.
        wallPoints.Add(new WallPoint(thisCircle, 0));
        wallPoints.Add(new WallPoint(thisCircle, 1));
        wallPoints.Add(new WallPoint(thisCircle, 2));
        wallPoints.Add(new WallPoint(thisCircle, 3));

        int yOffset;
        int totalYOffsetFromLowestCircle;
        SpriteRenderer tempsRenderer;
        // Example: y = 12400 rounds to 12, so each circle element's sorting order drops by 12 and
        // circles higher on the map draw behind lower ones.
        yOffset = Mathf.RoundToInt(currentPos.y / 1000.0f);
        foreach (Transform child in circleElementTransforms)
        {
            tempsRenderer = child.gameObject.GetComponent<SpriteRenderer>();
            if (tempsRenderer != null)
            {
                tempsRenderer.sortingOrder -= yOffset;
            }
            else
            {
                Debug.Log("Trenderer null");
            }

        }

        // Clouds and the base use x / 10000 instead. Example: x = 34000 rounds to 3, lowering
        // their sorting order by 3.
        totalYOffsetFromLowestCircle = Mathf.RoundToInt(currentPos.x / 10000.0f);
        foreach (Transform child in cloudTransforms)
        {
            tempsRenderer = child.gameObject.GetComponent<SpriteRenderer>();
            if (tempsRenderer != null)
            {
                tempsRenderer.sortingOrder -= totalYOffsetFromLowestCircle;
            }
            else
            {
                Debug.Log("Trenderer null");
            }

        }
        spriteRendererBase.sortingOrder = spriteRendererBase.sortingOrder - totalYOffsetFromLowestCircle;

        // owner is still null here, so this counts as an ownership change: the monsters player is
        // marked in hasBeenOwnedByPlayers and gets the auto-spawn check if it can discover.
        RefreshOwnerAndTheAIValue(general.players[general.monstersId]);
        // Terrain sprites are applied before UnDiscover, so they are ready when Discover shows the
        // circle.
        RefreshWithTerrainType();

        // Every circle starts hidden with only its not-discovered mark showing.
        UnDiscover();

        // Caps start at 0, so ShortTimerEvent spawns nothing until CreateCircleNaturalContent
        // counts the natural things; cooldowns start at each type's full reSpawnDelay.
        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            maxThingsToSpawn.Add(0);
            thingsToSpawnCooldowns.Add(manageContent.thingTypes[i].reSpawnDelay);
        }

        // Example: world y = 3.2 gives the pole -321 and the flag -320, so the flag draws just
        // above its own pole, and flags further down draw in front.
        flagPole.sortingOrder = -Mathf.RoundToInt(100.0f * transform.position.y) - 1;
        flagFlag.sortingOrder = flagPole.sortingOrder + 1;

    }

    /// <summary>
    /// Does nothing while paused: neither the spawn timer nor the hide countdown advances.
    /// </summary>
    public void CustomUpdate()
    {
        if (general.isPaused != 0)
        {
            return;
        }
        // Only one ShortTimerEvent fires per call even if dTime exceeds the period, because the
        // timer resets to the full duration instead of carrying the overshoot.
        shortTimer -= general.dTime;
        if (shortTimer <= 0)
        {
            shortTimer = shortTimerDuration;
            ShortTimerEvent();
        }


        // The countdown only runs after a visible Discover started it.
        if (reUnDiscoverTimer != -999)
        {
            reUnDiscoverTimer -= general.dTime;
            if (reUnDiscoverTimer <= 0)
            {
                // Any thing owned by any visible player keeps the circle shown for another full
                // period; failing that, such a thing in a connected circle also does, and only
                // when neither exists is the countdown stopped and the circle hidden.
                if (ContainsPlayerThingsThatAreVisible() > 0)
                {
                    reUnDiscoverTimer = general.timeBeforeCircleUnDiscoversItself;
                }
                else
                {
                    int nearbyActiveThings = 0;

                    foreach (Circle connectedCircle in connectedCircles)
                    {
                        if (connectedCircle.ContainsPlayerThingsThatAreVisible() > 0)
                        {
                            nearbyActiveThings = 1;
                            break;
                        }
                    }

                    if (nearbyActiveThings > 0)
                    {
                        reUnDiscoverTimer = general.timeBeforeCircleUnDiscoversItself;
                    }
                    else
                    {
                        // Stop the countdown first, so it only restarts when Discover makes the
                        // circle visible again.
                        reUnDiscoverTimer = -999;
                        UnDiscover();
                    }
                }

            }
        }
    }
    /// <summary>
    /// Called every shortTimerDuration. For each thing type below its cap in this circle, the
    /// cooldown drops by one period and a monster is requested at the centre once it reaches zero.
    /// Example: reSpawnDelay 10000 and a 2000 period give one spawn every five events, and at most
    /// one per type per event.
    /// </summary>
    public void ShortTimerEvent()
    {
        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            // A negative reSpawnDelay turns respawning off for that type even when the cap is
            // positive.
            if (maxThingsToSpawn[i] > 0 && manageContent.thingTypes[i].reSpawnDelay >= 0)
            {
                if (ThingsOfTypeCount(manageContent.thingTypes[i]) < maxThingsToSpawn[i])
                {
                    // The cooldown only advances while the count is below the cap, so it stays
                    // where it was while the circle is full.
                    thingsToSpawnCooldowns[i] -= shortTimerDuration;
                    if (thingsToSpawnCooldowns[i] <= 0)
                    {
                        thingsToSpawnCooldowns[i] = manageContent.thingTypes[i].reSpawnDelay;

                        // Respawns always belong to the monsters player, whoever owns the circle.
                        general.CreateCreateThingRequest(currentPos.x, currentPos.y, manageContent.thingTypes[i], thisCircle, general.players[general.monstersId], null);

                    }
                }

            }
        }
    }
    public void SetCurrentPos(V2Int pos)
    {
        currentPos = pos;
    }

    /// <summary>
    /// Example: a cap of 3 for a type with effort 40 on this terrain adds 120; types with a cap of
    /// 0 or a negative reSpawnDelay add nothing.
    /// </summary>
    public void CalculateTotalHarvestEffort()
    {
        int result = 0;

        for (int i = 0; i < manageContent.thingTypes.Count; i++)
        {
            if (maxThingsToSpawn[i] > 0 && manageContent.thingTypes[i].reSpawnDelay >= 0)
            {
                result += maxThingsToSpawn[i] * manageContent.HarvestEffortOfThingTypeOnTerrainType(manageContent.thingTypes[i], terrainType);
            }
        }

        totalHarvestEffort = result;
    }

    /// <summary>
    /// Types whose cooldown and regen factors are both 1000 cannot change the bonuses, so they skip
    /// the recompute.
    /// </summary>
    public void AddToCircleBonuses(Thing tthing)
    {
        if (tthing.thingType.circleCoolDownFactor == 1000 && tthing.thingType.circleRegenFactor == 1000)
        {
            return;
        }

        RefreshCircleBonuses(tthing.player);
    }

    public void RemoveFromCircleBonuses(Thing tthing)
    {
        if (tthing.thingType.circleCoolDownFactor == 1000 && tthing.thingType.circleRegenFactor == 1000)
        {
            return;
        }

        RefreshCircleBonuses(tthing.player);
    }

    /// <summary>
    /// Rebuilds one player's factors from scratch from the things list, so callers must add the
    /// thing to things before calling it, or remove it first. Factors multiply in per-mille: two
    /// things with cooldown factor 800 give 1000 → 800 → 640, with a floor of 100, and regen
    /// factors 1200 and 1500 give 1200 → 1800 with no floor.
    /// </summary>
    void RefreshCircleBonuses(Player tplayer)
    {
        // Reset to neutral first, so a player with no bonus things ends at 1000.
        realCoolDownReductions[tplayer.id] = 1000;
        realRegenFactors[tplayer.id] = 1000;

        foreach (Thing tthing in things)
        {
            if (tthing != null && tthing.player == tplayer)
            {
                if (tthing.thingType.circleCoolDownFactor != 1000)
                {
                    realCoolDownReductions[tthing.player.id] = Mathf.Max(100, realCoolDownReductions[tthing.player.id] * tthing.thingType.circleCoolDownFactor / 1000);
                }
                if (tthing.thingType.circleRegenFactor != 1000)
                {
                    realRegenFactors[tthing.player.id] = realRegenFactors[tthing.player.id] * tthing.thingType.circleRegenFactor / 1000;
                }
            }

        }

    }
    /// <summary>
    /// Must run after the four connection visuals have been enabled, since it only turns off the
    /// directions with no connected circle.
    /// </summary>
    public void HideNonExistingConnectionVisuals()
    {
        if (ConnectionInDirectionExists(0) == 0)
        {
            visualConnectionRight.SetActive(false);
        }
        if (ConnectionInDirectionExists(1) == 0)
        {
            visualConnectionUp.SetActive(false);
        }
        if (ConnectionInDirectionExists(2) == 0)
        {
            visualConnectionLeft.SetActive(false);
        }
        if (ConnectionInDirectionExists(3) == 0)
        {
            visualConnectionDown.SetActive(false);
        }
    }
    /// <summary>
    /// Starts from the basic circle sprite and then overrides each renderer only where the terrain
    /// supplies a sprite; Unity objects are tested for existence through their implicit bool
    /// conversion.
    /// </summary>
    public void RefreshWithTerrainType()
    {

        spriteRendererCircle.sprite = manageContent.circleBasicSprite;

        if (terrainType.sprite0)
        {
            spriteRendererCRight.sprite = terrainType.sprite0;
            spriteRendererCRightBase.sprite = terrainType.sprite0Base;
            // Left reuses the right-hand sprites and down reuses the up sprite; the up connection
            // has no base renderer to set.
            spriteRendererCLeft.sprite = terrainType.sprite0;
            spriteRendererCLeftBase.sprite = terrainType.sprite0Base;
        }
        if (terrainType.sprite1)
        {
            spriteRendererCUp.sprite = terrainType.sprite1;
            spriteRendererCDown.sprite = terrainType.sprite1;
            spriteRendererCDownBase.sprite = terrainType.sprite1Base;
        }
        if (terrainType.sprite4)
        {
            spriteRendererCircle.sprite = terrainType.sprite4;
        }
        if (terrainType.spriteBase)
        {
            spriteRendererBase.sprite = terrainType.spriteBase;
        }
        if (terrainType.spriteCircleDetail)
        {
            spriteRendererCircleDetail.sprite = terrainType.spriteCircleDetail;
        }

        // Water terrain swaps in a water flag pole and hides the flag shadow.
        if (terrainType.isWater == 1)
        {
            flagPole.sprite = manageContent.flagPoleWater;
            flagShadowObject.SetActive(false);
        }

        // Also resets every player's bonus factors to neutral, so any bonus things in the circle
        // stop counting until RefreshCircleBonuses next runs for their player.
        for (int i = 0; i < general.players.Count; i++)
        {
            realRegenFactors[i] = 1000;
            realCoolDownReductions[i] = 1000;
        }

    }

    /// <summary>
    /// Linear scan of the parallel connection lists; returns 1 on the first match.
    /// </summary>
    public int ConnectionInDirectionExists(int tdirection)
    {
        for (int i = 0; i < connectedCircles.Count; i++)
        {
            if (connectedCircleDirections[i] == tdirection)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns null when no connected circle lies in that direction; otherwise the map generator
    /// looks up the Connection between the two circles.
    /// </summary>
    public Connection ConnectionInDirection(int tdirection)
    {
        for (int i = 0; i < connectedCircles.Count; i++)
        {
            if (connectedCircleDirections[i] == tdirection)
            {
                return generateMap.ConnectionBetweenCircles(thisCircle, connectedCircles[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// A point is inside when it lies within half the circle size minus padding of the centre, or
    /// inside any connection rectangle; useNarrowConnection above 0 picks the narrow rectangles.
    /// Example: size 6000 and padding 600 give a radius of 2400. Connection rectangles ignore the
    /// padding.
    /// </summary>
    public int PointIsInCircle(int xx, int yy, int paddingCircle, int useNarrowConnection = 0)
    {
        V2Int pPos = new V2Int(xx, yy);

        if (V2Int.Distance(pPos, currentPos) <= general.circleSizeInNodes / 2 - paddingCircle)
        {
            return 1;
        }

        if (useNarrowConnection <= 0)
        {
            foreach (RectInt rect in connectedCircleRects)
            {
                if (rect.Contains(pPos))
                {
                    return 1;
                }
            }
        }
        else
        {
            foreach (RectInt rect in connectedCircleNarrowRects)
            {
                if (rect.Contains(pPos))
                {
                    return 1;
                }
            }
        }


        return 0;
    }

    /// <summary>
    /// Disc test only, with the same radius rule as PointIsInCircle and no connection strips.
    /// </summary>
    public int PointIsInCircleNoConnections(int xx, int yy, int padding)
    {
        V2Int pPos = new V2Int(xx, yy);

        if (V2Int.Distance(pPos, currentPos) <= general.circleSizeInNodes / 2 - padding)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Checks this circle, then each neighbour with its wide connection rectangles, and stops at
    /// the first hit.
    /// </summary>
    public int PointIsInCircleOrConnectedCircles(int xx, int yy, int padding)
    {
        if (PointIsInCircle(xx, yy, padding) > 0)
        {
            return 1;
        }

        foreach (Circle tcircle in connectedCircles)
        {
            if (tcircle.PointIsInCircle(xx, yy, padding) > 0)
            {
                return 1;
            }
        }

        return 0;
    }

    //Discover ---------------------------------------------------------------------------------------------------
    public void Discover(int becomesVisible)
    {
        // Discover runs in three stages: one-time content creation, the switch to visible when
        // becomesVisible is above 0, and prop creation, which also runs when the circle stays
        // hidden.
        if (contentIsCreated <= 0)
        {
            // Difficulty is raised only when the game difficulty is above the second multiplier
            // level.
            if (general.difficulty > general.difficultyLevelMultipliers[1])
            {
                // Grows with elapsed level time, capped by the game difficulty, both in per-mille.
                // Example: difficulty 500, game difficulty 2000 and levelDuration 300000 give
                // min(2000, 500) = 500, so 500 * 500 / 1000 = 250 is added, for 750.
                difficulty += difficulty * Mathf.Min(general.difficulty, general.levelDuration / 600) / 1000;
            }

            CreateCircleNaturalContent();

            // Rolls for the AI faction. Barbarians get about 33% and then bandits half of the rest
            // (about 33.5%) when the circle is far enough from every human start and is not the
            // boss circle; otherwise the kingdom faction is used. The second roll only happens
            // when the first branch fails, which changes how far the random generator advances.
            if (general.rnd.Value() < 0.33f
                && general.DistanceToClosestHumanPlayerStartCircle(currentPos) >= general.players[general.barbariansId].minSpawnDistanceFromStart
                && thisCircle != general.bossCircle)
            {
                CreateCircleAIContent(general.barbariansId);
            }
            else if (general.rnd.Value() < 0.5f
                     && general.DistanceToClosestHumanPlayerStartCircle(currentPos) >= general.players[general.banditsId].minSpawnDistanceFromStart
                     && thisCircle != general.bossCircle)
            {
                CreateCircleAIContent(general.banditsId);
            }
            else
            {
                CreateCircleAIContent(general.kingdomId);
            }

            // Uses the owner left after the AI content step; CreateMonsterHuntMonster only acts on
            // the boss circle.
            CreateMonsterHuntMonster(owner.id);

            // On sleeping terrain every attackable thing is marked as initially asleep and put to
            // sleep for 999999999.
            if (terrainType.everyBodySleepsInitially > 0)
            {
                foreach (Thing tthing in things)
                {
                    if (tthing != null)
                    {
                        if (tthing.thingType.canBeAttacked > 0 || tthing.thingType.canBeAttacked > 0)
                        {
                            tthing.sleepingInitially = 1;
                            tthing.FallAsleep(999999999);
                        }
                    }
                }
            }


            // Set last, so the whole block above runs at most once per circle even when Discover
            // is called again.
            contentIsCreated = 1;

        }

        // Runs only on the hidden-to-visible transition, so repeated calls do not restart the
        // sound, the countdown or the badge.
        if (isVisible <= 0 && becomesVisible > 0)
        {
            ResetSoundBasedOnSoundSetting(general.soundSetting);

            isVisible = 1;
            hasEverBeenDiscovered = 1;
            
            // Starts the hide countdown that CustomUpdate keeps renewing while visible players'
            // things are nearby.
            reUnDiscoverTimer = general.timeBeforeCircleUnDiscoversItself;

            ShowVisualsOfCirclesAndCircleThings();

            // The badge is created only when the field is empty.
            if (circleBadge == null)
            {
                circleBadge = general.manageUI.CreateCircleBadge(thisCircle);
            }

        }

        // Props are generated whenever the group holds at most one child, so once props exist
        // later calls skip this.
        if (propsGroup.transform.childCount <= 1)
        {
            CreateProps();
        }
    }
    /// <summary>
    /// Turns on all visuals, including all four connections, and then
    /// HideNonExistingConnectionVisuals turns off the missing ones; the order matters.
    /// </summary>
    public void ShowVisualsOfCirclesAndCircleThings()
    {
        visualCircle.SetActive(true);
        visualBase.SetActive(true);
        visualCircleDetail.SetActive(true);
        visualConnectionRight.SetActive(true);
        visualConnectionUp.SetActive(true);
        visualConnectionLeft.SetActive(true);
        visualConnectionDown.SetActive(true);
        notDiscoveredMark.SetActive(false);
        cloudsGroup.SetActive(true);
        flagGroup.SetActive(true);
        propsGroup.SetActive(true);

        HideNonExistingConnectionVisuals();

        // Things on this circle's connections are shown as well, since they are not in the things
        // list.
        foreach (Thing tthing in things)
        {
            tthing.ShowVisual();
        }

        foreach (DeadThing deadThing in deadThings)
        {
            deadThing.ShowVisual();
        }

        foreach (Connection connection in connections)
        {
            if (connection.thing != null)
            {
                connection.thing.ShowVisual();
            }
        }


    }

    /// <summary>
    /// Mirrors ShowVisualsOfCirclesAndCircleThings in reverse and swaps in the not-discovered mark;
    /// it does not touch hasEverBeenDiscovered or the content.
    /// </summary>
    public void UnDiscover()
    {
        isVisible = 0;

        visualCircle.SetActive(false);
        visualBase.SetActive(false);
        visualCircleDetail.SetActive(false);
        visualConnectionRight.SetActive(false);
        visualConnectionUp.SetActive(false);
        visualConnectionLeft.SetActive(false);
        visualConnectionDown.SetActive(false);
        notDiscoveredMark.SetActive(true);
        cloudsGroup.SetActive(false);
        flagGroup.SetActive(false);
        propsGroup.SetActive(false);

        foreach (Thing tthing in things)
        {
            tthing.HideVisual();
        }

        foreach (DeadThing deadThing in deadThings)
        {
            deadThing.HideVisual();
        }

        foreach (Connection connection in connections)
        {
            if (connection.thing != null)
            {
                connection.thing.HideVisual();
            }
        }

        // The badge is destroyed, but the field keeps its reference.
        if (circleBadge != null)
        {
            circleBadge.Destroy();
        }

    }

    /// <summary>
    /// Reads the cached per-player list instead of scanning things.
    /// </summary>
    public int HasPlayersThings(Player tplayer)
    {
        if (circlePlayerLists[tplayer.id].ourThings.Count > 0)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Returns the first mobile unit or building owned by any player other than myPlayer that is
    /// strictly closer than tdistance to the connection's position, or null; it checks ownership
    /// only, not hostility.
    /// </summary>
    public Thing HostileMobilesAndBuildingsNearConnection(Player myPlayer, Connection tconnection, int tdistance)
    {
        foreach (Thing tthing in things)
        {
            if (tthing.thingType.isMobile == 1 || tthing.thingType.isBuilding == 1)
            {
                if (tthing.player != myPlayer)
                {
                    if (V2Int.Distance(tthing.currentPos, tconnection.currentPos) < tdistance)
                    {
                        return tthing;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the cached hostile list that AddThing and RemoveThing maintain.
    /// </summary>
    public int HasNoHostiles(Player myPlayer)
    {
        if (circlePlayerLists[myPlayer.id].hostileThings.Count > 0)
        {
            return 0;
        }

        return 1;
    }

    /// <summary>
    /// Returns 0 as soon as this circle or any neighbour holds something hostile to the player.
    /// </summary>
    public int HasNoHostilesAlsoInConnectedCircles(Player myPlayer)
    {
        if (HasNoHostiles(myPlayer) <= 0)
        {
            return 0;
        }

        foreach (Circle connectedCircle in connectedCircles)
        {
            if (connectedCircle.HasNoHostiles(myPlayer) <= 0)
            {
                return 0;
            }
        }

        return 1;
    }

    /// <summary>
    /// Scans things for a thing of exactly this type owned by the player; level-ups of the type do
    /// not count.
    /// </summary>
    public int HasThingOfPlayer(ThingType tthingType, Player tplayer)
    {
        foreach (Thing tthing in things)
        {
            if (tthing.player == tplayer && tthing.thingType == tthingType)
            {
                return 1;
            }
        }
        return 0;
    }

    #region contentCreation
    /// <summary>
    /// Walks the terrain's thing types in order and spends two budgets, difficulty (AI value) and
    /// richness, on monster-owned natural things. The whole pass ends as soon as the difficulty
    /// budget reaches zero. Any leftover difficulty becomes XP and extra lives for the monsters.
    /// </summary>
    public void CreateCircleNaturalContent() //all the wild stuff
    {
        int i;
        int difficultyTemp;
        int richnessTemp;
        int everyBody_sleeps;

        difficultyTemp = difficulty;
        richnessTemp = richness;

        everyBody_sleeps = 0;
        if (terrainType.everyBodySleepsInitially > 0)
        {
            everyBody_sleeps = 1;
        }

        for (i = 0; i < terrainType.thingTypes.Count; i++) // natural content
        {
            // Rarity roll: Range(0, rarity + 1) yields 0 to rarity, and the type passes on 1000 or
            // less. Example: rarity 4000 passes 1001 of 4001 values, about a quarter, while rarity
            // 1000 or below always passes.
            if (general.rnd.Range(0, terrainType.thingTypeRarityOnThisTerrain[i] + 1) <= 1000)
            {
                // The type must be affordable at least once from the remaining difficulty budget.
                if (difficultyTemp >= terrainType.thingTypes[i].aiValue)
                {
                    // Types not allowed in start circles are skipped when a discovering player
                    // starts here.
                    if (terrainType.thingTypes[i].canSpawnInPlayerStartCircle == 1 || IsCanDiscoverPlayersStartCircle() <= 0)
                    {
                        // Richness is checked once per type, not per created thing, so the
                        // richness budget can go negative.
                        if (richnessTemp >= terrainType.thingTypes[i].richnessValue)
                        {
                            int count;
                            // Count from the type's min to max inclusive; the boss circle always
                            // gets the max.
                            count = general.rnd.Range(terrainType.thingTypeCountMin[i], terrainType.thingTypeCountMax[i] + 1);
                            if (thisCircle == general.bossCircle)
                            {
                                count = terrainType.thingTypeCountMax[i];
                            }
                            for (int j = 0; j < count; j++)
                            {
                                if (difficultyTemp >= terrainType.thingTypes[i].aiValue)
                                {
                                    generateMap.CreateThing(currentPos.x, currentPos.y, terrainType.thingTypes[i], thisCircle, general.players[general.monstersId], null, 0, 0, everyBody_sleeps);
                                    // Example: budget 1000, aiValue 300 and count 5 create three
                                    // things (1000 → 700 → 400 → 100); the fourth fails the check
                                    // and 100 is left over.
                                    difficultyTemp -= terrainType.thingTypes[i].aiValue;
                                    richnessTemp -= terrainType.thingTypes[i].richnessValue;

                                    if (difficultyTemp <= 0)
                                    {
                                        break;
                                    }
                                }

                            }
                            // Ends the outer loop too once the budget is used up.
                            if (difficultyTemp <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }


        }

        // Leftover budget splits 90% to XP and 10% to extra lives: 100 left gives 90 and 10.
        ShareXpToCircleContent(general.players[general.monstersId], difficultyTemp * 9 / 10);
        ShareExtraLivesToCircleContent(general.players[general.monstersId], difficultyTemp / 10);

        foreach (Thing tthing in things)
        {
            // Each existing thing raises its type's spawn cap by one, so respawning tops the
            // circle back up to these numbers; the harvest effort is recalculated every time the
            // loop runs.
            maxThingsToSpawn[tthing.thingType.id]++;
            CalculateTotalHarvestEffort();
        }
    }


    /// <summary>
    /// For each of the four wall points, an empty point gets one wall of this type, and an occupied
    /// point is replaced only when its wall's aiValue is lower; equal or higher walls stay. The
    /// arguments ask for exactly one thing that always appears and ignores the budget.
    /// </summary>
    public void CreateWallsAndReplaceLowerValueWalls(int playerId, ThingType tthingType)
    {
        foreach (WallPoint wp in wallPoints)
        {
            if (wp.thing == null)
            {
                CreateContentThing(tthingType.id, playerId, 1, 1, 1, 1, 1, 0, wp, 1);
            }
            else
            {
                if (wp.thing.thingType.aiValue < tthingType.aiValue)
                {
                    wp.thing.DestroySimple(null, 1);
                    CreateContentThing(tthingType.id, playerId, 1, 1, 1, 1, 1, 0, wp, 1);
                }
            }
        }
    }
    /// <summary>
    /// Adds one AI faction's garrison, spending the difficulty budget through CreateContentThing,
    /// then hands the leftover to XP and extra lives and gives the circle to that faction.
    /// </summary>
    public void CreateCircleAIContent(int playerId) //ai stuff
    {
        // During the first 1000 of the level, the start circles of discovering players with ids up
        // to passivePlayersNr + activePlayersNr get no AI content.
        if (general.levelDuration < 1000)
        {
            foreach (Player p in general.players)
            {
                if (p.canDiscover > 0 && p.id <= general.passivePlayersNr + general.activePlayersNr && p.startCircle == thisCircle)
                {
                    return;
                }
            }
        }
    
        // Terrains that cannot be an AI start get no AI content and keep their current owner.
        if (terrainType.canBeAiStart == 1)
        {
            int difficultyTemp = difficulty;
            

            // Walls cost nothing from the budget here, since their return value is not subtracted.
            if (general.rnd.Value() < 0.5 && difficultyTemp >= 200)
            {
                CreateWallsAndReplaceLowerValueWalls(playerId, manageContent.thingTypes[92]);
            }


            // Each CreateContentThing returns the AI value it spent, which is taken from the
            // budget before the next line runs, so earlier lines take priority. aiFaction values
            // other than 0 and 1 create no units but still transfer ownership.
            switch (terrainType.aiFaction)
            {
                case 0://kingdom
                    // Paired lines with odds 200 and 800: the first appears about 80% of the time
                    // and the second about 20% (801 and 201 of 1001 rolls), and both always appear
                    // on the boss circle.
                    difficultyTemp -= CreateContentThing(94, playerId, difficultyTemp, 1, 1, 0, 3, 200);
                    difficultyTemp -= CreateContentThing(94, playerId, difficultyTemp, 1, 1, 0, 3, 800);
                    difficultyTemp -= CreateContentThing(97, playerId, difficultyTemp, 1, 1, 0, 3, 200);
                    difficultyTemp -= CreateContentThing(97, playerId, difficultyTemp, 1, 1, 0, 3, 800);
                    difficultyTemp -= CreateContentThing(100, playerId, difficultyTemp, 1, 1, 0, 3, 200);
                    difficultyTemp -= CreateContentThing(100, playerId, difficultyTemp, 1, 1, 0, 3, 800);

                    difficultyTemp -= CreateContentThing(7, playerId, difficultyTemp, 0, 5, 3, 5, 300); //mage
                    difficultyTemp -= CreateContentThing(14, playerId, difficultyTemp, 0, 5, 3, 5, 300); //warrior
                    difficultyTemp -= CreateContentThing(9, playerId, difficultyTemp, 0, 5, 3, 5, 300); //bowman
                    difficultyTemp -= CreateContentThing(42, playerId, difficultyTemp, 0, 3, 0, 3, 300); //ballista
                    difficultyTemp -= CreateContentThing(43, playerId, difficultyTemp, 0, 3, 0, 3, 300); //oil cauldron
                    break;
                case 1://forrest
                    difficultyTemp -= CreateContentThing(94, playerId, difficultyTemp, 1, 1, 0, 3, 200);
                    difficultyTemp -= CreateContentThing(94, playerId, difficultyTemp, 1, 1, 0, 3, 800);
                    difficultyTemp -= CreateContentThing(97, playerId, difficultyTemp, 1, 1, 0, 3, 200);
                    difficultyTemp -= CreateContentThing(97, playerId, difficultyTemp, 1, 1, 0, 3, 800);
                    difficultyTemp -= CreateContentThing(100, playerId, difficultyTemp, 1, 1, 0, 3, 200);
                    difficultyTemp -= CreateContentThing(100, playerId, difficultyTemp, 1, 1, 0, 3, 800);

                    difficultyTemp -= CreateContentThing(56, playerId, difficultyTemp, 0, 5, 3, 5, 200); //treant
                    difficultyTemp -= CreateContentThing(53, playerId, difficultyTemp, 0, 8, 6, 8, 200); //wisps

                    difficultyTemp -= CreateContentThing(9, playerId, difficultyTemp, 0, 5, 3, 5, 300); //bowman
                    difficultyTemp -= CreateContentThing(43, playerId, difficultyTemp, 0, 3, 0, 3, 300); //oil cauldron
                    break;
            }

            // The leftover budget splits like the natural content does: 90% to XP and 10% to extra
            // lives.
            ShareXpToCircleContent(general.players[playerId], difficultyTemp * 9 / 10);
            ShareExtraLivesToCircleContent(general.players[playerId], difficultyTemp / 10);

            // The faction becomes owner even when nothing could be afforded.
            RefreshOwnerAndTheAIValue(general.players[playerId]);
        }
    }
    /// <summary>
    /// Only the boss circle gets the selected hunt monster, made a boss and given extra lives from
    /// the game difficulty; a failed creation only logs a warning.
    /// </summary>
    void CreateMonsterHuntMonster(int playerId)
    {
        if (thisCircle == general.bossCircle)
        {
            Thing tthing = generateMap.CreateThing(currentPos.x, currentPos.y, general.selectedMonsterHuntType.thingType, thisCircle, general.players[playerId], null);

            if (tthing == null)
            {
                Debug.LogWarning("No monster to hunt!!!");
            }
            else
            {
                tthing.MakeBoss();
                // Example: game difficulty 3500 gives 3 - 1 = 2 extra lives; the result is clamped
                // to 0 through 5.
                int extraLives = Mathf.Clamp(general.difficulty / 1000 - 1, 0, 5);
                tthing.GetExtraLives(extraLives, tthing.currentPos);
            }
        }
    }
    /// <summary>
    /// Six batches from sparse to dense, each with its own spacing; spacing is only enforced inside
    /// a batch, so props of different batches may overlap.
    /// </summary>
    void CreateProps()
    {
        CreateFromListOfProps(terrainType.propTypesSpot, general.rnd.Range(0, 4), 3000, 1000);
        CreateFromListOfProps(terrainType.propTypesRare, general.rnd.Range(0, terrainType.rarePropsMax + 1), 2500, 1000);
        CreateFromListOfProps(terrainType.propTypesRareStanding, general.rnd.Range(terrainType.rareStandingPropsMin, terrainType.rareStandingPropsMax + 1), 2500, 1000);
        // Fixed counts for the common batches; the ultra-common ones use no spacing beyond their
        // own radii.
        CreateFromListOfProps(terrainType.propTypesCommon, 18, 2500, 1000);
        CreateFromListOfProps(terrainType.propTypesCommonStanding, 14, 500, 1000);
        CreateFromListOfProps(terrainType.propTypesUltraCommon, 40, 0, 1000);
    }
    /// <summary>
    /// Places up to count random props of random types and sprites on the disc. Each one is kept
    /// away from the edge by its radius plus circleEdgePadding, and from earlier props of this
    /// batch by both radii plus otherPropPadding.
    /// </summary>
    void CreateFromListOfProps(List<PropType> tpropTypes, int count, int otherPropPadding, int circleEdgePadding)
    {
        // Only this batch's props are tracked for spacing, not those already in props.
        List<Prop> createdProps = new List<Prop>();

        if (tpropTypes.Count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                // Range's upper bound is exclusive here, as its use as a list index requires.
                PropType tpropType = tpropTypes[general.rnd.Range(0, tpropTypes.Count)];

                if (tpropType.sprites.Count > 0)
                {
                    int spriteToCreateIndex;
                    spriteToCreateIndex = general.rnd.Range(0, tpropType.sprites.Count);

                    // A type with no sprites is skipped silently but still uses up one of the
                    // count.
                    V2Int propPos = RandomPosInThisCircleDeterministic(tpropType.radiuses[spriteToCreateIndex] + circleEdgePadding);

                    // Up to 200 rerolls of the position; each overlap draws a fresh spot and tests
                    // again.
                    int safetyCounter = 200;
                    int loopContinue = 0;

                    while (safetyCounter > 0)
                    {
                        loopContinue = 1;

                        foreach (Prop createdProp in createdProps)
                        {
                            // Example: radii 300 and 400 with padding 2500 need the two centres
                            // more than 3200 apart.
                            if (V2Int.Distance(createdProp.currentPos, propPos) <= createdProp.propType.radiuses[createdProp.spriteIndex] + tpropType.radiuses[spriteToCreateIndex] + otherPropPadding)
                            {
                                propPos = RandomPosInThisCircleDeterministic(tpropType.radiuses[spriteToCreateIndex] + circleEdgePadding);
                                loopContinue = 0;
                                break;
                            }
                        }

                        if (loopContinue > 0)
                        {
                            break;
                        }

                        safetyCounter--;
                    }

                    // loopContinue stays 1 only when the last tested position overlapped nothing.
                    if (loopContinue > 0)
                    {
                        Prop tempProp = generateMap.CreateProp(tpropType, spriteToCreateIndex, thisCircle, propPos);
                        if (tempProp != null)
                        {
                            props.Add(tempProp);
                            createdProps.Add(tempProp);
                        }
                    }
                    else //no space found for this prop anymore
                    {
                        // Once a prop finds no space, the rest of the batch is abandoned, since
                        // later ones would face the same crowding.
                        break;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Picks a point from 500 up to (but not including) half the circle size minus padding from the
    /// centre, in a direction chosen by general. Example: size 6000 and padding 1500 allow
    /// distances of 500 to 2999.
    /// </summary>
    V2Int RandomPosInThisCircleDeterministic(int padding)
    {
        return V2Int.APlusB(currentPos, general.TranslateInRandomDirectionDeterministic(currentPos, general.rnd.Range(500, general.circleSizeInNodes / 2 - padding)));
    }
    /// <summary>
    /// Returns the total AI value of the things it created, which callers subtract from their
    /// budget. oddsToNotAppear is per-mille; the boss circle ignores both the odds and the normal
    /// count range. With ignoreAiValueBudget set, creation ignores the budget, so the result can
    /// exceed it.
    /// </summary>
    int CreateContentThing(int thingTypeId, int playerId, int aiValueBudget, int minNormal, int maxNormal, int minBossCircle, int maxBossCircle, int oddsToNotAppear, WallPoint w = null, int ignoreAiValueBudget = 0)
    {
        int totalCreated = 0;

        // With no budget left, nothing is rolled, so the random generator does not advance.
        if (aiValueBudget <= 0 && ignoreAiValueBudget <= 0)
        {
            return totalCreated;
        }

        // Example: odds 300 pass on 301 to 1000, that is 700 of 1001 rolls, about 70%.
        if (general.rnd.Range(0, 1001) >= oddsToNotAppear || thisCircle == general.bossCircle)
        {
            int count;

            // Both ranges are inclusive at the top thanks to the + 1.
            if (thisCircle == general.bossCircle)
            {
                count = general.rnd.Range(minBossCircle, maxBossCircle + 1);
            }
            else
            {
                count = general.rnd.Range(minNormal, maxNormal + 1);
            }

            for (int i = 0; i < count; i++)
            {
                // Checked per item against the shrinking local budget. Example: budget 700,
                // aiValue 300 and count 3 create two things and return 600.
                if (aiValueBudget >= manageContent.thingTypes[thingTypeId].aiValue || ignoreAiValueBudget > 0)
                {
                    generateMap.CreateThing(currentPos.x, currentPos.y, manageContent.thingTypes[thingTypeId], thisCircle, general.players[playerId], w);
                    aiValueBudget -= manageContent.thingTypes[thingTypeId].aiValue;
                    totalCreated += manageContent.thingTypes[thingTypeId].aiValue;
                }
            }
        }

        return totalCreated;
    }
    /// <summary>
    /// Spends the budget in steps of 50, each giving 100000 XP to a random one of the player's
    /// things that has a next level. A thing that levels up leaves the pool, and once the pool is
    /// empty it is rebuilt from things, which now hold the levelled types, so further levels are
    /// possible. Example: budget 180 makes four grants (130, 80, 30, -20).
    /// </summary>
    public void ShareXpToCircleContent(Player tplayer, int aiValueBudget)
    {
        if (aiValueBudget <= 0)
        {
            return;
        }

        List<Thing> thingsWithXpPotential = new List<Thing>();

        foreach (Thing thing in things)
        {
            if (thing.player == tplayer && thing.thingType.nextLevelThingType != null)
            {
                thingsWithXpPotential.Add(thing);
            }
        }

        if (thingsWithXpPotential.Count > 0)
        {
            while (aiValueBudget > 0)
            {
                aiValueBudget -= 50;

                int r = general.rnd.Range(0, thingsWithXpPotential.Count);
                Thing thingToGetXp = thingsWithXpPotential[r];

                // A return of 1 means the thing levelled up.
                int leveledUp = thingToGetXp.GainXp(100000);

                if (leveledUp == 1)
                {
                    thingsWithXpPotential.RemoveAt(r);
                }

                // Stops when no thing of the player can level any further.
                if (thingsWithXpPotential.Count <= 0)
                {
                    foreach (Thing thing in things)
                    {
                        if (thing.player == tplayer && thing.thingType.nextLevelThingType != null)
                        {
                            thingsWithXpPotential.Add(thing);
                        }
                    }

                    if (thingsWithXpPotential.Count <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Each grant costs the richnessValue of thingTypes[67] and gives one extra life to a random
    /// attackable thing of the player worth at least 50; each thing gets at most one life per call.
    /// Example: with a cost of 40, budget 100 buys two lives (60, then 20, which is not above 40).
    /// </summary>
    public void ShareExtraLivesToCircleContent(Player tplayer, int aiValueBudget)
    {
        if (aiValueBudget <= 0)
        {
            return;
        }

        List<Thing> thingsWithExtraLifesPotential = new List<Thing>();

        foreach (Thing thing in things)
        {
            if (thing.player == tplayer && thing.thingType.canBeAttacked == 1 && thing.thingType.aiValue >= 50)
            {
                thingsWithExtraLifesPotential.Add(thing);
            }
        }

        if (thingsWithExtraLifesPotential.Count > 0)
        {
            // Strictly greater: a budget exactly equal to the cost buys nothing.
            while (aiValueBudget > manageContent.thingTypes[67].richnessValue)
            {
                aiValueBudget -= manageContent.thingTypes[67].richnessValue;

                int r = general.rnd.Range(0, thingsWithExtraLifesPotential.Count);
                Thing thingToGetExtraLife = thingsWithExtraLifesPotential[r];

                thingToGetExtraLife.GetExtraLives(1, thingToGetExtraLife.currentPos);

                thingsWithExtraLifesPotential.RemoveAt(r);

                if (thingsWithExtraLifesPotential.Count <= 0)
                {
                    break;
                }
            }
        }
    }
    #endregion contentCreation

    /// <summary>
    /// Destroys every non-dummy thing the player can fight. Collecting first keeps the foreach over
    /// things from breaking if destroying a thing takes it out of the list.
    /// </summary>
    public void RemoveHostiles(Player p)
    {
        List<Thing> thingsToDestroy = new List<Thing>();

        foreach (Thing t in things)
        {
            if (t.thingType.isDummy == 0 && t.CanBeFoughtByPlayer(p) == 1)
            {
                thingsToDestroy.Add(t);
            }
        }

        for (int i = 0; i < thingsToDestroy.Count; i++)
        {
            thingsToDestroy[i].DestroySimple(null, 1);
        }
    }
    /// <summary>
    /// Same two-pass pattern for walls, whoever owns them.
    /// </summary>
    public void RemoveWalls()
    {
        List<Thing> thingsToDestroy = new List<Thing>();

        foreach (Thing t in things)
        {
            if (t.thingType.isWall == 1)
            {
                thingsToDestroy.Add(t);
            }
        }

        for (int i = 0; i < thingsToDestroy.Count; i++)
        {
            thingsToDestroy[i].DestroySimple(null, 1);
        }
    }
    /// <summary>
    /// Scans things for any thing owned by tplayer, unlike HasPlayersThings, which reads the cached
    /// list.
    /// </summary>
    public int ContainsPlayerThings(Player tplayer)
    {
        foreach (Thing tthing in things)
        {
            if (tthing.player == tplayer)
            {
                return 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// True for a thing of any player whose isVisible is 1; the countdown in CustomUpdate uses it
    /// to decide whether to hide the circle.
    /// </summary>
    public int ContainsPlayerThingsThatAreVisible()
    {
        foreach (Thing tthing in things)
        {
            if (tthing.player.isVisible == 1)
            {
                return 1;
            }
        }
        return 0;
    }
    public int ContainsPlayerThingsOfType(Player tplayer, ThingType ttype)
    {
        foreach (Thing tthing in things)
        {
            if (tthing.player == tplayer && tthing.thingType == ttype)
            {
                return 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// Counts every owner's things of exactly this type; ShortTimerEvent compares it with the spawn
    /// cap.
    /// </summary>
    public int ThingsOfTypeCount(ThingType ttype)
    {
        int r = 0;

        foreach (Thing tthing in things)
        {
            if (tthing.thingType == ttype)
            {
                r += 1;
            }
        }
        return r;
    }
    /// <summary>
    /// Same filter as RemoveHostiles: non-dummy things the player can fight.
    /// </summary>
    public int ContainsHostilesToPlayer(Player tplayer)
    {
        foreach (Thing tthing in things)
        {
            if (tthing.thingType.isDummy == 0 && tthing.CanBeFoughtByPlayer(tplayer) == 1)
            {
                return 1;
            }
        }
        return 0;
    }
    public int ContainsBuilding(Player tplayer)
    {
        foreach (Thing tthing in things)
        {
            if (tthing.player == tplayer && tthing.thingType.isBuilding == 1)
            {
                return 1;
            }
        }
        return 0;
    }
    public int ContainsPlayerDropOff(Player tplayer)
    {
        foreach (Thing tthing in things)
        {
            if (tthing.player == tplayer && tthing.thingType.isDropOff == 1)
            {
                return 1;
            }
        }
        return 0;
    }
    public void WipeOutEverything()
    {
        for (int i = 0; i < things.Count; i++)
        {
            things[i].DestroySimple(null, 1);
        }
    }
    /// <summary>
    /// Sets the owner, recomputes the AI value for that owner and recolours the flag. On an actual
    /// change it also marks the owner in hasBeenOwnedByPlayers, runs the auto-spawn for discovering
    /// players, moves every capturable thing to the new owner and plays the capture sound.
    /// </summary>
    public void RefreshOwnerAndTheAIValue(Player towner)
    {
        Player ownerBefore;

        ownerBefore = owner;
        // owner must be set before RefreshAIValue, which sums only the owner's things.
        owner = towner;
        RefreshAIValue();
        flagFlag.color = manageUI.playerColorsOpaque[owner.id];

        // Calling again with the same owner only refreshes the AI value and flag colour.
        if (towner != ownerBefore)
        {
            hasBeenOwnedByPlayers[owner.id] = 1;

            if (owner.canDiscover == 1)
            {
                CheckToCreateAutoSpawnThing(owner);
            }


            // Things whose type follows the circle owner change hands with the circle.
            foreach (Thing tthing in things)
            {
                if (tthing.thingType.ownerIsCircleOwner > 0)
                {
                    if (tthing.player != owner)
                    {
                        tthing.player.things.Remove(tthing);
                        circlePlayerLists[tthing.player.id].ourThings.Remove(tthing);
                        // The thing is about to belong to the new owner, so it leaves that owner's
                        // fightable and hostile lists.
                        circlePlayerLists[owner.id].fightableThings.Remove(tthing);
                        circlePlayerLists[owner.id].hostileThings.Remove(tthing);

                        //still the old owner's here: what the old owner can fight or fears once it is the new owner's
                        if (tthing.CanBeFoughtByPlayer(owner) > 0)
                        {
                            circlePlayerLists[tthing.player.id].fightableThings.Add(tthing);
                        }
                        if (tthing.IsHostileForPlayer(owner) > 0)
                        {
                            circlePlayerLists[tthing.player.id].hostileThings.Add(tthing);
                        }

                        // Contains checks keep a thing from being listed twice if it was already
                        // there.
                        if (!owner.things.Contains(tthing))
                        {
                            owner.things.Add(tthing);
                        }
                        if (!circlePlayerLists[owner.id].ourThings.Contains(tthing))
                        {
                            circlePlayerLists[owner.id].ourThings.Add(tthing);
                        }

                    }
                    // Set even when the player already matched, so the owner sprite is always
                    // refreshed.
                    tthing.player = owner;

                    tthing.RefreshOwnerSprite();


                    // tthing.player is now the new owner, so that owner's attackers stop targeting
                    // what has just become theirs.
                    foreach (Thing t in things)
                    {
                        if (t.targetThing == tthing && t.player == tthing.player && t.thingType.canAttack > 0)
                        {
                            t.ResetTargetThing();
                        }
                    }

                }
            }


            // Capture feedback only for visible owners and not during the first 1000 of the level,
            // which covers the captures made while content is generated.
            if (owner.isVisible == 1 && general.levelDuration >= 1000)
            {
                manageSound.PlaySoundInWorld(manageSound.circleGetSound, currentPos, 1);

                foreach (Thing t in things)
                {
                    // The first non-building thing of the new owner shouts, and only one does.
                    if (t.player == owner && t != null && t.thingType.isBuilding <= 0)
                    {
                        t.ScreamPowerToName();
                        break;
                    }
                }
            }

        }

    }
    /// <summary>
    /// Each of the owner's things with nonzero aiValue counts as aiValue × (1 + new extra lives ×
    /// 800 / 1000), where new lives exclude those carried over from earlier levels. Integer
    /// division applies after the multiplication. Example: aiValue 100 with 3 new lives gives 1 +
    /// 2400 / 1000 = 3, so 300, while a single new life gives 800 / 1000 = 0 and adds nothing.
    /// </summary>
    public void RefreshAIValue()
    {
        ownerCombinedAIValue = 0;
        ownerCombinedAIValueWithoutCapturables = 0;

        foreach (Thing tthing in things)
        {
            if (tthing.player == owner && tthing.thingType.aiValue != 0)
            {
                ownerCombinedAIValue += (1 + Mathf.Max(0, tthing.extraLives - tthing.thingType.extraLivesFromPreviousLevels) * 800 / 1000) * tthing.thingType.aiValue;
                if (tthing.thingType.ownerIsCircleOwner <= 0)
                {
                    ownerCombinedAIValueWithoutCapturables += (1 + Mathf.Max(0, tthing.extraLives - tthing.thingType.extraLivesFromPreviousLevels) * 800 / 1000) * tthing.thingType.aiValue;
                }
            }
        }

        // The badge shows these values, so it is refreshed whenever they change.
        if (circleBadge != null)
        {
            circleBadge.RefreshInfo();
        }
    }
    /// <summary>
    /// Order matters. The thing joins things before the bonus recompute, and ownership can pass to
    /// the thing's player when the current owner holds no non-capturable value. The per-player
    /// caches are then updated and the AI value recomputed last.
    /// </summary>
    public void AddThing(Thing tthing)
    {
        things.Add(tthing);
        AddToCircleBonuses(tthing);

        // Runs before the per-player caches include the new thing.
        if (owner != tthing.player && ownerCombinedAIValueWithoutCapturables <= 0)
        {
            RefreshOwnerAndTheAIValue(tthing.player);
        }

        // Every player's caches are checked, since the same thing can be one player's own,
        // another's fightable target and a third's hostile.
        foreach (Player p in general.players)
        {
            if (tthing.player == p)
            {
                circlePlayerLists[p.id].ourThings.Add(tthing);
            }

            if (tthing.CanBeFoughtByPlayer(p) > 0)
            {
                circlePlayerLists[p.id].fightableThings.Add(tthing);

                // Every time the fightable list reaches a multiple of 3 (3, 6, 9) it is replaced
                // by a shuffled copy, so targets are not always picked in insertion order.
                if (circlePlayerLists[p.id].fightableThings.Count % 3 == 0)
                {
                    circlePlayerLists[p.id].fightableThings = general.ListThingShuffledDeterministic(circlePlayerLists[p.id].fightableThings);
                }

            }
            if (tthing.IsHostileForPlayer(p) > 0)
            {
                circlePlayerLists[p.id].hostileThings.Add(tthing);
            }
        }

        // Recomputed last, after any ownership change above.
        RefreshAIValue();
    }
    /// <summary>
    /// Reverses AddThing. The removals rely on the thing's current player and fight or hostility
    /// checks matching those at the time it was added; a cache entry added under different answers
    /// stays behind.
    /// </summary>
    public void RemoveThing(Thing tthing)
    {
        things.Remove(tthing);
        // The thing is already out of things, so the recompute no longer counts its bonus.
        RemoveFromCircleBonuses(tthing);
        RefreshAIValue();

        foreach (Player p in general.players)
        {
            if (tthing.player == p)
            {
                circlePlayerLists[p.id].ourThings.Remove(tthing);
            }
            // Same reshuffle rule as AddThing, applied after removal.
            if (tthing.CanBeFoughtByPlayer(p) > 0)
            {
                circlePlayerLists[p.id].fightableThings.Remove(tthing);

                if (circlePlayerLists[p.id].fightableThings.Count % 3 == 0)
                {
                    circlePlayerLists[p.id].fightableThings = general.ListThingShuffledDeterministic(circlePlayerLists[p.id].fightableThings);
                }
            }

            if (tthing.IsHostileForPlayer(p) > 0)
            {
                circlePlayerLists[p.id].hostileThings.Remove(tthing);
            }
        }

        // When the leaving thing's player owned the circle and no non-capturable value remains,
        // the first thing of another player with positive aiValue takes over. Otherwise the owner
        // stays, even with nothing left.
        if (owner == tthing.player && ownerCombinedAIValueWithoutCapturables <= 0) //see if someone else gets to own this thingless circle
        {
            foreach (Thing t in things)
            {
                if (owner != t.player && t.thingType.aiValue > 0)
                {
                    RefreshOwnerAndTheAIValue(t.player);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Requests the race's new-circle things for a player who has just gained this circle. During
    /// save loading nothing is created, so restored content is not doubled.
    /// </summary>
    public void CheckToCreateAutoSpawnThing(Player receivingPlayer)
    {
        // hasBeenOwnedByPlayers is not marked in this case either.
        if (general.saving.loadingIsInProgress == 1)
        {
            return;
        }

        if (receivingPlayer == null)
        {
            Debug.Log("Checktocreatautospawn: receivingplayer null!");
        }

        hasBeenOwnedByPlayers[receivingPlayer.id] = 1;

        ThingType tThingType;

        for (int i = 0; i < receivingPlayer.race.newCircleThings.Count; i++)
        {
            tThingType = receivingPlayer.race.newCircleThings[i].thingType;

            // Thing type 2 is only requested for discovering players, and only when the type has
            // been built before or the player is not human.
            if (tThingType.id == 2)
            {
                if (receivingPlayer.canDiscover == 1)
                {
                    if (receivingPlayer.thingTypeHasBeenBuilt[2] == 1 || receivingPlayer.isHumanPlayer <= 0)
                    {
                        general.CreateCreateThingRequest(currentPos.x, currentPos.y, manageContent.thingTypes[2], thisCircle, receivingPlayer, null);
                    }
                }
            }
            else if (tThingType.isWall > 0) //wall
            {
                // Walls go through the replace-lower-value rule; dummy or harvestable walls belong
                // to the monsters player.
                Player targetPlayer = receivingPlayer;

                if (tThingType.isDummy > 0 || tThingType.isHarvestable > 0)
                {
                    targetPlayer = general.players[general.monstersId];
                }

                CreateWallsAndReplaceLowerValueWalls(targetPlayer.id, tThingType);
            }
            else //troopers and stuff
            {
                // On land, types whose groundWalkingType is 0 are skipped; those are only created
                // on water.
                if (terrainType.isWater == 0 && tThingType.groundWalkingType == 0)
                {
                    continue;
                }

                // Range's upper bound is exclusive, so the count runs from countMin to countMax -
                // 1. Example: min 2 and max 4 give 2 or 3.
                int count = receivingPlayer.race.newCircleThings[i].countMin + general.rnd.Range(0, receivingPlayer.race.newCircleThings[i].countMax - receivingPlayer.race.newCircleThings[i].countMin);

                Player targetPlayer = receivingPlayer;

                // Dummies go to the monsters player; everything else goes to the receiving player.
                if (tThingType.isDummy > 0)
                {
                    targetPlayer = general.players[general.monstersId];
                }


                for (int j = 0; j < count; j++)
                {
                    general.CreateCreateThingRequest(currentPos.x, currentPos.y, tThingType, thisCircle, targetPlayer, null);
                }
            }
        }
    }
    /// <summary>
    /// Returns 1 when allowed, 0 when the player does not own the circle, -1 when the circle
    /// already holds the type's per-circle maximum, and -2 when the type needs water but the
    /// terrain is land.
    /// </summary>
    public int IsValidForBuyingForPlayer(Player tplayer, ThingType ttype = null)
    {
        if (owner != tplayer)
        {
            return 0;
        }

        if (ttype != null)
        {
            // A maximum of -1 means no limit.
            if (ttype.maxCountToSpawnInCircle > -1)
            {
                int countOfTypeInCircleForPlayerAlready = 0;
                foreach (Thing tthing in circlePlayerLists[tplayer.id].ourThings)
                {
                    if (tthing != null)
                    {
                        // Level-ups of the type count toward its limit. Example: a maximum of 2
                        // with one thing of the type and one of its level-up returns -1.
                        if (tthing.thingType == ttype || ttype.levelUps.Contains(tthing.thingType))
                        {
                            countOfTypeInCircleForPlayerAlready += 1;
                            if (countOfTypeInCircleForPlayerAlready >= ttype.maxCountToSpawnInCircle)
                            {
                                return -1;
                            }
                        }
                    }
                }
            }
            // Same water rule as the auto-spawn: types with groundWalkingType 0 or below need
            // water.
            if (ttype.groundWalkingType <= 0)
            {
                if (terrainType.isWater <= 0)
                {
                    return -2;
                }
            }
        }

        return 1;

    }
    /// <summary>
    /// Triggers every altar in the circle (altarType 0 or above) except the destroyed thing itself.
    /// </summary>
    public void TriggerCircleAltars(Thing destroyedThing, int multiplier)
    {
        for (int i = 0; i < things.Count; i++)
        {
            if (things[i].thingType.altarType >= 0)
            {
                if (things[i] != destroyedThing)
                {
                    things[i].TriggerAltar(destroyedThing, multiplier);
                }
            }
        }
    }
    /// <summary>
    /// Nearest of the four wall points; on a tie the earlier index wins.
    /// </summary>
    public WallPoint WallPointClosestToPoint(int xx, int yy)
    {
        int dd = 9999999;
        int d;
        V2Int pPos = new V2Int(xx, yy);
        WallPoint closestWallPoint = null;

        foreach (WallPoint wp in wallPoints)
        {
            d = V2Int.Distance(new V2Int(wp.currentPos.x, wp.currentPos.y), pPos);
            if (d < dd)
            {
                dd = d;
                closestWallPoint = wp;
            }
        }

        return closestWallPoint;
    }
    /// <summary>
    /// Returns the direction of the first connection rectangle holding the point, 4 for the disc
    /// (full radius, no padding) or -1. Rectangles are checked first, so a point in both counts as
    /// a connection. With errorIfNotFound set, a miss is logged along with whether another circle
    /// holds the point.
    /// </summary>
    public int AreaWithPoint(int xx, int yy, int errorIfNotFound)
    {
        V2Int pPos = new V2Int(xx, yy);

        for (int i = 0; i < connectedCircleRects.Count; i++)
        {
            if (connectedCircleRects[i].Contains(pPos))
            {
                return connectedCircleDirections[i];
            }
        }

        if (V2Int.Distance(pPos, currentPos) <= general.circleSizeInNodes / 2)
        {
            return 4;
        }

        if (errorIfNotFound > 0)
        {
            if (general.temporarilyIgnoreWarnings <= 0)
            {
                Debug.LogWarning("Circle area not found! Circle: " + thisCircle);
            }
            

            Circle pointCircle = general.CircleWithPoint(xx, yy, 0);
            if (pointCircle == null)
            {
                Debug.LogWarning("Pointcircle null");
            }
            if (pointCircle != thisCircle)
            {
                if (general.temporarilyIgnoreWarnings <= 0)
                {
                    Debug.LogWarning("Pointcircle != this circle");
                }
            }
        }

        return -1;
    }
    /// <summary>
    /// Returns null when no neighbour lies in that direction.
    /// </summary>
    public Circle ConnectedCircleInDirection(int dir)
    {
        for (int i = 0; i < connectedCircleDirections.Count; i++)
        {
            if (connectedCircleDirections[i] == dir)
            {
                return connectedCircles[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Picks the wall point on the dominant axis of the offset from the centre; ties go to the
    /// vertical axis. Example: offset (300, -500) is mostly vertical and below, giving
    /// wallPoints[3]. Null only comes back for the centre itself.
    /// </summary>
    public WallPoint WallPointTowardsAPointOutsideOfTheInnerCircle(V2Int pos)
    {
        if (Mathf.Abs(pos.x - currentPos.x) > Mathf.Abs(pos.y - currentPos.y))
        {
            if (pos.x > currentPos.x)
            {
                return wallPoints[0];
            }
            if (pos.x < currentPos.x)
            {
                return wallPoints[2];
            }
        }
        else
        {
            if (pos.y > currentPos.y)
            {
                return wallPoints[1];
            }
            if (pos.y < currentPos.y)
            {
                return wallPoints[3];
            }
        }

        return null;

    }
    /// <summary>
    /// First neighbour in list order that has been discovered at least once and has a different
    /// owner; null when there is none.
    /// </summary>
    public Circle ConnectedHostileEverDiscoveredCircle()
    {
        foreach (Circle connectedCircle in connectedCircles)
        {
            if (connectedCircle.hasEverBeenDiscovered > 0)
            {
                if (connectedCircle.owner != owner)
                {
                    return connectedCircle;
                }
            }
        }

        return null;
    }
    public Circle ConnectedHostileEverDiscoveredCircleRandomDeterministic()
    {
        // Shuffles a copy, so connectedCircles keeps its order for the index-paired directions.
        List<Circle> useConnectedCircles = new List<Circle>(connectedCircles);

        useConnectedCircles = general.ListCircleShuffledDeterministic(useConnectedCircles);
 

        foreach (Circle connectedCircle in useConnectedCircles)
        {
            if (connectedCircle.hasEverBeenDiscovered > 0)
            {
                if (connectedCircle.owner != owner)
                {
                    return connectedCircle;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Like ConnectedHostileEverDiscoveredCircle, but for neighbours with the same owner.
    /// </summary>
    public Circle ConnectedFriendlyEverDiscoveredCircle()
    {
        foreach (Circle connectedCircle in connectedCircles)
        {
            if (connectedCircle.hasEverBeenDiscovered > 0)
            {
                if (connectedCircle.owner == owner)
                {
                    return connectedCircle;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Shuffled variant of ConnectedFriendlyEverDiscoveredCircle; it works on a copy for the same
    /// reason.
    /// </summary>
    public Circle ConnectedFriendlyEverDiscoveredCircleRandomDeterministic()
    {
        List<Circle> useConnectedCircles = new List<Circle>(connectedCircles);

        useConnectedCircles = general.ListCircleShuffledDeterministic(useConnectedCircles);

        foreach (Circle connectedCircle in useConnectedCircles)
        {
            if (connectedCircle.hasEverBeenDiscovered > 0)
            {
                if (connectedCircle.owner == owner)
                {
                    return connectedCircle;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Rebuilds the grid from scratch. Cell (x, y) is sampled at the corner plus (250 + 500x, 500y)
    /// and blocked when that point lies outside the circle with padding 600 and the narrow
    /// connections. Cells on every fourth row and column are blocked as well, and the rest start
    /// free.
    /// </summary>
    public void ResetReservations()
    {
        // Every cell is 0 until marked; FindUnReservedNode needs this array, so this must run
        // before it.
        reservations = new int[reservationsGridSize, reservationsGridSize];
        reservationsValidNodes.Clear();

        // These offsets replace the ones set in Awake.
        reservationsOffX = 250;
        reservationsOffY = 0;

        for (int x = 0; x < reservationsGridSize; x++)
        {
            for (int y = 0; y < reservationsGridSize; y++)
            {
                // Padding 600 shrinks only the disc; the narrow connection rectangles are used as
                // they are.
                if (PointIsInCircle(lowerLeftCornerPos.x + reservationsOffX + 500 * x
                    , lowerLeftCornerPos.y + reservationsOffY + 500 * y
                    , 600
                    , 1)
                    <= 0)
                {
                    reservations[x, y] = 999999 * 1000;
                }
                else if ((x - 1) % 4 == 0 || (y - 1) % 4 == 0)
                {
                    // Columns and rows 1, 5, 9 and so on are blocked to leave lanes between blocks
                    // of free cells; index 0 is not hit, since (0 - 1) % 4 is -1 in C#.
                    reservations[x, y] = 999999 * 1000;
                }
                else
                {
                    // Free cells hold 0, below any positive levelDuration.
                    reservations[x, y] = 0;
                    reservationsValidNodes.Add(new V2Int(x, y));

                    // Stops early if the list grows past 100000 entries, leaving the rest of the
                    // grid at 0 but unlisted.
                    if (reservationsValidNodes.Count > 100000)
                    {
                        Debug.LogError("reservationsValidNodes.count too high!");
                        return;
                    }
                }
            }
        }

    }
    private void OnDrawGizmos()
    {
    }
    /// <summary>
    /// Returns grid coordinates, not node positions, of a free cell at or near tpos, or
    /// V2Int.Zero() when none is found within the search rings. A cell is free when its value is
    /// below the current levelDuration.
    /// </summary>
    public V2Int FindUnReservedNode(V2Int tpos)
    {
        int x;
        int y;

        // Two cells per 1000 nodes. Example: a point 2300 right of the corner gives 4600 / 1000 =
        // 4.
        x = 2 * (tpos.x - lowerLeftCornerPos.x) / 1000;
        y = 2 * (tpos.y - lowerLeftCornerPos.y) / 1000;
        // Clamped to 1 through size - 1, so cell 0 is never the starting cell.
        x = Mathf.Clamp(x, 1, reservationsGridSize - 1);
        y = Mathf.Clamp(y, 1, reservationsGridSize - 1);

        // After the clamp this only fires when the array's size differs from reservationsGridSize.
        if (reservations.GetLength(0) <= x || reservations.GetLength(1) <= y)
        {
            Debug.LogWarning("FindUnReservedNode. pos: " + x + "; " + y + "  array: " + reservations.GetLength(0) + "; " + reservations.GetLength(1));
            return V2Int.Zero();
        }

        // Blocked cells hold 999,999,000, so they stay taken for any level time below that.
        if (reservations[x, y] < general.levelDuration)
        {
            return new V2Int(x, y);
        }

        // Searches square rings of growing radius d up to 70% of the grid size: size 18 gives
        // radii 1 to 11. Each ring is scanned top row, left column, bottom row, then right column,
        // and the first free cell wins.
        for (int d = 1; d < reservationsGridSize * 7 / 10; d++)
        {
            int tempX;
            // Cells outside the grid are skipped, so rings near an edge are only partly searched.
            int tempY = y + d;
            if (tempY >= 0 && tempY < reservationsGridSize)
            {
                for (tempX = x - d; tempX <= x + d; tempX++)
                {
                    if (tempX >= 0 && tempX < reservationsGridSize)
                    {
                        if (reservations[tempX, tempY] < general.levelDuration)
                        {
                            return new V2Int(tempX, tempY);
                        }
                    }
                }
            }

            tempX = x - d;
            if (tempX >= 0 && tempX < reservationsGridSize)
            {
                for (tempY = y - d; tempY <= y + d; tempY++)
                {
                    if (tempY >= 0 && tempY < reservationsGridSize)
                    {
                        if (reservations[tempX, tempY] < general.levelDuration)
                        {
                            return new V2Int(tempX, tempY);
                        }
                    }
                }
            }

            tempY = y - d;
            if (tempY >= 0 && tempY < reservationsGridSize)
            {
                for (tempX = x - d; tempX <= x + d; tempX++)
                {
                    if (tempX >= 0 && tempX < reservationsGridSize)
                    {
                        if (reservations[tempX, tempY] < general.levelDuration)
                        {
                            return new V2Int(tempX, tempY);
                        }
                    }
                }
            }

            tempX = x + d;
            if (tempX >= 0 && tempX < reservationsGridSize)
            {
                for (tempY = y - d; tempY <= y + d; tempY++)
                {
                    if (tempY >= 0 && tempY < reservationsGridSize)
                    {
                        if (reservations[tempX, tempY] < general.levelDuration)
                        {
                            return new V2Int(tempX, tempY);
                        }
                    }
                }
            }
        }

        // Also the result when every ring is full; callers cannot tell it apart from cell (0, 0).
        return V2Int.Zero();
    }
    /// <summary>
    /// Tests only the circle's centre against the camera's visible world rectangle.
    /// </summary>
    public int IsVisibleToCamera()
    {
        if (manageUI.cameraMoves.visibleRectWorld.Contains(currentPos))
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Returns a new list of the player's things here; the circle's own lists are not changed.
    /// </summary>
    public List<Thing> PlayerThingsInCircle(Player tplayer)
    {
        List<Thing> result = new List<Thing>();

        foreach (Thing tthing in things)
        {
            if (tthing != null)
            {
                if (tthing.player == tplayer)
                {
                    result.Add(tthing);
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Only attackers that are not workers count.
    /// </summary>
    public List<Thing> PlayerThingsInCircleFighters(Player tplayer)
    {
        List<Thing> result = new List<Thing>();

        foreach (Thing tthing in things)
        {
            if (tthing != null)
            {
                if (tthing.player == tplayer && tthing.thingType.canAttack > 0 && tthing.thingType.isWorker <= 0)
                {
                    result.Add(tthing);
                }
            }
        }

        return result;
    }
    /// <summary>
    /// Same fight test as RemoveHostiles but without the dummy filter.
    /// </summary>
    public List<Thing> HostileToPlayerThings(Player tplayer)
    {
        List<Thing> result = new List<Thing>();

        foreach (Thing tthing in things)
        {
            if (tthing != null)
            {
                if (tthing.CanBeFoughtByPlayer(tplayer) > 0)
                {
                    result.Add(tthing);
                }
            }
        }

        return result;
    }
    /// <summary>
    /// A positive setting either updates the existing ambient source's volume or starts a random
    /// ambient sound for the terrain; a setting of 0 or below destroys the source's object.
    /// </summary>
    public void ResetSoundBasedOnSoundSetting(int soundSetting)
    {
        if (soundSetting > 0)
        {
            if (ambientAudioSource != null)
            {
                // The volume comes from general.soundSetting in per-mille: 600 gives 0.6.
                ambientAudioSource.audioSource.volume = general.soundSetting / 1000.0f;
            }
            else
            {
                ambientAudioSource = manageSound.PlaySoundInWorldRandom(manageSound.GetSoundListFromAmbientSoundType(terrainType.ambientSoundType), currentPos, 1);
            }
        }
        else
        {
            // The field keeps its reference after Destroy.
            if (ambientAudioSource != null)
            {
                Destroy(ambientAudioSource.gameObject);
            }
        }
    }
    /// <summary>
    /// Returns 1 when any discovering player starts in this circle; CreateCircleNaturalContent uses
    /// it to keep some types out of start circles.
    /// </summary>
    public int IsCanDiscoverPlayersStartCircle()
    {
        foreach (Player tplayer in general.players)
        {
            if (tplayer != null)
            {
                if (tplayer.canDiscover > 0 && tplayer.startCircle == thisCircle)
                {
                    return 1;
                }
            }
        }

        return 0;
    }
}
