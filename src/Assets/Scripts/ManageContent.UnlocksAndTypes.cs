/*
 * Loads the achievement icons into a list in a fixed order, clears every lock flag on races,
 * monster hunts, map sizes, difficulty levels and AI difficulty levels, and sorts content by
 * uiOrder. It also declares the plain data classes that describe game content: things, resources,
 * terrains, techs, props, monster hunts, game modes and player types. Their constructors only set
 * default values, which content-loading code then overwrites field by field. The ThingType
 * constructor looks up the "Manager" object and reads General and ManageContent from it, so both
 * components must exist and their sprites and sounds must be loaded before any ThingType is built.
 * UnLockLockables hands each unlock to General and then asks it to save once at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ManageContent : MonoBehaviour
{
    /// <summary>
    /// Appends one sprite per achievement to steamAchievementIcons in a fixed order, so an icon's
    /// list index is its position in this sequence. Inserting or reordering a line shifts the index
    /// of every icon after it. The method only adds and never clears, so a second call leaves a
    /// duplicate set at the end of the list. Every entry is loaded from the "achievements/" folder
    /// with a centred pivot and the same trailing arguments.
    /// </summary>
    private void CreateSteamAchievementIcons()
    {
       // This first entry lands at index 0, or after whatever the list already holds when the
       // method runs.
       steamAchievementIcons.Add(LoadImg("achievements/provincial_expander", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/imperial_tactician", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/imperial_expert_tactician", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/imperial_wizard_tactician", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/masterful_strategist", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/world_conqueror", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/novice_emperor", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/imperial_blood", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/wise_emperor", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/resilient_emperor", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/ultimate_emperor", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/the_world_is_not_too_big_for_us", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/innovator", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/industrialist", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/taste_collector", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/gold_miner", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/rainbow_guard", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/economic_warfare", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/great_wall", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/worker_army", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/pumpkin_patience", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/military_career", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/standardised_warfare", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/sharpshooter_army", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/the_flying_axe_strategy", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/elite_force_strategy", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/healer_community", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/special_forces_strategy", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/wizard_war_council", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/necromancer_pact", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/undead_army", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/dragon_tamer", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/mushroom_magic", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/goblin_hero", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/goblin_army", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/ghost_army", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/vampiric_tendencies", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/vampire_lord", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/vampire_king", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/legendary_vampire", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/zombie_slayer", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/vampire_slayer", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/darkness_confronter", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/death_rights_protector", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/true_healer", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/gold_collector", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/gold_piler", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/gold_hoarder", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/humble_beginnings", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/considerable_renown", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/wealth_collection_specialist", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/wild_wealth", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/greed_management_lord", null, new Vector2(0.5f, 0.5f), 0));
            // From here to the end, each entry is a "defeated_" icon, one per named opponent, and
            // they keep the order of these lines.
            steamAchievementIcons.Add(LoadImg("achievements/defeated_maugor_the_monster", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_sudogar_the_sorcerer", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_arg_the_anger_lord", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_reeker_the_red_dragon", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_ron_the_rebel_king", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_geld_zom_the_ghastly", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_morgana_the_mother_of_monsters", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_gruff_the_goblin_general", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_voltaire_the_vicious_vampire", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_hur_the_hungry_dragon", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_neu_morg_the_master_necromancer", null, new Vector2(0.5f, 0.5f), 0));
            steamAchievementIcons.Add(LoadImg("achievements/defeated_mahu_the_mad_dragon", null, new Vector2(0.5f, 0.5f), 0));

    }


    /// <summary>
    /// Walks each kind of lockable content, calls the matching General unlock method for every
    /// entry whose lock flag is above zero, and then saves once. Entries that are already unlocked
    /// (flag 0 or below) are skipped, so running it again only repeats the save.
    /// </summary>
    public void UnLockLockables()
    {
        // Starts at index 1, so races[0] is never unlocked here, whatever its locked value.
        for (int i = 1; i < races.Count; i++)
        {
            if (races[i].locked > 0)
            {
                general.UnlockRace(races[i]);
            }
        }

        // Unlike the race loop, this one starts at 0 and covers every monster hunt type.
        for (int i = 0; i < monsterHuntTypes.Count; i++)
        {
            if (monsterHuntTypes[i].locked > 0)
            {
                general.UnlockMonsterHuntType(monsterHuntTypes[i]);
            }
        }

        // The bound comes from mapSizeNames but the flag is read from mapSizeLocked at the same
        // index. mapSizeLocked therefore needs at least as many entries as mapSizeNames, or the
        // read at the last index fails. UnlockMapSize receives the index, not a name.
        for (int i = 0; i < general.mapSizeNames.Count; i++)
        {
            if (general.mapSizeLocked[i] > 0)
            {
                general.UnlockMapSize(i);
            }
        }

        // Same pairing as the map sizes: difficultyLevelNames sets the count and
        // difficultyLevelLocked must be at least that long.
        for (int i = 0; i < general.difficultyLevelNames.Count; i++)
        {
            if (general.difficultyLevelLocked[i] > 0)
            {
                general.UnlockDifficultyLevel(i);
            }
        }

        // Here the bound is the lock list itself, so there is no separate names list that has to
        // match its length.
        for (int i = 0; i < general.aiDifficultyLevelLocked.Count; i++)
        {
            if (general.aiDifficultyLevelLocked[i] > 0)
            {
                general.UnlockAiDifficultyLevel(i);
            }
        }
        // Called once after all the loops, not once per unlock. If an unlock call throws before
        // this point, nothing from this pass is saved through this call.
        general.SaveUnlockedStatuses();
    }

    // Compares the uiorder of things
    private static int CompareUiOrder(ThingType a, ThingType b)
    {
        // Orders by uiOrder, smallest first, using float.CompareTo. For example, 1.5 against 2.0
        // gives a negative result, so a comes first, and equal values give 0. List.Sort does not
        // keep the original order of equal items, so things with the same uiOrder can come out in
        // any order.
        return a.uiOrder.CompareTo(b.uiOrder);
    }
}


/// <summary>
/// One record type covers every kind of map thing: units, buildings, walls, drop-offs,
/// harvestables, monsters, mystery boxes and launchers. The kind is chosen by the int flag fields,
/// not by subclasses. Other ThingTypes are referenced directly for drops, necromancy, spawning and
/// the level chain.
/// </summary>
public class ThingType
{
    public int id;
    public string name;
    public string technicalName;
    public Sprite sprite;
    public Sprite spriteBottom;
    public Sprite spriteSideTop;
    public Sprite spriteSideBottom;
    public Sprite spriteSideGateOpen;
    public Sprite spriteSideGateClosed;
    public Sprite spriteTop;
    public Sprite spriteTopBottomGateOpen;
    public Sprite spriteTopBottomGateClosed;
    public Sprite spriteWater;
    /// <summary>
    /// The constructor never assigns spritesAttacking or spritesMoving, so they stay null until a
    /// loader sets them. The water variants further down start as empty lists instead.
    /// </summary>
    public List<Sprite> spritesAttacking;
    public List<Sprite> spritesMoving;
    public int armorMaterial;
    public int weaponMaterial;
    /// <summary>
    /// Defaults to 2 in the constructor.
    /// </summary>
    public int actualAttackFrame;
    public int firstAttackCoolDown;
    public Sprite spriteWeapon;
    public string description;
    public string toolTip;
    public string levelupImprovementText;
    public int aiValue;
    public int richnessValue;
    /// <summary>
    /// Like most of the yes/no fields below (isWorker, isBuilding, canAttack, and so on), this is
    /// an int that the constructor sets to 0 or 1.
    /// </summary>
    public int isMobile;
    public int waterWalkingType;
    public int groundWalkingType;
    public int speed;
    public int workerProfitMultiplier;
    public int isWorker;
    public int isDummy;
    public int canBeAttacked;
    public int canAttack;
    public int isBuilding;
    public int isWall;
    public int pathFindingPenalty;
    public int isDropOff;
    public int dropOffMultiplier;
    public int isHarvestable;
    /// <summary>
    /// Null by default. It is set only for things whose isHarvestable flag is turned on by the
    /// loader.
    /// </summary>
    public ResourceType resourceType;
    public int resourceAmountPerHarvest;
    public int resourceAmountTotal;
    public List<Sound> harvestSoundList;
    public int isBuildable;
    public int multiBuild;
    public int isMonster;
    public int hp;
    public int naturalRegen;
    public int armor;
    public int damage;
    public int knockBackDistance;
    public int splashRadius;
    public int lineAttackRadius;
    public int splashDealsDamagesAllies;
    public int coolDown;
    public int nonFightActivityCoolDown;
    public int noTargetWorkCooldown;
    public int range;
    public int accuracyLack;
    public int projectileCount;
    public Sprite arrowSprite;
    public float arrowRotateSpeed;
    public float arrowScaleSpeed;
    public int arrowParticles;
    public int arrowSpeed;
    public int arrowSortingOrderOffSet;
    public int healAmount;
    public int isNecromancer;
    /// <summary>
    /// Null by default, with necromancyResultsNr defaulting to 1; necromancyTargets starts empty.
    /// </summary>
    public ThingType necromancyResult;
    public int necromancyResultsNr;
    public int iterateTimerMax;
    public ThingType dropsThingType;
    public int dropsThingAmount;
    public ThingType fragCreateThingType;
    public int fragCreateThingAmount;
    public int level;
    public int makesLevelUpSound;
    public int xpForFight;
    public int xpForFrag;
    public int xpToNextLevel;
    /// <summary>
    /// Together with previousLevelThingType, this links the types of one unit's levels. Both are
    /// left null by the constructor, alongside level = 1 and xpToNextLevel = 100000.
    /// </summary>
    public ThingType nextLevelThingType;
    public ThingType previousLevelThingType;
    public int poisonDps;
    public int poisonDuration;
    public int burnDps;
    public int burnDuration;
    public int freezeFactor;
    public int freezeDuration;
    public int circleRegenFactor;
    public int circleCoolDownFactor;
    public int noTargetSpawnCount;
    public int noTargetSpawnCountMaxPerCircle;
    public int unSpawnDelay;
    public int aiUnspawnDelayFactor;
    public int rallyToMeGroupId;
    public int rallyToMeCoolDown;
    public int groupId;
    public string nonMobileAnimation;
    public string mobileAnimation;
    public int bossOnly;
    public Sprite ownerSprite;
    public Sprite ownerSpriteWater;
    public float colliderRadius;
    public int isMysteryBox;
    public int mysteryBoxRarity;
    public int noSpriteHorisontalFlip;
    /// <summary>
    /// The float that CompareUiOrder sorts by. The default is 0, so types that never get a value
    /// all tie and sort in any order among themselves.
    /// </summary>
    public float uiOrder;
    public int isTransporter;
    public int ownsButtonGroup;
    public int altarType;
    public int ownerIsCircleOwner;
    public int extraLives;
    /// <summary>
    /// Defaults to 0, like extraLives.
    /// </summary>
    public int extraLivesFromPreviousLevels;
    public int givesExtraLivesToFragger;
    public int canCreateDeadThing;
    public int alwaysForOwner;
    public int effectOnFragger;
    public int effectOnFraggerParameter1;
    public int effectOnFraggerParameter2;
    public int lifeStealFactor;
    public int canBeHealed;
    public int beingKnockbackedFactor;
    public int reSpawnDelay;
    public int canHaveShadow;
    public Sprite shadowSprite;
    public float sortingOrderOffSet;
    public int isThingLauncher;
    public int transportedThingIsLiftedOutOfWater;
    public int putSleepingInitially;
    public int periodicXpGain;
    public int targetSleepDuration;
    public int attackIsLazer;
    public int activeAIRecommendedMaxNrOfThis;
    public int isDomesticUnitForAI;
    public int passiveIncomeCoolDown;
    public int isWanderingBetweenCircles;
    public int isWanderingInsideCircle;
    /// <summary>
    /// Set to (0.5, 0) by the constructor: horizontally centred at the bottom edge. The wall and
    /// gate pivots that follow default to the centre (0.5, 0.5).
    /// </summary>
    public Vector2 pivot;
    public Vector2 pivotBottomLeft;
    public Vector2 pivotBottomRight;
    public Vector2 pivotBottomGate;
    public Vector2 pivotTopLeft;
    public Vector2 pivotTopRight;
    public Vector2 pivotTopGate;
    public Vector2 pivotSideBottom;
    public Vector2 pivotSideTop;
    public Vector2 pivotSideGate;
    public int placementRadius;
    public int deathSplorchType;
    public int soundSet;
    public int rangedWeaponType;
    public int stealFactor;
    public int poisonDamageFactor;
    public int fireDamageFactor;
    public int freezeAplicabilityFactor;
    public int speedUpFactor;
    public int arrowFadeoutDuration;
    public int arrowAngleMultiplier;
    public int countsAsSkillsInStatistics;
    public int effectScaleSlowDown;
    public int maxCountToSpawnInCircle;
    public int canSpawnInPlayerStartCircle;
    /// <summary>
    /// These lists are created along with the object, so they are never null, even when the
    /// constructor adds nothing to them.
    /// </summary>
    public List<Sprite> spritesAttackingWater = new List<Sprite>();
    /// <summary>
    /// Holds cumulative frame end times, one per frame, not per-frame durations. The constructor
    /// fills it with 20 entries.
    /// </summary>
    public List<int> attackingAnimationFrameEndTimes = new List<int>();
    public List<Sprite> spritesMovingWater = new List<Sprite>();
    public List<int> movingAnimationFrameEndTimes = new List<int>();
    /// <summary>
    /// Starts empty. The constructor does not size it to the number of resource types.
    /// </summary>
    public List<int> prices = new List<int>();
    public List<int> loots = new List<int>();
    public List<int> lootChances = new List<int>();
    public List<ThingType> necromancyTargets = new List<ThingType>();
    public List<ThingType> unlockRequirements = new List<ThingType>();
    public List<ThingType> noTargetSpawnThingTypes = new List<ThingType>();
    /// <summary>
    /// The constructor puts 0 into this list, so every new ThingType is already in button group 0.
    /// </summary>
    public List<int> inButtonGroups = new List<int>();
    public List<ThingType> effectOnFraggerThingTypes = new List<ThingType>();
    public List<int> effectOnFraggerOddsForNotThis = new List<int>();
    public List<int> passiveIncomes = new List<int>();
    public List<TechType> applicableTechs = new List<TechType>();
    public List<ThingType> levelUps = new List<ThingType>();
    
    

    /// <summary>
    /// Fills every field with a default so that loaders only need to set what differs. It must run
    /// after a GameObject named "Manager" with General and ManageContent exists; if it is missing,
    /// the first member access throws. It also reads general.harvestingMultiplier,
    /// general.manageSound.chopSounds, and the circle100, circle100Water and shadowUnit sprites, so
    /// those must be ready first.
    /// </summary>
    public ThingType(int tid)
    {
        General general = GameObject.Find("Manager").GetComponent<General>();
        ManageContent manageContent = general.gameObject.GetComponent<ManageContent>();
        // Default values
        id = tid;
        name = "A thing";
        technicalName = "a_thing";
        sprite = null;
        spriteWater = null;
        spriteWeapon = null;
        armorMaterial = -1;
        weaponMaterial = -1;
        // Each attack frame is given 1000 time units. The first end time is 1000 and each later
        // frame adds another 1000.
        int timeEachFrame = 1000;
        attackingAnimationFrameEndTimes.Add(timeEachFrame);
        // Runs for i = 1 to 19, adding (1 + i) × 1000 = 2000 … 20000. With the first entry, that
        // gives 20 end times.
        for (int i = 1; i < 20; i++)
        {
            attackingAnimationFrameEndTimes.Add((1 + i) * timeEachFrame);
        }
        // Builds the moving timeline the same way with a base of 90: 90, 180, …, 1800.
        SetMovingAnimationFrameEndTimes(90);
        // Defaults to 2.
        actualAttackFrame = 2;
        description = "";
        toolTip = "";
        levelupImprovementText = "";
        // A default of -1, kept apart from the 0 used for richnessValue.
        aiValue = -1;
        richnessValue = 0;
        isMobile = 0;
        waterWalkingType = 1;
        groundWalkingType = 2;
        speed = 30;
        hp = 1000;
        naturalRegen = 500;
        armor = 0;
        damage = 5000;
        knockBackDistance = 150;
        splashRadius = 0;
        lineAttackRadius = 0;
        splashDealsDamagesAllies = 0;
        coolDown = 600;
        nonFightActivityCoolDown = 2000;
        // -1 here, and in unSpawnDelay, reSpawnDelay, passiveIncomeCoolDown, placementRadius,
        // maxCountToSpawnInCircle and similar fields, is the value a type keeps when its loader
        // sets nothing.
        noTargetWorkCooldown = -1;
        range = 1200;
        accuracyLack = 55;
        projectileCount = 1;
        arrowParticles = 0;
        arrowSpeed = 200;
        arrowSortingOrderOffSet = 0;
        healAmount = 0;
        isNecromancer = 0;
        necromancyResult = null;
        necromancyResultsNr = 1;
        canBeAttacked = 0;
        canAttack = 0;
        isBuilding = 0;
        isWall = 0;
        pathFindingPenalty = 0;
        isWorker = 0;
        workerProfitMultiplier = 1000;
        isDummy = 0;
        isDropOff = 0;
        dropOffMultiplier = 1000;
        isHarvestable = 0;
        resourceType = null;
        // The multiplier is read once, when the type is built. For example, a harvestingMultiplier
        // of 3 gives 5 × 3 = 15 per harvest, and later changes to the multiplier do not affect
        // types that already exist.
        resourceAmountPerHarvest = 5 * general.harvestingMultiplier;
        resourceAmountTotal = 150;
        // Assigns the same List object, not a copy. Adding to or removing from this list changes
        // manageSound.chopSounds too, and the other way round, for every type that kept this
        // default.
        harvestSoundList = general.manageSound.chopSounds;
        isBuildable = 0;
        multiBuild = 1;
        isMonster = 0;
        iterateTimerMax = 5;
        dropsThingType = null;
        dropsThingAmount = 1;
        fragCreateThingType = null;
        fragCreateThingAmount = 1;
        level = 1;
        makesLevelUpSound = 1;
        xpToNextLevel = 100000;
        xpForFight = -1;
        xpForFrag = -1;
        poisonDps = 0;
        poisonDuration = 0;
        burnDps = 0;
        burnDuration = 0;
        freezeFactor = 1000;
        freezeDuration = 0;
        circleRegenFactor = 1000;
        circleCoolDownFactor = 1000;
        noTargetSpawnCount = 1;
        noTargetSpawnCountMaxPerCircle = 5;
        unSpawnDelay = -1;
        aiUnspawnDelayFactor = 1;
        groupId = 0;
        rallyToMeGroupId = -1;
        rallyToMeCoolDown = -1;
        mobileAnimation = "Static";
        nonMobileAnimation = "plant_waving";
        bossOnly = 0;
        // Every type starts out sharing the same ManageContent sprite references for its owner
        // marker on ground and on water.
        ownerSprite = manageContent.circle100;
        ownerSpriteWater = manageContent.circle100Water;
        colliderRadius = 0.5f;
        isMysteryBox = 0;
        noSpriteHorisontalFlip = 0;
        mysteryBoxRarity = 1000;
        uiOrder = 0f;
        isTransporter = 0;
        ownsButtonGroup = -1;
        // Because the list starts with 0, a loader that only calls Add ends up with group 0 plus
        // its own groups. To drop group 0 it has to clear or replace the list.
        inButtonGroups.Add(0);
        altarType = -1;
        ownerIsCircleOwner = 0;
        extraLives = 0;
        extraLivesFromPreviousLevels = 0;
        givesExtraLivesToFragger = 0;
        canCreateDeadThing = 1;
        alwaysForOwner = -1;
        effectOnFragger = -1;
        effectOnFraggerParameter1 = 0;
        effectOnFraggerParameter2 = 0;
        lifeStealFactor = 0;
        canBeHealed = 1;
        beingKnockbackedFactor = 1000;
        reSpawnDelay = -1;
        canHaveShadow = 1;
        // Shared with ManageContent, like the owner sprites; canHaveShadow defaults to 1.
        shadowSprite = manageContent.shadowUnit;
        sortingOrderOffSet = 0f;
        isThingLauncher = 0;
        transportedThingIsLiftedOutOfWater = 0;
        putSleepingInitially = 0;
        periodicXpGain = 0;
        targetSleepDuration = 0;
        attackIsLazer = 0;
        activeAIRecommendedMaxNrOfThis = 99999;
        isDomesticUnitForAI = 0;
        passiveIncomeCoolDown = -1;
        isWanderingBetweenCircles = 0;
        isWanderingInsideCircle = 0;
        // The main sprite pivot: horizontally centred, at the bottom edge.
        pivot = new Vector2(0.5f, 0f);
        pivotBottomLeft = new Vector2(0.5f, 0.5f);
        pivotBottomRight = new Vector2(0.5f, 0.5f);
        pivotBottomGate = new Vector2(0.5f, 0.5f);
        pivotTopLeft = new Vector2(0.5f, 0.5f);
        pivotTopRight = new Vector2(0.5f, 0.5f);
        pivotTopGate = new Vector2(0.5f, 0.5f);
        pivotSideBottom = new Vector2(0.5f, 0.5f);
        pivotSideTop = new Vector2(0.5f, 0.5f);
        pivotSideGate = new Vector2(0.5f, 0.5f);

        placementRadius = -1;

        deathSplorchType = 0;
        soundSet = -1;

        rangedWeaponType = 0;
        stealFactor = 0;
        // These damage, applicability and speed factors all default to 1000, the same default used
        // for the other factor fields in this constructor.
        poisonDamageFactor = 1000;
        fireDamageFactor = 1000;
        freezeAplicabilityFactor = 1000;
        speedUpFactor = 1000;
        arrowFadeoutDuration = 100;
        arrowAngleMultiplier = 500000;
        // The arrow rotate and scale speeds default to -1f, unlike the int arrow fields above.
        arrowRotateSpeed = -1f;
        arrowScaleSpeed = -1f;



        countsAsSkillsInStatistics = 0;
        effectScaleSlowDown = 5;
        maxCountToSpawnInCircle = -1;
        canSpawnInPlayerStartCircle = 1;
    }

    /// <summary>
    /// Rebuilds the moving timeline from one base duration: 20 cumulative end times, i × base for i
    /// = 1 … 20. For example, 90 gives 90, 180, …, 1800, and 0 gives twenty zeros. It clears the
    /// list first, so it can be called again after construction without doubling the entries.
    /// </summary>
    public void SetMovingAnimationFrameEndTimes(int frameBaseDuration)
    {
        // Without this Clear, a second call would append 20 more entries after the old ones.
        movingAnimationFrameEndTimes.Clear();
        movingAnimationFrameEndTimes.Add(frameBaseDuration);
        for (int i = 1; i < 20; i++)
        {
            movingAnimationFrameEndTimes.Add((1 + i) * frameBaseDuration);
        }
    }



}

/// <summary>
/// A resource kind such as wood, food or gold. The constructor sets only id, name and colour,
/// leaving technicalName and icon null.
/// </summary>
public class ResourceType
{
    /// <summary>
    /// These constants are plain ints, 0 to 2; nothing in this class ties them to the id given to
    /// the constructor.
    /// </summary>
    public const int WOOD = 0;
    public const int FOOD = 1;
    public const int GOLD = 2;
    public int id;
    public string name;
    public string technicalName;
    public Sprite icon;
    public Color color;

    public ResourceType(int tid)
    {
        // Default values
        id = tid;
        name = "A resource";
        color = Color.white;
    }

}

/// <summary>
/// Describes one terrain: colours, speed and regen factors, the flags that steer AI starts and
/// spawning, and what things and props can appear on it. The things that can appear are kept in
/// four separate lists.
/// </summary>
public class TerrainType
{
    public int id;
    public string name;
    public string technicalName;
    public Color color;
    public Color colorDarker;
    public int nativeSpeedFactor;
    public int penaltySpeedFactor;
    public int regenFactor;
    public int coolDownFactor;
    public int isWater;
    public int isGround;
    public int canBeAiStart;
    public int onlyBossCircles;
    public int aiFaction;
    public int minCircleDifficultyToSpawnIn;
    public int rarity;
    public int aiIdealWorkerCount;
    public int aiFoodPotency;
    public int poisonDps;
    public int poisonDuration;
    public int everyBodySleepsInitially;
    public int ambientSoundType;
    public Sprite sprite0;
    public Sprite sprite0Base;
    public Sprite sprite1;
    public Sprite sprite1Base;
    public Sprite sprite4;
    public Sprite spriteBase;
    public Sprite spriteCircleDetail;
    public int rarePropsMax;
    public int rareStandingPropsMin;
    public int rareStandingPropsMax;
    /// <summary>
    /// thingTypes, thingTypeCountMin, thingTypeCountMax and thingTypeRarityOnThisTerrain are four
    /// separate lists. Nothing in this class keeps their lengths equal, so code that adds to them
    /// must keep them in step.
    /// </summary>
    public List<ThingType> thingTypes = new List<ThingType>();
    public List<int> thingTypeCountMin = new List<int>();
    public List<int> thingTypeCountMax = new List<int>();
    public List<int> thingTypeRarityOnThisTerrain = new List<int>();

    /// <summary>
    /// Props are sorted into six lists, one per group; all start empty.
    /// </summary>
    public List<PropType> propTypesSpot = new List<PropType>();
    public List<PropType> propTypesUltraCommon = new List<PropType>();
    public List<PropType> propTypesCommon = new List<PropType>();
    public List<PropType> propTypesCommonStanding = new List<PropType>();
    public List<PropType> propTypesRare = new List<PropType>();
    public List<PropType> propTypesRareStanding = new List<PropType>();
    /// <summary>
    /// Sets defaults only. The sprites and ambientSoundType are left unset, and all the lists start
    /// empty.
    /// </summary>
    public TerrainType(int tid)
    {
        // Default values
        id = tid;
        name = "A terrain";
        // A visible placeholder that shows any terrain whose loader never set a technical name.
        technicalName = "TECHNAME_MISSING";
        color = Color.gray;
        colorDarker = Color.black;
        nativeSpeedFactor = 1000;
        penaltySpeedFactor = 300;
        regenFactor = 1000;
        coolDownFactor = 1000;
        isWater = 0;
        isGround = 1;
        canBeAiStart = 1;
        onlyBossCircles = 0;
        aiFaction = 0;
        minCircleDifficultyToSpawnIn = 0;
        rarity = 0;
        aiIdealWorkerCount = 7;
        aiFoodPotency = 1;
        poisonDps = 0;
        // Defaults to -1 here, while ThingType's poisonDuration defaults to 0.
        poisonDuration = -1;
        everyBodySleepsInitially = 0;
        rarePropsMax = 1;
        rareStandingPropsMin = 0;
        rareStandingPropsMax = 1;
    }
}

/// <summary>
/// A researchable upgrade. The bonus fields come in through the constructor, while prices,
/// requirements and button groups start as empty lists.
/// </summary>
public class TechType
{
    public int id;
    public string name;
    public string technicalName;
    public string description;
    public Sprite sprite;
    public int bonusType;
    public int appliesToGroup;
    public int armorBonus;
    public int damageFactor;
    public int regenFactor;
    public int coolDownFactor;
    public int profitFactor;
    public int speedFactor;
    public int terrainPenaltyFactor;
    public float uiOrder;
    public List<TechType> unlockRequirements = new List<TechType>();
    public List<int> prices = new List<int>();
    public List<int> inButtonGroups = new List<int>();
    /// <summary>
    /// Copies every argument into its field in the same order. The exception is technicalName,
    /// which gets a placeholder and must be set afterwards by whoever builds the tech.
    /// </summary>
    public TechType(int tid, string tname, string tdescription, Sprite tsprite, int tbonusType, int tappliesToGroup, int tarmorBonus, int tdamageFactor, int tregenFactor, int tcoolDownFactor, int tprofitFactor, int tspeedFactor, int tterrainPenaltyFactor, float tuiOrder)
    {
        // Default values
        id = tid;
        name = tname;
        // Every tech starts with this same placeholder, whatever tname was passed in.
        technicalName = "A tech";
        description = tdescription;
        sprite = tsprite;

        bonusType = tbonusType;
        appliesToGroup = tappliesToGroup;
        armorBonus = tarmorBonus;
        damageFactor = tdamageFactor;
        regenFactor = tregenFactor;
        coolDownFactor = tcoolDownFactor;
        profitFactor = tprofitFactor;
        speedFactor = tspeedFactor;
        terrainPenaltyFactor = tterrainPenaltyFactor;
        uiOrder = tuiOrder;
    }
}

/// <summary>
/// A decorative prop that can appear on several terrains. It can have more than one sprite;
/// dimensions and radiuses are separate lists that start empty.
/// </summary>
public class PropType
{
    public int id;
    public string name;
    public string technicalName;
    public int category;
    public string mainFolderName;
    public string sortingLayerName;
    public int sortingOrder;
    public Vector2 pivot;
    public List<TerrainType> terrainTypes = new List<TerrainType>();
    public List<Sprite> sprites = new List<Sprite>();
    public List<V2Int> dimensions = new List<V2Int>();
    public List<int> radiuses = new List<int>();
    /// <summary>
    /// The parameter shares the field's name, so the field has to be written through this.id.
    /// </summary>
    public PropType(int id)
    {
        // Default values
        this.id = id;
        name = "A prop";
        technicalName = string.Empty;
        mainFolderName = string.Empty;
        // New props go on the "Terrain" sorting layer at order 0 unless a loader changes them.
        sortingLayerName = "Terrain";
        sortingOrder = 0;
        pivot = new Vector2(0.5f, 0.5f);
    }
}

/// <summary>
/// A monster hunt: a target ThingType, a count and a map size number. UnLockLockables unlocks it
/// when locked is above zero.
/// </summary>
public class MonsterHuntType
{
    public int id;
    public string name;
    public string technicalName;
    public string description;
    public ThingType thingType;
    public int count;
    public int mapSizeNr;
    public int locked;
    public int completed;
    public TerrainType terrainType;
    public Sprite sprite;

    /// <summary>
    /// technicalName and sprite are left null, count starts at 1, and terrainType starts null.
    /// </summary>
    public MonsterHuntType(int id, ThingType thingType, int mapSizeNr, string name, string description)
    {
        this.id = id;
        this.name = name;
        this.description = description;
        this.thingType = thingType;
        count = 1;
        this.mapSizeNr = mapSizeNr;
        // Starts unlocked (0); only a value above zero makes UnLockLockables unlock it.
        locked = 0;
        completed = 0;
        terrainType = null;
    }
}

/// <summary>
/// A selectable game mode with its own lock flag. The constructor sets only id and locked.
/// </summary>
public class GameMode
{
    public int id;
    public string name;
    public string technicalName;
    public string description;
    public int locked;
    public Sprite sprite;

    /// <summary>
    /// name, technicalName, description and sprite stay null until set.
    /// </summary>
    public GameMode(int id)
    {
        this.id = id;
        locked = 0;
    }
}

/// <summary>
/// A named player kind with just an id and a name.
/// </summary>
public class PlayerType
{
    public int id;
    public string name;

    /// <summary>
    /// Both fields are copied exactly as given; there is no default or null check.
    /// </summary>
    public PlayerType(int id, string name)
    {
        this.id = id;
        this.name = name;
    }
}
