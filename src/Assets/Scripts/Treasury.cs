/*
 * Fills a treasury screen with loot pieces while it is visible. Update first slides two cover
 * doors outward. It then spawns regular treasure on random rolls until less than 100 value remains
 * under the cap, after which each roll spawns one crown per difficulty level that still has
 * unrewarded victories. Start builds the 23 treasure types and their sprites, ReCalculateItemCaps
 * derives the cap from the total score, and ClearTreasurePieces resets pieces, spawned value and
 * per-level counters. SaveTreasury and LoadTreasury keep piece positions, type ids and counters in
 * PlayerPrefs, and a load holds the doors shut for a few frames.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Treasury : MonoBehaviour
{
    public GameObject manager;
    public General general;
    public GenerateMap generateMap;
    public ManageContent manageContent;
    public ManageUI manageUI;

    public GameObject treasureMenu;

    public GameObject treasureContainer; //main content
    public GameObject treasurePiecePrefab; //main content
    public GameObject treasureCreationArea; //outside the content
    public GameObject frontCovers;
    public RectTransform doorLeftTrans;
    public RectTransform doorRightTrans;

    /// <summary>
    /// Every piece made by CreateTreasurePiece, in spawn order, which is also the order
    /// SaveTreasury writes them in.
    /// </summary>
    public List<TreasurePiece> treasurePieces = new List<TreasurePiece>();
    public List<TreasurePiece> treasurePiecesCloseToGround = new List<TreasurePiece>();
    /// <summary>
    /// Indexed by TreasureType.id: CreateTreasureTypes gives each entry an id equal to its
    /// position, and LoadTreasury looks saved ids up by index.
    /// </summary>
    public List<TreasureType> treasureTypes = new List<TreasureType>();
    /// <summary>
    /// Filled in CreateTreasureTypes by splitting treasureTypes on whether a type's value equals
    /// 1000.
    /// </summary>
    public List<TreasureType> treasureTypes100 = new List<TreasureType>();
    public List<TreasureType> treasureTypes1000 = new List<TreasureType>();

    public int lastSortOrder;

    public float spawnSpeed;

    /// <summary>
    /// Set to 4500 in Awake and replaced by ReCalculateItemCaps; Update stops spawning regular loot
    /// once fewer than 100 of it remain.
    /// </summary>
    public float treasureCap; //maximum value of loot
    /// <summary>
    /// Clamp applied before ReCalculateItemCaps multiplies by 100, so treasureCap can reach at most
    /// 30,000,000.
    /// </summary>
    public float treasureHardCap; //maximum value of loot
    /// <summary>
    /// Sum of values of regular loot spawned by Update; crowns never add to it. LoadTreasury
    /// restores it from PlayerPrefs.
    /// </summary>
    public int spawnedTreasureValue; //value of current loot

    private int spawnedVictories;
    private int spawnedAiVictories;
    /// <summary>
    /// One counter per entry of general.difficultyLevelVictories, sized in ClearTreasurePieces;
    /// Update, SaveTreasury and LoadTreasury index both lists by that position, so the lengths must
    /// match.
    /// </summary>
    private List<int> spawnedVictoryCounts = new List<int>();
    private List<int> spawnedAiVictoryCounts = new List<int>();

    /// <summary>
    /// 0 while the doors are closed or still opening, 1 once the left door is near its target;
    /// spawning in Update only runs when it is positive.
    /// </summary>
    private int doorAnimationDone;
    public float doorTargetXLeft;
    public float doorTargetXRight;

    /// <summary>
    /// Counts down by one each frame the treasury is visible, and the doors only move once it
    /// reaches 0 or below; LoadTreasury sets it to 10.
    /// </summary>
    private float framesTowaitBeforeOpeningDoors;

	/// <summary>
	/// Finds the Manager and the treasury UI objects by name, so those names must exist in the
	/// scene when Awake runs. general is assigned before ClearTreasurePieces because that method
	/// sizes the victory counters from it.
	/// </summary>
	private void Awake ()
    {
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        generateMap = general.generateMap;
        manageContent = general.manageContent;
        manageUI = general.manageUI;

        //assign stuff
        treasureMenu = GameObject.Find("TreasureMenu");
        treasureContainer = treasureMenu.transform.Find("TreasureContainer").gameObject;
        frontCovers = treasureMenu.transform.Find("FrontCovers").gameObject;
        treasureCreationArea = treasureMenu.transform.Find("TreasureCreationArea").gameObject;
        doorLeftTrans = frontCovers.transform.Find("DoorLeft").GetComponent<RectTransform>();
        doorRightTrans= frontCovers.transform.Find("DoorRight").GetComponent<RectTransform>();

        lastSortOrder = 10000;
        spawnSpeed = 100.0f;
        treasureCap = 4500;
        treasureHardCap = 300000;

        ClearTreasurePieces();
        ResetTreasuryAnimations();

        framesTowaitBeforeOpeningDoors = 0;
    }

	/// <summary>
	/// Types are built before their sprites, because LoadTreasureImages walks treasureTypes and
	/// reads each technicalName.
	/// </summary>
	private void Start ()
    {
        CreateTreasureTypes();
        LoadTreasureImages();
    }

    private void Update()
    {
        // general.manageUI may not have been set when Awake ran, so it is fetched again each frame
        // until it is available.
        if(manageUI == null)
        {
            manageUI = general.manageUI;
        }

        //only when treasury is visible
        if(treasureMenu.activeSelf && manageUI != null && manageUI.treasuryHelpModal != null && manageUI.treasuryHelpModal.activeSelf == false)
        {
            //animation
            framesTowaitBeforeOpeningDoors --;
            if(framesTowaitBeforeOpeningDoors <= 0)
            {
                // Door targets come from a frame 1.55 screen heights wide, with each door stopping
                // 75% of half that width from the center. At 1920x1080 the width is 1674 and the
                // offset 627.75, so the left target is x 332.25 and the right one 1587.75.
                float tFrameWidth = Screen.height * 1.55f;
                doorTargetXLeft = 0.5f * Screen.width - 0.5f * tFrameWidth * 0.75f;
                doorTargetXRight = 0.5f * Screen.width + 0.5f * tFrameWidth * 0.75f;

                // Capping the frame time at 0.05 s keeps a long frame from overshooting. Each
                // frame covers 3*dt of the remaining gap, at most 15%, so the doors ease out and
                // slow near the target.
                float tDtimeSec = Mathf.Min(Time.deltaTime, 0.05f);
                float tMoveXpixelsLeft = 3.0f * (doorTargetXLeft - doorLeftTrans.transform.position.x) * tDtimeSec;
                float tMoveXpixelsRight = 3.0f * (doorTargetXRight - doorRightTrans.transform.position.x) * tDtimeSec;

                doorLeftTrans.Translate(new Vector3(tMoveXpixelsLeft,0,0));
                doorRightTrans.Translate(new Vector3(tMoveXpixelsRight,0,0));

                // Only the left door is tested: both doors start at the screen center and head for
                // targets mirrored about it, so they reach 150 px together.
                if (Mathf.Abs(doorLeftTrans.position.x - doorTargetXLeft) < 150.0f)
                {
                    doorAnimationDone = 1;
                }
            }

            //spawning loot
            if (doorAnimationDone > 0)
            {
                //spawn more if treasury is not at max capacity
                //spawning speed doesn't change with more value, otherwise it gets too difficult to hit exactly the max value of the treasury
                for (int i = 0; i < spawnSpeed; i++)
                {
                    //main spawn chance is 0.01
                    if (Random.value < 0.01)
                    {
                        // With spawnSpeed 100 and a 0.01 chance per pass, about one roll succeeds
                        // per frame. Example: a cap of 4500 with 4420 spawned leaves 80, so the
                        // roll goes to the victory branch instead.
                        int remainingMaxTreasure = Mathf.RoundToInt(treasureCap - spawnedTreasureValue);

                        if (remainingMaxTreasure >= 100) //at least 100 value remaining
                        {
                            // Copper chunk (value 50) is the fallback; the scan below stops before
                            // index 0, so it is chosen only when no other type passes.
                            TreasureType newTreasurType = treasureTypes[0];
                            // The guard of 1000 exceeds the 22 indices scanned, so the scan ends
                            // at index 1 rather than on the guard.
                            int tryControl = 1000;
                            //get a type, try a couple times
                            for (int v = treasureTypes.Count-1; tryControl > 0 && v > 0; v--)
                            {
                                tryControl--;

                                // Takes the first regular type from the top index down that fits
                                // the remaining value and wins its roll. Random.RandomRange(0,
                                // rarity) yields 0..rarity-1, so rarity 1 or 2 always passes, 3
                                // passes 2 times in 3 and 500 passes 2 times in 500. Crowns fail
                                // the victory-level test.
                                if (treasureTypes[v].value <= remainingMaxTreasure && treasureTypes[v].isVictoryAtDifficultyLevel == -1
                                    && Random.RandomRange(0, treasureTypes[v].rarity) <= 1) //rarity falloff
                                {
                                    newTreasurType = treasureTypes[v];
                                    break;
                                }
                            }
                            CreateTreasurePiece(newTreasurType, -1, -1);

                            // Every chosen value is at most remainingMaxTreasure (the 50 fallback
                            // is below the 100 minimum), so this branch never pushes the spawned
                            // value past the cap.
                            spawnedTreasureValue +=  newTreasurType.value;
                        }
                        else
                        {
                            //victories spawn if remaining value is less than cap
                            for (int v = 0; v < general.difficultyLevelVictories.Count; v++)
                            {
                                //spawn
                                if(general.difficultyLevelVictories[v] - spawnedVictoryCounts[v] > 0)
                                {
                                    TreasureType newTreasurType = treasureTypes[3];
                                    // Spawns one crown per level per successful roll while that
                                    // level's victories outnumber the crowns already spawned;
                                    // GetTreasureTypeOfDifficultyLevel returns null if no type
                                    // carries the level.
                                    newTreasurType = GetTreasureTypeOfDifficultyLevel(v);
                                    CreateTreasurePiece(newTreasurType, -1, -1);
                                    // Only this counter grows; crowns never add to
                                    // spawnedTreasureValue, so the cap check is unaffected.
                                    spawnedVictoryCounts[v]++;
                                }
                            }

                            //AI victories spawn if remaining value is less than cap
                            for (int v = 0; v < general.aiDifficultyLevelVictories.Count; v++)
                            {
                                //spawn
                                if(general.aiDifficultyLevelVictories[v] - spawnedAiVictoryCounts[v] > 0)
                                {
                                    TreasureType newTreasurType = treasureTypes[3];
                                    int tryControl = 1000;
                                    //get a type, try a couple times
                                    for (int x = treasureTypes.Count-1; tryControl > 0 && x > 0; x--)
                                    {
                                        tryControl--;

                                        // AI victories reuse the crown types, matched on the same
                                        // level index; index 0 is not scanned, and the first crown
                                        // is the fallback.
                                        if (treasureTypes[x].isVictoryAtDifficultyLevel == v)
                                        {
                                            newTreasurType = treasureTypes[x];
                                            break;
                                        }
                                    }
                                    CreateTreasurePiece(newTreasurType, -1, -1);
                                    spawnedAiVictoryCounts[v]++;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The cap grows with the square root of the total score and is then scaled by 100, replacing
    /// the 4500 set in Awake. Example: a score of 400 gives 10 + 20 = 30, so a cap of 3000; a score
    /// of 0 gives a cap of 0, so no regular loot spawns.
    /// </summary>
    public void ReCalculateItemCaps()
    {
        //with very little or no achievements, that score is used to guarantee lowest rarity stuff is not out of the pool, otherwise new players get nothing
        int minCap = 0;
        if (general.totalScoreEver > 0)
        {
            minCap = 10;
        }

        //1.0 gives 100 copper coins, rest of the content only spawns after copper coins are all spawned
        //In the beginning, caps are small, and then are grown with equation. At some point it caps to a100 pieces
        treasureCap = Mathf.Clamp(minCap + Mathf.Pow(general.totalScoreEver, 0.5f), minCap, treasureHardCap) * 100;
    }

    /// <summary>
    /// x and y both -1 (the defaults) mean spawn at the creation area; any other pair is used as
    /// given, and z always comes from the creation area. The piece is parented to the container,
    /// recorded in treasurePieces and then initialised with its type.
    /// </summary>
    TreasurePiece CreateTreasurePiece(TreasureType treasureType, float x=-1, float y=-1)
    {
        Vector3 pos;
        if (x == -1 && y == -1)
        {
            pos = treasureCreationArea.transform.position;
        }
        else
        {
            pos = new Vector3(x, y, treasureCreationArea.transform.position.z);
        }

        var newTreasurePieceObject = GameObject.Instantiate(treasurePiecePrefab, pos, Quaternion.identity);
        TreasurePiece newTreasurePiece = newTreasurePieceObject.GetComponent<TreasurePiece>();
        // SetParent keeps the world position by default, so the spawn point given to Instantiate
        // is preserved.
        newTreasurePieceObject.transform.SetParent(treasureContainer.transform);
        treasurePieces.Add(newTreasurePiece);
        newTreasurePiece.Init(treasureType);

        return newTreasurePiece;
    }

    /// <summary>
    /// Destroys every recorded piece, empties both lists, zeroes the spawned value and rebuilds
    /// both victory counter lists with one zero per entry of general's victory lists.
    /// </summary>
    public void ClearTreasurePieces()
    {
        foreach (TreasurePiece treasurePiece in treasurePieces)
        {
            // Unity objects that are already destroyed compare equal to null and are skipped.
            if (treasurePiece != null)
            {
                GameObject.Destroy(treasurePiece.gameObject);
            }
        }
        treasurePieces.Clear();
        treasurePiecesCloseToGround.Clear();
        spawnedTreasureValue = 0;

        spawnedVictoryCounts.Clear();
        for (int i = 0; i < general.difficultyLevelVictories.Count; i++)
        {
            spawnedVictoryCounts.Add(0);
        }

        spawnedAiVictoryCounts.Clear();
        for (int i = 0; i < general.aiDifficultyLevelVictories.Count; i++)
        {
            spawnedAiVictoryCounts.Add(0);
        }
    }

    /// <summary>
    /// Adds 23 placeholders first so each type can be set by index with id equal to index, then
    /// fills them in. Fields left unset keep the constructor defaults: value 100, rarity 1, scale
    /// 0.75 to 1.0, and no victory level.
    /// </summary>
    void CreateTreasureTypes()
    {
        //initing size so that empty types are added for btter bookkeeping
        for (int i = 0; i < 23; i++)
        {
            treasureTypes.Add(new TreasureType(i, "", "", 100, 1, ""));
        }

        // Rarities use integer math with this factor: 800 * 2500 / 1000 = 2000 for the first four
        // crowns, 200 gives 500, 400 gives 1000 and 600 gives 1500.
        int difficultyRarity = 2500; //each section of treasure gets a modifier that is 1000/rarityMod for experienced player
        


        // Copper keeps rarity 1; at index 0 it is never rolled in Update and serves only as its
        // fallback.
        treasureTypes[0].name = "Copper Chunk";
        treasureTypes[0].technicalName = "copper_chunk";
        treasureTypes[0].description = "My precious";
        treasureTypes[0].value = 50;
        treasureTypes[0].minScale = 0.7f;
        treasureTypes[0].maxScale = 0.8f;

        treasureTypes[1].name = "Silver Chunk";
        treasureTypes[1].technicalName = "silver_chunk";
        treasureTypes[1].description = "My precious";
        treasureTypes[1].value = 100;
        treasureTypes[1].rarity = 2;
        treasureTypes[1].minScale = 0.7f;
        treasureTypes[1].maxScale = 0.8f;

        treasureTypes[2].name = "Gold Chunk";
        treasureTypes[2].technicalName = "gold_chunk";
        treasureTypes[2].description = "My precious";
        treasureTypes[2].value = 150;
        treasureTypes[2].rarity = 3;
        treasureTypes[2].minScale = 0.7f;
        treasureTypes[2].maxScale = 0.8f;

        //Victory goals are separately measured, and a fixed amount always spawn, and don't count torward treasury count
        //Player level depednent counts
        treasureTypes[3].name = "";
        treasureTypes[3].technicalName = "crown_1";
        treasureTypes[3].description = "";
        treasureTypes[3].value = 1;
        treasureTypes[3].rarity = 800 * difficultyRarity / 1000;
        // Crowns carry victory levels 0 to 5 in index order; Update and
        // GetTreasureTypeOfDifficultyLevel find them by this value.
        treasureTypes[3].isVictoryAtDifficultyLevel = 0;

        treasureTypes[4].name = "";
        treasureTypes[4].technicalName = "crown_2";
        treasureTypes[4].description = "";
        treasureTypes[4].value = 1;
        treasureTypes[4].rarity = 800 * difficultyRarity / 1000;
        treasureTypes[4].isVictoryAtDifficultyLevel = 1;

        treasureTypes[5].name = "";
        treasureTypes[5].technicalName = "crown_3";
        treasureTypes[5].description = "Rewarded for each victory at Hard difficulty!";
        treasureTypes[5].value = 1;
        treasureTypes[5].rarity = 800 * difficultyRarity / 1000;
        treasureTypes[5].isVictoryAtDifficultyLevel = 2;

        treasureTypes[6].name = "";
        treasureTypes[6].technicalName = "crown_4";
        treasureTypes[6].description = "";
        treasureTypes[6].value = 1;
        treasureTypes[6].rarity = 800 * difficultyRarity / 1000;
        treasureTypes[6].isVictoryAtDifficultyLevel = 3;

        treasureTypes[7].name = "";
        treasureTypes[7].technicalName = "crown_5";
        treasureTypes[7].description = "";
        treasureTypes[7].value = 1;
        treasureTypes[7].rarity = 1600 * difficultyRarity / 1000;
        treasureTypes[7].isVictoryAtDifficultyLevel = 4;

        treasureTypes[8].name = "";
        treasureTypes[8].technicalName = "crown_6";
        treasureTypes[8].description = "";
        treasureTypes[8].value = 1;
        treasureTypes[8].rarity = 2000 * difficultyRarity / 1000;
        treasureTypes[8].isVictoryAtDifficultyLevel = 5;

        // Goblets set no value, so they keep the constructor's 100.
        treasureTypes[9].name = "Goblet";
        treasureTypes[9].technicalName = "goblet_1";
        treasureTypes[9].description = "Drink like a king, not optimal for yoghurt";
        treasureTypes[9].rarity = 200 * difficultyRarity / 1000;

        treasureTypes[10].name = "Goblet";
        treasureTypes[10].technicalName = "goblet_2";
        treasureTypes[10].description = "Drink like a king, not optimal for yoghurt";
        treasureTypes[10].rarity = 300 * difficultyRarity / 1000;

        treasureTypes[11].name = "Goblet";
        treasureTypes[11].technicalName = "goblet_3";
        treasureTypes[11].description = "Drink like a king, not optimal for yoghurt";
        treasureTypes[11].rarity = 200 * difficultyRarity / 1000;

        treasureTypes[12].name = "";
        treasureTypes[12].technicalName = "gem_semi_1";
        treasureTypes[12].description = "";
        treasureTypes[12].value = 200;
        treasureTypes[12].rarity = 400 * difficultyRarity / 1000;

        treasureTypes[13].name = "";
        treasureTypes[13].technicalName = "gem_semi_2";
        treasureTypes[13].description = "";
        treasureTypes[13].value = 200;
        treasureTypes[13].rarity = 400 * difficultyRarity / 1000;

        treasureTypes[14].name = "";
        treasureTypes[14].technicalName = "gem_semi_3";
        treasureTypes[14].description = "";
        treasureTypes[14].value = 200;
        treasureTypes[14].rarity = 400 * difficultyRarity / 1000;

        treasureTypes[15].name = "";
        treasureTypes[15].technicalName = "gem_semi_4";
        treasureTypes[15].description = "";
        treasureTypes[15].value = 200;
        treasureTypes[15].rarity = 400 * difficultyRarity / 1000;

        treasureTypes[16].name = "";
        treasureTypes[16].technicalName = "gem_semi_5";
        treasureTypes[16].description = "";
        treasureTypes[16].value = 200;
        treasureTypes[16].rarity = 400 * difficultyRarity / 1000;

        treasureTypes[17].name = "";
        treasureTypes[17].technicalName = "gem_1";
        treasureTypes[17].description = "";
        treasureTypes[17].value = 500;
        treasureTypes[17].rarity = 600 * difficultyRarity / 1000;

        treasureTypes[18].name = "";
        treasureTypes[18].technicalName = "gem_2";
        treasureTypes[18].description = "";
        treasureTypes[18].value = 200;
        treasureTypes[18].rarity = 400 * difficultyRarity / 1000;

        treasureTypes[19].name = "";
        treasureTypes[19].technicalName = "gem_3";
        treasureTypes[19].description = "";
        treasureTypes[19].value = 500;
        treasureTypes[19].rarity = 600 * difficultyRarity / 1000;

        treasureTypes[20].name = "";
        treasureTypes[20].technicalName = "gem_4";
        treasureTypes[20].description = "";
        treasureTypes[20].value = 500;
        treasureTypes[20].rarity = 600 * difficultyRarity / 1000;

        treasureTypes[21].name = "";
        treasureTypes[21].technicalName = "shield_1";
        treasureTypes[21].description = "";
        treasureTypes[21].value = 500;
        treasureTypes[21].rarity = 600 * difficultyRarity / 1000;

        treasureTypes[22].name = "";
        treasureTypes[22].technicalName = "shield_2";
        treasureTypes[22].description = "";
        treasureTypes[22].value = 500;
        treasureTypes[22].rarity = 600 * difficultyRarity / 1000;

        

        foreach (TreasureType treasureType in treasureTypes) 
        {
            if(treasureType.value == 1000)
            {
                treasureTypes1000.Add(treasureType);
            }
            else 
            {
                treasureTypes100.Add(treasureType);
            }
        }
    }

    /// <summary>
    /// Fetches manageContent again if Awake found none, then loads every type's sprites from
    /// treasury/&lt;technicalName&gt;/ with a centered pivot. technicalName is set in
    /// CreateTreasureTypes, so that method must run first.
    /// </summary>
    void LoadTreasureImages()
    {
        if (manageContent == null)
        {
            manageContent = general.manageContent;
        }

        foreach (TreasureType treasureType in treasureTypes)
        {
            if(manageContent == null)
            {
                Debug.Log("null");
            }
            treasureType.sprites = manageContent.LoadImgResourcesAll("treasury/"+treasureType.technicalName + "/", new Vector2(0.5f,0.5f));
        }
    }

    //manage victories and their type spawning
    public TreasureType GetTreasureTypeOfDifficultyLevel(int difficultyLevelId)
    {
        //choose suitable collectible that is attached to this difficultylevel
        int tryControl = 1000;
        //get a type, try a couple times
        for (int v = treasureTypes.Count-1; tryControl > 0 && v >= 0; v--)
        {
            tryControl--;

            // Searching from the top returns the highest index carrying the level; each crown has
            // its own level, so at most one type matches.
            if (treasureTypes[v].isVictoryAtDifficultyLevel == difficultyLevelId)
            {
                return treasureTypes[v];
            }
        }

        // Reached when no type carries this level.
        return null;
    }

    /// <summary>
    /// Puts both doors back at the horizontal screen center and clears doorAnimationDone, which
    /// halts spawning in Update until the doors reopen. The door sound plays only when sounds are
    /// loaded and enabled.
    /// </summary>
    public void ResetTreasuryAnimations()
    {
        // Awake assigns the doors before calling this, so the guard only applies if they were not
        // found.
        if (doorLeftTrans == null) //door anim not set up
        {
            return;
        }

        //audio
        if (general.loadSounds > 0 && general.soundSetting > 0)
        {
            general.manageSound.PlaySoundOnScreen(general.manageSound.doorSlide, general.manageSound.doorSlide.volume, 0, 0);
        }

        doorAnimationDone = 0;
        doorLeftTrans.position = new Vector3(0.5f * Screen.width, doorLeftTrans.position.y, doorLeftTrans.position.z);
        doorRightTrans.position= new Vector3(0.5f * Screen.width, doorRightTrans.position.y, doorRightTrans.position.z);
    }

    /// <summary>
    /// Stores each piece as x;y;id followed by '|', so two pieces give "12.5;300;0|40;280;17|". It
    /// also stores each victory counter under a key ending in its index, plus the spawned value.
    /// </summary>
    public void SaveTreasury()
    {
        Debug.Log("Saving treasury");
        string treasuryContent = "";
        foreach (TreasurePiece treasurePiece in treasurePieces)
        {
            treasuryContent += treasurePiece.transform.position.x;
            treasuryContent += ";";
            treasuryContent += treasurePiece.transform.position.y;
            treasuryContent += ";";
            treasuryContent += treasurePiece.treasureType.id;
            treasuryContent += "|"; //it is important to have these not in natural splitting chars, so that '.' won't be included in any numbers
        }
        for (int i = 0; i < general.difficultyLevelVictories.Count; i++)
        {
            // Loops over the general lists' lengths while indexing the counter lists, so both
            // pairs must match in size.
            PlayerPrefs.SetInt("spawned_victory_counts_" + i, spawnedVictoryCounts[i]);
        }
        for (int i = 0; i < general.aiDifficultyLevelVictories.Count; i++)
        {
            PlayerPrefs.SetInt("spawned_ai_victory_counts_" + i, spawnedAiVictoryCounts[i]);
        }

        PlayerPrefs.SetString("treasury_content", treasuryContent);
        PlayerPrefs.SetInt("spawned_treasury_value", spawnedTreasureValue);

        Debug.Log("Saved treasury: " + treasuryContent);
    }

    /// <summary>
    /// An empty save returns before anything is restored. Otherwise it restores the spawned value
    /// and counters, falling back to current values for missing keys, then recreates the pieces.
    /// Pieces are appended through CreateTreasurePiece to whatever treasurePieces already holds.
    /// </summary>
    public void LoadTreasury()
    {
        Debug.Log("Loading treasury");
        string treasuryContent = PlayerPrefs.GetString("treasury_content", "");
        if (treasuryContent == "")
        {
            Debug.Log("Treasury content empty string");
            return;
        }

        spawnedTreasureValue = PlayerPrefs.GetInt("spawned_treasury_value", spawnedTreasureValue);
        for (int i = 0; i < general.difficultyLevelVictories.Count; i++)
        {
            spawnedVictoryCounts[i] = PlayerPrefs.GetInt("spawned_victory_counts_" + i, spawnedVictoryCounts[i]);
        }
        for (int i = 0; i < general.aiDifficultyLevelVictories.Count; i++)
        {
            spawnedAiVictoryCounts[i] = PlayerPrefs.GetInt("spawned_ai_victory_counts_" + i, spawnedAiVictoryCounts[i]);
        }

        char[] charSeparators = new char[] { '|' };
        char[] charSeparators2 = new char[] { ';' };
        string[] tresurePieces = treasuryContent.Split(charSeparators);
        
        foreach (string treasurePieceData in tresurePieces)
        {
            if (treasurePieceData != "") //last on the list is empty because of splitting
            {
                treasurePieceData.Replace("|", "");
                string[] tTreasurePieceData = treasurePieceData.Split(charSeparators2);
                foreach (string stringi in tTreasurePieceData)
                {
                    stringi.Replace(";", "");
                }
                // Fields are x, y and type id in that order; the id is used as an index into
                // treasureTypes, which relies on id matching position.
                CreateTreasurePiece(treasureTypes[int.Parse(tTreasurePieceData[2])], float.Parse(tTreasurePieceData[0]), float.Parse(tTreasurePieceData[1]));
            }
        }
        //init level, to continue not only visual progress, but content development
        framesTowaitBeforeOpeningDoors = 10.0f;
    }
}

//A rewardable or collectible object defined once
public class TreasureType
{
    public int id;
    public string name;
    public string technicalName;
    public List<Sprite> sprites = new List<Sprite>();
    public string description;
    /// <summary>
    /// Counted against treasureCap when spawned as regular loot; Update only picks types whose
    /// value fits the remaining cap.
    /// </summary>
    public int value;
    /// <summary>
    /// Exclusive upper bound of the roll in Update; a type is taken when the roll is 0 or 1, so
    /// larger values are rarer.
    /// </summary>
    public int rarity;
    public float minScale;
    public float maxScale;
    /// <summary>
    /// -1 marks regular loot; 0 or more ties the type to that difficulty level index as a victory
    /// crown.
    /// </summary>
    public int isVictoryAtDifficultyLevel;

    /// <summary>
    /// Starts with an empty sprite list and the scale range 0.75 to 1.0, and marks the type as
    /// regular loot.
    /// </summary>
    public TreasureType(int id, string name, string technicalName, int value, int rarity, string description)
    {
        this.id = id;
        this.name = name;
        this.technicalName = technicalName;
        this.value = value;
        this.rarity = rarity;
        this.description = description;
        minScale = 0.75f;
        maxScale = 1.0f;
        isVictoryAtDifficultyLevel = -1;
    }
}
