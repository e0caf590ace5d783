/*
 * Holds the game's start-up content: serialized sprite fields, sprite lists and frame-time lists,
 * references to the sibling manager components, and public lists of content types. Awake finds the
 * object tagged Manager and wires GenerateMap, General and ManageUI. It then builds the resource,
 * tech, thing, race, terrain, prop, hunt, AI and player tables in a fixed order, because later
 * steps read what earlier ones built, and finally starts ManageUI. Image, animation and sound
 * loading is deferred to Update, which runs one import step per frame through importingStep until
 * case 5 has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class ManageContent : MonoBehaviour // this is for defining things at the beginning of the game -- not updating dynamically at every frame rate update
{
    /// <summary>
    /// Awake writes 200 here unconditionally, and Unity runs Awake after loading serialized values,
    /// so a number typed in the Inspector does not survive start-up.
    /// </summary>
    public int respawnDelayMultiplier;

    //sprites
    public Sprite workerSprite;
    /// <summary>
    /// Public Sprite fields are serialized by Unity and editable in the Inspector. Awake, Update
    /// and CreateResourceTypes do not assign any of them, so they hold whatever the scene or other
    /// code supplies.
    /// </summary>
    public Sprite workerL2Sprite;
    public Sprite dustSprite;
    public Sprite knightSprite;
    public Sprite knightL2Sprite;
    public Sprite knightL3Sprite;
    public Sprite knightBossSprite;
    public Sprite guardSprite;
    public Sprite guardL2Sprite;
    public Sprite guardL3Sprite;
    public Sprite guardL4Sprite;
    public Sprite storeHouseSprite;
    public Sprite storeHouseL2Sprite;
    public Sprite storeHouseL3Sprite;
    public Sprite zombieSprite;
    public Sprite treeSprite;
    public Sprite berrieBushSprite;
    public Sprite blueBerrieBushSprite;
    public Sprite wallWoodSprite;
    public Sprite wallWoodTopSprite;
    public Sprite wallWoodSideSprite;
    public Sprite wallWoodBottomSprite;
    public Sprite wallStoneSprite;
    public Sprite wallStoneTopSprite;
    public Sprite wallStoneSideSprite;
    public Sprite wallStoneBottomSprite;
    public Sprite wallFineSprite;
    public Sprite wallFineTopSprite;
    public Sprite wallFineSideSprite;
    public Sprite wallFineBottomSprite;
    public Sprite fishSprite;
    public Sprite goldSprite;
    public Sprite mermaidSprite;
    public Sprite archerSprite;
    public Sprite archerL2Sprite;
    public Sprite archerL3Sprite;
    public Sprite throwingSpear;
    public Sprite healerSprite;
    public Sprite healerL2Sprite;
    public Sprite mermaidPriestSprite;
    public Sprite farmSprite;
    public Sprite farmL2Sprite;
    public Sprite farmL3Sprite;
    public Sprite woodRubbleSprite;
    public Sprite golemSprite;
    public Sprite wizardSprite;
    public Sprite wizardL2Sprite;
    public Sprite pureGoldSprite;
    public Sprite pumpkinManSprite;
    public Sprite pumpkinNecromancerSprite;
    public Sprite towerSprite;
    public Sprite goldFishSprite;
    public Sprite mermaidArcherSprite;
    public Sprite mermaidSpearmanSprite;
    public Sprite mermaidLordSprite;
    public Sprite zombiePoisonSprite;
    public Sprite dragonSprite;
    public Sprite dragonL2Sprite;
    public Sprite dragonL3Sprite;
    public Sprite necroMancerSprite;
    public Sprite necroMancerL2Sprite;
    public Sprite necroMancerL3Sprite;
    public Sprite dummySprite;
    public Sprite dummyL2Sprite;
    public Sprite circleRegenFactorerSprite;
    public Sprite circleCoolDownFactorerSprite;
    public Sprite diamondsSprite;
    public Sprite crawlerMotherSprite;
    public Sprite crawlerMinionSprite;
    public Sprite waveMinionSprite;
    public Sprite waverSprite;
    public Sprite diamondFishSprite;
    public Sprite horseArcherSprite;
    public Sprite horseArcherL2Sprite;
    public Sprite horseArcherL3Sprite;
	public Sprite launcherSprite;
	/// <summary>
	/// launcherSpriteWater sits beside launcherSprite rather than in the water block further down,
	/// so a search of that block alone misses it.
	/// </summary>
	public Sprite launcherSpriteWater;
    public Sprite axeThrowerSprite;
    public Sprite axeThrowerL2Sprite;
    public Sprite axeThrowerL3Sprite;
    public Sprite goblinSprite;
    public Sprite goblinL2Sprite;
    public Sprite goblinL3Sprite;
    public Sprite goblinL4Sprite;
    public Sprite goblinKingSprite;
    public Sprite goblinHugeSprite;
    public Sprite circle100;
    /// <summary>
    /// circle100Water and circle200Water likewise sit beside their dry-land sprites instead of in
    /// the water block.
    /// </summary>
    public Sprite circle100Water;
    public Sprite circle200;
    public Sprite circle200Water;

    public Sprite mysteryBoxSprite;
    public Sprite wheelBoxSprite;
    public Sprite altarOfXpSprite;
    public Sprite altarOfGoldSprite;
    public Sprite altarOfDiamondsSprite;
    public Sprite extraLifeOnAStickSprite;
    public Sprite lifeControlSprite;

    public Sprite ghostSprite;
    public Sprite ghostL2Sprite;
    public Sprite ghostL3Sprite;

    public Sprite campSprite;
    public Sprite mushroomRedSprite;
    public Sprite mushroomPurpleOrangeSprite;
    public Sprite mushroomBlueSprite;
    public Sprite mushroomPinkSprite;
    public Sprite mushroomOrangePurpleSprite;
    public Sprite vampireSprite;
    public Sprite vampireL2Sprite;
    public Sprite vampireL3Sprite;
    public Sprite vampireL4Sprite;
    public Sprite vampireL5Sprite;
    public Sprite vampireL6Sprite;

    public Sprite barracksSprite;
	public Sprite barracksL2Sprite;
	public Sprite barracksL3Sprite;
	public Sprite archeryRangeSprite;
	public Sprite archeryRangeL2Sprite;
	public Sprite archeryRangeL3Sprite;
	public Sprite stableSprite;
	public Sprite stableL2Sprite;
	public Sprite stableL3Sprite;
	public Sprite necroTowerSprite;
	public Sprite necroTowerL2Sprite;
	public Sprite necroTowerL3Sprite;
    public Sprite goblinHoleSprite;
    public Sprite goblinHoleL2Sprite;
    public Sprite goblinHoleL3Sprite;
    public Sprite boatSprite;
	
	public Sprite frogManSprite;
	public Sprite frogManL2Sprite;
	public Sprite frogWitchSprite;
	public Sprite frogGrabberSprite;

	public Sprite sunkenRuinsSprite;
	public Sprite sunkenRuinsL2Sprite;	

	public Sprite bankSprite;
	public Sprite bankL2Sprite;
	public Sprite bankL3Sprite;

	public Sprite towerPoisonSprite;
	public Sprite towerFireSprite;
	
	public Sprite santaSprite;
	public Sprite reindeerSprite;
	public Sprite presentRedSprite;
	public Sprite presentGreenSprite;
	public Sprite presentHugeSprite;
	
    //****
    //terrain
    public Sprite terrainGrass4;
    /// <summary>
    /// Seven terrain families (Grass, Forest, Jungle, Sand, Snow, WasteLand, Water) each have
    /// sprites 0 to 4 plus one Bottom sprite, giving six fields per family, with the 4 sprite
    /// declared first.
    /// </summary>
    public Sprite terrainGrass0;
    public Sprite terrainGrass1;
    public Sprite terrainGrass2;
    public Sprite terrainGrass3;
    public Sprite terrainGrassBottom;
    public Sprite terrainForest4;
    public Sprite terrainForest0;
    public Sprite terrainForest1;
    public Sprite terrainForest2;
    public Sprite terrainForest3;
    public Sprite terrainForestBottom;
    public Sprite terrainJungle4;
    public Sprite terrainJungle0;
    public Sprite terrainJungle1;
    public Sprite terrainJungle2;
    public Sprite terrainJungle3;
    public Sprite terrainJungleBottom;
    public Sprite terrainSand4;
    public Sprite terrainSand0;
    public Sprite terrainSand1;
    public Sprite terrainSand2;
    public Sprite terrainSand3;
    public Sprite terrainSandBottom;
    public Sprite terrainSnow4;
    public Sprite terrainSnow0;
    public Sprite terrainSnow1;
    public Sprite terrainSnow2;
    public Sprite terrainSnow3;
    public Sprite terrainSnowBottom;
    public Sprite terrainWasteLand4;
    public Sprite terrainWasteLand0;
    public Sprite terrainWasteLand1;
    public Sprite terrainWasteLand2;
    public Sprite terrainWasteLand3;
    /// <summary>
    /// This field is spelled terrainWastelandBottom with a lower-case l, unlike terrainWasteLand0
    /// to terrainWasteLand4, so code must use this exact name.
    /// </summary>
    public Sprite terrainWastelandBottom;
    public Sprite terrainWater4;
    public Sprite terrainWater0;
    public Sprite terrainWater1;
    public Sprite terrainWater2;
    public Sprite terrainWater3;
    public Sprite terrainWaterBottom;
    public Sprite circleBasicSprite;
    public Sprite shadowUnit; // don't use this one with the material, so no need to have AnimImgsToMats
    public Sprite shadowWide;
    public Sprite swordSprite;
    //**** These are for water
    public Sprite workerSpriteWater;
    /// <summary>
    /// Water variants follow. Most sprites above have one, but some do not, for example dustSprite,
    /// fishSprite, goldFishSprite, diamondFishSprite, throwingSpear and the wall sprites.
    /// </summary>
    public Sprite workerL2SpriteWater;
    public Sprite knightSpriteWater;
    public Sprite knightL2SpriteWater;
    public Sprite knightL3SpriteWater;
    public Sprite knightBossSpriteWater;
    public Sprite guardSpriteWater;
    public Sprite guardL2SpriteWater;
    public Sprite guardL3SpriteWater;
    public Sprite guardL4SpriteWater;
    public Sprite storeHouseSpriteWater;
    public Sprite storeHouseL2SpriteWater;
    public Sprite storeHouseL3SpriteWater;
    public Sprite zombieSpriteWater;
    public Sprite treeSpriteWater;
    public Sprite berrieBushSpriteWater;
    public Sprite blueBerrieBushSpriteWater;
    public Sprite goldSpriteWater;
    public Sprite mermaidSpriteWater;
    public Sprite archerSpriteWater;
    public Sprite archerL2SpriteWater;
    public Sprite archerL3SpriteWater;
    public Sprite healerSpriteWater;
    public Sprite healerL2SpriteWater;
    public Sprite mermaidPriestSpriteWater;
    public Sprite farmSpriteWater;
    public Sprite farmL2SpriteWater;
    public Sprite farmL3SpriteWater;
    public Sprite woodRubbleSpriteWater;
    public Sprite golemSpriteWater;
    public Sprite wizardSpriteWater;
    public Sprite wizardL2SpriteWater;
    public Sprite pureGoldSpriteWater;
    public Sprite pumpkinManSpriteWater;
    public Sprite pumpkinNecromancerSpriteWater;
    public Sprite towerSpriteWater;
    public Sprite mermaidArcherSpriteWater;
    public Sprite mermaidSpearmanSpriteWater;
    public Sprite mermaidLordSpriteWater;
    public Sprite zombiePoisonSpriteWater;
    public Sprite dragonSpriteWater;
    public Sprite dragonL2SpriteWater;
    public Sprite dragonL3SpriteWater;
    public Sprite necroMancerSpriteWater;
    public Sprite necroMancerL2SpriteWater;
    public Sprite necroMancerL3SpriteWater;
    public Sprite dummySpriteWater;
    public Sprite dummyL2SpriteWater;
    public Sprite circleRegenFactorerSpriteWater;
    public Sprite circleCoolDownFactorerSpriteWater;
    public Sprite diamondsSpriteWater;
    public Sprite crawlerMotherSpriteWater;
    public Sprite crawlerMinionSpriteWater;
    public Sprite waveMinionSpriteWater;
    public Sprite waverSpriteWater;
    public Sprite horseArcherSpriteWater;
    public Sprite horseArcherL2SpriteWater;
    public Sprite horseArcherL3SpriteWater;
    public Sprite axeThrowerSpriteWater;
    public Sprite axeThrowerL2SpriteWater;
    public Sprite axeThrowerL3SpriteWater;
    public Sprite goblinSpriteWater;
    public Sprite goblinL2SpriteWater;
    public Sprite goblinL3SpriteWater;
    public Sprite goblinL4SpriteWater;
    public Sprite goblinKingSpriteWater;
    public Sprite goblinHugeSpriteWater;
    public Sprite mysteryBoxSpriteWater;
    public Sprite wheelBoxSpriteWater;
    public Sprite altarOfXpSpriteWater;
    public Sprite altarOfGoldSpriteWater;
    public Sprite altarOfDiamondsSpriteWater;
    public Sprite extraLifeOnAStickSpriteWater;
    public Sprite lifeControlSpriteWater;
    public Sprite ghostSpriteWater;
    public Sprite ghostL2SpriteWater;
    public Sprite ghostL3SpriteWater;
    public Sprite campSpriteWater;
    public Sprite mushroomRedSpriteWater;
    public Sprite mushroomPurpleOrangeSpriteWater;
    public Sprite mushroomBlueSpriteWater;
    public Sprite mushroomPinkSpriteWater;
    public Sprite mushroomOrangePurpleSpriteWater;
    public Sprite vampireSpriteWater;
    public Sprite vampireL2SpriteWater;
    public Sprite vampireL3SpriteWater;
    public Sprite vampireL4SpriteWater;
    public Sprite vampireL5SpriteWater;
    public Sprite vampireL6SpriteWater;
    public Sprite barracksSpriteWater;
	public Sprite barracksL2SpriteWater;
	public Sprite barracksL3SpriteWater;
	public Sprite archeryRangeSpriteWater;
	public Sprite archeryRangeL2SpriteWater;
	public Sprite archeryRangeL3SpriteWater;
	public Sprite stableSpriteWater;
	public Sprite stableL2SpriteWater;
	public Sprite stableL3SpriteWater;
	public Sprite necroTowerSpriteWater;
	public Sprite necroTowerL2SpriteWater;
	public Sprite necroTowerL3SpriteWater;
    public Sprite goblinHoleSpriteWater;
    public Sprite goblinHoleL2SpriteWater;
    public Sprite goblinHoleL3SpriteWater;
    public Sprite boatSpriteWater;
    public Sprite frogManSpriteWater;
    public Sprite frogManL2SpriteWater;
    public Sprite frogWitchSpriteWater;
    public Sprite frogGrabberSpriteWater;
    public Sprite sunkenRuinsSpriteWater;
    public Sprite sunkenRuinsL2SpriteWater;
    public Sprite bankSpriteWater;
	public Sprite bankL2SpriteWater;
	public Sprite bankL3SpriteWater;
	public Sprite towerPoisonSpriteWater;
	public Sprite towerFireSpriteWater;
	public Sprite santaSpriteWater;
	public Sprite reindeerSpriteWater;
	public Sprite presentRedSpriteWater;
	public Sprite presentGreenSpriteWater;
	public Sprite presentHugeSpriteWater;
    public Sprite flagPoleWater;
    /// <summary>
    /// These are sprite lists for multi-frame effects. flag, explosionSplash, explosionSplashSmall
    /// and flame each pair with a FrameEndTimes list below, while freezeFrameEndTimes has no sprite
    /// list among these fields.
    /// </summary>
    public List<Sprite> flag;
    public List<Sprite> explosionSplash;
    public List<Sprite> explosionSplashSmall;
    public List<Sprite> flame;
    //
    //animation is made up of a series of sprites
    public Sprite arrowSprite;
    public Sprite arrowCrossBowSprite;
    public Sprite axeBigSprite;
    public Sprite axeSmallSprite;
    public Sprite arrowNecromancerSprite;
    public Sprite arrowGenericMagic;
    public Sprite arrowYellowMagic;
    public Sprite arrowRedMagic;
    public Sprite arrowHealerSprite;
    public Sprite arrowPoisonSprite;
    public Sprite arrowMermaidSpearSprite;
    public Sprite arrowWizardSprite;

    public List<Sprite> stoneSprites;
    
    /// <summary>
    /// Upgrade sprites come in five levels each for melee damage, melee armor, ranged damage and
    /// ranged armor, and three for offenciveMind, which is spelled that way in the field name.
    /// </summary>
    public Sprite meleeDam;
    public Sprite meleeDamL2;
    public Sprite meleeDamL3;
    public Sprite meleeDamL4;
    public Sprite meleeDamL5;
    
    public Sprite meleeArmor;
    public Sprite meleeArmorL2;
    public Sprite meleeArmorL3;
    public Sprite meleeArmorL4;
    public Sprite meleeArmorL5;
    
    public Sprite rangedDam;
    public Sprite rangedDamL2;
    public Sprite rangedDamL3;
    public Sprite rangedDamL4;
    public Sprite rangedDamL5;
    
    public Sprite rangedArmor;
    public Sprite rangedArmorL2;
    public Sprite rangedArmorL3;
    public Sprite rangedArmorL4;
    public Sprite rangedArmorL5;
    
    public Sprite offenciveMind;
    public Sprite offenciveMindL2;
    public Sprite offenciveMindL3;
    //Icon
    public Sprite iconWood;
    public Sprite iconFood;
    public Sprite iconGold;
    public Sprite iconDiamonds;
    public Sprite iconDamage;
    public Sprite iconDamageRanged;
    public Sprite iconArmor;
    public Sprite iconHp;
    public Sprite iconXp;
    public Sprite iconUpgrade;
    public Sprite iconAbility;
    public Sprite iconExtraLife;
    //Factions
    public Sprite iconFactionBandits;
    public Sprite iconFactionBarbars;
    public Sprite iconFactionCult;
    public Sprite iconFactionInvaders;
    public Sprite iconFactionKingdom;
    public Sprite iconFactionMonsters;
    public Sprite iconFactionRebels;
    
    /// <summary>
    /// Assigned in Awake from the active object tagged Manager; the component references below are
    /// all fetched from it or from General.
    /// </summary>
    public GameObject manager;
    // Variables for animations
    public List<int> flagFrameEndTimes = new List<int>();
    public List<int> explosionSplashFrameEndTimes = new List<int>();
    public List<int> explosionSplashSmallFrameEndTimes = new List<int>();
    public List<int> flameFrameEndTimes = new List<int>();
    public List<int> freezeFrameEndTimes = new List<int>();
    // Main control scripts
    public GenerateMap generateMap;
    public General general;
    public ManageUI manageUI;
    public LocalizationManager localizationManager;
    // Content Lists
    public List<Race> racesRecommendedForAI = new List<Race>();
    public List<PlayerType> playerTypes = new List<PlayerType>();
    public List<ThingType> thingTypes = new List<ThingType>();
    public List<ThingType> thingTypesInUiOrder = new List<ThingType>();
    public List<TechType> techTypesInUiOrder = new List<TechType>();
    public List<ResourceType> resourceTypes = new List<ResourceType>();
    public List<TechType> techTypes = new List<TechType>();
    public List<string> maleNames = new List<string>();
    public List<string> femaleNames = new List<string>();
    public List<TerrainType> terrainTypes = new List<TerrainType>();
    public List<ThingType> buildableInitially = new List<ThingType>();
    public List<ThingType> buildableInitiallyElite = new List<ThingType>();
    public List<PropType> propTypes = new List<PropType>();
    public List<MonsterHuntType> monsterHuntTypes = new List<MonsterHuntType>();
    public List<ThingType> bossThingTypesDefeated = new List<ThingType>();
    public List<Race> races = new List<Race>();
    public List<GameMode> gameModes = new List<GameMode>();
    public List<ThingType> thingTypesForRankOrder = new List<ThingType>();
    public List<Sprite> steamAchievementIcons = new List<Sprite>();
    // Import Part
    public int importingStep;
    public int lastImportingStep;
    /// <summary>
    /// Unity calls Awake once when the component loads, before Start and before the first Update,
    /// so every table built here exists before Update starts importing images and sounds.
    /// </summary>
    private void Awake()
    {
        // FindGameObjectWithTag returns null when no active object carries the tag, which would
        // make the next GetComponent call throw NullReferenceException. The scene needs an active
        // Manager-tagged object with GenerateMap, General and ManageUI on it.
        manager = GameObject.FindGameObjectWithTag("Manager");
        generateMap = manager.GetComponent<GenerateMap>();
        general = manager.GetComponent<General>();
        manageUI = manager.GetComponent<ManageUI>();

        // Unity does not fix the order in which different scripts' Awake methods run, so
        // general.localizationManager must already be set when this runs; the localization call
        // below dereferences it.
        localizationManager = general.localizationManager;

        importingStep = 0; // this step controls the image importing process, because Unity will stop the game to load and resize images and we can only update labels while the game is paused on Awake.
        // Update compares against literal case values rather than this field, so changing the
        // number of import steps means editing both the switch and this value.
        lastImportingStep = 6;
        localizationManager.PopulateLocalizationFromHardCodedPart1();

        respawnDelayMultiplier = 200;  // higher is longer

        // The table builders run one after another inside a single Awake call, so no frame is
        // drawn between them. Work that is split across frames lives in Update instead.
        CreateResourceTypes();
        CreateTechTypes();  // populate Techs before Units, because the unit cost may be changed by Tech
        CreateThingTypes();
        CreateGameModes();
        CreateRaces();
        SetAIValuesForCombatThingsThatDontHaveIt();  // each thing that does combat will have an "enemy array" that determines who it will prefer to attack so that the outcomes of fights involves strategy ("close" will be chosen for "buildingQuality" type things who can't run away)
        AddApplicableTechsToThingTypes();  // find the applicableTechs in each of the .techs list inside the units which was built earlier
        SetThingTypeAdditionalAutomaticValues();  // set more unit values (need to happen after tech is loaded to  instead of in unit constructor because it needs to know what the tech level is for some of these
        AdjustThingTypesInMysteryBoxes();  // mystery boxes, etc are lazy loaded
        AssembleThingTypesInUiOrder();  // this is used for loading resource in order and also for creating buttons for it
        AssembleThingTypesForRank();
        AssembleTechTypesInUiOrder();
        CalculateThingXps();
        // Terrain types are built after all thing-type passes and before CreatePropTypes.
        // SetTerrainTypeAdditionalAutomaticValues then needs both terrains and props.
        CreateTerrainTypes();
        CreatePropTypes();
        SetTerrainTypeAdditionalAutomaticValues();  // after prop types are there
        CreateSteamAchievementIcons();  // for steam achievements
        CreateMonsterHunts();
        CreateAILists();
        CreatePlayerTypes();  // need this after AI lists
        // Texts come last among the tables, after races, techs and things all exist, since
        // CreateAndUpdateTexts updates all three.
        CreateAndUpdateTexts();

		// ManageUI starts only after every table and text is in place.
		manageUI.StartManageUI();
        // races[1] needs CreateRaces to have produced at least two races; otherwise the List
        // indexer throws ArgumentOutOfRangeException.
        general.selectedRace = races[1];  // keep this as a the number one (index) no matter what, because we'll start unlockedByAchievementsForRace out with the worker already unlocked. Any other default should be done at selectedPlayer.selectedRace
    }
    /// <summary>
    /// Refreshes thing, race and tech texts in that order. It is public, so it can run again after
    /// Awake, which calls it once as its last table step.
    /// </summary>
    public void CreateAndUpdateTexts()
    {
        UpdateThingTexts();
        UpdateRaceTexts();
        UpdateTechTexts();
    }
    /// <summary>
    /// Runs every frame but does work on only six of them. Each case performs one import and adds
    /// 1, so the six steps fall on six successive frames, and once importingStep reaches 6 no case
    /// matches and Update does nothing.
    /// </summary>
    private void Update()
    {
        switch (importingStep)
        {
            case 0:
                // Images are imported in this order: things, terrains, monster hunts with races
                // and game modes, then icons and miscellaneous images. CalculateAnimations follows
                // on a later frame, after all of them.
                ImportThingImages();
                importingStep += 1;
                break;
            case 1:
                ImportTerrainImages();
                importingStep += 1;
                break;
            case 2:
                ImportMonsterHuntRaceGamemodeImages();
                importingStep += 1;
                break;
            case 3:
                ImportIconAndMiscImages();
                importingStep += 1;
                break;
            case 4:
                CalculateAnimations();
                importingStep += 1;
                break;
            case 5:
                // Sounds come last, through General's manageSound with general passed in; after
                // this step importingStep is 6.
                general.manageSound.ImportSounds(general);
                importingStep += 1;
                break;
        }
    }
    /// <summary>
    /// Appends three ResourceType entries, each built with its own index, and then fills them by
    /// positions 0, 1 and 2. Position and constructor index therefore agree only when resourceTypes
    /// starts empty.
    /// </summary>
    private void CreateResourceTypes()
    {
        int resourceTypeCount = 3; // wood, food, gold
        
        for (int i = 0; i < resourceTypeCount; i++)
        {
            resourceTypes.Add(new ResourceType(i));
        }
        // Each entry gets a display name, a lowercase technical name and a colour converted from a
        // hex string through ManageUI.HexToColor, the same helper the terrain table uses.
        resourceTypes[0].name = "Wood";
        resourceTypes[0].technicalName = "wood";
        resourceTypes[0].color = ManageUI.HexToColor("77b713");
        
        resourceTypes[1].name = "Food";
        resourceTypes[1].technicalName = "food";
        resourceTypes[1].color = ManageUI.HexToColor("ff8a22");
        
        resourceTypes[2].name = "Gold";
        resourceTypes[2].technicalName = "gold";
        resourceTypes[2].color = ManageUI.HexToColor("e8bb07");
    }
}
