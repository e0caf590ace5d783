/*
 * Runs one game object on the circle-based map: a unit, building, harvestable resource, dummy or
 * wall segment. Awake caches the child renderers and the manager's components, Init binds the
 * object to a ThingType, Circle and Player, and CustomUpdate and CustomFixedUpdate then advance it
 * every tick. Positions are integer V2Int values in thousandths of a world unit, and most rates
 * are per-mille factors where 1000 means unchanged. Each tick derives speed and cooldown
 * multipliers, counts down timers, looks for targets and runs the matching action; movement
 * follows movementList and moves the object to a new Circle when it crosses into one. Damage,
 * status effects, XP and level-up, trait and tech stats, and removal through DestroyDetailed all
 * read and write shared fields such as hp, hpMax, damage, targetThing and circle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class Thing :  MonoBehaviour {
	public GameObject visualGroup;
	public GameObject visual;
	public GameObject shadow;
	public GameObject ownerSprite;
	public GameObject bossFakeTextObject;
	public GameObject visualFreeze;
	public GameObject selectionCircle;
	public SpriteRenderer selectionCircleSpriteRenderer;
	public GameObject healthBarGroup;
	public GameObject healthBarFront;
	public SpriteRenderer healthBarFrontRenderer;
	public GameObject xpBarGroup;
	public GameObject xpBarFront;
	public GameObject xpBarBack;
	public CircleCollider2D colliderCircle;
	public List<PolygonCollider2D> collidersPolygon;
	public SpriteRenderer spriteRenderer;
	public SpriteRenderer shadowRenderer;
	public SpriteRenderer ownerSpriteRenderer;
	public SpriteRenderer bossAuraSpriteRenderer;
	public SpriteRenderer freezeRenderer;
	public GameObject visualsRightSide;
	public SpriteRenderer rightSideTopSpriteRenderer;
	public SpriteRenderer rightSideBottomSpriteRenderer;
	public SpriteRenderer rightSideGateSpriteRenderer;
	public GameObject visualsTop;
	public SpriteRenderer topLeftSpriteRenderer;
	public SpriteRenderer topGateSpriteRenderer;
	public SpriteRenderer topRightSpriteRenderer;
	public GameObject visualsLeftSide;
	public SpriteRenderer leftSideTopSpriteRenderer;
	public SpriteRenderer leftSideBottomSpriteRenderer;
	public SpriteRenderer leftSideGateSpriteRenderer;
	public GameObject visualsBottom;
	public SpriteRenderer bottomLeftSpriteRenderer;
	public SpriteRenderer bottomGateSpriteRenderer;
	public SpriteRenderer bottomRightSpriteRenderer;
	/// <summary>
	/// Distance per 60 Hz frame, recomputed in CustomUpdate from thingType.speed times
	/// speedMultiplier and capped at general.speedMax; it is zero for things that are not mobile.
	/// </summary>
	public int realSpeed;
	public int realRegen;
	public int armor; //in percentages of damage reduction that enables protection roll
	/// <summary>
	/// Per-mille share of incoming damage that gets through. CalcArmorAndDamageReduction sets it
	/// from armor, and TakeDamage blends it with the caller's armor multiplier.
	/// </summary>
	public int damageTakeFactor;
	/// <summary>
	/// Position that every rule reads, in thousandths of a world unit. The transform only follows
	/// it through UpdateTransformPosition, which also scales y by general.angleY.
	/// </summary>
	public V2Int currentPos;
	/// <summary>
	/// Area index of currentPos within circle, from Circle.AreaWithPoint. Area 4 is the one
	/// MoveToRandomPointInCircle sends things to, while 0 to 3 are the values that
	/// wallPoint.circleAreaToSplit takes.
	/// </summary>
	public int currentCircleArea;
	/// <summary>
	/// Points at this same component; Awake sets it, and it is what the code passes when handing
	/// itself to other objects.
	/// </summary>
	public Thing thing;
	public GameObject prefArrow;
	public Material defaultMaterial;
	public Material flashMaterial;
	public Material flashHealMaterial;
	/// <summary>
	/// Milliseconds left before the flash material is swapped back. The value -999 means no flash
	/// is pending, and DoubleClicksOnThis checks for it.
	/// </summary>
	public int removeFlashTimer;
	public int doubleClickTimer;
	/// <summary>
	/// Set to 1 while this thing is selected. The selection, hover, XP bar and double-click logic
	/// compare it against 0.
	/// </summary>
	public int selectedStatus;
	public int selectionCircleFlashTimer;
	public int checkForFreePlaceTimer;
	public Color32 selectionCircleOriginalColor;
	public Color defaultSpriteColor;
	/// <summary>
	/// Per-mille acceleration ramp from 0 up to 1000 that scales each movement step.
	/// StopAllMovements halves it, and it decays while there is no path.
	/// </summary>
	public int speedingUpMultiplier;
	public int delayBeforeKnockback;
	/// <summary>
	/// Countdown in milliseconds used when thingType.unSpawnDelay is zero or more; on reaching zero
	/// the thing is destroyed. Init multiplies it for AI owners.
	/// </summary>
	public int unSpawnDelay;
	public int rallyToMeCoolDown;
	/// <summary>
	/// Per-mille scale of the whole visual group. TweenVisuals moves it toward effectScaleTarget,
	/// which is how the spawn grow-in and PopBigger are animated.
	/// </summary>
	public int effectScale;
	public int effectScaleTarget;
	public Vector3 visualLocalScaleOriginal;
	public Animator animator;
	public AudioSource audioSource;
	public int noTextBubblesDelay;
	public Thing transportedBy;
	public GameObject prefSleepingZ;
	/// <summary>
	/// Greater than 0 once DestroyDetailed has run. Many methods check it so they ignore a thing
	/// that is dead but not yet removed.
	/// </summary>
	public int hasBeenDestroyed;
	public GameObject carringResourceObject;
	public SpriteRenderer carringResourceRenderer;
	public int manualAnimationTime;
	public int manualAnimationFrame;
	public string manualAnimation;
	/// <summary>
	/// Rectangle in position units around a wall's gate. QuickTimerUpdate opens the gate while any
	/// of the owner's mobile things stand inside it.
	/// </summary>
	public Rect gateOpenRect;
	public int hoverStatus;
	public GameObject burningParticlesPrefab;
	public GameObject frozenParticlesPrefab;
	public Sprite selectionCircleGround;
	public Sprite selectionCircleWater;
	/// <summary>
	/// The thing sleeps while this value is at or above general.levelDuration, and 0 means awake.
	/// Sleeping things skip target seeking, actions and free-place checks.
	/// </summary>
	public int sleepingUntil;
	/// <summary>
	/// Milliseconds until the next passive income payout; -1 turns passive income off.
	/// </summary>
	public int passiveIncomeCoolDown;
	/// <summary>
	/// The nine trait factors are per-mille multipliers where 1000 is neutral. SetTraitsToRandom or
	/// CopyTraitsFromThing sets them, and ApplyTraitEffects folds them into the live stats.
	/// </summary>
	public int traitHpMaxFactor;
	public int traitXpMaxFactor;
	public int traitDamageFactor;
	public int traitRegenFactor;
	public int traitProfitFactor;
	public int traitFireDamageFactor;
	public int traitFreezeFactorFactor;
	public int traitPoisonDamageFactor;
	public int traitTerrainPenaltyFactor;
	public int preLevelUpThingPid;
	/// <summary>
	/// Set to 1 when Init put the thing to sleep because of its type. Being hit then wakes all
	/// allies in the circle, and the fifth fight-target pass skips such things.
	/// </summary>
	public int sleepingInitially;
	public V2Int certainPos;
	/// <summary>
	/// Set to 1 after an explicit move order. While set, IdleGetOutOfConnection and the overlap
	/// nudging in CustomUpdate leave the thing in place; MoveToPoint and JumpToPoint clear it.
	/// </summary>
	public int certainPosIsSet;
	/// <summary>
	/// Circle of the last target this ranged non-transporter fought. SeekFightTarget lets AI things
	/// keep looking for targets there.
	/// </summary>
	public Circle seekTargetsInConnectedCircle;
	/// <summary>
	/// Identity taken from general.lastAssignedThingPermaId in Awake and passed along in the
	/// level-up request.
	/// </summary>
	public int permaId;
	public Player playerThatAppliedBurnOrPoison;
	public int idleTime;
	public int extraLevelsGained;
	/// <summary>
	/// Orb objects created for extra lives; LooseExtraLife removes one orb of type 0 for each life
	/// lost.
	/// </summary>
	List<Orb> orbs = new List<Orb>();

	GameObject manager;
	public ManageContent manageContent;
	public GenerateMap generateMap;
	public General general;
	public ManageUI manageUI;
	public ManageSound manageSound;
	public LocalizationManager localizationManager;
	public ManageCursors manageCursors;

	public ThingType thingType;
	/// <summary>
	/// Per-mille speed from freeze and terrain, clamped to 5..100000 in CustomUpdate.
	/// </summary>
	public int speedMultiplier;
	/// <summary>
	/// Per-mille rate at which coolDown, nonFightActivityCoolDown and animations run down; freezing
	/// and circle effects change it.
	/// </summary>
	public int coolDownMultiplier;
	public int regenMultiplier;
	public int vspeed;
	public int hspeed;
	public Thing targetThing;
	/// <summary>
	/// Set to 1 by move orders, wandering and rallying so the thing ignores new targets until
	/// StopThisMovement empties movementList or StopAllMovements runs.
	/// </summary>
	public int ignoreTargetSeekingUntilStop;
	public int facingDirection; // -1/1, for easier calculations
	/// <summary>
	/// Waypoints in position units. Element 0 is the one currently steered toward, and MoveToPoint
	/// appends the exact goal after the A* nodes.
	/// </summary>
	public List<V2Int> movementList = new List<V2Int>();
	public float visualRotation;
	public float visualScale;
	public float targetVisualScale;
	public int hp;
	public Circle circle;
	public ResourceType carringResourceType;
	public ThingType carringResourceThingType;
	public int carringResourceAmount;
	public int resourceAmountTotal;
	public Player player;
	public WallPoint wallPoint;
	/// <summary>
	/// Attack cooldown in milliseconds, reduced by dTime scaled by coolDownMultiplier; an attack
	/// fires at zero or below.
	/// </summary>
	public int coolDown;
	/// <summary>
	/// Cooldown shared by harvesting, healing, necromancy and pick-ups.
	/// </summary>
	public int nonFightActivityCoolDown;
	public int noTargetWorkTimer;
	public int regenCoolDown;
	public ResourceType preferredResource;
	public Thing preferredTargetThing;
	public int moveAgainToTargetTimer;
	public int xp;
	public int poisonDuration;
	public int poisonDps;
	public Thing lastThingThatAppliedPoison;
	public int burnDuration;
	public int burnDps;
	public Thing lastThingThatAppliedBurn;
	public int freezeDuration;
	/// <summary>
	/// Per-mille speed kept while frozen; 1000 means not frozen. ApplyFreeze keeps the lowest
	/// value, so the strongest slow wins.
	/// </summary>
	public int freezeFactor;
	public int seekTargetTimer;
	public int isBoss;
	public int extraLives;
	public int beingKnockedBack;
	/// <summary>
	/// Point the knockback moves toward; MoveThePositions covers a share of the remaining distance
	/// each tick.
	/// </summary>
	public V2Int knockBackTargetPos = new V2Int(0, 0);
	public Thing transportingThing;
	/// <summary>
	/// Things this one spawned through WorkWithoutTarget, used to cap how many may exist around its
	/// circle.
	/// </summary>
	public List<Thing> noTargetSpawnedThings = new List<Thing>();
	/// <summary>
	/// Time spent standing still, counted only on free-place check ticks. A small value marks a
	/// thing that has just stopped and may need nudging off another thing.
	/// </summary>
	public int haveBeenStandingTime;
	public int slowTimer;
	public int oneSecTimer;
	public int quickTimer;
	public int hpMax;
	public int xpMax;
	public int damage;
	public int regenFactor;
	public int profitFactor;
	public int fireDamageFactor;
	public int freezeFactorFactor;
	public int poisonDamageFactor;
	public int terrainPenaltyFactor;
	/// <summary>
	/// 1 when the circle is visible and currentPos lies in the camera's visible rectangle;
	/// transform updates and animation are skipped otherwise.
	/// </summary>
	public int visibleToCamera;
	public DroppableParticles droppableFlameParticles;
	public DroppableParticles droppableFreezeParticles;
	int movementGridTestcounter;
	/// <summary>
	/// Points where RefreshCircle could not find a new circle, drawn by OnDrawGizmos.
	/// </summary>
	List<V2Int> pathfindFailPointsTest = new List<V2Int>();

	/// <summary>
	/// Caches manager components and child objects by their fixed child names, so the prefab must
	/// have this VisualGroup hierarchy; Transform.Find returns null for an absent child and the
	/// following .gameObject access would throw. Then it sets defaults that Init builds on, since
	/// Awake runs before the thing has a type, circle or owner.
	/// </summary>
	void Awake() {
		manager = GameObject.FindGameObjectWithTag("Manager");
		thing = GetComponent<Thing>();
		audioSource = GetComponent<AudioSource>();
		general = manager.GetComponent<General>();
		manageContent = manager.GetComponent<ManageContent>();
		localizationManager = general.localizationManager;
		generateMap = manager.GetComponent<GenerateMap>();
		manageUI = manager.GetComponent<ManageUI>();
		manageSound = manager.GetComponent<ManageSound>();
		manageCursors = general.manageCursors;

		visualGroup = transform.Find("VisualGroup").gameObject;
		visual = visualGroup.transform.Find("Visual").gameObject;
		shadow= visualGroup.transform.Find("Shadow").gameObject;
		ownerSprite = visualGroup.transform.Find("OwnerSprite").gameObject;
		bossFakeTextObject = visualGroup.transform.Find("BossFakeText").gameObject;
		visualFreeze= visualGroup.transform.Find("VisualFreeze").gameObject;
		selectionCircle = visualGroup.transform.Find("Selection").gameObject;
		selectionCircleSpriteRenderer = selectionCircle.GetComponent<SpriteRenderer>();
		healthBarGroup = visualGroup.transform.Find("HealthBarGroup").gameObject;
		healthBarFront = healthBarGroup.transform.Find("HealthBarFront").gameObject;
		healthBarFrontRenderer = healthBarFront.GetComponent<SpriteRenderer>();
		xpBarGroup= visualGroup.transform.Find("XpBarGroup").gameObject;
		xpBarFront= xpBarGroup.transform.Find("XpBarFront").gameObject;
		xpBarBack= xpBarGroup.transform.Find("XpBarBack").gameObject;
		spriteRenderer = visual.GetComponent<SpriteRenderer>();
		shadowRenderer = shadow.GetComponent<SpriteRenderer>();
		ownerSpriteRenderer = ownerSprite.GetComponent<SpriteRenderer>();
		freezeRenderer = visualFreeze.GetComponent<SpriteRenderer>();
		animator = visual.GetComponent<Animator>();
		colliderCircle = GetComponent<CircleCollider2D>();

		carringResourceObject = visualGroup.transform.Find("CarringResource").gameObject;
		carringResourceRenderer = carringResourceObject.GetComponent<SpriteRenderer>();

		visualsRightSide = visualGroup.transform.Find("RightSide").gameObject;
		rightSideBottomSpriteRenderer = visualsRightSide.transform.Find("RightSideBottom").GetComponent<SpriteRenderer>();
		rightSideGateSpriteRenderer = visualsRightSide.transform.Find("RightSideGate").GetComponent<SpriteRenderer>();
		rightSideTopSpriteRenderer = visualsRightSide.transform.Find("RightSideTop").GetComponent<SpriteRenderer>();

		visualsTop = visualGroup.transform.Find("Top").gameObject;
		topLeftSpriteRenderer = visualsTop.transform.Find("TopLeft").GetComponent<SpriteRenderer>();
		topGateSpriteRenderer = visualsTop.transform.Find("TopGate").GetComponent<SpriteRenderer>();
		topRightSpriteRenderer = visualsTop.transform.Find("TopRight").GetComponent<SpriteRenderer>();
		
		visualsLeftSide = visualGroup.transform.Find("LeftSide").gameObject;
		leftSideBottomSpriteRenderer = visualsLeftSide.transform.Find("LeftSideBottom").GetComponent<SpriteRenderer>();
		leftSideGateSpriteRenderer = visualsLeftSide.transform.Find("LeftSideGate").GetComponent<SpriteRenderer>();
		leftSideTopSpriteRenderer = visualsLeftSide.transform.Find("LeftSideTop").GetComponent<SpriteRenderer>();

		visualsBottom = visualGroup.transform.Find("Bottom").gameObject;
		bottomLeftSpriteRenderer = visualsBottom.transform.Find("BottomLeft").GetComponent<SpriteRenderer>();
		bottomGateSpriteRenderer = visualsBottom.transform.Find("BottomGate").GetComponent<SpriteRenderer>();
		bottomRightSpriteRenderer = visualsBottom.transform.Find("BottomRight").GetComponent<SpriteRenderer>();

		// Polygon colliders in component order; UpdateWallSpritesAndColliders indexes this list by
		// wallPoint.circleAreaToSplit.
		collidersPolygon = new List<PolygonCollider2D>(GetComponents<PolygonCollider2D>());
		hspeed = 0;
		vspeed = 0;
		visualScale = 1;
		targetVisualScale  = visualScale;
		carringResourceType = null;
		carringResourceThingType = null;
		carringResourceAmount = 0;
		wallPoint = null;
		// Random start values for coolDown, seekTargetTimer and the periodic timers stagger things
		// created in the same frame, so they do not all act on the same tick.
		coolDown = general.rnd.Range(0,1000);
		nonFightActivityCoolDown = 1000;
		noTargetWorkTimer = 1000;
		regenCoolDown = 1000;
		rallyToMeCoolDown = 1000;
		defaultMaterial = spriteRenderer.material;
		removeFlashTimer = -999;
		doubleClickTimer = 0;
		visualRotation = 0;
		selectedStatus = 0;
		selectionCircleFlashTimer = 0;
		checkForFreePlaceTimer = 0;
		moveAgainToTargetTimer = 0;
		poisonDps = 0;
		poisonDuration = 0;
		burnDps = 0;
		burnDuration = 0;
		// 1000 per mille means no freeze slowdown; RemoveFreeze restores this value.
		freezeFactor = 1000;
		freezeDuration = 0;
		defaultSpriteColor = Color.white;
		seekTargetTimer = general.rnd.Range(10,1000);
		beingKnockedBack = 0;
		delayBeforeKnockback = 0;
		isBoss = 0;
		noTextBubblesDelay = -1000;
		transportingThing = null;
		transportedBy = null;
		haveBeenStandingTime = 0;
		certainPosIsSet = 0;
		sleepingUntil = 0;
		slowTimer = general.rnd.Range(1000,5000);
		oneSecTimer = general.rnd.Range(0,1000);
		quickTimer = general.rnd.Range(0,1000);
		hasBeenDestroyed = 0;
		// -1 keeps passive income off until Init copies the type's cooldown.
		passiveIncomeCoolDown = -1;
		traitHpMaxFactor = 1000;
		traitXpMaxFactor = 1000;
		traitDamageFactor = 1000;
		regenFactor = 1000;
		profitFactor = 1000;
		fireDamageFactor = 1000;
		freezeFactorFactor = 1000;
		poisonDamageFactor = 1000;
		terrainPenaltyFactor = 1000;
		hoverStatus = 0;
		preLevelUpThingPid = 0;
		// Converts the transform's world position into integer thousandths.
		SetCurrentPos(new V2Int(Mathf.RoundToInt(transform.position.x*1000), Mathf.RoundToInt(transform.position.y*1000)));
		// Takes the next global id and writes it back at once, so no two things created one after
		// another share a permaId.
		permaId = general.lastAssignedThingPermaId + 1;
		general.lastAssignedThingPermaId = permaId;
		manualAnimation = "static";
		animator.CrossFade("Static", 0);
		movementGridTestcounter = 0;
		playerThatAppliedBurnOrPoison = null;
		selectionCircleOriginalColor = selectionCircleSpriteRenderer.color;
		speedingUpMultiplier = 0;

		// Starting at 10 per mille with a target of 1000 makes TweenVisuals grow a new thing from
		// almost nothing; Init applies the small scale at once when effectScaleSlowDown is above
		// 1.
		effectScale = 10;
		effectScaleTarget = 1000;
		visualLocalScaleOriginal = visualGroup.transform.localScale;
		selectionCircle.SetActive(false);
		idleTime = 0;
	}

	/// <summary>
	/// Binds the thing to its type, circle and owner and derives every stat from them. xx and yy
	/// are in thousandths. ignoreFreePlaceFinding=1 keeps the exact point, wasBought=1 starts the
	/// free-place search at 70% of placementRadius and shrinks it by 20 per try, and
	/// forceFreePlaceFindingForMobiles makes mobiles search too. The order matters: hp and damage
	/// need thingType, the area lookup needs the final position, and traits come after the base
	/// stats so ApplyTraitEffects rescales them.
	/// </summary>
	public void Init(int xx, int yy, ThingType tthingType, Circle tcircle, Player tplayer, WallPoint twallPoint, int ignoreFreePlaceFinding, int wasBought, int forceFreePlaceFindingForMobiles = 0) {
		thingType = tthingType;
		circle = tcircle;
		player = tplayer;

		// Types bound to one owner are moved into that player's lists. The decrement on the given
		// player presumes it already counted this thing, keeping both players' thingsOfType totals
		// balanced.
		if(thingType.alwaysForOwner >= 0) {
			Player alwaysForOwnerPlayer = general.players[thingType.alwaysForOwner];
			if(player != alwaysForOwnerPlayer) {
				player.things.Remove(thing);
				player.thingsOfType[thingType.id]--;
				alwaysForOwnerPlayer.things.Add(thing);
				alwaysForOwnerPlayer.thingsOfType[thingType.id]++;
				player = alwaysForOwnerPlayer;

			}
		}
		spriteRenderer.sprite = thingType.sprite;
		shadowRenderer.sprite = thingType.shadowSprite;
		colliderCircle.radius = thingType.colliderRadius;
		SetCurrentPos(new V2Int(xx,yy));
		RefreshOwnerSprite();
		hpMax = thingType.hp;
		hp = hpMax;
		CalcArmorAndDamageReduction();
		CalcDamage();
		// Types with attack sprites start from firstAttackCoolDown instead of the random offset
		// set in Awake.
		if(thingType.spritesAttacking != null) {
			coolDown = thingType.firstAttackCoolDown;
		}
		GetExtraLives(thingType.extraLives, currentPos);
		resourceAmountTotal = thingType.resourceAmountTotal;
		xpMax = thingType.xpToNextLevel;
		xp = 0;
		passiveIncomeCoolDown = thingType.passiveIncomeCoolDown;
		unSpawnDelay = thingType.unSpawnDelay;
		// isHumanPlayer <= 0 marks AI owners throughout this class. The factor is a plain integer
		// multiple, not per mille, so 2 doubles the lifetime.
		if(player.isHumanPlayer <= 0) {
			unSpawnDelay = unSpawnDelay * thingType.aiUnspawnDelayFactor;
		}
		// The first few things of a type for this owner, three or fewer counted, prefer food;
		// later ones take the resource index returned by general.UnEvenlySplitZeroOrOne.
		if(player.thingsOfType[thingType.id] <= 3) {
			preferredResource =  manageContent.resourceTypes[ResourceType.FOOD];
		} else {
			preferredResource =  manageContent.resourceTypes[general.UnEvenlySplitZeroOrOne()];
		}
		facingDirection = 1;
		// Walls keep their wall point. As an example, a bought thing with placementRadius 1000
		// first tries a minimum distance of 700, then 680, 660 and so on for each try
		// JumpToFreeLocation makes.
		if(ignoreFreePlaceFinding == 0 && thingType.isWall == 0) {
			if(wasBought == 1) {
				JumpToFreeLocation(700* thingType.placementRadius/1000, 20, forceFreePlaceFindingForMobiles);
			} else {
				JumpToFreeLocation(thingType.placementRadius, 0, forceFreePlaceFindingForMobiles);
			}
		}
		if(circle == null) {
			Debug.LogError("Thing init circle null");
		}
		currentCircleArea = circle.AreaWithPoint(currentPos.x, currentPos.y, 1);
		healthBarGroup.SetActive(false);
		xpBarGroup.SetActive(false);
		// Hidden only when neither the owner nor the circle is visible to the local view.
		if(player.isVisible == 0 && circle != null && circle.isVisible == 0) {
			HideVisual();
		}
		DiscoverMyCircle();
		RefreshShadowAndSpriteFromTerrainType();
		// Mobiles and buildings go on the mobiles layer; other things may be mirrored at random
		// for variety unless their type forbids flipping.
		if(thingType.isMobile == 1 || thingType.isBuilding == 1) {
			SetLayer(general.layerNrMobiles);
		} else {
			if(thingType.noSpriteHorisontalFlip == 0 && general.rnd.Value() < 0.5) {
				spriteRenderer.flipX = true;
			}
		}
		UpdateAnimationWithSpeeds();
		UpdateWallSpritesAndColliders(twallPoint);

		// The first time this player gets a thing of this type, things that depend on it are
		// unlocked.
		if(player.thingTypeHasBeenBuilt[thingType.id] == 0) {
			player.thingTypeHasBeenBuilt[thingType.id] = 1;
			general.UnLockThingsFromNewThing(player, thingType);
		}
		player.thingTypeHasBeenBuilt[thingType.id] = 1;
		if(thingType.putSleepingInitially == 1) {
			sleepingInitially = 1;
			FallAsleep(999999999);
		}
		// Awake things may greet; Init's FallAsleep has already pushed sleepingUntil far into the
		// future for things that start asleep.
		if(sleepingUntil < general.levelDuration) {
			GreetWithTextBubble();
		}
		ResetTraits();
		if(general.saving.loadingIsInProgress <= 0) {
			SetTraitsToRandom(); //overriden when saving and spawning new
		}
		GainAllValidTechs();
		// A new wall changes which paths exist, so the A* cache is told to start over.
		if(thingType.isWall > 0) {
			general.aStar.ResetFirstGameStepWithUsablePaths();
		}
		RefreshSortingOrder();
		// LateInit runs 0.1 s later through Invoke, re-applies currentPos and clamps hp to hpMax,
		// covering values changed after Init returns.
		Invoke("LateInit", 0.1f);
		if(thingType.isWall > 0) {
			visual.SetActive(false);
		}
		HideCarringResource();
		// Applies the tiny starting effectScale at once so the first frame does not show full size
		// before TweenVisuals starts.
		if(thingType.effectScaleSlowDown > 1 && visualGroup != null) {
			visualGroup.transform.localScale = visualLocalScaleOriginal * effectScale/1000f;
		}
		// When nothing is within 300 of the spawn point, a standing time of 10000 puts the thing
		// past the windows (under 1000 for humans, under 2000 for AI) in which CustomUpdate nudges
		// overlapping idle units aside.
		if(ThingThatCollidesUsAtPosition(currentPos.x, currentPos.y, 300) == null) {
			haveBeenStandingTime = 10000;
		}
	}

	/// <summary>
	/// Delayed follow-up to Init; see the Invoke call there.
	/// </summary>
	void LateInit() {
		SetCurrentPos(currentPos);
		if(hp > hpMax) {
			hp = hpMax;
		}
	}

    /// <summary>
    /// Editor-only drawing: the path as white lines with y scaled by angleY like the transform, and
    /// red spheres where RefreshCircle had to fall back.
    /// </summary>
    void OnDrawGizmos() {
		if(movementList.Count > 0) {
			Gizmos.color = Color.white;
			for(int i = 0; i < movementList.Count-1; i++) {
				Gizmos.DrawLine(new Vector3(movementList[i].x/1000f, movementList[i].y/1000f * general.angleY/1000f, 0),new Vector3(movementList[i+1].x/1000f, movementList[i+1].y/1000f * general.angleY/1000f, 0));
			}
		}
		Gizmos.color = Color.red;
		foreach(V2Int v2int in pathfindFailPointsTest) {
			Gizmos.DrawWireSphere(new Vector3(v2int.x/1000f, v2int.y/1000f, 0), 0.25f);
		}
	}

	/// <summary>
	/// In games that are not networked both updates run every frame from here; otherwise the public
	/// CustomUpdate and CustomFixedUpdate only run when called from outside.
	/// </summary>
	void Update() {
		if(general.isNetworkGame <= 0) {
			CustomUpdate();
			CustomFixedUpdate();
		}
	}

	/// <summary>
	/// Steers along movementList and applies movement. Things that are not mobile only move while
	/// carried, since MoveThePositions then copies the carrier's position.
	/// </summary>
	public void CustomFixedUpdate() {
		if(general.isPaused != 0) {
			return;
		}
		if(thingType.isMobile == 0 && transportedBy == null) {
			return;
		}
		// Acceleration ramp: with dTime 16 and speedUpFactor 1000 it rises by 80 per tick and
		// reaches full speed after 13 ticks; Max(1, ...) keeps it moving for tiny factors.
		if(speedingUpMultiplier < 1000) {
			speedingUpMultiplier = Mathf.Min(1000, speedingUpMultiplier + Mathf.Max(1,general.dTime * 5 * thingType.speedUpFactor/1000));
		}
		// realSpeed is a distance per 60 Hz frame, so it is scaled by dTime×60/1000 and then by
		// the ramp. For example realSpeed 100 with dTime 16 gives 96 at full ramp and 48 at half.
		int distancePerStep = realSpeed * general.dTime * 60 / 1000 * speedingUpMultiplier / 1000;
		if(movementList.Count > 0) {
			// A waypoint counts as reached within 1.5 steps, so a step never overshoots it and
			// oscillates; StopThisMovement then pops it. The velocity is the unit direction times
			// the step, truncated to integers.
			if(V2Int.Distance(currentPos, movementList[0]) > distancePerStep * 1.5f) {
				V2Int dif = V2Int.AMinusB(movementList[0], currentPos);
				hspeed = distancePerStep * dif.x/dif.magnitude;
				vspeed = distancePerStep * dif.y/dif.magnitude;
				if(general.CircleWithPoint(movementList[0].x, movementList[0].y, 0) == null) {
					Debug.LogError("movementlist[0] is outside of any circle!");
				}
				UpdateVisualWithNewSpeeds();
			} else {
				StopThisMovement();
			}
		}
		// When the next waypoint lies in another area of this same circle and either side is area
		// 4, the path crosses this circle's wall line. Attackers then look for an enemy wall at
		// the closest WallPoint, target it and walk to its outside or inside attack point
		// depending on which side they stand.
		if(movementList.Count > 0) {
			Circle moveToCircle = general.CircleWithPoint(movementList[0].x, movementList[0].y, 0);
			if(moveToCircle == null) {
				Debug.LogError("Current move circle null!");
			}
			int moveToCircleArea = moveToCircle.AreaWithPoint(movementList[0].x, movementList[0].y, 1);
			if(currentCircleArea != moveToCircleArea) {
				if(currentCircleArea == 4 || moveToCircleArea == 4) {
					if(circle == moveToCircle) {
						if(thingType.canAttack > 0) {
							WallPoint closestPoint = circle.WallPointClosestToPoint(movementList[0].x, movementList[0].y);
							if(closestPoint.thing != null && closestPoint.thing.player != player) {
								ResetTargetThing();
								targetThing = closestPoint.thing;
								if(currentCircleArea == closestPoint.circleAreaToSplit) {
									MoveToPoint(closestPoint.attackPointOutside.x, closestPoint.attackPointOutside.y, circle, closestPoint.circleAreaToSplit);
								} else {
									MoveToPoint(closestPoint.attackPointInside.x, closestPoint.attackPointInside.y, circle, 4);
								}
							}
						} else if(thingType.isWanderingBetweenCircles < 0) {
							// Non-attackers that do not wander between circles give up rather than
							// walk into a wall they cannot break.
							StopAllMovements();
							Debug.Log("Nonattacking unit stopped trying to break a wall");
						}
					}
				}
			}
		} else {
			// With no path the ramp decays by about 5 per millisecond, so a new order after a
			// short pause starts part way up.
			speedingUpMultiplier = Mathf.Max(0, speedingUpMultiplier - Mathf.Max(1,general.dTime *5));
		}
		// Runs even without a path, so knockback and following a carrier still move the thing.
		MoveThePositions();
	}

	/// <summary>
	/// Main per-tick logic. Tinting runs before the pause check so paused things still show black
	/// off-screen, poisoned or frozen colours.
	/// </summary>
	public void CustomUpdate() {
		UpdateVisibilityToCamera();

		if(visibleToCamera <= 0) {
			spriteRenderer.color = Color.black;
		} else if(poisonDuration > 0) {
			spriteRenderer.color = manageUI.colorPoisoned;
		} else if(freezeDuration > 0) {
			spriteRenderer.color = manageUI.colorFrozen;
		} else {
			spriteRenderer.color = defaultSpriteColor;
		}

		if(general.isPaused != 0) {
			return;
		}
		// Drops references to destroyed things before any action method can use them.
		if(targetThing != null && targetThing.hasBeenDestroyed > 0) {
			ResetTargetThing();
		}

		UpdatePoisonsAndOthers();
		DoubleClicksOnThis();
		MouseOverActions();
		MouseMovement();
		TweenVisuals();
		UpdateHoverStatus();

		moveAgainToTargetTimer -= general.dTime;
		// Native walkers (walking type 2 or more) use the terrain's native factor instead of the
		// penalty. terrainPenaltyFactor then scales how much of the penalty applies: a penalty of
		// 600 with factor 400 gives 1000 - 400×400/1000 = 840.
		int terrainPenalty = circle.terrainType.penaltySpeedFactor;
		if(circle.terrainType.isGround > 0 && thingType.groundWalkingType >= 2) {
			terrainPenalty = circle.terrainType.nativeSpeedFactor;
		}
		if(circle.terrainType.isWater > 0 && thingType.waterWalkingType >= 2) {
			terrainPenalty = circle.terrainType.nativeSpeedFactor;
		}
		terrainPenalty = 1000 - terrainPenaltyFactor * (1000 - terrainPenalty)/1000;
		// Freeze and terrain multiply: freezeFactor 500 on terrain 840 gives 420, clamped to at
		// least 5 so the thing never stands fully still.
		speedMultiplier = Mathf.Clamp(freezeFactor * terrainPenalty/1000 , 5, 100000);
		// Cooldowns drain at 1000×freeze/reduction per mille: a circle reduction of 800 with no
		// freeze gives 1250, so cooldowns run 25% faster. The result is clamped to 50..50000.
		coolDownMultiplier = Mathf.Clamp(1000 * freezeFactor / circle.realCoolDownReductions[player.id], 50, 50000);
		coolDown -= general.dTime * coolDownMultiplier/1000;
		nonFightActivityCoolDown -= general.dTime * coolDownMultiplier/1000;
		noTextBubblesDelay -= general.dTime;
		if(thingType.isMobile == 1) {
			realSpeed = thingType.speed * speedMultiplier / 1000;
			realSpeed = Mathf.Min(realSpeed, general.speedMax);
		} else {
			realSpeed = 0;
		}
		// Periodic spawning for awake types whose noTargetWorkCooldown is zero or more. For AI
		// owners the cooldown is divided by min(difficulty/2, 2000) per mille: difficulty 3000
		// gives 1500, so the cooldown becomes two thirds.
		if(thingType.noTargetWorkCooldown >= 0 && sleepingUntil < general.levelDuration) {
			int realGenericCoolDown = general.dTime * coolDownMultiplier/1000; // note: depends also on slowing factors etc
			noTargetWorkTimer -= realGenericCoolDown;
			if(noTargetWorkTimer <= 0) {
				noTargetWorkTimer = thingType.noTargetWorkCooldown;
				if(player.isHumanPlayer <= 0) {
					int bonus = Mathf.Min(general.difficulty/2, 2000);
					noTargetWorkTimer = noTargetWorkTimer * 1000 / bonus;
				}
				WorkWithoutTarget();
			}
		}
		if(thingType.unSpawnDelay >= 0) {
			unSpawnDelay -= general.dTime;
			if(unSpawnDelay <= 0) {
				DestroyDetailed(null, null, 1, 0);
			}
		}
		// Regeneration runs when damaged or when the type decays naturally (negative regen).
		// Circle regen factors add their surplus over 1000, and the result is clamped to ±500000
		// per second.
		if(hp < hpMax || thingType.naturalRegen < 0) {
			realRegen = thingType.naturalRegen * regenFactor / 1000;
			if(thingType.canBeHealed > 0 && circle.realRegenFactors[player.id] != 0) {
				realRegen += circle.realRegenFactors[player.id] - 1000;
				realRegen = Mathf.Clamp(realRegen, -500*1000, 500*1000);
			}
			if(realRegen != 0) {
				regenCoolDown -= general.dTime;
				// Applied once per second. Negative regen goes through TakeDamage with armor
				// multiplier 0, so armor does not reduce decay and no visuals, XP or retaliation
				// follow.
				if(regenCoolDown <= 0) {
					regenCoolDown = 1000;
					if(realRegen > 0) {
						GainHealth(realRegen, 1);
					} else {
						TakeDamage(-realRegen, null, 0, 1, V2Int.Zero(), 0, 0, 0);
					}
				}
			}
		}
		// Actions and seeking pause while a knockback is moving the thing, but still run during
		// its short start delay.
		if(beingKnockedBack == 0 || delayBeforeKnockback > 0) {
			delayBeforeKnockback -= general.dTime;
			//heal or attack or harvest or build or other action when in range
			if(targetThing != null && sleepingUntil < general.levelDuration) {
				// Work distance is the heal distance for healers and weapon range for attackers
				// facing a fightable target; launchers only use range while loaded.
				int workDistance = general.workDistance; //default
				if(thingType.healAmount > 0) {
					workDistance = general.healDistance;
				}
				if(thingType.isThingLauncher == 0 || transportingThing != null) {
					if(thingType.canAttack == 1 && targetThing.CanBeFoughtByPlayer(player) == 1) {
						workDistance = thingType.range;
					}
				}
				if(thingType.isThingLauncher == 1  && transportingThing != null){
					workDistance = thingType.range;
				}
				int realDistanceToTarget = V2Int.Distance(currentPos, targetThing.currentPos);

				// In range and in the same or an adjacent circle, all action methods run in this
				// order. Each returns early when its role or target does not fit, and one that
				// resets targetThing leaves nothing for the rest.
				if(realDistanceToTarget <= workDistance && (targetThing.circle == circle || circle.connectedCircles.Contains(targetThing.circle))) {
					// A fresh path may continue while moveAgainToTargetTimer is positive; only
					// then does arrival stop the movement.
					if(moveAgainToTargetTimer <= 0) {
						StopAllMovements();
					}
					NecromancyAtTarget();
					WorkAtTarget();
					HealAtTarget();
					StealAtTarget();
					FightAtTarget();
					LaunchAtTarget();
					StartTransportingThing();
				} else {
					if(manualAnimation == "attacking") {
						manualAnimation = "static";
					}
					// Out of range: things that are not mobile drop the target, AI things drop
					// targets outside their circle and its neighbours, and others re-path at most
					// once per general.moveAgainToTargetTimer.
					if(moveAgainToTargetTimer <= 0) {
						if(thingType.isMobile <= 0) {
							StopAllMovements();
							ResetTargetThing();
						} else if(player.isHumanPlayer <= 0 && circle.PointIsInCircleOrConnectedCircles(targetThing.currentPos.x, targetThing.currentPos.y, 0) == 0) {
							StopAllMovements();
							ResetTargetThing();
						} else {
							if(movementList.Count < 2) { //if moving as part of a group, do not recalculate as often
								StopAllMovements();
								MoveToThing(targetThing);
								moveAgainToTargetTimer = general.moveAgainToTargetTimer;
							}
						}
					}
				}
			}
			// Periodically calls same-group allies from this circle and its neighbours;
			// RallyThingsToMeFromCircle acts only for AI owners.
			if(thingType.rallyToMeCoolDown > -1) {
				rallyToMeCoolDown -= general.dTime;
				if(rallyToMeCoolDown <= 0) {
					rallyToMeCoolDown = thingType.rallyToMeCoolDown;
					RallyThingsToMeFromCircle(circle);
					foreach(Circle c in circle.connectedCircles) {
						RallyThingsToMeFromCircle(c);
					}
				}
			}

			if(sleepingUntil < general.levelDuration) {
				seekTargetTimer -= general.dTime;
				if(seekTargetTimer <= 0) {
					// Targets are sought every 500 to 1500 ms at random so things do not all
					// search on the same tick.
					seekTargetTimer = general.rnd.Range(500,1500);
					//Seek targets
					//Seek opportunities for work
					if(thingType.healAmount > 0) {
						// Healers look for heal targets when they have no target or their target
						// is an enemy, so healing takes priority over fighting.
						if(targetThing == null || targetThing.CanBeFoughtByPlayer(player) > 0) {
							SeekHealTarget();
						}
					}
					// The order sets priority: necromancy, work, steal, then fighting only if
					// nothing was found and no move order is active, and finally stepping out of a
					// connection.
					if(targetThing == null) {
						SeekNecromancyTarget();
						SeekWorkTarget();
						SeekStealTarget();
						if(targetThing == null && ignoreTargetSeekingUntilStop == 0) {
							SeekFightTarget();
						}
						IdleGetOutOfConnection();
					}
				}
				// Idle workers with no target and no path longer than one waypoint count idle
				// time. After 20 s of level time and 12 s idle, each race special flagged 1
				// creates a thing of the listed type here, and this worker removes itself,
				// ignoring extra lives.
				if(targetThing == null && movementList.Count < 2) {
					if(thingType.isWorker > 0) {
						idleTime += general.dTime;
						if(general.levelDuration > 20000 && idleTime > 12000) {
							for(int i = 0; i < player.race.specials.Count; i++) {
								if(player.race.specials[i] == 1) {
									Thing createdThing = generateMap.CreateThing(currentPos.x, currentPos.y, manageContent.thingTypes[player.race.specialParameters[i]], circle, player, null, 1, 0, 0);
									createdThing.SayImBored();
									DestroySimple(null, 1);
								}
							}
						}
					}
				} else {
					idleTime = 0;
				}
			}
			// Unsticks overlapping mobiles. The next check comes after a random delay of up to 8
			// ms per thing in the circle, so crowded circles check less often.
			if(thingType.isMobile == 1 && sleepingUntil < general.levelDuration) {
				checkForFreePlaceTimer -= general.dTime;
				if(checkForFreePlaceTimer <= 0) {
					checkForFreePlaceTimer = general.rnd.Range(0, circle.things.Count * 8);
					if(IsMoving() == 0) {
						haveBeenStandingTime += general.dTime;
					} else {
						haveBeenStandingTime = 0;
					}
					// Human-owned things are only nudged when they have no explicit destination
					// and either have no target or are ranged; AI things are nudged whenever they
					// recently stopped on top of another thing.
					if(player.isHumanPlayer >= 1) { //don't check player owned units just anywhere
						if(certainPosIsSet <= 0 && haveBeenStandingTime > 0 && haveBeenStandingTime <1000 && manualAnimation != "attacking") {
							if(targetThing == null || thingType.range > general.meleeRange) {
								if(ThingThatCollidesUsAtOffset(0,0) != null) {
									MoveToRandomNearbyPoint();
									moveAgainToTargetTimer = general.moveAgainToTargetTimer;
								}
							}
						}
					} else {
						if(haveBeenStandingTime > 0 && haveBeenStandingTime <2000 && manualAnimation != "attacking") {
							if(ThingThatCollidesUsAtOffset(0,0) != null) {
								MoveToRandomNearbyPoint();
								moveAgainToTargetTimer = general.moveAgainToTargetTimer;
							}
						}
					}
				}
			}
		}
		// Each resource with a non-zero passive income pays income × profitFactor/1000 × race
		// workSpeedFactor/1000; 5000 with profit 1200 and work speed 1000 gives 6000.
		if(passiveIncomeCoolDown != -1) {
			passiveIncomeCoolDown -= general.dTime;
			if(passiveIncomeCoolDown <= 0) {
				passiveIncomeCoolDown = thingType.passiveIncomeCoolDown;
				for(int i = 0; i < manageContent.resourceTypes.Count; i++) {
					if(thingType.passiveIncomes[i] != 0) {
						int passiveIncome = thingType.passiveIncomes[i] * profitFactor / 1000 * player.race.workSpeedFactor/1000;
						player.GainResource(i, passiveIncome);
						if(circle.isVisible == 1) {
							manageUI.CreateFlyingLabel(currentPos.x, currentPos.y, "+" + passiveIncome, manageContent.resourceTypes[i].color);
						}
					}
				}
			}

		}

		// The periodic timers run after the main logic, and the animation update comes last so it
		// sees this tick's movement and attack state.
		OneSecTimerUpdate();
		SlowTimerUpdate();
		QuickTimerUpdate();
		UpdateAnimationWithSpeeds();
	}

	/// <summary>
	/// Once per second: periodic XP, wandering, random idle roaming for AI mobiles and poison
	/// terrain. On poison terrain harvestables gain 5000 XP instead of being poisoned.
	/// </summary>
	void OneSecTimerUpdate() {
		oneSecTimer -= general.dTime;
		if(oneSecTimer <= 0) {
			oneSecTimer = 1000;
			if(thingType.periodicXpGain != 0) {
				GainXp(thingType.periodicXpGain);
			}
			if(thingType.isWanderingBetweenCircles > 0) {
				WanderAround();
			} else if(thingType.isWanderingInsideCircle > 0 && IsMoving() <= 0) {
				MoveToRandomPointInCircle(circle);
			}
			if(thingType.isMobile > 0 && player.isHumanPlayer <= 0 && IsMoving() <= 0 && targetThing == null && general.rnd.Range(0, 10) < 3) {
				MoveToRandomPointInCircle(circle);
			}
			if(circle.terrainType.poisonDuration > 0) {
				if(thingType.isHarvestable > 0) {
					GainXp(5000);
				} else {
					ApplyCirclePoison();
				}
			}
		}
	}

	/// <summary>
	/// Every 2.5 s after a random first delay: shows sleep Zs when visible and moves hurt AI things
	/// off poison terrain. The test reads as (no target and below 80% hp) or below 30% hp, and the
	/// first connected circle owned by the same player without poison is chosen.
	/// </summary>
	void SlowTimerUpdate() {
		slowTimer -= general.dTime;
		if(slowTimer <= 0) {
			if(sleepingUntil >= general.levelDuration && circle.isVisible == 1) {
				CreateSleepingEffect();
			}
			slowTimer = 2500;
			if(player.isHumanPlayer <= 0 && circle.terrainType.poisonDuration > 0) {
				if(targetThing == null && hp < hpMax*800/1000 || hp < hpMax*300/1000) {
					foreach(Circle c in circle.connectedCircles) {
						if(c.owner == player && c.terrainType.poisonDuration <= 0) {
							MoveToRandomPointInCircle(c);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Every 250 ms: clamps hp to hpMax and, for walls with a connection, opens the gate while any
	/// of the owner's mobiles stand in gateOpenRect.
	/// </summary>
	void QuickTimerUpdate() {
		quickTimer -= general.dTime;
		if(quickTimer <= 0) {
			quickTimer = 250;
			if(hp > hpMax) {
				hp = hpMax;
			}
			if(thingType.isWall > 0 && wallPoint.HasConnection() > 0) {
				int gateIsOpen = 0;
				foreach(Thing t in circle.circlePlayerLists[player.id].ourThings) {
					if(t != null) {
						if(t.thingType.isMobile > 0) {
							if(gateOpenRect.Contains(new Vector2(t.currentPos.x, t.currentPos.y))) {
								gateIsOpen = 1;
								break;
							}
						}
					}
				}
				SetGateStatus(gateIsOpen);
			}
		}
	}

	/// <summary>
	/// Open gates move to the Ground sorting layer so units draw over them, and closed gates go to
	/// Mobiles. The wall's side index picks which side's renderer it changes, since
	/// UpdateWallSpritesAndColliders keeps only that side.
	/// </summary>
	public void SetGateStatus(int gateIsOpen) {
		switch(wallPoint.circleAreaToSplit) {
			case 0:
				if(gateIsOpen > 0) {
					rightSideGateSpriteRenderer.sprite = thingType.spriteSideGateOpen;
					rightSideGateSpriteRenderer.sortingLayerName = "Ground";
				} else {
					rightSideGateSpriteRenderer.sprite = thingType.spriteSideGateClosed;
					rightSideGateSpriteRenderer.sortingLayerName = "Mobiles";
				}
				break;
			case 1:
				if(gateIsOpen > 0) {
					topGateSpriteRenderer.sprite = thingType.spriteTopBottomGateOpen;
					topGateSpriteRenderer.sortingLayerName = "Ground";
				} else {
					topGateSpriteRenderer.sprite = thingType.spriteTopBottomGateClosed;
					topGateSpriteRenderer.sortingLayerName = "Mobiles";
				}
				break;
			case 2:
				if(gateIsOpen > 0) {
					leftSideGateSpriteRenderer.sprite = thingType.spriteSideGateOpen;
					leftSideGateSpriteRenderer.sortingLayerName = "Ground";
				} else {
					leftSideGateSpriteRenderer.sprite = thingType.spriteSideGateClosed;
					leftSideGateSpriteRenderer.sortingLayerName = "Mobiles";
				}
				break;
			case 3:
				if(gateIsOpen > 0) {
					bottomGateSpriteRenderer.sprite = thingType.spriteTopBottomGateOpen;
					bottomGateSpriteRenderer.sortingLayerName = "Ground";
				} else {
					bottomGateSpriteRenderer.sprite = thingType.spriteTopBottomGateClosed;
					bottomGateSpriteRenderer.sortingLayerName = "Mobiles";
				}
				break;
		}
	}

	/// <summary>
	/// These five helpers collect this owner's things in the current circle that share a role and
	/// pass the list to manageUI.SelectList; MouseOverActions picks one of them on a double-click
	/// using matching role tests.
	/// </summary>
	void selectWorkersInMyCircle() {
		List<Thing> list = new List<Thing>();
		foreach(Thing t in circle.things) {
			if(t.player == player) {
				if(t.thingType.isWorker == 1) {
					list.Add(t);
				}
			}
		}
		manageUI.SelectList(list);
	}
	void selectMeleeInMyCircle() {
		List<Thing> list = new List<Thing>();
		foreach(Thing t in circle.things) {
			if(t.player == player) {
					if(t.thingType.canAttack == 1 && t.thingType.range <= general.meleeRange && t.thingType.healAmount == 0 && t.thingType.isWorker == 0 && t.thingType.isTransporter == 0) {
						list.Add(t);
					}
				}
		}
		manageUI.SelectList(list);
	}
	void selectRangedInMyCircle() {
		List<Thing> list = new List<Thing>();
		foreach(Thing t in circle.things) {
			if(t.player == player) {
					if(t.thingType.range > general.meleeRange && t.thingType.isThingLauncher <= 0) {
						list.Add(t);
					}
				}
		}
		manageUI.SelectList(list);
	}

	void selectHealerInMyCircle() {
		List<Thing> list = new List<Thing>();
		foreach(Thing t in circle.things) {
			if(t.player == player) {
					if(t.thingType.healAmount != 0) {
						list.Add(t);
					}
				}
		}
		manageUI.SelectList(list);
	}

	void selectSameThingTypeInMyCircle() {
		List<Thing> list = new List<Thing>();
		foreach(Thing t in circle.things) {
			if(t.player == player) {
					if(t.thingType == thingType) {
						list.Add(t);
					}
				}
		}
		manageUI.SelectList(list);
	}

	/// <summary>
	/// Handles clicks on this thing when it is under the cursor and the click is not on UI. A left
	/// click selects it, shift toggles it in the selection, and a second click within the
	/// double-click window selects all things of its role in the circle.
	/// </summary>
	void MouseOverActions() {
		if(general.isPaused != 0) {
			return;
		}
		if(manageUI.ClickedOnUI() > 0) {
			return; //do not mouseover or click things when clicking UI
		}
		if(!manageUI.GetThingsUnderMouse().Contains(thing)) {
			return;
		}
		if(player == general.locallyControlledPlayer && Input.GetMouseButtonDown(0)) { //Select this
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {
				if(selectedStatus == 0) {
					manageUI.SelectOneMore(thing);
				} else {
					manageUI.SelectRemoveOneOrder(thing, 1);
				}
			} else if(selectedStatus == 1 && doubleClickTimer > 0) {
				if(thingType.isWorker == 1) {
					selectWorkersInMyCircle();
				} else if(thingType.range <= general.meleeRange && thingType.isWorker == 0 && thingType.healAmount == 0 && thingType.isTransporter == 0 && thingType.isBuilding <= 0 && thingType.canAttack > 0) {
					selectMeleeInMyCircle();
				} else if(thingType.range > general.meleeRange && thingType.isThingLauncher <= 0) {
					selectRangedInMyCircle();
				} else if(thingType.healAmount > 0) {
					selectHealerInMyCircle();
				} else {
					selectSameThingTypeInMyCircle();
				}
			} else {
				doubleClickTimer = manageUI.doubleClickDuration;
				manageUI.SelectOne(thing);
			}
		}
		// Holding the left button over another player's visible thing shows its tooltip.
		if(player != general.locallyControlledPlayer && Input.GetMouseButton(0) && visualGroup.activeSelf) {
			ShowTooltip();
		}
		// Right-click: the first selected thing that can act on this one triggers a single
		// AddOrderRightClickAThing for the whole selection. Recording the game step stops other
		// overlapping things, or MouseMovement, from issuing a second order in the same step.
		if(Input.GetMouseButtonDown(1) && general.lastGameStepWhereThingWasRightClicked < general.currentGameStepId) { //Right click actions
			int orderGiven = 0;
			foreach(Thing t in general.locallyControlledPlayer.netSelectedThings) {
				if(orderGiven == 0 && ThingCanTargetOtherThing(t, thing) == 1) {
					ShowSelectionCircleFlash();
					orderGiven = 1;
					general.lastGameStepWhereThingWasRightClicked = general.currentGameStepId;
					general.AddOrderRightClickAThing(thing, general.locallyControlledPlayer);
					if(general.soundSetting > 0 && general.loadSounds > 0) {
						manageSound.PlaySoundOnScreen(manageSound.confirmOrderSound, manageSound.confirmOrderSound.volume, 0);
					}

					PopBigger();
				}
			}
		}
	}

	/// <summary>
	/// Carries out a right-click order on tthing. A sleeping thing only shows Zs. Each role that
	/// fits sets the target; a worker also remembers the node and its resource so SeekHarvest
	/// returns to it.
	/// </summary>
	public void ApplyRightClickingAction(Thing tthing) {
		if(tthing == null) {
			return;
		}
		if(sleepingUntil >= general.levelDuration) {
			CreateSleepingEffect();
			return;
		}
		if(thingType.isThingLauncher == 0 && thingType.canAttack == 1 && tthing.CanBeFoughtByPlayer(player) == 1) {
			StopAllMovements();
			targetThing = tthing;
		}
		if(thingType.isWorker == 1 && tthing.thingType.resourceType != null) {
			StopAllMovements();
			preferredTargetThing = tthing;
			targetThing = tthing;
			preferredResource = tthing.thingType.resourceType;
		}
		if(tthing.hp < tthing.hpMax && thingType.healAmount != 0 && tthing.thingType.canBeHealed > 0) {
			StopAllMovements();
			targetThing = tthing;
		}
		if(thingType.isTransporter == 1 && transportingThing == null && tthing.thingType.isTransporter == 0 && tthing.thingType.isWall == 0) {
			StopAllMovements();
			targetThing = tthing;
		}
		if(thingType.isThingLauncher == 1 && transportingThing != null) {
			StopAllMovements();
			targetThing = tthing;
		}
	}

	/// <summary>
	/// Returns 1 when the thing has a velocity or pending waypoints.
	/// </summary>
	int IsMoving() {
		if(hspeed != 0 || vspeed != 0) {
			return 1;
		}
		if(movementList.Count > 0) {
			return 1;
		}
		return 0;
	}

	public int IsCertainlyMovingToAnotherCircleOrCircleArea() {
		if(movementList.Count > 1) { //first movement is to own spot
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Applies one tick of motion: knockback toward knockBackTargetPos, normal velocity, or copying
	/// the carrier's position. The transform is only updated while visible to the camera. Circle
	/// membership and area are refreshed at the end on every call.
	/// </summary>
	void MoveThePositions() {
		if(transportedBy == null) {
			if(hspeed != 0 || vspeed != 0 || (beingKnockedBack == 1 && delayBeforeKnockback <= 0)) {
				if(beingKnockedBack == 1 && delayBeforeKnockback <= 0) {
					if(V2Int.Distance(currentPos, knockBackTargetPos) > 50) {
						V2Int dif = V2Int.AMinusB(knockBackTargetPos, currentPos);
						// Knockback covers 1/(10/portion) of the remaining gap per tick: dTime 16
						// gives a portion of 0, clamped to 1, so 10% per tick, while dTime 50
						// gives 3 and thus a third.
						int knockBackPortion = Mathf.Clamp(general.dTime * 60 / 1000,1,10);
						dif.DivideBy(10/knockBackPortion); //to get visibly black pixels, the movement here needs to be smaller and always an integer
						SetCurrentPos(V2Int.APlusB(currentPos, dif));
						UpdateVisibilityToCamera();
						if(visibleToCamera > 0) {
							UpdateTransformPosition();
						}
					} else {
						StopBeingKnockedBack();
					}
				} else {
					SetCurrentPos(V2Int.APlusB(currentPos, new V2Int(hspeed, vspeed)));
					UpdateVisibilityToCamera();
					if(visibleToCamera > 0) {
						UpdateTransformPosition();
					}
				}
				RefreshSortingOrder();
			}
		} else {
			SetCurrentPos(transportedBy.currentPos);
			UpdateVisibilityToCamera();
			if(visibleToCamera > 0) {
				UpdateTransformPosition();
			}
			// A carried thing draws just in front of its carrier.
			spriteRenderer.sortingOrder = transportedBy.spriteRenderer.sortingOrder + 1;
		}
		RefreshCircle(null);
		currentCircleArea = circle.AreaWithPoint(currentPos.x, currentPos.y, 1);
	}

	/// <summary>
	/// Returns 1 when any role of myThing has a use for otherThing. MouseOverActions uses it to
	/// turn a right click on a thing into an order, and MouseMovement uses it to suppress a move
	/// order in that case.
	/// </summary>
	int ThingCanTargetOtherThing(Thing myThing, Thing otherThing) {
		if(otherThing == null) {
			Debug.Log("Otherthing null");
			return 0;
		}
		if(myThing.thingType.isWorker == 1 && otherThing.thingType.resourceType != null) {
			return 1;
		}
		if(myThing.thingType.isThingLauncher == 0 && myThing.thingType.canAttack == 1 && otherThing.CanBeFoughtByPlayer(myThing.player) == 1) {
			return 1;
		}
		if(myThing.thingType.healAmount != 0 && otherThing.hp < otherThing.hpMax && otherThing.player == myThing.player) {
			return 1;
		}
		if(myThing.thingType.isTransporter == 1 && otherThing.thingType.isTransporter == 0 && otherThing.thingType.isWall == 0) {
			if(myThing.thingType.isThingLauncher == 1) {
				if(myThing.transportingThing == null) {
					return 1;
				}
			} else {
				return 1;
			}
		}
		if(myThing.thingType.isThingLauncher == 1  && myThing.transportingThing != null) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Right-click move for a selected, awake, uncarried thing. The first selected thing to handle
	/// the click sends one AddOrderMoveAllSelected for the whole selection, and recording the game
	/// step keeps the others from sending it again.
	/// </summary>
	void MouseMovement() {
		//Right click to move
		int orderGiven = 0;
		if(!Input.GetMouseButtonDown(1)) {
			return;
		}
		if(manageUI.lastGameStepOfMovingSelectedUnits >= general.currentGameStepId) {
			return;
		}
		if(sleepingUntil < general.levelDuration) {
			if(transportedBy == null && selectedStatus == 1 && manageUI.ClickedOnUI() == 0 && general.lastGameStepWhereThingWasRightClicked < general.currentGameStepId) { //Do not mouseover things when clicking UI
				List<Thing> thingsUnderMouse = manageUI.GetThingsUnderMouse();
				//do not do action if right clicking a thing that could create an action for this
				int rightClickedThingThatCouldCreateAction = 0;
				foreach(Thing t in thingsUnderMouse) {
					if(ThingCanTargetOtherThing(thing, t) > 0) {
						rightClickedThingThatCouldCreateAction = 1;
						break;
					}
				}
				// No move order when the click lands on something this thing could act on, or on a
				// point it cannot reach within 500 of padding.
				if(rightClickedThingThatCouldCreateAction == 0 && CanMoveToPoint(manageUI.currentMouseWorldPos.x, manageUI.currentMouseWorldPos.y, 500) == 1) {
					general.AddOrderMoveAllSelected(manageUI.currentMouseWorldPos.x, manageUI.currentMouseWorldPos.y, player);
					manageUI.lastGameStepOfMovingSelectedUnits = general.currentGameStepId;
					if(orderGiven == 0) {
						manageUI.ShowMovingHere(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
						orderGiven = 1;
					}
				}
			}
		} else {
			CreateSleepingEffect();
			return;
		}
	}

	/// <summary>
	/// Carries out a move order. It reserves a free node in the target circle's reservation grid so
	/// a group spreads out instead of stacking, and the thing ignores targets until it arrives.
	/// </summary>
	public void ApplyMouseMovementOrder(int xx, int yy) {
		if(thingType.isMobile <= 0) {
			return;
		}
		List<V2Int> backUpList = new List<V2Int>(movementList);
		StopAllMovements();
		ResetTargetThing();
		ignoreTargetSeekingUntilStop = 1;
		V2Int mousePos = new V2Int(xx, yy);
		Circle targetCircle = general.CircleWithPoint(mousePos.x, mousePos.y, 0);
		if(targetCircle == null) {
			Debug.LogError("Mousemovement circle null!");
		}
		V2Int validNode = targetCircle.FindUnReservedNode(mousePos);
		// A result of (0,0) is taken to mean no free node, so a random valid node is used instead.
		if(validNode.x == 0 && validNode.y == 0) {
			validNode = targetCircle.reservationsValidNodes[general.rnd.Range(0,targetCircle.reservationsValidNodes.Count)];
		}
		int reservNodeX = validNode.x;
		int reservNodeY = validNode.y;
		targetCircle.reservations[reservNodeX,reservNodeY] = general.levelDuration + 1;
		V2Int scaleCorrectedV2Int = V2Int.ATimesIntB(validNode, 1000);
		// Node to position: the corner plus node×1000/2 plus 250, so node (3,4) lands at corner +
		// (1750, 2250); nodes are 500 units apart.
		V2Int actualMovementV2Int = V2Int.APlusB(V2Int.APlusB(targetCircle.lowerLeftCornerPos, V2Int.ADividedByIntB(scaleCorrectedV2Int, 2)), new V2Int(250, 250)); //+250: allow for some variation so that not the exact same target point is chosen all the time
		MoveToPoint(actualMovementV2Int.x, actualMovementV2Int.y, targetCircle, -1, backUpList);
		// SetCertainPos must follow MoveToPoint, which clears it when it builds the path.
		SetCertainPos(actualMovementV2Int);
	}

	/// <summary>
	/// Teleports to point. When the point lies outside its circle, it steps toward the circle's
	/// centre by a tenth of the starting offset, up to 40 times, so ten steps reach the centre.
	/// Then it clears movement and knockback and updates the transform, circle and area.
	/// </summary>
	public void JumpToPoint(V2Int point) {
		Circle pointCircle = general.CircleWithPoint(point.x, point.y, 0);
		if(pointCircle == null) {
			pointCircle = general.ClosestCircleToPoint(point.x, point.y);
		}
		V2Int divV2int = V2Int.ADividedByIntB(V2Int.AMinusB(pointCircle.currentPos, point), 10);
		int isStuckTimer = 40;
		while(pointCircle.PointIsInCircle(point.x, point.y, 0, 0) <= 0  && isStuckTimer > 0) {
			point = V2Int.APlusB(point, divV2int);
			isStuckTimer--;
		}
		if(isStuckTimer < 0) {
			Debug.LogWarning("jump to point didnt find valid point");
			return;
		}
		StopAllMovements();
		StopBeingKnockedBack();
		SetCurrentPos(point);
		UpdateVisibilityToCamera();
		if(visibleToCamera > 0) {
			UpdateTransformPosition();
		}
		RefreshSortingOrder();
		RefreshCircle(pointCircle);
		currentCircleArea = circle.AreaWithPoint(currentPos.x, currentPos.y, 1);
		UnSetCertainPos();
	}

	/// <summary>
	/// Central death and removal. A second call returns at once because hasBeenDestroyed is set.
	/// With extra lives and ignoreExtraLives 0, one life is spent, hp is refilled and nothing is
	/// removed. Otherwise it applies on-death effects, steals, drops a corpse, pays loot, unlinks
	/// the thing from circle, player and global lists, and queues it in general.destroyThings.
	/// </summary>
	public void DestroyDetailed(Player fraggingPlayer, Thing killingThing, int tcreateDeadThing, int ignoreExtraLives) {
		if(hasBeenDestroyed > 0) {
			return;
		}
		if(killingThing != null && killingThing.hasBeenDestroyed > 0) {
			killingThing = null; //maybe needed for 2 mobs destroying each other?
		}
		// During the first 2 s of a level no allies are woken and no altars fire; a kill that
		// leaves a corpse triggers altars with weight 1000, other removals with 50.
		if(general.levelDuration > 2000) {
			WakeAlliesInCircle();
			if(tcreateDeadThing > 0) {
				circle.TriggerCircleAltars(thing, 1000);
			} else {
				circle.TriggerCircleAltars(thing, 50);
			}
		}
		if(thingType.givesExtraLivesToFragger > 0 && killingThing != null) {
			killingThing.GetExtraLives(thingType.givesExtraLivesToFragger, currentPos);
		}
		if(thingType.effectOnFragger > -1) {
			switch(thingType.effectOnFragger) {
				case(1): //Explodes
					if(fraggingPlayer != null) {
						// An exploding dummy takes the fragger as owner first, so the splash,
						// which hits only things fightable by the owner, damages the fragger's
						// enemies rather than the fragger.
						if(thingType.isDummy > 0) {
							player = fraggingPlayer;
						}
						generateMap.CreateSplashEffect(currentPos.x, currentPos.y, thingType);
						DealSplashDamage(thingType.effectOnFraggerParameter1, thingType.effectOnFraggerParameter2, thingType.knockBackDistance);
						manageSound.PlaySoundInWorldRandom(manageSound.explosionSounds, currentPos);
					}
					break;
				case(2): //Environment heal
					if(killingThing != null) {
						List<Thing> playerThingsInCircle = circle.PlayerThingsInCircle(killingThing.player);
						foreach(Thing t in playerThingsInCircle) {
							if(t.hp < t.hpMax) {
								t.GainHealth(thingType.effectOnFraggerParameter1, 0);
							}
						}
						if(circle.isVisible > 0) {
							manageSound.PlaySoundInWorldRandom(manageSound.heal, currentPos);
						}
					}
					break;
				case(5): //Random creatures
					if(killingThing != null) {
						for(int i = thingType.effectOnFraggerThingTypes.Count - 1; i >= 0; i--) {
							// Odds work as Range(0, round(100×odds)) × 0.01 < 1: odds of 2 pass on
							// about half the rolls. The list is tried from the end, and the first
							// success spawns one thing for the killer's owner.
							if(general.rnd.Range(0, Mathf.RoundToInt(100 *  thingType.effectOnFraggerOddsForNotThis[i])) * 0.01f< 1) {
								string visualsTalk = string.Empty;
								if(circle.isVisible == 1) {
									visualsTalk = thingType.effectOnFraggerThingTypes[i].name + "!";
								}
								general.CreateCreateThingRequest(currentPos.x, currentPos.y, thingType.effectOnFraggerThingTypes[i], circle, killingThing.player, null, 1, 0, manageUI.IsSelected(killingThing), visualsTalk, 1000);
								break;
							}
						}
					}
					break;
			}
		}
		if(extraLives > 0 && ignoreExtraLives <= 0) {
			LooseExtraLife();
			hp = hpMax;
			if(circle.isVisible == 1) {
				generateMap.CreateParticlesInWorld(currentPos, 4);
			}
			return;
		}
		
		// Puts down any carried thing before the carrier is removed.
		UnLoadTransportingThing(0);
		if(thingType.isWall > 0) {
			general.aStar.ResetFirstGameStepWithUsablePaths();
		}
		if(killingThing != null && killingThing.thingType.stealFactor != 0) {
			// Killers with a steal factor take aiValue × stealFactor/1000, clamped to 1..100000,
			// of a random resource among indices 0 to 2.
			int amountStolen = Mathf.Clamp(thingType.aiValue * killingThing.thingType.stealFactor/1000, 1, 100000);
			int resourceTypeToSteal = general.rnd.Range(0, 3);
			killingThing.player.GainResource(resourceTypeToSteal, amountStolen);
			if(killingThing.player == general.locallyControlledPlayer) {
				if(general.soundSetting > 0) {
					general.manageSound.PlaySoundInWorldRandom(general.manageSound.cash, currentPos);
				}
				manageUI.CreateFlyingLabel(currentPos.x, currentPos.y, "+" + amountStolen, manageContent.resourceTypes[resourceTypeToSteal].color);
			}

		}
		// Corpse, particles and death sounds only apply to attackable things removed with
		// tcreateDeadThing = 1; despawns and level-ups pass 0.
		if(thingType.canBeAttacked ==  1 && tcreateDeadThing == 1  ) {
			if(thingType.canCreateDeadThing > 0) {
				generateMap.CreateDeadThing(currentPos.x, currentPos.y, circle, thingType, killingThing);
				if(droppableFlameParticles != null) {
					droppableFlameParticles.Drop(currentPos, circle, 5000,0);
				}
				if(droppableFreezeParticles != null) {
					droppableFreezeParticles.Drop(currentPos, circle, 5000,0);
				}
			}
			if(circle.isVisible == 1) {
				switch(thingType.deathSplorchType) {
					case(1):
						manageSound.PlaySoundInWorldRandom(manageSound.deathSplorchSmall, currentPos);
						break;
					default:
						manageSound.PlaySoundInWorldRandom(manageSound.deathSplorchSmall, currentPos);
						break;
				}
				switch(thingType.soundSet) {
				   case 0:
						manageSound.PlaySoundInWorldRandom(manageSound.deathHuman, currentPos);
						break;
				   case 1:
						manageSound.PlaySoundInWorldRandom(manageSound.deathGenericMonster, currentPos);
						break;
				   case 2:
						manageSound.PlaySoundInWorldRandom(manageSound.deathGoblin, currentPos);
						break;
				   case 3:
						manageSound.PlaySoundInWorldRandom(manageSound.deathMermaid, currentPos);
						break;
					case 4:
						manageSound.PlaySoundInWorldRandom(manageSound.deathUndead, currentPos);
						break;
					case 5:
						manageSound.PlaySoundInWorldRandom(manageSound.explosionSounds, currentPos);
						break;
					case 6:
						manageSound.PlaySoundInWorldRandom(manageSound.deathFrogMan, currentPos);
						break;
					default:
						break;
				}
			}
		}
		if(fraggingPlayer != null) {
			fraggingPlayer.thingsOfTypeFraggedEver[thingType.id]++;
			if(thingType.isMysteryBox == 1) {
				OpenAsMysteryBox(fraggingPlayer, killingThing);
			}
			// Each loot entry rolls its chance like the odds above. The fragger gets amount ×
			// killLootFactor/1000 and the dying thing's owner half of that: loot 4000 with factor
			// 1500 gives 6000 and 3000.
			for(int i = 0; i < thingType.loots.Count; i++) {
				if(thingType.loots[i] != 0 && general.rnd.Range(0, Mathf.RoundToInt(100 *  thingType.lootChances[i])) * 0.01f < 1) {
					int amount = thingType.loots[i] * fraggingPlayer.race.killLootFactor / 1000;
					int amountBonus = amount/2;
					fraggingPlayer.resources[i] += amount;
					player.resources[i] += amountBonus;
					if(fraggingPlayer == general.locallyControlledPlayer) {
						manageUI.CreateFlyingLabel(currentPos.x, currentPos.y, "+" + amount, manageContent.resourceTypes[i].color);
					}
					if(player == general.locallyControlledPlayer) {
						manageUI.CreateFlyingLabel(currentPos.x, currentPos.y, "+" + amountBonus, manageContent.resourceTypes[i].color);
					}
				}
			}
		}
		// Frees the wall point only when it still refers to this thing.
		if(wallPoint != null && wallPoint.thing == thing) {
			wallPoint.thing = null;
		}
		if(circle != null) {
			circle.RemoveThing(thing);
		} else {
			Debug.LogError("Thing destroy: circle null!");
		}

		general.allThings.Remove(thing);
		manageUI.SelectRemoveOneWithoutSendingOrder(thing, 1);
		// Dropped things go to the dying thing's owner, not to the fragger.
		if(fraggingPlayer != null && thingType.dropsThingType != null) {
			for(int i = 0; i < thingType.dropsThingAmount; i++) {
				general.CreateCreateThingRequest(currentPos.x, currentPos.y, thingType.dropsThingType, circle, player, wallPoint, 1, 0);
			}
		}
		player.things.Remove(thing);
		player.thingsOfType[thingType.id]--;
		// Marks the thing as dead; the GameObject itself stays until ActualDestroy runs for the
		// queued entry.
		hasBeenDestroyed++;
		general.destroyThings.Add(thing);
		// Killing the boss starts the delayed victory and picks a circle for cheering: the
		// killer's circle, else this one if the local player has things here, else the first
		// connected circle with some. Up to three of those things cheer, and setting
		// noTextBubblesDelay to -1 first lifts any silence.
		if(isBoss == 1 && general.victoryCondition == 0) {
			general.DeclareVictoryWithDelay();
			Circle closestHumanCircle = null;
			if(killingThing != null) {
				closestHumanCircle = killingThing.circle;
			}
			if(closestHumanCircle == null && circle.ContainsPlayerThings(general.locallyControlledPlayer) > 0) {
				closestHumanCircle = circle;
			}
			if(closestHumanCircle == null) {
				foreach(Circle c in circle.connectedCircles) {
					if(c.ContainsPlayerThings(general.locallyControlledPlayer) > 0) {
						closestHumanCircle = c;
						break;
					}
				}
			}
			if(closestHumanCircle != null) {
				int screamersCount = Mathf.Min(closestHumanCircle.circlePlayerLists[general.locallyControlledPlayer.id].ourThings.Count,3);
				for(int i = 0; i < screamersCount; i++) {
					closestHumanCircle.circlePlayerLists[general.locallyControlledPlayer.id].ourThings[i].noTextBubblesDelay = -1;
					closestHumanCircle.circlePlayerLists[general.locallyControlledPlayer.id].ourThings[i].ScreamBossDefeated();
				}
			}
			manageUI.cameraMoves.ScreenShake();
			manageUI.cameraMoves.ScreenShake();
		}
	}

	/// <summary>
	/// Removal with no killer and no corpse.
	/// </summary>
	public void DestroySimple(Player fraggingPlayer, int ignoreExtraLives) {
		DestroyDetailed(fraggingPlayer, null, 0, ignoreExtraLives);
	}

	public void ActualDestroy() {
		Destroy(gameObject);
	}

	/// <summary>
	/// Buys a level-up: spends the upgrade price and grants exactly the missing XP, so GainXp runs
	/// the level-up.
	/// </summary>
	public void ActualUpgrade() {
		general.net.AddLog("Actualupgrade " + thingType.name);
		if(manageUI.CanUpgrade(thing, player) == 1) {
			general.SpendResourcesList(player, manageUI.GetPricesForActionButton(ConstantsAndTools.INGAMEACTIONS_UPGRADE, thing));
			Debug.LogWarning("Restore here the deselction mechanism, this may have cause desync in cases where next level doesnt exist");
			GainXp(xpMax - xp);
		}
	}

	/// <summary>
	/// Returns 1 when two different, living things in the same circle are within 1000 of each other
	/// once thing1 is shifted by the offset.
	/// </summary>
	public int ThingsCollideAtOffSet(Thing thing1, Thing thing2, int offX, int offY) {
		if(thing1.circle != thing2.circle) {
			return 0;
		}
		if(thing1 == thing2) {
			return 0;
		}
		if(thing1.hasBeenDestroyed > 0 || thing2.hasBeenDestroyed > 0) {
			return 0;
		}
		V2Int thingOffSetPos = new V2Int(thing1.currentPos.x + offX, thing1.currentPos.y + offY);
		V2Int otherThingPos = new V2Int(thing2.currentPos.x, thing2.currentPos.y);
		int distance = V2Int.Distance(thingOffSetPos, otherThingPos);
		if(distance > 1000) {
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Like ThingsCollideAtOffSet, but measured from the point (xx, yy) with a given radius; thing1
	/// only supplies the circle and identity.
	/// </summary>
	public int ThingsCollideAtPosition(Thing thing1, Thing thing2, int xx, int yy, int minDist) {
		if(thing1.circle != thing2.circle) {
			return 0;
		}
		if(thing1.hasBeenDestroyed > 0 || thing2.hasBeenDestroyed > 0) {
			return 0;
		}
		V2Int thingPos = new V2Int(xx, yy);
		V2Int otherThingPos = new V2Int(thing2.currentPos.x, thing2.currentPos.y);
		if(thing1 == thing2) {
			return 0;
		}
		int distance = V2Int.Distance(thingPos, otherThingPos);
		if(distance > minDist) {
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Returns the first thing in this circle that overlaps this one at the offset, skipping its
	/// carrier and its passenger.
	/// </summary>
	public Thing ThingThatCollidesUsAtOffset(int offX, int offY) {
		foreach(Thing otherThing in circle.things) {
			if(otherThing.transportedBy != thing && transportingThing != otherThing) {
				if(ThingsCollideAtOffSet(thing, otherThing, offX, offY) == 1) {
					return otherThing;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first other thing in this circle within minDist of (xx, yy), or null when the
	/// point is clear.
	/// </summary>
	public Thing ThingThatCollidesUsAtPosition(int xx, int yy, int minDist) {
		foreach(Thing otherThing in circle.things) {
			if(ThingsCollideAtPosition(thing, otherThing, xx, yy, minDist) == 1) {
				return otherThing;
			}
		}
		return null;
	}

	/// <summary>
	/// Mobile things can move to a point that lies in some circle, within padding, whose terrain
	/// they can walk. A circle other than the current one also needs its content created unless the
	/// owner can discover.
	/// </summary>
	public int CanMoveToPoint(int xx, int yy, int padding) {
		if(thingType.isMobile == 0) {
			return 0;
		}
		Circle targetCircle = general.CircleWithPoint(xx, yy, padding);
		if(targetCircle == null) {
			return 0;
		}
		if(CanMoveToCircle(targetCircle) == 0) {
			return 0;
		}
		if(targetCircle == circle) {
			return 1;
		} else {
			if(targetCircle.contentIsCreated == 0 && player.canDiscover == 0) {
				return 0;
			}
		}
		return 1;
	}

	/// <summary>
	/// Walking type 1 or more allows entering the terrain; CustomUpdate gives types of 2 or more
	/// the native speed there.
	/// </summary>
	public int CanMoveToCircle(Circle tcircle) {
		if(tcircle.terrainType.isGround == 1 && thingType.groundWalkingType >= 1) {
			return 1;
		}
		if(tcircle.terrainType.isWater == 1 && thingType.waterWalkingType >= 1) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Pops the reached waypoint, so movementList must not be empty. The ignore-targets flag clears
	/// only when the path is finished, and the re-path timer is zeroed so the thing may re-path at
	/// once.
	/// </summary>
	public void StopThisMovement() {
		movementList.RemoveAt(0);
		hspeed = 0;
		vspeed = 0;
		if(movementList.Count <= 0) {
			ignoreTargetSeekingUntilStop = 0;
		}
		moveAgainToTargetTimer = 0;
	}

	/// <summary>
	/// Halving the ramp means the next move starts at half speed instead of from zero.
	/// </summary>
	public void StopAllMovements() {
		movementList.Clear();
		hspeed = 0;
		vspeed = 0;
		ignoreTargetSeekingUntilStop = 0;
		moveAgainToTargetTimer = 0;
		speedingUpMultiplier = speedingUpMultiplier/2;
	}

	/// <summary>
	/// Two-phase placement. A point outside the circle (padding 500) is pulled toward the centre in
	/// steps of 2000, falling back to the centre after about 100 steps; unforced mobiles stop there
	/// and return 1. Otherwise up to 200 tries step inward when outside the circle without
	/// connections, jitter by ±500 when something is within tMinDist, and accept the first clear
	/// spot. tMinDist drops by minDistReduction per try, and after 200 tries the last position is
	/// used, returning 0.
	/// </summary>
	public int JumpToFreeLocation(int initialMinDist, int minDistReduction, int forceFreePlaceFindingForMobiles = 0) {
		V2Int tempPos = currentPos;
		V2Int circleBaseMidPos = circle.currentPos;
		int stuckTimer = 100;
		if(circle.PointIsInCircle(tempPos.x, tempPos.y, 500, 1) == 0) {
			tempPos = V2Int.APlusB(tempPos, General.TranslateTowardsPoint(tempPos, circleBaseMidPos, 2000));
			while(circle.PointIsInCircle(tempPos.x, tempPos.y, 500, 1) == 0  && stuckTimer > 0) {
				tempPos = V2Int.APlusB(tempPos, General.TranslateTowardsPoint(tempPos, circleBaseMidPos, 2000));
				stuckTimer--;
			}
			if(stuckTimer <= 0) {
				tempPos = circleBaseMidPos;
			}
		} 
		if(thingType.isMobile == 1 && forceFreePlaceFindingForMobiles <= 0) {
			StopBeingKnockedBack();
			SetCurrentPos(tempPos);
			UpdateTransformPosition();
			return 1;
		}
		stuckTimer = 200;
		V2Int nonOverlappingPos = tempPos;
		int tMinDist = initialMinDist;
		for(int i = 0; i < stuckTimer; i++) {
			if(circle.PointIsInCircleNoConnections(nonOverlappingPos.x, nonOverlappingPos.y, 1000) == 0) {
				nonOverlappingPos = V2Int.APlusB(nonOverlappingPos, General.TranslateTowardsPoint(nonOverlappingPos, circleBaseMidPos, 1000));
			} else if (ThingThatCollidesUsAtPosition(nonOverlappingPos.x, nonOverlappingPos.y, tMinDist) == null) {
				break;
			} else {
				int randomX = general.rnd.Range(-500,501);
				int randomY = general.rnd.Range(-500,501);
				nonOverlappingPos = V2Int.APlusB(nonOverlappingPos, new V2Int(randomX,randomY));

			}
			tMinDist = tMinDist - minDistReduction;
		}
		StopBeingKnockedBack();
		SetCurrentPos(nonOverlappingPos);
		UpdateTransformPosition();
		return 0;
	}

	/// <summary>
	/// Picks a point within ±1000 on each axis and moves there only if it stays valid: in the
	/// central area it must be inside the circle proper, elsewhere inside the circle or its
	/// connections. An invalid pick does nothing, and later ticks try again.
	/// </summary>
	public void MoveToRandomNearbyPoint() {
		int randomX = 0;
		int randomY = 0;
		int safeTimer = 20;
		while(randomX == 0 && randomY == 0  && safeTimer > 0) {
			safeTimer--;
			randomX = currentPos.x + general.rnd.Range(-1000,1001);
			randomY = currentPos.y + general.rnd.Range(-1000,1001);
		}
		if(currentCircleArea == 4)  {
			if(circle.PointIsInCircleNoConnections(randomX, randomY, 1000) == 1) {
				MoveToPoint(randomX, randomY, circle, currentCircleArea);
			}
		} else {
			if(circle.PointIsInCircle(randomX, randomY, 1000, 1) == 1) {
				MoveToPoint(randomX, randomY, circle, currentCircleArea);
			}
		}
	}
	/// <summary>
	/// Aims near the centre of c, offset by at most circleSizeInNodes/4 position units per axis;
	/// with 20 nodes that is ±5. The point must lie in c itself with 500 of padding.
	/// </summary>
	public void MoveToRandomPointInCircle(Circle c) {
		int reductionToAllowTwoWayTraffic = Mathf.FloorToInt(general.circleSizeInNodes/4f);
		V2Int middlePos = new V2Int(c.currentPos.x + general.rnd.Range(-reductionToAllowTwoWayTraffic * 100,reductionToAllowTwoWayTraffic *100 + 1)/100, c.currentPos.y+ general.rnd.Range(-reductionToAllowTwoWayTraffic *100,reductionToAllowTwoWayTraffic *100+1)/100);
		if(c.PointIsInCircleNoConnections(middlePos.x, middlePos.y, 500) > 0) {
			MoveToPoint(middlePos.x, middlePos.y, circle, 4);
		} else {
			Debug.Log("Move to random point in circle: Not valid point: " + middlePos.x + "; " + middlePos.y);
		}
	}

	/// <summary>
	/// Roams to a connected circle chosen from a deterministic shuffle and marks the move as a
	/// standing order, so it is not pulled away by targets.
	/// </summary>
	public void WanderAround() {
		if(ignoreTargetSeekingUntilStop <= 0 && circle.connectedCircles.Count > 0) {
			List<Circle> shuffledCircles = general.ListCircleShuffledDeterministic(circle.connectedCircles);
			foreach(Circle c in shuffledCircles) {
				if(c != null) {
					MoveToRandomPointInCircle(c);
					ignoreTargetSeekingUntilStop = 1;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Moves the thing to another circle when its position has left the current one, or to
	/// specificCircle when one is given. Without a given circle only connected circles are
	/// searched. On a change it updates terrain visuals, discovery and visibility, puts out burns
	/// in water, rallies group members from the old circle and applies terrain poison.
	/// </summary>
	public void RefreshCircle(Circle specificCircle) {
		if(circle.PointIsInCircle(currentPos.x, currentPos.y,0,0) == 0 || specificCircle != null && specificCircle != circle) {
			Circle newCircle = specificCircle;
			Circle oldCircle = circle;
			if(newCircle == null) {
				foreach(Circle c in circle.connectedCircles) {
					if(c.PointIsInCircle(currentPos.x, currentPos.y, 0, 0) == 1) {
						newCircle = c;
						break;
					}
				}
			}
			if(newCircle != null) {
				circle.RemoveThing(thing); //Remove self from the circle's contents
				circle = newCircle; //set circle to newcircle
				// AddThing may itself lead back into this method, so the containment check
				// prevents adding twice.
				if(circle.things.Contains(thing) == false) {
					circle.AddThing(thing); //add self to circle's contents (Note, can be called from inside each other!)
					RefreshShadowAndSpriteFromTerrainType();
					DiscoverMyCircle();
					if(circle.isVisible == 0 && player.isVisible == 0) {
						HideVisual();
					} else {
						ShowVisual();
					}
					if(circle.terrainType.isWater == 1 && burnDuration != 0) {
						RemoveBurn();
					}
					if(thingType.rallyToMeGroupId > -1) {
						RallyThingsToMeFromCircle(oldCircle);
					}
					ApplyCirclePoison();
				}
			} else {
				// With no circle found, JumpToFreeLocation pulls the thing back inside its current
				// circle, and the point is recorded for the gizmo.
				JumpToFreeLocation(0,0,0); //only a fallback, should not happen!
				if(general.temporarilyIgnoreWarnings <= 0) {
					Debug.LogWarning(thingType.name + "Refresh Crcl: newcrcl null. Jumping to point. Currentpos:" + currentPos.x + " ; " + currentPos.y+ " Oldcircle: " + oldCircle.terrainType.name + " pos: " + oldCircle.currentPos.x + " ; " + oldCircle.currentPos.y);
					pathfindFailPointsTest.Add(currentPos);
				}
			}
		}
	}

	/// <summary>
	/// Aims at a random point within ±800 of tthing so attackers surround it. It falls back to the
	/// exact position when that point is in another circle, the areas differ, or it is unreachable
	/// with 500 of padding, and walls are always approached exactly. Nothing happens if even that
	/// point cannot be reached.
	/// </summary>
	public void MoveToThing(Thing tthing) {
		//Thing "targetThing" is already assigned by other methods, we only deal with movement and other things here
		int randomX = tthing.currentPos.x + general.rnd.Range(-800,801);
		int randomY = tthing.currentPos.y + general.rnd.Range(-800,801);
		Circle randomTargetCircle = general.CircleWithPoint(randomX, randomY, 0);
		if(tthing.thingType.isWall == 0) {
			if(randomTargetCircle != tthing.circle) {
				randomX = tthing.currentPos.x;
				randomY = tthing.currentPos.y;
			}
			if(currentCircleArea != tthing.currentCircleArea) { //Attack or similarly directly the center of a circle from any other part of a circle
				randomX = tthing.currentPos.x;
				randomY = tthing.currentPos.y;
			}
			if(CanMoveToPoint(randomX, randomY, 500) == 0) {
				randomX = tthing.currentPos.x;
				randomY = tthing.currentPos.y;
			}
		} else {
			randomX = tthing.currentPos.x;
			randomY = tthing.currentPos.y;
		}
		if(CanMoveToPoint(randomX, randomY, 0) == 1) {
			MoveToPoint(randomX, randomY, tthing.circle, tthing.currentCircleArea);
		}
	}

	/// <summary>
	/// Paths with general.DoAstar from the current circle and area to the target and replaces
	/// movementList with the route plus the exact goal. A null route leaves the current path
	/// unchanged. A negative targetCircleArea is derived from the point.
	/// </summary>
	public void MoveToPoint(int xx, int yy, Circle targetCircle, int targetCircleArea, List<V2Int> movementListBackup = null) {
		if(movementList.Count > 0) {
			movementListBackup = movementList;
		}
		if(targetCircle == null) {
			targetCircle = general.CircleWithPoint(xx, yy, 0);
			if(targetCircle == null) {
				Debug.LogError("Moving to point: circle null");
				return;
			}
		}
		if(targetCircleArea < 0) {
			targetCircleArea = targetCircle.AreaWithPoint(xx,yy,1);
		}
		V2Int actualGoal = new V2Int(xx, yy);
		ThreadSafeList<V2Int> possibleRoute = general.DoAstar(currentPos, new V2Int(xx, yy), circle, targetCircle, currentCircleArea, targetCircleArea, player);
		List<V2Int> possibleRouteList = new List<V2Int>();
		if(possibleRoute != null) {
			for(int i = 0; i < possibleRoute.Count; i++) {
				possibleRouteList.Add(possibleRoute[i]);
			}
			UnSetCertainPos();
			List<V2Int> possibleRouteListCleared = new List<V2Int>(possibleRouteList);
			// When re-pathing mid-walk, leading nodes are dropped when the old next waypoint
			// equals the new route's second or third node, so the thing does not walk back to a
			// node it already passed. This must run before movementList.Clear, because the backup
			// can be that same list.
			if(possibleRouteListCleared.Count > 1 && movementListBackup != null && movementListBackup.Count > 1) {
				if(movementListBackup[0] == possibleRouteListCleared[1]) {
					possibleRouteListCleared.RemoveAt(0);
				}
				if(possibleRouteListCleared.Count > 2 && movementListBackup[0] == possibleRouteListCleared[2]) {
					possibleRouteListCleared.RemoveAt(0);
					possibleRouteListCleared.RemoveAt(0);
				}
			}
			movementList.Clear();
			for(int i = 0; i < possibleRouteListCleared.Count; i++) {
				movementList.Add(possibleRouteListCleared[i]);
			}
			movementList.Add(actualGoal);
		}
	}

	public void ResetTargetThing() {
		targetThing = null;
		seekTargetsInConnectedCircle = null;
		if(manualAnimation == "attacking" && thingType.spritesAttacking != null) {
			manualAnimation = "static";
		}
	}

	/// <summary>
	/// Workers only harvest in a circle holding one of their owner's drop-offs. They try the
	/// remembered node if it is here, then the first harvestable of the preferred resource, then
	/// any harvestable.
	/// </summary>
	void SeekHarvest() {
		if(circle.ContainsPlayerDropOff(player) == 0) {
			return;
		}
		if(preferredTargetThing != null) {
			if(preferredTargetThing.circle == circle) {
				targetThing = preferredTargetThing;
			}
		}
		if(targetThing == null && preferredResource != null) {
			for(int i = 0; i < circle.things.Count; i++) {
				if(circle.things[i].thingType.isHarvestable == 1) {
					if(circle.things[i].thingType.resourceType == preferredResource) {
						targetThing = circle.things[i];
						break;
					}
				}
			}
		}
		if(targetThing == null) {
			for(int i = 0; i < circle.things.Count; i++) {
				if(circle.things[i].thingType.isHarvestable == 1) {
					targetThing = circle.things[i];
					break;
				}
			}
		}
	}

	/// <summary>
	/// Picks the owner's drop-off with the highest type level, breaking ties by higher xp; the
	/// result is null when the circle has none.
	/// </summary>
	void SeekDropOff() {
		Thing highestDropOff = null;
		int highestPrefLevel = -1;
		int highestPrefLevelXp = -1;
		for(int i = 0; i < circle.things.Count; i++) {
			if(circle.things[i].thingType.isDropOff == 1 && circle.things[i].player == player) {
				if(circle.things[i].thingType.level > highestPrefLevel) {
					highestDropOff = circle.things[i];
					highestPrefLevel = circle.things[i].thingType.level;
					highestPrefLevelXp = circle.things[i].xp;
				} else if(circle.things[i].thingType.level == highestPrefLevel) {
					if(circle.things[i].xp > highestPrefLevelXp) {
						highestDropOff = circle.things[i];
						highestPrefLevelXp = circle.things[i].xp;
					}
				}
			}
		}
		targetThing = highestDropOff;
	}

	/// <summary>
	/// Workers with empty hands look for something to harvest, and loaded ones look for a drop-off.
	/// </summary>
	void SeekWorkTarget() { //Seek harvestable and target
		if(targetThing != null) {
			return;
		}
		if(ignoreTargetSeekingUntilStop == 1) {
			return;
		}
		if(thingType.isWorker == 0) {
			return;
		}
		if(carringResourceAmount == 0) {
			SeekHarvest();
		} else {
			SeekDropOff();
		}
	}

	/// <summary>
	/// Takes the first own, attackable, healable thing, in deterministic shuffled order, that is
	/// damaged or poisoned. Targets in other circles, walls excepted, are dropped again.
	/// </summary>
	void SeekHealTarget() {
		if(thingType.healAmount <= 0) {
			return;
		}
		if(ignoreTargetSeekingUntilStop == 1) {
			return;
		}

		List<Thing> shuffledThings = general.ListThingShuffledDeterministic(circle.things);
		foreach(Thing t in shuffledThings) {
			if(t.thingType.canBeAttacked == 1 && t.player == player) {
				if(t.hp < t.hpMax || t.poisonDuration > 1) {
					if(t.thingType.canBeHealed > 0) {
						targetThing = t;
						break;
					}
				}
			}
		}
		if(targetThing != null) {
			if(targetThing.circle == circle || targetThing.thingType.isWall == 1 ) {
				if(V2Int.Distance(targetThing.currentPos, currentPos) > thingType.range) {
					MoveToThing(targetThing);
				}
			} else {
				ResetTargetThing();
			}
		}
	}

	/// <summary>
	/// Takes the first thing in the circle whose type the necromancer can raise, unless the current
	/// target already is one.
	/// </summary>
	void SeekNecromancyTarget() {
		if(thingType.isNecromancer <= 0) {
			return;
		}
		if(ignoreTargetSeekingUntilStop == 1) {
			return;
		}
		if(targetThing != null && thingType.necromancyTargets.Contains(targetThing.thingType)) {
			return;
		}

		foreach(Thing t in circle.things) {
			if(thingType.necromancyTargets.Contains(t.thingType)) {
				targetThing = t;
				break;
			}
		}
		if(targetThing != null) {
			if(targetThing.circle == circle || targetThing.thingType.isWall == 1 ) {
				if(V2Int.Distance(targetThing.currentPos, currentPos) > thingType.range) {
					MoveToThing(targetThing);
				}
			} else {
				ResetTargetThing();
			}
		}
	}

	/// <summary>
	/// AI transporters with empty hands pick the first thing owned by another player, in shuffled
	/// order, that is neither a transporter nor a wall and is not being carried.
	/// </summary>
	void SeekStealTarget() {
		if(targetThing != null) {
			return;
		}
		if(ignoreTargetSeekingUntilStop == 1) {
			return;
		}
		if(thingType.isTransporter == 0) {
			return;
		}
		if(transportingThing != null) {
			return;
		}
		if(player.isHumanPlayer > 0) {
			return; //do not seek steal if human player
		}
		List<Thing> shuffledThings = general.ListThingShuffledDeterministic(circle.things);
		foreach(Thing t in shuffledThings) {
			if(t.player != player && t.thingType.isTransporter == 0 && t.thingType.isWall == 0 && t.transportedBy == null) {
				targetThing = t;
				break;
			}
		}
	}

	/// <summary>
	/// An idle mobile with no explicit destination that stands outside area 4 walks back toward the
	/// circle's middle.
	/// </summary>
	void IdleGetOutOfConnection() {
		if(thingType.isMobile <= 0) {
			return;
		}
		if(certainPosIsSet > 0) {
			return;
		}
		if(ignoreTargetSeekingUntilStop > 0) {
			return;
		}
		if(movementList.Count > 1) {
			return;
		}
		if(currentCircleArea != 4) {
			MoveToRandomPointInCircle(circle);
		}
	}
	/// <summary>
	/// On each non-fight cooldown a worker either harvests or delivers. Harvesting takes
	/// min(resourceAmountPerHarvest × race work speed/1000, what is left), and an emptied node is
	/// destroyed with this owner as fragger so its loot rules apply.
	/// </summary>
	void WorkAtTarget() {
		if(targetThing == null) {
			return;
		}
		if(thingType.isWorker == 0) {
			return;
		}
		if(carringResourceType == null && targetThing.thingType.isHarvestable == 0) {
			return;
		}
		if(nonFightActivityCoolDown <= 0) {
			nonFightActivityCoolDown = thingType.nonFightActivityCoolDown;
			int realAmount;
			if(targetThing.thingType.isHarvestable == 1) {
				carringResourceThingType = targetThing.thingType;
				carringResourceType = targetThing.thingType.resourceType;
				realAmount = Mathf.Min(targetThing.thingType.resourceAmountPerHarvest * player.race.workSpeedFactor/1000, targetThing.resourceAmountTotal);
				carringResourceAmount = realAmount;
				ShowCarringResource(targetThing.thingType.sprite);
				targetThing.resourceAmountTotal -= realAmount;
				if(circle.isVisible == 1) {
					manageSound.PlaySoundInWorldRandom(targetThing.thingType.harvestSoundList, currentPos);
				}
				if(targetThing.resourceAmountTotal <= 0) {
					targetThing.DestroyDetailed(player, null, 0, 0);
				}

				GainXp(1000);
				ResetTargetThing();
			} else if(targetThing.thingType.isDropOff == 1) {
				int dropOffEfficiency = 1000;
				if(player.isHumanPlayer <= 0 && player.canDiscover == 1) {
					dropOffEfficiency = Mathf.Max(300,general.activeAIStrength);
				}
				// Delivered amount chains per-mille factors: carrying 10000 with drop-off 1000,
				// worker profit 1200, efficiency 1000 and profit 1000 gives 12000. AI owners that
				// can discover use an efficiency of activeAIStrength, but at least 300.
				realAmount = carringResourceAmount * targetThing.thingType.dropOffMultiplier/1000 * thingType.workerProfitMultiplier/1000* dropOffEfficiency/1000 * profitFactor/1000;
				player.GainResource(carringResourceType.id, realAmount);
				if(circle.isVisible == 1) {
					manageUI.CreateFlyingLabel(currentPos.x, currentPos.y, "+" + realAmount, carringResourceType.color);
				}
				targetThing.GainXp(1000);
				GainXp(1000);
				carringResourceThingType = null;
				carringResourceType = null;
				HideCarringResource();
				carringResourceAmount = 0;
				ResetTargetThing();
			}
		}
	}
	/// <summary>
	/// On each non-fight cooldown it cures poison and heals min(healAmount, missing hp); with no
	/// hostiles here or in connected circles it heals four times that and gains four times the XP.
	/// GainHealth caps hp at hpMax, and a fully healed target is released.
	/// </summary>
	void HealAtTarget() {
		if(targetThing == null) {
			return;
		}
		if(thingType.healAmount == 0) {
			return;
		}
		if(targetThing.player != player) {
			return;
		}
		if(targetThing.thingType.canBeHealed <= 0) {
			return;
		}
		if(nonFightActivityCoolDown <= 0) {
			nonFightActivityCoolDown = thingType.nonFightActivityCoolDown;
			targetThing.RemovePoison();
			int realAmount;
			int possibleBonus = 1;
			if(circle.HasNoHostilesAlsoInConnectedCircles(player) == 1) {
				possibleBonus = 4;
			}
			realAmount = possibleBonus * Mathf.Min(thingType.healAmount, (targetThing.hpMax - targetThing.hp));
			if(realAmount != 0) {
				targetThing.GainHealth(realAmount, 0);
				GainXp(possibleBonus*1000);
				if(targetThing.circle.isVisible > 0) {
					manageSound.PlaySoundInWorldRandom(manageSound.heal, targetThing.currentPos);
				}
			}
			if(targetThing.hp >= targetThing.hpMax) {
				ResetTargetThing();
			}
		}
	}

	/// <summary>
	/// Transporters try to pick up their target. A successful AI thief then carries the thing to a
	/// connected circle it owns, else one not owned by the victim's owner, else the first connected
	/// circle.
	/// </summary>
	void StealAtTarget() {
		if(targetThing == null) {
			return;
		}
		if(thingType.isTransporter == 0) {
			return;
		}
		if(targetThing.thingType.isWall == 1 || targetThing.thingType.isTransporter == 1 || (targetThing.transportedBy != null && targetThing.transportedBy != thing)) {
			ResetTargetThing();
			return;
		}
		if(transportingThing == null) {
			StartTransportingThing();
			if(transportingThing == null ) {
				ResetTargetThing();
				return;
			} else {
				GainXp(1000);
				if(player.isHumanPlayer <= 0) {
					foreach(Circle c in circle.connectedCircles) {
						if(c.owner == player) {
							MoveToRandomPointInCircle(c);
							return;
						}
					}
					foreach(Circle c in circle.connectedCircles) {
						if(c.owner != transportingThing.player) {
							MoveToRandomPointInCircle(c);
							return;
						}
					}
					MoveToRandomPointInCircle(circle.connectedCircles[0]);
				}
			}
		}
	}
	/// <summary>
	/// On the non-fight cooldown a transporter picks up its target, unless the target is already
	/// carried; a loaded launcher does not take a second one.
	/// </summary>
	void StartTransportingThing() {
		if(targetThing == null) {
			return;
		}
		if(thingType.isThingLauncher == 1 && transportingThing != null) {
			return;
		}
		if(targetThing.transportedBy != null) {
			ResetTargetThing();
		}
		if(targetThing == null) {
			return;
		}
		if(thingType.isTransporter == 0) {
			return;
		}
		if(nonFightActivityCoolDown <= 0) {
			nonFightActivityCoolDown = thingType.nonFightActivityCoolDown;
			GainXp(1000);
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_picked_up_a_followed_by_creaturename"] + " "  + targetThing.thingType.name, gameObject, 1000);
			SetTransportingThing(targetThing);
			targetThing.StopAllMovements();
			targetThing.RefreshShadowAndSpriteFromTerrainType();
			ResetTargetThing();
		}
	}
	/// <summary>
	/// Links carrier and passenger both ways and turns off the passenger's circle collider;
	/// UnLoadTransportingThing turns it back on.
	/// </summary>
	public void SetTransportingThing(Thing targetThing) {
		transportingThing = targetThing;
		transportingThing.transportedBy = thing;
		transportingThing.gameObject.GetComponent<CircleCollider2D>().enabled = false;
	}

	/// <summary>
	/// Runs attacks while the target is in range. Entering the attack state resets coolDown to
	/// firstAttackCoolDown. When coolDown expires, it jumps the attack animation to the hit frame,
	/// then deals melee or splash damage or fires projectileCount projectiles, and faces the
	/// target.
	/// </summary>
	void FightAtTarget() {
		if(targetThing == null) {
			return;
		}
		if(thingType.canAttack == 0) {
			return;
		}
		if(targetThing.CanBeFoughtByPlayer(player) == 0) {
			if(targetThing.thingType.ownerIsCircleOwner > 0 && targetThing.player == player && targetThing.thingType.canBeAttacked > 0) { //Weird situation only caused by forced use of attack order
				ResetTargetThing();
			}
			return;
		}
		if(sleepingUntil >= general.levelDuration) {
			return;
		}
		if(targetThing.circle != circle) {
			if(CanMoveToCircle(targetThing.circle) == 0 && V2Int.Distance(targetThing.currentPos, currentPos) >= thingType.range) { //Rather cancel when next to target
				ResetTargetThing();
				return;
			}
		}
		// Ranged non-transporters remember the target's circle for later AI target searches.
		if(thingType.range >= general.meleeRange && thingType.isTransporter <= 0) {
			seekTargetsInConnectedCircle = targetThing.circle;
		}
		if(manualAnimation != "attacking") {
			manualAnimation = "attacking";
			manualAnimationFrame = 0;
			coolDown = thingType.firstAttackCoolDown;
		}
		if(coolDown <= 0) {
			coolDown = thingType.coolDown;
			if(thingType.spritesAttacking != null) {
				manualAnimationFrame = thingType.actualAttackFrame;
				// Sets the time just past the previous frame's end so the next animation step
				// shows the hit frame; actualAttackFrame must be at least 1.
				manualAnimationTime = thingType.attackingAnimationFrameEndTimes[manualAnimationFrame-1] + 1;
				manualAnimation = "attacking";
			}
			int targetDx; // for animation flipping horisontal
			if(thingType.range <= general.meleeRange) {//Melee
				if(circle.isVisible == 1) {
					PlayHitSound(thingType, targetThing);
				}
				if(thingType.splashRadius <= 0) {
					ApplyPoisonAndOthersToAThing(targetThing);
					targetThing.TakeDamage(damage, thing, 0, 0, currentPos, thingType.knockBackDistance, 0, 1000);
				} else {
					DealSplashDamage(damage, thingType.splashRadius, thingType.knockBackDistance);
				}
				targetDx = targetThing.currentPos.x - currentPos.x;
			} else { //Ranged
				if(circle.isVisible == 1) {
					switch (thingType.rangedWeaponType) {
						case(1):
							PlaySoundRandom(manageSound.magicLaunch);
							break;
						case(2):
							PlaySoundRandom(manageSound.magicLaunchNecro);
							break;
						case(3):
							PlaySoundRandom(manageSound.magicLaunchWizard);
							break;
						case(4):
							PlaySoundRandom(manageSound.magicLaunchDragon);
							break;
						case(5):
							PlaySoundRandom(manageSound.magicLaunchFrenzyMage);
							break;
						case(6):
							PlaySoundRandom(manageSound.magicLaunchFrog);
							break;
						case(7):
							PlaySoundRandom(manageSound.magicLaunchHealer);
							break;
						case(8):
							PlaySoundRandom(manageSound.magicLaunchDruid);
							break;
						default:
							PlaySoundRandom(manageSound.arrowFlySounds);
							break;
					}
					
				}
				for(int i = 0; i < thingType.projectileCount; i++) {
					CreateArrow(0, 0, thing, null, damage);
				}
				targetDx = targetThing.currentPos.x - currentPos.x;
				// An AI ranged thing standing still while its target, in another circle, is at the
				// edge of range moves closer if its own circle is free of hostiles, and sometimes
				// drops the target at random.
				if(IsMoving() == 0 && player.isHumanPlayer <= 0 && targetThing != null  && circle != targetThing.circle &&  V2Int.Distance(currentPos, targetThing.currentPos) >= thingType.range - 200) {
					if(circle.ContainsHostilesToPlayer(player) <= 0) {
						MoveToThing(targetThing);
					}
					if(general.rnd.ValueInt() < 200) {
						ResetTargetThing();
					}
				}
			}
			// Small horizontal offsets, 200 or less, do not flip the sprite, so a target almost
			// straight above or below does not make it twitch.
			if(Mathf.Abs(targetDx) > 200 && thingType.isBuilding <= 0) {
				UpdateVisualWithHorisontal(targetDx);
			}
		}
	}

	/// <summary>
	/// Hits everything within splashRadius of this thing in its own and connected circles: things
	/// fightable by the owner, the current target, and allies when the type allows. A hit that
	/// kills removes the thing from the list, and the index is stepped back so the next thing is
	/// not skipped.
	/// </summary>
	void DealSplashDamage(int amount, int splashRadius, int knockBackDistance) {
		for(int i = 0; i < circle.things.Count; i++) {
			if(circle.things[i].ValidForSplashDamage() == 1 || circle.things[i] == targetThing) {
				if(circle.things[i].CanBeFoughtByPlayer(player) == 1 || thingType.splashDealsDamagesAllies > 0 && circle.things[i].thingType.canBeAttacked > 0) {
					if(V2Int.Distance(currentPos, circle.things[i].currentPos) <= splashRadius) {
						Thing hit = circle.things[i];
						ApplyPoisonAndOthersToAThing(circle.things[i]);
						circle.things[i].TakeDamage(amount,thing, 0, 0, currentPos , knockBackDistance, 0, 1000);
						if(circle.things.Contains(hit) == false) { //killed: the next thing has moved to this index
							i--;
						}
					}
				}
			}
		}
		foreach(Circle c in circle.connectedCircles) {
			for(int i = 0; i < c.things.Count; i++) {
				if(c.things[i].ValidForSplashDamage() == 1 || c.things[i] == targetThing) {
					if(c.things[i].CanBeFoughtByPlayer(player) == 1 || thingType.splashDealsDamagesAllies > 0 && c.things[i].thingType.canBeAttacked > 0) {
						if(V2Int.Distance(currentPos, c.things[i].currentPos) <= splashRadius) {
							Thing hit = c.things[i];
							ApplyPoisonAndOthersToAThing(c.things[i]);
							c.things[i].TakeDamage(amount, thing, 0, 0, currentPos, knockBackDistance, 0, 1000);
							if(c.things.Contains(hit) == false) {
								i--;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A loaded launcher throws its passenger on the attack cooldown. It unloads first and then
	/// passes the passenger to the projectile, which carries it.
	/// </summary>
	void LaunchAtTarget() {
		if(targetThing == null) {
			return;
		}
		if(thingType.isThingLauncher == 0) {
			return;
		}
		if(transportingThing == null) {
			return;
		}
		if(targetThing == transportingThing) {
			Debug.LogError("Transportingthing = targetthing at launching");
		}
		if(coolDown <= 0) {
			coolDown = thingType.coolDown;
			if(circle.isVisible > 0) {
				PlaySoundRandom(manageSound.arrowFlySounds);
			}
			Thing transporting = transportingThing;
			UnLoadTransportingThing(0);
			CreateArrow(0, 0, thing, transporting, damage);
			ResetTargetThing();
			return;
		}
	}

	/// <summary>
	/// Periodic spawning. It first forgets spawned things that are destroyed or have left this
	/// circle and its neighbours, then spawns up to min(noTargetSpawnCount, per-circle cap −
	/// tracked) of one randomly picked type. Count 2, cap 5 and 4 tracked gives 1, and a negative
	/// result spawns none.
	/// </summary>
	void WorkWithoutTarget() {
		if(thingType.noTargetSpawnThingTypes.Count > 0) {
			//clear no target spawned things
			for(int i = 0; i < noTargetSpawnedThings.Count; i++) {
				if(noTargetSpawnedThings[i] == null) {
					noTargetSpawnedThings.RemoveAt(i);
					i--;
					continue;
				} else {
					if(noTargetSpawnedThings[i].circle != circle) {
						int stillInConnection = 0;
						foreach(Circle c in circle.connectedCircles) {
							if(noTargetSpawnedThings[i].circle == c) {
								stillInConnection = 1;
								break;
							}
						}
						if(stillInConnection <= 0) {
							noTargetSpawnedThings.RemoveAt(i);
							i--;
							continue;
						}
					}
				}
			}
			ThingType toBeSpawned = thingType.noTargetSpawnThingTypes[general.rnd.Range(0,thingType.noTargetSpawnThingTypes.Count)];
			for(int i = 0; i < (Mathf.Min(thingType.noTargetSpawnCount, (thingType.noTargetSpawnCountMaxPerCircle - noTargetSpawnedThings.Count)));i++) {
				int isMobile;
				if(toBeSpawned.isMobile > 0 || thingType.isMobile > 0) {
					isMobile = 1;
				} else {
					isMobile = 0;
				}
				// Passing itself as the last request argument ties the spawned thing to this
				// spawner.
				general.CreateCreateThingRequest(currentPos.x, currentPos.y, toBeSpawned, circle, player, null, isMobile, 0, 0, string.Empty, 0, thing);
				if(thingType.id == 129 && UnityEngine.Random.value < 0.2f) {
					ScreamSanta();
				}
			}
			GainXp(thingType.level*1000);
		}
	}

	/// <summary>
	/// Applies the attacker type's on-hit effects; sleep either starts or extends a sleep already
	/// in progress.
	/// </summary>
	void ApplyPoisonAndOthersToAThing(Thing tthing) {
		if(thingType.poisonDuration > 0) {
			tthing.ApplyPoison(thingType.poisonDuration, thingType.poisonDps, thing);
		}
		if(thingType.burnDuration > 0) {
			tthing.ApplyBurn(thingType.burnDuration, thingType.burnDps, thing);
		}
		if(thingType.freezeDuration > 0) {
			tthing.ApplyFreeze(thingType.freezeDuration,thingType.freezeFactor, thing);
		}
		if(thingType.targetSleepDuration > 0) {
			if(tthing.sleepingUntil < general.levelDuration) {
				tthing.FallAsleep(thingType.targetSleepDuration);
			} else {
				tthing.PotentiallyGainSleepTime(thingType.targetSleepDuration);
			}
		}
	}

	/// <summary>
	/// On the non-fight cooldown it raises necromancyResultsNr things of the result type at the
	/// corpse's position, in its circle and at its wall point, and removes the corpse.
	/// </summary>
	void NecromancyAtTarget() {
		if(targetThing == null) {
			return;
		}
		if(thingType.isNecromancer == 0) {
			return;
		}
		if(thingType.necromancyTargets.Contains(targetThing.thingType) == false) {
			return;
		}
		if(nonFightActivityCoolDown <= 0) {
			nonFightActivityCoolDown = thingType.nonFightActivityCoolDown;
			V2Int necromancyPlace = targetThing.currentPos;
			for(int i = 0; i < thingType.necromancyResultsNr; i++) {
				general.CreateCreateThingRequest(necromancyPlace.x, necromancyPlace.y, thingType.necromancyResult, targetThing.circle, player, targetThing.wallPoint, 0, 0);
			}
			targetThing.DestroySimple(null, 0);
			ResetTargetThing();
		}
	}

	/// <summary>
	/// Searches the circle's per-player list of fightable things in five passes of falling
	/// strictness, each starting at the same random index and wrapping around once. The passes are:
	/// awake fighters that are not workers, buildings or dummies; then buildings allowed; then
	/// workers allowed; then anything awake except dummies and walls; finally anything except
	/// dummies and things put to sleep at creation. Starting at 3 of 5 visits 3, 4, 0, 1, 2.
	/// </summary>
	Thing SeekFightTargetInCircle(Circle tcircle) {
		Thing highestPlayerThingToBeFought = null;
		List<Thing> potentialTargets = tcircle.circlePlayerLists[player.id].fightableThings; //Check non faction thingTypes only
		if(potentialTargets.Count <= 0) {
			return null;
		}
		int randomIndex = general.rnd.Range(0, potentialTargets.Count-1);
		int i = randomIndex;
		do {
			if(potentialTargets[i].thingType.canAttack == 1 && potentialTargets[i].thingType.isWorker == 0 && potentialTargets[i].thingType.isBuilding == 0 && potentialTargets[i].thingType.isDummy == 0 && potentialTargets[i].player != player && potentialTargets[i].sleepingUntil < general.levelDuration) {
				highestPlayerThingToBeFought = potentialTargets[i];
				break;
			}
			i++;
			if(i > potentialTargets.Count - 1) {
				i = 0;
			}
		} while(i != randomIndex);
		if(highestPlayerThingToBeFought == null) { //no combat units, seek something else
			i = randomIndex;
			do {
				if(potentialTargets[i].thingType.canAttack == 1 && potentialTargets[i].thingType.isWorker == 0 && potentialTargets[i].thingType.isDummy == 0 && potentialTargets[i].player != player && potentialTargets[i].sleepingUntil < general.levelDuration) {
					highestPlayerThingToBeFought = potentialTargets[i];
					break;
				}
				i++;
				if(i > potentialTargets.Count - 1) {
					i = 0;
				}
			} while(i != randomIndex);
		}
		if(highestPlayerThingToBeFought == null) { //no combat units, seek something else
			i = randomIndex;
			do {
				if(potentialTargets[i].thingType.canAttack == 1 && potentialTargets[i].thingType.isDummy == 0 && potentialTargets[i].player != player && potentialTargets[i].sleepingUntil < general.levelDuration) {
					highestPlayerThingToBeFought = potentialTargets[i];
					break;
				}
				i++;
				if(i > potentialTargets.Count - 1) {
					i = 0;
				}
			} while(i != randomIndex);
		}
		if(highestPlayerThingToBeFought == null) { //Anything that's not dummy or wall
			i = randomIndex;
			do {
				if(potentialTargets[i].thingType.isDummy == 0 && potentialTargets[i].thingType.isWall == 0 && potentialTargets[i].player != player && potentialTargets[i].sleepingUntil < general.levelDuration) {
					highestPlayerThingToBeFought = potentialTargets[i];
					break;
				}
				i++;
				if(i > potentialTargets.Count - 1) {
					i = 0;
				}
			} while(i != randomIndex);
		}
		if(highestPlayerThingToBeFought == null) { //Anything that's not dummy
			i = randomIndex;
			do {
				if(potentialTargets[i].thingType.isDummy == 0 && potentialTargets[i].player != player && potentialTargets[i].sleepingInitially <= 0) {
					highestPlayerThingToBeFought = potentialTargets[i];
					break;
				}
				i++;
				if(i > potentialTargets.Count - 1) {
					i = 0;
				}
			} while(i != randomIndex);
		}
		return highestPlayerThingToBeFought;
	}

	/// <summary>
	/// Tries the circle, then each connected circle in turn, returning the first hit.
	/// </summary>
	Thing SeekFightTargetInCircleOrConnectedCircles(Circle tcircle) {
		Thing highestPlayerThingToBeFought = null;
		highestPlayerThingToBeFought = SeekFightTargetInCircle(tcircle);

		if(highestPlayerThingToBeFought == null) {
			foreach(Circle c in tcircle.connectedCircles) {
				highestPlayerThingToBeFought = SeekFightTargetInCircle(c);
				if(highestPlayerThingToBeFought != null) {
					return highestPlayerThingToBeFought;
				}
			}
		}
		return highestPlayerThingToBeFought;
	}

	/// <summary>
	/// Looks for a fight target in the own circle. AI things also look in the remembered circle of
	/// their last ranged target when it is connected and walkable. Human ranged fighters, with a
	/// random chance, help in a connected circle where their own things face hostiles, but only
	/// while their own circle is clear.
	/// </summary>
	void SeekFightTarget() {
		if(targetThing != null) {
			return;
		}
		if(thingType.canAttack == 0) {
			return;
		}
		if(IsMoving() == 1 && ignoreTargetSeekingUntilStop == 1) {
			return;
		}
		if(thingType.isThingLauncher == 1) { //these need to be thrown, not to fight
			return;
		}
		targetThing = SeekFightTargetInCircle(circle);

		if(targetThing == null && player.isHumanPlayer <= 0 && seekTargetsInConnectedCircle != null && thingType.range > 0 && CanMoveToCircle(seekTargetsInConnectedCircle) == 1 && circle.connectedCircles.Contains(seekTargetsInConnectedCircle)) {//AI units won't go trying to attack things far in other circles
			targetThing = SeekFightTargetInCircle(seekTargetsInConnectedCircle);
		}
		if(general.rnd.Value() < 0.4f && player.isHumanPlayer > 0 && thingType.canAttack > 0 && thingType.isWorker <= 0 && targetThing == null && ignoreTargetSeekingUntilStop <= 0 && thingType.range > general.meleeRange) {
			if(circle.HasNoHostiles(player) > 0) {
				foreach(Circle c in circle.connectedCircles) {
					if(c.HasPlayersThings(player) > 0 && c.HasNoHostiles(player) <= 0) {
						targetThing = SeekFightTargetInCircle(c);
						if(targetThing != null) {
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns a projectile at this thing's position, y scaled by angleY, aimed at the current
	/// targetThing, and registers it once in general.arrows.
	/// </summary>
	public Arrow CreateArrow(int offX, int offY, Thing shootingThing, Thing wasTransportingThing, int tdamage) {
		Vector3 pos = new Vector3((currentPos.x + offX ) / 1000f, (currentPos.y + offY) / 1000f * general.angleY/1000f, 0);
		GameObject newArrowGameObj;
		newArrowGameObj = Instantiate(prefArrow, pos, Quaternion.identity);
		newArrowGameObj.transform.SetParent(generateMap.thingsGroup.transform);

		Arrow arrow = newArrowGameObj.GetComponent<Arrow>();
		arrow.Init(currentPos.x + offX, currentPos.y + offY, thingType, circle, player, targetThing, shootingThing, wasTransportingThing, tdamage);
		if(general.arrows.Contains(arrow) == false) {
			general.arrows.Add(arrow);
		}
		return arrow;
	}

	/// <summary>
	/// Releases the passenger: it clears the link, re-enables its collider, cancels its knockback
	/// and movement and refreshes its terrain sprite.
	/// </summary>
	public void UnLoadTransportingThing(int destroy) {
		if(transportingThing != null) {
			transportingThing.transportedBy = null;
			transportingThing.gameObject.GetComponent<CircleCollider2D>().enabled = true;
			transportingThing.beingKnockedBack = 0;
			transportingThing.StopAllMovements();
			transportingThing.RefreshShadowAndSpriteFromTerrainType();
			transportingThing = null;
		}
	}

	/// <summary>
	/// Attackable things can be fought by every player except their owner.
	/// </summary>
	public int CanBeFoughtByPlayer(Player tplayer) {
		if(tplayer == player) {
			return 0;
		}
		if(thingType.canBeAttacked == 1) {
			return 1;
		}
		return 0;
	}

	public int IsHostileForPlayer(Player tplayer) {
		if(player != tplayer) {
			if(thingType.canAttack == 1) {
				return 1;
			}
			if(thingType.canBeAttacked == 1 && thingType.isDummy == 0) {
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Damage formula: amount × (1000 − (1000 − damageTakeFactor) × armorMultiplier/1000)/1000, at
	/// least 1. For example 10000 with damageTakeFactor 800 and multiplier 1000 gives 8000, and
	/// multiplier 0 (poison, decay) gives the full 10000. The hit also handles knockback, the
	/// flash, waking up, XP and life steal for the attacker, death, and calling idle allies to
	/// fight back.
	/// </summary>
	public void TakeDamage(int toriginalAmount, Thing dealingThing, int ignoreVisualAndXpGain, int dontTargetDealingThing, V2Int knockingPos, int knockBackDistance, int dontGetXp, int tarmorMultiplier) {
		if(dealingThing != null && dealingThing.hasBeenDestroyed > 0) {
			dealingThing = null; //Only to address a preposterous edge case I haven't managed to recreate
		}
		int realDamage = toriginalAmount * (1000 - (1000 - damageTakeFactor) * tarmorMultiplier / 1000) / 1000;
		realDamage = Mathf.Clamp(realDamage, 1, 1000000);
		hp -= realDamage;
		// Records the hit time for this owner in the circle's AI battle record.
		circle.aiLastBattleEndedMoments[player.id] = general.levelDuration;
		//Knockback
		if(knockBackDistance != 0) {
			GetKnockedBack(knockingPos, knockBackDistance);
		}

		//Visuals
		if(ignoreVisualAndXpGain == 0) {
			FlashVisualsForDamage();
		}
		// Attacks that cause sleep do not wake the target; anything else does, and a thing that
		// slept since creation wakes its whole group.
		if(sleepingUntil >= general.levelDuration) {
			if(dealingThing != null) {
				if(dealingThing.thingType.targetSleepDuration <= 0) {
					WakeUp();
					if(sleepingInitially == 1) {
						WakeAlliesInCircle();
					}
				}
			} else {
				WakeUp();
				if(sleepingInitially == 1) {
					WakeAlliesInCircle();
				}
			}
		}
		Player fraggingPlayer = null;
		if(dealingThing != null) {
			fraggingPlayer = dealingThing.player;
			//Gain Xp
			if(ignoreVisualAndXpGain == 0 && dontGetXp == 0) {
				dealingThing.GainXp(thingType.xpForFight);
			}
			if(dealingThing.thingType.lifeStealFactor != 0 && thingType.isBuilding <= 0) {
				dealingThing.GainHealth(realDamage * dealingThing.thingType.lifeStealFactor / 1000, 1);
			}
		} else { //Poison kill
			// With no live attacker the kill is credited to whoever last applied burn or poison.
			fraggingPlayer = playerThatAppliedBurnOrPoison;
		}
		//Death
		if(hp <= 0) {
			//Gain Xp
			if(dealingThing != null && ignoreVisualAndXpGain == 0 && dontGetXp == 0) {
				dealingThing.GainXp(thingType.xpForFrag);
			}
			DestroyDetailed(fraggingPlayer, dealingThing, 1, 0);
		}
		//Bar
		UpdateHealthBar();
		//Start self defence
		if(dealingThing != null && dealingThing.player != player && dontTargetDealingThing == 0) {
			// Idle allies in the circle that can fight, are awake and are not workers take the
			// attacker as target. Human-owned melee things are left out. An ally must be able to
			// reach the attacker or already have it in range.
			foreach(Thing t in circle.things) {
				if(t.player == player && t.thingType.canAttack == 1 && t.thingType.isWorker == 0 && t.targetThing == null && t.sleepingUntil < general.levelDuration) {
					if(t.IsMoving() == 0 || t.ignoreTargetSeekingUntilStop == 0) {
						if(player.isHumanPlayer <= 0 || t.thingType.range > general.meleeRange) {
							if(t.CanMoveToPoint(dealingThing.currentPos.x, dealingThing.currentPos.y, 0) == 1 || V2Int.Distance(t.currentPos, dealingThing.currentPos) < t.thingType.range) { //weird case where something can move into circle of dealing thing and still not actually move to the exact spot
								t.targetThing = dealingThing;
							}
						}
					}
				}
			}
			// A thing that did not get a target to fight back steps away to a random nearby point.
			if(IsMoving() == 0 && manualAnimation != "attacking" && targetThing == null) {  //If p2 can't attack back,it runs away
				MoveToRandomNearbyPoint();
			}
		}
	}

	/// <summary>
	/// Heals and caps hp at hpMax; the heal flash lasts six times as long as the damage flash.
	/// </summary>
	public void GainHealth(int tamount, int ignoreVisuals) {
		if(ignoreVisuals == 0) {
			spriteRenderer.material = flashHealMaterial;
			removeFlashTimer = manageUI.flashDuration * 6;
		}
		hp += tamount;
		hp = Mathf.Min(hp, hpMax);
		UpdateHealthBar();
	}

	/// <summary>
	/// Starts a knockback away from knockingPos. A start delay of 50 ms applies only when the
	/// countdown has not already gone negative, which lets it start at once. The distance is base ×
	/// beingKnockbackedFactor/1000 × min(1000, native terrain factor)/1000: 2000 × 500 × 800 gives
	/// 800.
	/// </summary>
	public void GetKnockedBack(V2Int knockingPos, int baseDistance) {
		if(thingType.isMobile == 0) {
			return;
		}
		if(transportedBy != null) {
			return;
		}
		if(delayBeforeKnockback > -0.5f) { //Allow instant knockback without delay
			delayBeforeKnockback = 50;
		}
		beingKnockedBack = 1;
		int knockBackDistance = baseDistance * thingType.beingKnockbackedFactor * Mathf.Min(1000, circle.terrainType.nativeSpeedFactor)/ 1000 / 1000;
		V2Int awayFromKnocker = V2Int.AMinusB(currentPos, knockingPos); //shove away from attacker's X,Y
		if(awayFromKnocker.magnitude == 0) { //if somehow exactly superimposed
			return;
		}
		int knockBackX = currentPos.x + knockBackDistance * awayFromKnocker.x / awayFromKnocker.magnitude;
		int knockBackY = currentPos.y + knockBackDistance * awayFromKnocker.y / awayFromKnocker.magnitude;
		knockBackTargetPos = new V2Int(knockBackX, knockBackY);
		int loops = 50;
		// The distance is halved until the target point is inside the circle (padding 500) and in
		// the same area; at 25 or less the knockback is cancelled, so things are not pushed
		// through walls or out of circles.
		while(circle.PointIsInCircle(knockBackTargetPos.x, knockBackTargetPos.y, 500, 1) == 0 || circle.AreaWithPoint(knockBackTargetPos.x, knockBackTargetPos.y, 1) != currentCircleArea && loops > 0) {
			knockBackDistance = knockBackDistance / 2;
			knockBackX = currentPos.x + knockBackDistance * awayFromKnocker.x / awayFromKnocker.magnitude;
			knockBackY = currentPos.y + knockBackDistance * awayFromKnocker.y / awayFromKnocker.magnitude;
			knockBackTargetPos = new V2Int(knockBackX, knockBackY);
			loops--;
			if(knockBackDistance <= 25) {
				StopBeingKnockedBack();
				break;
			}
		}
	}

	public void StopBeingKnockedBack() {
		beingKnockedBack = 0;
		knockBackTargetPos = currentPos;
	}

	void SetLayer(int layerNr) {
		Transform[] childTransform = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform childtrfm in childTransform ) {
			childtrfm.gameObject.layer = layerNr; //all children
		}
		gameObject.layer = layerNr;  //self
	}

	/// <summary>
	/// Lower positions draw in front: y 2.5 gives order −250. Walls split their parts around it:
	/// the far side parts sit 350 behind, the near parts 384 in front and the gate just behind, so
	/// units can pass between them.
	/// </summary>
	void RefreshSortingOrder() {
		spriteRenderer.sortingOrder = -Mathf.RoundToInt(100*(transform.position.y + thingType.sortingOrderOffSet));
		carringResourceRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
		freezeRenderer.sortingOrder = spriteRenderer.sortingOrder + 3;
		int sideSortingOrderBottom = 30;
		int sortingOrderBorderSplit = 2;
		if(thingType.isWall > 0) {
			switch(wallPoint.circleAreaToSplit) {
				case(0):
				rightSideTopSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder - 350;
				rightSideGateSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder - sideSortingOrderBottom + sortingOrderBorderSplit;
				rightSideBottomSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + sideSortingOrderBottom + (2 * sortingOrderBorderSplit) + 350;
					break;
				case(1):
				topLeftSpriteRenderer.sortingOrder = (spriteRenderer.sortingOrder + sortingOrderBorderSplit);
				topGateSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder;
				topRightSpriteRenderer.sortingOrder = (spriteRenderer.sortingOrder + sortingOrderBorderSplit);
					break;
				case(2):
				leftSideTopSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder - 350;
				leftSideGateSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder - sideSortingOrderBottom + sortingOrderBorderSplit;
				leftSideBottomSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + sideSortingOrderBottom + (2 * sortingOrderBorderSplit) + 350;
					break;
				case(3):
		bottomLeftSpriteRenderer.sortingOrder = (spriteRenderer.sortingOrder + sortingOrderBorderSplit);
		bottomGateSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder;
		bottomRightSpriteRenderer.sortingOrder = (spriteRenderer.sortingOrder + sortingOrderBorderSplit);
					break;
			}
		}
	}

	/// <summary>
	/// Owners that can discover reveal their circle and all connected circles.
	/// </summary>
	public void DiscoverMyCircle() {
		if(circle != null) {
			if(player.canDiscover == 1) {
				circle.Discover(player.isVisible);
				foreach(Circle c in circle.connectedCircles) {
					c.Discover(player.isVisible);
				}
			}
		}
	}

	public void HideVisual() {
		if(visualGroup != null) {
			if(visualGroup.activeSelf != false) {
				visualGroup.SetActive(false);
			}
		}
		return;
	}

	public void ShowVisual() {
		if(visualGroup != null) {
			if(visualGroup.activeSelf != true) {
				visualGroup.SetActive(true);
			}
		}
		// Walls keep their central visual off, so only the side pieces show.
		if(thingType.isWall > 0) {
			visual.SetActive(false);
		}
		return;
	}

	/// <summary>
	/// The bar hides at full hp and shows once hp is more than 300 below max; between those values
	/// it keeps its previous state. Its width is proportional to hp/hpMax.
	/// </summary>
	public void UpdateHealthBar() {
		if(healthBarGroup == null) {
			return;
		} else {
			if(hp >= hpMax) {
				healthBarGroup.SetActive(false);
			} else if(hp < hpMax - 300) {
				healthBarGroup.SetActive(true);
				healthBarFront.transform.localScale = new Vector3(manageUI.healthBarWithScale * hp/hpMax, healthBarFront.transform.localScale.y, healthBarFront.transform.localScale.z);
				healthBarFrontRenderer.color = manageUI.playerColorsHealthBar[player.id];
			}
		}
	}

	/// <summary>
	/// The XP bar shows only for selected things that have at least half the XP they need.
	/// </summary>
	public void UpdateXpBar() {
		if(xp < xpMax/2 || selectedStatus == 0) {
			xpBarGroup.SetActive(false);
		} else {
			xpBarGroup.SetActive(true);
			xpBarFront.transform.localScale = new Vector3(manageUI.xpBarWithScale * xp/xpMax, xpBarFront.transform.localScale.y, xpBarFront.transform.localScale.z);
		}
	}

	/// <summary>
	/// Per-frame easing: rotation decays by 10% per frame, the selection flash ends on its timer,
	/// and effectScale moves 1/effectScaleSlowDown of the gap per frame. From 1100 toward 1000 with
	/// slowdown 5 the steps are 20, 16, 12 and so on until the integer step is 0, where it snaps.
	/// </summary>
	void TweenVisuals() {
		if(visualRotation != 0) {
			visualRotation += -visualRotation * 0.1f;
			if(Mathf.Abs(visualRotation) < 0.1f) {
				visualRotation = 0;
			}
			visual.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, visualRotation));
		}
		selectionCircleFlashTimer -= general.dTime;
		if(selectionCircleFlashTimer < 0 && selectionCircleFlashTimer != -999) {
			selectionCircleFlashTimer = -999;
			HideSelectionCircleFlash();
		}
		if(effectScale != effectScaleTarget) {
			int effectScaleScaleDown = (effectScale - effectScaleTarget) /thingType.effectScaleSlowDown;
			effectScale -= effectScaleScaleDown;
			if(Mathf.Abs(effectScaleScaleDown) <= 0) {
				effectScale = effectScaleTarget;
			}
			visualGroup.transform.localScale = visualLocalScaleOriginal * effectScale/1000f;
		}
	}

	/// <summary>
	/// Briefly shows the selection circle for 200 ms to confirm a right-click order on this thing.
	/// </summary>
	public void ShowSelectionCircleFlash() {
		selectionCircle.SetActive(true);
		selectionCircleSpriteRenderer.color = selectionCircleOriginalColor;
		selectionCircleFlashTimer = 200;
	}

	void HideSelectionCircleFlash() {
		if(selectedStatus <= 0 && hoverStatus <= 0) {
			selectionCircle.SetActive(false);
		}
	}

	/// <summary>
	/// Unselected, visible things show a faint selection circle while hovered.
	/// </summary>
	void UpdateHoverStatus() {
		if(visibleToCamera <= 0) {
			return; //must be visible to get hover
		}
		if(selectedStatus > 0) {
			return; //must not be selected to get hover
		}
		if(hoverStatus <= 0 &&selectionCircle.activeSelf == true ) {
			selectionCircle.SetActive(false);
		}
		if(hoverStatus > 0 && selectionCircle.activeSelf == false ) {
			selectionCircle.SetActive(true);
			selectionCircleSpriteRenderer.color = manageUI.colorVeryTransparent;
		}
	}

	/// <summary>
	/// Ticks the double-click window and, when the flash timer runs out, restores the default
	/// material on the sprite and gate renderers.
	/// </summary>
	void DoubleClicksOnThis() {
		doubleClickTimer -= general.dTime;
		removeFlashTimer -= general.dTime;
		if(removeFlashTimer < 0 && removeFlashTimer != -999) {
			removeFlashTimer = -999;
			if(spriteRenderer != null) {
				spriteRenderer.material = defaultMaterial;
			}
			if(bottomGateSpriteRenderer != null) {
				bottomGateSpriteRenderer.material = defaultMaterial;
			}
			if(leftSideGateSpriteRenderer != null) {
				leftSideGateSpriteRenderer.material = defaultMaterial;
			}
			if(rightSideGateSpriteRenderer != null) {
				rightSideGateSpriteRenderer.material = defaultMaterial;
			}
			if(topGateSpriteRenderer != null) {
				topGateSpriteRenderer.material = defaultMaterial;
			}
		}
	}

	/// <summary>
	/// Adds XP and returns 1 when it triggers a level-up; things with no next level or already
	/// destroyed gain nothing. A level-up requests a new thing of the next type at this spot,
	/// carrying permaId, selection, resources, extra lives, overflow XP, control groups, traits and
	/// cargo, and then removes this one, ignoring extra lives.
	/// </summary>
	public int GainXp(int amount) {
		if(thingType.nextLevelThingType == null) {
			return 0;
		}
		if(hasBeenDestroyed > 0) {
			return 0;
		}
		if(xp < xpMax) {
			// Overflow XP is passed on: xp 900 of 1000 plus 300 carries 200 into the next level.
			int extraCounted = Mathf.Max(0, amount-(xpMax-xp));
			xp += amount;
			if(xp >= xpMax) {
				if(general.levelDuration >= 2000 && circle.isVisible == 1) { //do not do level up effects for units that exist at the start of game
					generateMap.CreateParticlesInWorld(currentPos, 0);
					if(player == general.locallyControlledPlayer) {
						if(thingType.makesLevelUpSound > 0) {
							manageSound.PlaySoundInWorld(manageSound.levelUpSound, currentPos);
						}
					}
				}
				player.levelsGainedEver++;
				if(thingType.nextLevelThingType == null) {
					hp = hpMax;
					xp = 0;
				} else {
					int dontTransferBossness = 0;
					// The boss flag is cleared before the removal so DestroyDetailed does not
					// declare victory; its earlier state goes along with the request.
					if(isBoss == 1) {
						dontTransferBossness = 1;
						isBoss = 0;
					}
					int addedMaxAmount = 0;
					// For harvestables the amount already taken goes along, so harvesting carries
					// on into the next level.
					if(thingType.isHarvestable > 0 && thingType.nextLevelThingType.isHarvestable > 0) {
						addedMaxAmount = Mathf.Max(0, thingType.resourceAmountTotal - resourceAmountTotal);
					}
					List<int> controlGroupsWithThingList = new List<int>();
					if(player == general.locallyControlledPlayer) {
						controlGroupsWithThingList = manageUI.ListOfControlGroupsWithThing(thing);
					}
					Traits previousTraits = new Traits();
					previousTraits.CopysFromThing(thing);
					if(circle.terrainType.poisonDuration > 0 && thingType.id == 114) { //prevent seed to be caught in poison kill
						general.CreateCreateThingRequest(currentPos.x, currentPos.y, manageContent.thingTypes[21], circle, player, wallPoint, 1, 0, 0, "I'm alive!!", 1000, null, -1);
					}
					general.CreateCreateThingRequest(currentPos.x, currentPos.y, thingType.nextLevelThingType, circle, player, wallPoint, 1, 0, manageUI.IsSelected(thing), string.Empty, 0, null, permaId, dontTransferBossness, addedMaxAmount, extraLives, extraCounted, controlGroupsWithThingList, previousTraits, carringResourceThingType, carringResourceAmount);
					DestroySimple(null, 1);
				}
				return 1;
			} else {
				UpdateXpBar();
			}
		}
		return 0;
	}

	/// <summary>
	/// Poison and burn hit on about one tick in four for four times the per-tick damage, so the
	/// average matches the per-second rate. poisonDps 2000 at dTime 16 hits for 128, about 32 per
	/// tick. Damage uses armor multiplier 0, with no flash and no XP.
	/// </summary>
	public void UpdatePoisonsAndOthers() {
		int poisonInterval = 4;
		if(poisonDuration > 0) {
			if(general.rnd.Range(0, poisonInterval) < 1) {
				TakeDamage(Mathf.RoundToInt((poisonDps * poisonDamageFactor / 1000 * poisonInterval) * general.dTime/1000), lastThingThatAppliedPoison, 1, 1, V2Int.Zero(), 0, 0, 0); //bypass visual and experience gain processing
			}
			poisonDuration -= general.dTime;
			if(poisonDuration <= 0) {
				RemovePoison();
			}
		}
		if(burnDuration > 0) {
			if(general.rnd.Range(0, poisonInterval) < 1) {
				TakeDamage(Mathf.RoundToInt((burnDps * fireDamageFactor/1000 * poisonInterval) *  general.dTime/1000), lastThingThatAppliedBurn, 1, 1, V2Int.Zero(), 0, 0, 0); //bypass visual and experience gain processing
			}
			burnDuration -= general.dTime;
			if(burnDuration <= 0) {
				RemoveBurn();
			}
		}
		if(freezeDuration > 0) {
			freezeDuration -= general.dTime;
			if(freezeDuration <= 0) {
				RemoveFreeze();
			}
		}
	}

	/// <summary>
	/// Buildings that cannot attack are immune. A new poison does not stack: the longer duration
	/// and the higher damage are kept.
	/// </summary>
	public void ApplyPoison(int tduration, int tdps, Thing dealingThing) {
		if(thingType.isBuilding == 1 && thingType.canAttack <= 0) {
			return;
		}
		ShowPoisonVisual();
		//Duration
		poisonDuration = Mathf.Max(poisonDuration, tduration);
		//Damage per second
		poisonDps = Mathf.Max(poisonDps, tdps);
		if(dealingThing != null) {
			lastThingThatAppliedPoison = dealingThing;
			playerThatAppliedBurnOrPoison = dealingThing.player;
		}
	}

	public void ApplyBurn(int tduration, int tdps, Thing dealingThing) {
		ShowBurnVisual();
		//Duration
		burnDuration = Mathf.Max(burnDuration, tduration);
		// In water a burn lasts at most 300 ms.
		if(circle.terrainType.isWater == 1) {
			burnDuration = 300;
		}

		//Damage per second
		burnDps = Mathf.Max(burnDps, tdps);
		if(dealingThing != null) {
			lastThingThatAppliedBurn = dealingThing;
			playerThatAppliedBurnOrPoison = dealingThing.player;
		}
	}

	public void ApplyFreeze(int tduration, int tslowDown, Thing dealingThing) {
		ShowFreezeVisual();
		//Duration
		freezeDuration = Mathf.Max(freezeDuration, tduration);
		// Freeze resistance shrinks the slowdown: a 500 slow with freezeFactorFactor 500 gives
		// 1000 − 500×500/1000 = 750.
		int effectiveSlowDown = 1000 - freezeFactorFactor * (1000 - tslowDown) / 1000;

		freezeFactor = Mathf.Min(freezeFactor,effectiveSlowDown);
	}

	public void UpdateVisualsByFreezeEtc() {
		if(freezeFactor != 1000) {
			ShowFreezeVisual();
		}
		if(poisonDps != 0) {
			ShowPoisonVisual();
		}
		if(burnDps != 0) {
			ShowBurnVisual();
		}
	}

	public void RemoveBurn() {
		HideBurnVisual();
		burnDuration = 0;
		burnDps = 0;
	}

	public void RemovePoison() {
		HidePoisonVisual();
		poisonDuration = 0;
		poisonDps = 0;
	}

	public void RemoveFreeze() {
		HideFreezeVisual();
		freezeDuration = 0;
		freezeFactor = 1000;
	}

	void ShowPoisonVisual() {
		if(spriteRenderer != null) {
			spriteRenderer.color = manageUI.colorPoisoned;
		}
	}

	void HidePoisonVisual() {
		spriteRenderer.color = defaultSpriteColor;
	}

	/// <summary>
	/// Burn and freeze particle objects are created once under the visual group and then only
	/// switched on and off.
	/// </summary>
	void ShowBurnVisual() {
		if(droppableFlameParticles != null) {
			droppableFlameParticles.gameObject.SetActive(true);
		} else {
			if(visualGroup != null) {
				Vector3 pos = new Vector3(currentPos.x/1000f, currentPos.y/1000f * general.angleY/1000f, 0);
				GameObject particleGameObj = Instantiate(burningParticlesPrefab, pos,Quaternion.identity);
				particleGameObj.transform.SetParent(visualGroup.transform);
				droppableFlameParticles = particleGameObj.GetComponent<DroppableParticles>();
				droppableFlameParticles.Init(gameObject);
			}
		}
	}
	void HideBurnVisual() {
		droppableFlameParticles.gameObject.SetActive(false);
	}

	void ShowFreezeVisual() {
		spriteRenderer.color = manageUI.colorFrozen;
		if(droppableFreezeParticles != null) {
			droppableFreezeParticles.gameObject.SetActive(true);
		} else {
			if(visualGroup != null) {
				Vector3 pos = new Vector3(currentPos.x/1000f, currentPos.y/1000f * general.angleY/1000f, 0);
				GameObject particleGameObj = Instantiate(frozenParticlesPrefab, pos,Quaternion.identity);
				particleGameObj.transform.SetParent(visualGroup.transform);
				droppableFreezeParticles = particleGameObj.GetComponent<DroppableParticles>();
				droppableFreezeParticles.Init(gameObject);
			}
		}
	}

	void HideFreezeVisual() {
		spriteRenderer.color = defaultSpriteColor;
		droppableFreezeParticles.gameObject.SetActive(false);
	}

	/// <summary>
	/// AI owners only. Same-owner things in tcircle whose group matches this type's rally group
	/// drop their target and walk to this thing as a standing order, while this thing is not itself
	/// on a standing order.
	/// </summary>
	public void RallyThingsToMeFromCircle(Circle tcircle) {
		if(player.isHumanPlayer <= 0) { //only bots get this bonus
			foreach(Thing t in tcircle.things) {
				if(t.player == player) {
					if(t.thingType.groupId == thingType.rallyToMeGroupId) {
						if(ignoreTargetSeekingUntilStop == 0) {
								t.ResetTargetThing();
								t.MoveToThing(thing);
								t.ignoreTargetSeekingUntilStop = 1;
						}
					}
				}
			}
		}
	}

	public void MakeBoss() {
		bossFakeTextObject.SetActive(true);
		isBoss = 1;
	}

	/// <summary>
	/// The owner badge shows only on other players' attackable things, using the water variant on
	/// water.
	/// </summary>
	public void RefreshOwnerSprite() {
		if(player == general.locallyControlledPlayer || thingType.canBeAttacked == 0) {
			if(ownerSprite != null) {
				ownerSprite.SetActive(false);
			}
		} else {
			ownerSprite.SetActive(true);
			ownerSpriteRenderer.color = player.color;
			ownerSpriteRenderer.sprite = thingType.ownerSprite;
			if(circle.terrainType.isWater == 1) {
				ownerSpriteRenderer.sprite = thingType.ownerSpriteWater;
			}
		}
	}
	/// <summary>
	/// Shadows only on land for types that may have them, and the selection circle sprite matches
	/// the terrain. Types with a water sprite use it in water unless their carrier lifts them out
	/// of it.
	/// </summary>
	public void RefreshShadowAndSpriteFromTerrainType() {
		RefreshOwnerSprite();
		shadow.SetActive(false);
		if(circle.terrainType.isWater == 1 || thingType.canHaveShadow == 0) {
			shadow.SetActive(false);
			if(selectedStatus > 0) {
				selectionCircleSpriteRenderer.sprite = selectionCircleWater;
			}
		} else {
			shadow.SetActive(true);
			if(selectedStatus > 0) {
				selectionCircleSpriteRenderer.sprite = selectionCircleGround;
			}
		}
		if(thingType.spriteWater != null) {
			if(circle.terrainType.isWater == 1) {
				if(transportedBy == null) {
					spriteRenderer.sprite = thingType.spriteWater;
				} else {
					if(transportedBy.thingType.transportedThingIsLiftedOutOfWater == 0) {
						spriteRenderer.sprite = thingType.spriteWater;
					} else {
						spriteRenderer.sprite = thingType.sprite;
					}
				}
			} else {
				spriteRenderer.sprite = thingType.sprite;
			}
		}
	}

	void UpdateVisualWithNewSpeeds() {
		UpdateVisualWithHorisontal(hspeed);
	}

	/// <summary>
	/// A zero offset keeps the current facing.
	/// </summary>
	void UpdateVisualWithHorisontal(int horisontal) {
		if(horisontal > 0) {
			spriteRenderer.flipX = false;
		}
		if(horisontal < 0) {
			spriteRenderer.flipX = true;
		}
	}

	public void UpdateAnimationWithSpeeds() {
		if(visibleToCamera <= 0) {
			return;
		}
		UpdateManualAnimationWithSpeeds();
		UpdateAnimatorAnimationWithSpeeds();
	}

	/// <summary>
	/// CrossFade only when the state differs, so the running animation is not restarted every
	/// frame.
	/// </summary>
	void UpdateAnimatorAnimationWithSpeeds() {
		if(animator.isInitialized == false) {
			return;
		}
		if(thingType.isMobile > 0 ) {
			if(IsMoving() <= 0 && movementList.Count <= 0) {
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false) {
					animator.CrossFade("Idle", 0);
				}
			} else {
				if(animator.GetCurrentAnimatorStateInfo(0).IsName(thingType.mobileAnimation) == false) {
					animator.CrossFade(thingType.mobileAnimation, 0);
				}
			}
		}
	}

	/// <summary>
	/// Sprite-sheet animation when full graphics are on. Frame end times are cumulative
	/// milliseconds and time runs at the cooldown rate, so freezing slows the animation too. With
	/// end times [100, 200, 300] and time 310 on the last frame, it wraps to frame 0 with time 10.
	/// Attackers that stop fall back to their static sprite.
	/// </summary>
	void UpdateManualAnimationWithSpeeds() {
		if(general.loadFullGraphics <= 0) {
			return;
		}
		if(thingType.isMobile > 0 && manualAnimation != "attacking") {
				if(IsMoving() > 0) {
					manualAnimation = "moving";
				} else {
					manualAnimation = "static";
				}
		}
		if(manualAnimation == "attacking") {
			if(thingType.spritesAttacking != null) {
				manualAnimationTime += general.dTime * coolDownMultiplier/1000;
				while(manualAnimationTime > thingType.attackingAnimationFrameEndTimes[manualAnimationFrame]) {
					if(manualAnimationFrame >= thingType.spritesAttacking.Count - 1) {
						manualAnimationFrame = 0;
						manualAnimationTime = Mathf.Max(0, manualAnimationTime - thingType.attackingAnimationFrameEndTimes[thingType.spritesAttacking.Count - 1]);
					} else {
						manualAnimationFrame++;
					}
					if(circle.terrainType.isWater <= 0) {
						spriteRenderer.sprite = thingType.spritesAttacking[manualAnimationFrame];
					} else {
						if(thingType.spritesAttackingWater != null) {
							spriteRenderer.sprite = thingType.spritesAttackingWater[manualAnimationFrame];
						}
					}
				}
			}
		} else if(manualAnimation == "moving") {
			if(thingType.spritesMoving != null) {
				manualAnimationTime += general.dTime * coolDownMultiplier/1000;
				while(manualAnimationTime > thingType.movingAnimationFrameEndTimes[manualAnimationFrame]) {
					if(manualAnimationFrame >= thingType.spritesMoving.Count - 1) {
						manualAnimationFrame = 0;
						manualAnimationTime = Mathf.Max(0, manualAnimationTime - thingType.movingAnimationFrameEndTimes[thingType.spritesMoving.Count - 1]);
					} else {
						manualAnimationFrame++;
					}
					if(circle.terrainType.isWater <= 0) {
						spriteRenderer.sprite = thingType.spritesMoving[manualAnimationFrame];
					} else {
						if(thingType.spritesMovingWater != null) {
							spriteRenderer.sprite = thingType.spritesMovingWater[manualAnimationFrame];
						}
					}
				}
			}
		} else {
			if(thingType.canAttack > 0) {
				if(circle.terrainType.isWater <= 0) {
					if(spriteRenderer.sprite != thingType.sprite) {
						spriteRenderer.sprite = thingType.sprite;
						manualAnimationTime = 0;
						manualAnimationFrame = 0;
					}
				} else {
					if(spriteRenderer.sprite != thingType.spriteWater) {
						spriteRenderer.sprite = thingType.spriteWater;
						manualAnimationTime = 0;
						manualAnimationFrame = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks a deterministic shuffle of all types; a type with rarity r qualifies when Range(0, r)
	/// ≤ 1000, so small rarities nearly always win and large ones rarely do. thingTypes[1] is the
	/// fallback, and dummies and harvestables go to the monsters player.
	/// </summary>
	void OpenAsMysteryBox(Player tplayer, Thing openingThing) {
				if(tplayer == null) {
					return;
				}
				List<ThingType>	shuffledThingTypes = new List<ThingType>(manageContent.thingTypes);
				shuffledThingTypes = general.ListThingTypeShuffledDeterministic(shuffledThingTypes);
				ThingType spawnThing = manageContent.thingTypes[1]; //default to unit to prevent issues where the list is somehow short or not working
				foreach(ThingType t in  shuffledThingTypes) {

					if(t.mysteryBoxRarity != -1 && general.rnd.Range(0, t.mysteryBoxRarity) <= 1000) {
						spawnThing = t;
						break;
					}
				}
				if(spawnThing.isDummy == 1 || spawnThing.isHarvestable == 1) {
					tplayer = general.players[general.monstersId];
				}
				Thing createdThing = generateMap.CreateThing(currentPos.x, currentPos.y, spawnThing, circle, tplayer, null, 1, 0, 0);
				if(circle.isVisible == 1) {
					general.manageSound.PlaySound(general.manageSound.createSound, -1f, 0);
				}
				if(createdThing != null) {
					manageUI.CreateTextBubble("" + createdThing.thingType.name + "!", createdThing.gameObject, 1000);
				}
	}

	/// <summary>
	/// Exploding types can be hit by splash; other types with an on-death effect, and dummies,
	/// cannot.
	/// </summary>
	public int ValidForSplashDamage() {
		if(thingType.effectOnFragger == 1) { //Validforsplash
			return 1;
		}
		if(thingType.effectOnFragger != -1) {
			return 0;
		}
		if(thingType.isDummy > 0) {
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Throttles each Sound with its own disableUntil, so the same sound from many things plays at
	/// most once per disableDuration. Volume is scaled by soundSetting per mille.
	/// </summary>
	public void PlaySound(Sound sound, float volume) {
		if(general.soundSetting == 0) {
			return;
		}
		if(sound.disableUntil > general.levelDuration) {
			return;
		}
		sound.disableUntil = general.levelDuration + sound.disableDuration;
		audioSource.clip = sound.audioClip;
		audioSource.volume = volume * general.soundSetting /1000f;
		if(audioSource.isActiveAndEnabled) {
			audioSource.Play();
		}
	}

	public void PlaySoundRandom(List<Sound> soundList) {
		if(soundList.Count <= 0) {
			return;
		}
		// Uses UnityEngine.Random rather than general.rnd, so sound choice does not advance the
		// general.rnd sequence; the text bubble methods below do the same.
		int randomIndex = UnityEngine.Random.Range(0, soundList.Count);
		PlaySound(soundList[randomIndex], soundList[randomIndex].volume);
	}

	/// <summary>
	/// Level-1 things of the local player greet with a 7.5% chance; buildings and harvestables only
	/// use the first three greetings. Higher levels announce their level-up text or a cheer.
	/// </summary>
	void GreetWithTextBubble() {
		if(noTextBubblesDelay > 0) {
			return;
		}
		if(player == general.locallyControlledPlayer) {
			if(thingType.level <= 1) {
				if(thingType.isWall == 0 && UnityEngine.Random.value < 0.075) {
					string toTalk = string.Empty;
					int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 8.99f));
					if(thingType.isBuilding > 0 || thingType.isHarvestable > 0) {
						randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 2.99f));
					}
					switch(randomNr) {
						case(0):
							toTalk = "creature_talk_common_greeting_1";
							break;
						case(1):
							toTalk = "creature_talk_common_greeting_2";
							break;
						case(2):
							toTalk = "creature_talk_common_greeting_3";
							break;
						case(3):
							toTalk = "creature_talk_common_greeting_4";
							break;
						case(4):
							toTalk = "creature_talk_common_greeting_5";
							break;
						case(5):
							toTalk = "creature_talk_common_greeting_6";
							break;
						case(6):
							toTalk = "creature_talk_common_greeting_7";
							break;
						case(7):
							toTalk = "creature_talk_common_greeting_8";
							break;
						case(8):
							toTalk = "creature_talk_common_greeting_9";
							break;
					}
					manageUI.CreateTextBubble(localizationManager.dictionary[toTalk], gameObject, 1000);
				}
			} else {
				string toTalk = string.Empty;
				if(thingType.levelupImprovementText != string.Empty) {
					toTalk = localizationManager.dictionary["creature_talk_level_up_details_text_followed_by_a_bonus"] + " " + thingType.levelupImprovementText;
				} else {
					toTalk = localizationManager.dictionary["creature_talk_level_up_cheer"];
				}
				manageUI.CreateTextBubble(toTalk, gameObject, 1000);
			}
		}
	}

	/// <summary>
	/// The shout methods below share one pattern: they skip while noTextBubblesDelay is positive,
	/// show one random localized line, and then silence allies in the circle for a while.
	/// </summary>
	public void SayImBored() {
		if(noTextBubblesDelay > 0) {
			return;
		}
		if(circle.isVisible <= 0) {
			return;
		}
		int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 1.99f));
		switch(randomNr) {
			case(0):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_creature_talk_i_turned_into_pumpkin"], gameObject, 1000);
				break;
			case(1):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_creature_talk_i_died_from_inactivity"], gameObject, 1000);
				break;
		}
		SilenceAlliesTextsInCircle(8000, 0.2f);
	}

	public void ScreamCharge() {
		if(noTextBubblesDelay > 0) {
			return;
		}
		if(circle.isVisible <= 0) {
			return;
		}
		int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 4.99f));
		switch(randomNr) {
			case(0):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_charge_1"], gameObject, 1000);
				break;
			case(1):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_charge_2"], gameObject, 1000);
				break;
			case(2):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_charge_3"], gameObject, 1000);
				break;
			case(3):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_charge_4"], gameObject, 1000);
				break;
			case(4):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_charge_5"], gameObject, 1000);
				break;
		}
		SilenceAlliesTextsInCircle(8000, 0.2f);
	}

	public void ScreamBossDefeated() {
		if(noTextBubblesDelay > 0) {
			return;
		}
		if(circle.isVisible <= 0) {
			return;
		}
		int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 3.99f));
		switch(randomNr) {
			case(0):
				manageUI.CreateTextBubble(general.selectedMonsterHuntType.name + " " + localizationManager.dictionary["creature_talk_monstername_is_dead"], gameObject, 4000);
				break;
			case(1):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_hurray_1"], gameObject, 1000);
				break;
			case(2):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_hurray_2"], gameObject, 1000);
				break;
			case(3):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_hurray_3"], gameObject, 1000);
				break;
		}
		SilenceAlliesTextsInCircle(8000, 0.2f);
	}

	void ScreamRetreat() {
		if(noTextBubblesDelay > 0) {
			return;
		}
		int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 1.99f));
		switch(randomNr) {
			case(0):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_retreat_1"], gameObject, 1000);
				break;
			case(1):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_retreat_2"], gameObject, 1000);
				break;
			case(2):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_retreat_3"], gameObject, 1000);
				break;
		}
		SilenceAlliesTextsInCircle(8000, 0.2f);
	}
	void ScreamCantRetreat() {
		if(noTextBubblesDelay > 0) {
			return;
		}
		int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 2.99f));
		switch(randomNr) {
			case(0):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_no_where_to_retreat_1"], gameObject, 1000);
				break;
			case(1):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_no_where_to_retreat_2"], gameObject, 1000);
				break;
			case(2):
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_no_where_to_retreat_3"], gameObject, 1000);
				break;
		}
		SilenceAlliesTextsInCircle(15000, 0.2f);
	}
	public void ScreamPowerToName() {
		if(thing == null) {
			Debug.Log("Thing null");
			return;
		}
		if(noTextBubblesDelay > 0) {
			return;
		}
		if(player == general.locallyControlledPlayer) {
			int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 3.99f));
			switch(randomNr) {
				case(0): //power to you!
					manageUI.CreateTextBubble(localizationManager.dictionary["player_power_to_you"], gameObject, 1000);
					break;
				case(1):
					manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_claim_circle_2"], gameObject, 1000);
					break;
				case(2):
					manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_claim_circle_3"], gameObject, 1000);
					break;
				case(3):
					manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_claim_circle_4"], gameObject, 1000);
					break;
			}
		} else {
			manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_power_to_playername"] + " " + player.playerType.name, gameObject, 1000);
		}
		SilenceAlliesTextsInCircle(8000, 0f);
	}
	void ScreamSanta() {
		if(noTextBubblesDelay > 0) {
			return;
		}
		int randomNr = Mathf.FloorToInt(UnityEngine.Random.Range(0, 2.99f));
		switch(randomNr) {
			case(0):
				if(gameObject != null && manageUI != null) {
					manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_event_christmas_1"], gameObject, 1000);
				}
				break;
			case(1):
				if(gameObject != null && manageUI != null) {
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_event_christmas_2"], gameObject, 1000);
				}
				break;
			case(2):
				if(gameObject != null && manageUI != null) {
				manageUI.CreateTextBubble(localizationManager.dictionary["creature_talk_event_christmas_3"], gameObject, 1000);
				}
				break;
		}
		SilenceAlliesTextsInCircle(8000, 0.2f);
	}

	/// <summary>
	/// Each same-owner thing in the circle, this one included, is silenced for duration ms unless a
	/// roll below chanceToMiss spares it. CustomUpdate counts the delay down.
	/// </summary>
	public void SilenceAlliesTextsInCircle(int duration, float chanceToMiss) {
		foreach(Thing t in circle.things) {
			if(t.player == player) {
				if(UnityEngine.Random.value >= chanceToMiss) {
					t.noTextBubblesDelay = duration;
				}
			}
		}
	}

	/// <summary>
	/// Altar payout when a thing dies in this circle, on one roll in five. Type 0 gives XP of 1 +
	/// 5×multiplier×hpMax/10^6 shared among things that can level, clamped to 1..20: 1000 × 20000
	/// hp with 4 such things gives 26, capped at 20. Type 1 gives gold of 1 +
	/// (multiplier/2)×hpMax/10^6, capped at 20: 500 × 20000 gives 11.
	/// </summary>
	public void TriggerAltar(Thing destroyedThing, int multiplier) {
		switch(thingType.altarType) {
			case(0):
				if(general.rnd.Range(0, 5) >= 1) { //higher value lower frequency, max cap
					return;
				}
				int xpGain;
				int counter = 0;
				for(int i = 0; i < circle.things.Count; i++) {
					if(circle.things[i] != destroyedThing &&circle.things[i].thingType.nextLevelThingType != null) {
						counter++;
					}
				}
				counter = Mathf.Max(counter, 1);
				xpGain =  Mathf.CeilToInt(1 + (5 * multiplier * destroyedThing.hpMax/1000/1000) / counter);
				if(xpGain < 1) {
					xpGain = 1;
				}
				if(xpGain > 20) {
					xpGain = 20;
				}
				for(int i = 0; i < circle.things.Count; i++) {

					if(circle.things[i] != destroyedThing && circle.things[i].thingType.nextLevelThingType != null) {
						circle.things[i].GainXp(xpGain);
					}
				}
				if(circle.isVisible == 1) {
					manageUI.CreateFlyingLabel(currentPos.x + UnityEngine.Random.RandomRange(-300, 300), currentPos.y + 500 + UnityEngine.Random.RandomRange(-400, 400), "+" + xpGain, Color.white);
				}
				break;
			case(1):
				if(general.rnd.Range(0, 5) >= 1) { //higher value lower frequency, max cap
					return;
				}
				int resourceGain;
				resourceGain =  Mathf.CeilToInt(1 + (multiplier/2 * destroyedThing.hpMax/1000/1000));
				if(resourceGain > 20) {
					resourceGain = 20;
				}
				player.resources[ResourceType.GOLD] += resourceGain;
				if(circle.isVisible == 1) {
					manageUI.CreateFlyingLabel(currentPos.x, currentPos.y + 500, "+" + resourceGain, manageContent.resourceTypes[ResourceType.GOLD].color);
				}
				break;
		}
	}

	/// <summary>
	/// Removes one life and its first type-0 orb.
	/// </summary>
	public void LooseExtraLife() {
		extraLives--;
		for(int i = 0; i < orbs.Count; i++) {
			if(orbs[i].type == 0) {
				orbs[i].Remove();
				orbs.RemoveAt(i);
				break;
			}
		}
	}
	public void GetExtraLife(V2Int pos) {
		extraLives++;
		orbs.Add(generateMap.CreateOrb(thing, 0, pos));
	}

	public void GetExtraLives(int count, V2Int pos) {
		for(int i = 0; i < count; i ++) {
			GetExtraLife(pos);
		}
	}

	void SetCurrentPos(V2Int pos) {
		currentPos = pos;
	}

	/// <summary>
	/// Moves the transform only when it differs, with y scaled by angleY for the slanted view.
	/// </summary>
	public void UpdateTransformPosition() {
		if(base.transform.position.x != currentPos.x * 0.001f || base.transform.position.y != currentPos.y * 0.001f) {
			base.transform.position = new Vector3(currentPos.x * 0.001f,  currentPos.y * 0.001f * general.angleY/1000f);
		}
	}

	void SetCertainPos(V2Int v2int) {
		certainPos = v2int;
		certainPosIsSet = 1;
	}

	void UnSetCertainPos() {
		certainPosIsSet = 0;
	}

	/// <summary>
	/// Things that are not walls destroy the wall child groups and polygon colliders. A wall
	/// registers on its wall point, disables the circle collider, enables only the polygon collider
	/// at its side index, and keeps only that side's visuals. collidersPolygon therefore needs one
	/// collider per side index from 0 to 3. The gate rectangle is 2000 by connectionWidth, turned
	/// to suit the side.
	/// </summary>
	void UpdateWallSpritesAndColliders(WallPoint twallPoint) {
		if(thingType.isWall == 0) {
			if(visualsRightSide) {
				Destroy(visualsRightSide);
			}
			if(visualsTop) {
				Destroy(visualsTop);
			}
			if(visualsLeftSide) {
				Destroy(visualsLeftSide);
			}
			if(visualsBottom) {
				Destroy(visualsBottom);
			}
			for(int i = 0; i < collidersPolygon.Count; i++) {
				Destroy(collidersPolygon[i]);
			}
			collidersPolygon.Clear();
			return;
		}
		wallPoint = twallPoint;
		if(wallPoint == null) {
			Debug.LogError("Is wall but wallpoint null!");
		}
		wallPoint.thing = thing;
		shadow.SetActive(false);
		int gateWidthAssumed = 2000;
		colliderCircle.enabled = false;
		foreach(PolygonCollider2D p in collidersPolygon) {
			p.enabled = false;
		}
		collidersPolygon[wallPoint.circleAreaToSplit].enabled = true;
		switch(wallPoint.circleAreaToSplit) {
			case 0:
				rightSideBottomSpriteRenderer.sprite = thingType.spriteSideBottom;
				rightSideGateSpriteRenderer.sprite = thingType.spriteSideGateClosed;
				rightSideTopSpriteRenderer.sprite = thingType.spriteSideTop;
				gateOpenRect = new Rect(currentPos.x - gateWidthAssumed/2, currentPos.y - gateWidthAssumed/2, gateWidthAssumed, general.connectionWidth);
				if(visualsTop) {
					Destroy(visualsTop);
				}
				if(visualsLeftSide) {
					Destroy(visualsLeftSide);
				}
				if(visualsBottom) {
					Destroy(visualsBottom);
				}
				break;
			case 1:
				topLeftSpriteRenderer.sprite = thingType.spriteTop;
				topGateSpriteRenderer.sprite = thingType.spriteTopBottomGateClosed;
				topRightSpriteRenderer.sprite = thingType.spriteTop;
				gateOpenRect = new Rect(currentPos.x - gateWidthAssumed/2, currentPos.y - gateWidthAssumed/2, general.connectionWidth, gateWidthAssumed);
				if(visualsRightSide) {
					Destroy(visualsRightSide);
				}
				if(visualsLeftSide) {
					Destroy(visualsLeftSide);
				}
				if(visualsBottom) {
					Destroy(visualsBottom);
				}
				break;
			case 2:
				leftSideBottomSpriteRenderer.sprite = thingType.spriteSideBottom;
				leftSideGateSpriteRenderer.sprite = thingType.spriteSideGateClosed;
				leftSideTopSpriteRenderer.sprite = thingType.spriteSideTop;
				gateOpenRect = new Rect(currentPos.x - gateWidthAssumed/2, currentPos.y - gateWidthAssumed/2, gateWidthAssumed, general.connectionWidth);
				if(visualsRightSide) {
					Destroy(visualsRightSide);
				}
				if(visualsTop) {
					Destroy(visualsTop);
				}
				if(visualsBottom) {
					Destroy(visualsBottom);
				}
				spriteRenderer.flipX = true; //wall towers only tower to right = flip x
				break;
			case 3:
				bottomLeftSpriteRenderer.sprite = thingType.spriteBottom;
				bottomGateSpriteRenderer.sprite = thingType.spriteTopBottomGateClosed;
				bottomRightSpriteRenderer.sprite = thingType.spriteBottom;
				gateOpenRect = new Rect(currentPos.x - gateWidthAssumed/2, currentPos.y - gateWidthAssumed/2, general.connectionWidth, gateWidthAssumed);
				if(visualsRightSide) {
					Destroy(visualsRightSide);
				}
				if(visualsTop) {
					Destroy(visualsTop);
				}
				if(visualsLeftSide) {
					Destroy(visualsLeftSide);
				}
				break;
		}
	}

	/// <summary>
	/// Point test against this wall's active side collider; only meaningful for walls.
	/// </summary>
	public int ColliderContainsV2Point(Vector2 v2) {
		if(collidersPolygon[wallPoint.circleAreaToSplit].OverlapPoint(v2)) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Sets the wake-up time, stops all movement and attacks, and shows three Zs when visible.
	/// </summary>
	public void FallAsleep(int duration) {
		sleepingUntil = general.levelDuration + duration;
		StopAllMovements();
		if(manualAnimation == "attacking") {
			manualAnimation = "static";
		}
		if(circle.isVisible > 0) {
			for(int i = 0; i < 3; i++) {
				CreateSleepingEffect();
			}
		}
	}

	/// <summary>
	/// Only lengthens a sleep, never shortens it.
	/// </summary>
	public void PotentiallyGainSleepTime(int duration) {
		sleepingUntil = Mathf.Max(general.levelDuration + duration, sleepingUntil);
	}

	public void WakeUp() {
		sleepingUntil = 0;
	}

	public void WakeAlliesInCircle() {
		for(int i = 0; i < circle.things.Count; i++) {
			if(circle.things[i] != null) {
				if(circle.things[i].player == player) {
					if(circle.things[i].sleepingUntil >= general.levelDuration) {
						circle.things[i].WakeUp();
					}
				}
			}
		}
	}

	public void CreateSleepingEffect() {
		if(thingType.isWall == 1) {
			return;
		}
		GameObject gameObj = Instantiate(prefSleepingZ, new Vector3(currentPos.x/1000f, (currentPos.y * general.angleY/1000/1000) + 0.8f, transform.position.z), Quaternion.identity);
		gameObj.transform.SetParent(generateMap.thingsGroup.transform);
	}

	/// <summary>
	/// Puts every trait back to neutral and re-derives the stats.
	/// </summary>
	public void ResetTraits() {
		traitHpMaxFactor = 1000;
		traitXpMaxFactor = 1000;
		traitDamageFactor = 1000;
		traitRegenFactor = 1000;
		traitProfitFactor = 1000;
		traitFireDamageFactor = 1000;
		traitFreezeFactorFactor = 1000;
		traitPoisonDamageFactor = 1000;
		traitTerrainPenaltyFactor = 1000;
		ApplyTraitEffects();
	}

	/// <summary>
	/// Re-derives stats from the trait factors while keeping the same hp and XP percentages. hp
	/// 5000 of 10000 with a new max of 12000 gains 1000; lower percentages are never reduced. hpMax
	/// is thingType.hp/1000 × factor, so 10000 × 1200 gives 12000. XP gains under 1000 are dropped.
	/// </summary>
	public void ApplyTraitEffects() {
		int currentHealthPercentage = hp * 100/hpMax;
		hpMax = thingType.hp/1000 * traitHpMaxFactor;
		int healthGain = Mathf.Max(0, hpMax/100 * currentHealthPercentage - hp);
		if(healthGain != 0) {
			GainHealth(healthGain, 1);
		}
		if(thingType.nextLevelThingType != null) {
			int currentXpPercentage = xp * 100/xpMax;
			xpMax = thingType.xpToNextLevel/1000 * traitXpMaxFactor;
			int xpGain = Mathf.Max(0, currentXpPercentage * xpMax/100 - xp);
			if(xpGain < 1000) {
				xpGain = 0;
			}
			GainXp(xpGain);
		}
		CalcDamage();
		regenFactor = traitRegenFactor;
		profitFactor = traitProfitFactor;
		fireDamageFactor = traitFireDamageFactor * thingType.fireDamageFactor/1000;
		freezeFactorFactor= traitFreezeFactorFactor * thingType.freezeAplicabilityFactor /1000;
		poisonDamageFactor = traitPoisonDamageFactor * thingType.poisonDamageFactor/1000;
		terrainPenaltyFactor = traitTerrainPenaltyFactor;
	}

	/// <summary>
	/// Walls get no trait. Otherwise it lists traits 1 to 9, removes those that cannot matter for
	/// this type, shuffles deterministically and applies the first one, since maxLimit is 1.
	/// </summary>
	public void SetTraitsToRandom() {
		if(thingType.isWall == 1) {
			return;
		}
		List<int> list = new List<int>();
		int totalTypes = 9;
		int maxLimit = 1;
		for(int i = 0; i < totalTypes; i++) {
			list.Add(i + 1);
		}
		if(thingType.canBeAttacked <= 0) {
			list[0] = 0;
		}
		if(thingType.nextLevelThingType == null) {
			list[1] = 0;
		}
		if(thingType.canAttack <= 0) {
			list[2] = 0;
		}
		if(thingType.canBeAttacked <= 0 || thingType.naturalRegen <= 0) {
			list[3] = 0;
		}
		if(thingType.isWorker <= 0 && thingType.passiveIncomeCoolDown <= 0) {
			list[4] = 0;
		}
		if(thingType.canBeAttacked <= 0 || thingType.fireDamageFactor < 1000) {
			list[5] = 0;
		}
		if(thingType.canBeAttacked <= 0 || (thingType.isMobile <= 0 && thingType.canAttack <= 0) || thingType.freezeAplicabilityFactor < 1000) {
			list[6] = 0;
		}
		if(thingType.canBeAttacked <= 0 || thingType.isBuilding == 1 || thingType.poisonDamageFactor < 1000) {
			list[7] = 0;
		}
		if(thingType.isMobile <= 0 || thingType.groundWalkingType == 0 || thingType.isTransporter > 0) {
			list[8] = 0;
		}
		for(int i = list.Count - 1; i >= 0; i--) {
			if(list[i] == 0) {
				list.RemoveAt(i);
			}
		}
		if(list.Count <= 0) {
			return;
		}
		list = general.ListIntShuffledDeterministic(list);
		for(int i = 0; i < Mathf.Min(maxLimit, list.Count); i++) {
			switch(list[i]) {
				case(1): //HP
					traitHpMaxFactor = 1200;
					break;
				case(2): //XP needed
					traitXpMaxFactor = 800;
					break;
				case(3): //Damage
					traitDamageFactor = 1250;
					break;
				case(4): //Heal
					traitRegenFactor = 3000;
					break;
				case(5): //Profit
					traitProfitFactor = 1200;
					break;
				case(6): //Fire
					traitFireDamageFactor = 400;
					break;
				case(7): //Frost
					traitFreezeFactorFactor = 500;
					break;
				case(8): //Poison
					traitPoisonDamageFactor = 400;
					break;
				case(9): //Swimming
					traitTerrainPenaltyFactor = 400;
					break;
			}
		}
		ApplyTraitEffects();
	}

	public void CopyTraitsFromThing(Thing tthing) {
		traitHpMaxFactor = tthing.traitHpMaxFactor;
		traitXpMaxFactor = tthing.traitXpMaxFactor;
		traitDamageFactor = tthing.traitDamageFactor;
		traitRegenFactor = tthing.traitRegenFactor;
		traitProfitFactor = tthing.traitProfitFactor;
		traitFireDamageFactor = tthing.traitFireDamageFactor;
		traitFreezeFactorFactor = tthing.traitFreezeFactorFactor;
		traitPoisonDamageFactor = tthing.traitPoisonDamageFactor;
		traitTerrainPenaltyFactor = tthing.traitTerrainPenaltyFactor;
		ApplyTraitEffects();
	}

	public void GainAllValidTechs() {
		for(int i = 0; i < manageContent.techTypes.Count; i++) {
			if(player.techTypeIsResearched[i] > 0) {
				GainTechIfApplicable(manageContent.techTypes[i]);
			}
		}
	}

	/// <summary>
	/// Recomputes damage or armor from scratch when a tech that applies to this type changes them,
	/// so applying one twice does not stack.
	/// </summary>
	public void GainTechIfApplicable(TechType techType) {
		if(thingType.applicableTechs.Contains(techType) == false) {
			return;
		}
		if(techType.damageFactor != 1000) {
			CalcDamage();
		}
		if(techType.armorBonus != 1000) {
			CalcArmorAndDamageReduction();
		}
	}

	/// <summary>
	/// Damage multiplies the trait with every researched damage tech: 10000 × 1250 gives 12500,
	/// then × 1100 gives 13750.
	/// </summary>
	void CalcDamage() {
		int realDamage = thingType.damage * traitDamageFactor/1000;
		foreach(TechType t in thingType.applicableTechs) {
			if(t.damageFactor != 1000 ) {
				if(player.techTypeIsResearched[t.id] > 0) {
					realDamage = realDamage * t.damageFactor/1000;
				}
			}
		}
		damage = realDamage;
	}
	/// <summary>
	/// Adds the armor bonus of every researched applicable tech, then converts armor to
	/// damageTakeFactor.
	/// </summary>
	void CalcArmorAndDamageReduction() {
		int realArmor = thingType.armor;
		foreach(TechType t in thingType.applicableTechs) {
			if(t.armorBonus != 0) {
				if(player.techTypeIsResearched[t.id] > 0) {
					realArmor = realArmor + t.armorBonus;
				}
			}
		}
		armor = realArmor;
		damageTakeFactor = general.CalcDamageTakeFactor(armor); 
	}

	/// <summary>
	/// Visible only when the circle is visible and currentPos is in the camera rectangle. On
	/// becoming visible the transform is synced, since MoveThePositions skips it off-screen, and
	/// things that are not mobile restart their animation state.
	/// </summary>
	public void UpdateVisibilityToCamera() {
		if(circle.isVisible > 0 && manageUI.cameraMoves.visibleRectWorld.Contains(currentPos)) {
			if(visibleToCamera == 0) {
				visibleToCamera = 1;
				UpdateTransformPosition();
				ShowVisual();
				if(thingType.isMobile <= 0) {
					if(animator.gameObject.activeSelf) {
						if(animator.GetCurrentAnimatorStateInfo(0).IsName(thingType.nonMobileAnimation) == false) {
							animator.CrossFade(thingType.nonMobileAnimation, 0);
						}
					}
				}
			}
		} else {
			if(visibleToCamera == 1) {
				visibleToCamera = 0;
				HideVisual();
			}
		}
	}

	/// <summary>
	/// The flash is removed by DoubleClicksOnThis when removeFlashTimer runs out; walls flash their
	/// gate renderers too.
	/// </summary>
	void FlashVisualsForDamage() {
		if(spriteRenderer != null) {
			spriteRenderer.material = flashMaterial;
		}
		removeFlashTimer = manageUI.flashDuration;
		if(thingType.isWall > 0) {
			if(bottomGateSpriteRenderer != null) {
				bottomGateSpriteRenderer.material = flashMaterial;
			}
			if(leftSideGateSpriteRenderer != null) {
				leftSideGateSpriteRenderer.material = flashMaterial;
			}
			if(rightSideGateSpriteRenderer != null) {
				rightSideGateSpriteRenderer.material = flashMaterial;
			}
			if(topGateSpriteRenderer != null) {
				topGateSpriteRenderer.material = flashMaterial;
			}
		}
	}

	/// <summary>
	/// Builds the trait text from the per-mille factors: HP 1200 shows +20%, fire 400 shows +60%
	/// resistance and regen 3000 shows +3.
	/// </summary>
	public string GetTraitsString() {
		string fillText = string.Empty;
		Dictionary<string,string> dictionary = localizationManager.dictionary;
		if(traitHpMaxFactor != 1000) {
			fillText += " +" + ((traitHpMaxFactor-1000)/10) + "% " + dictionary["trait_max_health"];
		}
		if(traitXpMaxFactor != 1000) {
			fillText += " -" + ((1000- traitXpMaxFactor)/10) + "% " + dictionary["trait_xp_needed"];
		}
		if(traitDamageFactor != 1000) {
			fillText += " +" + ((traitDamageFactor-1000)/10) + "% " + dictionary["trait_damage"];
		}
		if(traitRegenFactor != 1000) {
			fillText += " +" + (traitRegenFactor/1000f) + dictionary["trait_x_faster_healing"];
		}
		if(traitProfitFactor != 1000) {
			fillText += " +" + ((traitProfitFactor-1000)/10) + "% " + dictionary["trait_profit"]; //Profit
		}
		if(traitFireDamageFactor != 1000) {
			fillText += " +" + ((1000- traitFireDamageFactor)/10) + "% " + dictionary["trait_fire_resistance"]; //Fire resistance
		}
		if(traitFreezeFactorFactor != 1000) {
			fillText += " +" + ((1000- traitFreezeFactorFactor)/10) + "% " + dictionary["trait_frost_resistance"]; //Frost resistance
		}
		if(traitPoisonDamageFactor != 1000) {
			fillText += " +" + ((1000- traitPoisonDamageFactor)/10) + "% " + dictionary["trait_poison_resistance"]; //Poison resistance
		}
		if(traitTerrainPenaltyFactor != 1000) {
			fillText += " +" + ((1000- traitTerrainPenaltyFactor)/10) + "% " + dictionary["trait_faster_on_rough_terrain"]; //Faster on rough terrain
		}
		return fillText;
	}

	public void ShowCarringResource(Sprite tsprite) {
		carringResourceObject.SetActive(true);
		carringResourceRenderer.sprite = tsprite;
	}
	void HideCarringResource() {
		carringResourceObject.SetActive(false);
	}

	/// <summary>
	/// Picks the hit sound from the attacker's weapon material and the target's armor material;
	/// forceArrowSound uses the wood-on-flesh set.
	/// </summary>
	public void PlayHitSound(ThingType hitterThingType, Thing ttarget, int forceArrowSound = 0) {
		if(forceArrowSound > 0) {
			PlaySoundRandom(manageSound.woodHitFlesh);
			return;
		}
		switch(thingType.weaponMaterial) {
			case 0: //Body
				switch(ttarget.thingType.armorMaterial) {
					case 0: //Body
						PlaySoundRandom(manageSound.fleshHitFlesh);
						break;
					case 2: //Metal
						PlaySoundRandom(manageSound.fleshHitMetal);
						break;
					default:
						PlaySoundRandom(manageSound.fleshHitFlesh);
						break;
				}
				break;
			case 1: //Wood
				PlaySoundRandom(manageSound.woodHitFlesh);
				break;
			case 2: //metal
				switch(ttarget.thingType.armorMaterial) {
					case 0: //Body
						PlaySoundRandom(manageSound.metalHitFlesh);
						break;
					case 1: //Wood
						PlaySoundRandom(manageSound.metalHitWood);
						break;
					case 2: //Metal
						PlaySoundRandom(manageSound.metalHitMetal);
						break;
					default:
						PlaySoundRandom(manageSound.metalHitFlesh);
						break;
				}
				break;
			default:
				PlaySoundRandom(manageSound.fleshHitFlesh);
				break;
		}
	}

	void ApplyCirclePoison() {
		if(circle.terrainType.poisonDuration <= 0) {
			return;
		}
		ApplyPoison(circle.terrainType.poisonDuration, circle.terrainType.poisonDps, null);
	}

	public void ShowTooltip() {
		manageUI.ShowToolTipFromWorldPoint(currentPos.x, currentPos.y, GetDetailsString());
	}

	/// <summary>
	/// Builds the rich-text tooltip; hp, damage and effect values are stored in thousandths and
	/// divided by 1000 for display. Descriptions appear for other players' things and for altars.
	/// </summary>
	public string GetDetailsString() {
		string toShow;
		Dictionary<string,string> dictionary = localizationManager.dictionary;
		if(thingType == null) {
			Debug.LogWarning("Getdetailsstring thingtype null");
			return string.Empty;
		}
		toShow = thingType.name;
		if(player != general.locallyControlledPlayer || thingType.altarType >= 0) {
			if(thingType.description != string.Empty) {
				toShow = toShow + ". " + thingType.description;
			}
		}
		if(thingType.isWorker == 1) {
			toShow = toShow + ". " + dictionary["stats_gathers_resources"];
			if(thingType.workerProfitMultiplier > 1000) {
				toShow = toShow + " <color=#7fcf20>" + dictionary["stats_bonus_resources"]+ ": " + Mathf.RoundToInt((thingType.workerProfitMultiplier - 1000) / 10f) + "%</color>";
			}
			if(thingType.workerProfitMultiplier < 1000) {
				toShow = toShow + " <color=#ff6c6c>" + dictionary["stats_resource_waste"] + ": " + Mathf.RoundToInt((thingType.workerProfitMultiplier - 1000) / 10f) + "%</color>";
			}
		}

		if(thingType.circleRegenFactor != 1000) {
			toShow = toShow + ". <color=#7fcf20>" + dictionary["stats_circle_friends_heal_faster1"] + " "+ Mathf.Round((thingType.circleRegenFactor - 1000) / 10) +"% " + dictionary["stats_circle_friends_heal_faster2"]+ "</color>";
		}
		if(thingType.circleCoolDownFactor != 1000) {
			toShow = toShow + ". <color=#7fcf20>" +dictionary["stats_circle_friends_attack_faster1"] + " "+ Mathf.Round((1000 - thingType.circleCoolDownFactor) / 10) +"% " + dictionary["stats_circle_friends_attack_faster2"]+ "</color>";
		}

		if(thingType.canBeAttacked == 1) {
			toShow = toShow + "\n"+ dictionary["stats_health"] + ": "+ Mathf.RoundToInt(hp/1000f)  + " / " + Mathf.RoundToInt(hpMax/1000f);
			if(armor != 0) {
				toShow = toShow + ", " + dictionary["stats_armor"] + ": " + armor + " <color=#cccccc>("+ ((1000 - damageTakeFactor)/10) + "% " + dictionary["stats_protection"]+ ")</color>";
			}
			if(extraLives > 0) {
				toShow = toShow + ", <color=#55ffc6>"+ dictionary["stats_extra_lives"] + ": "+ extraLives + "</color>";
			}
			if(poisonDuration > 0) {
				toShow = toShow + "<color=#ff6c6c>, " + dictionary["stats_poisoned"] +": -" +( poisonDps/1000f) + "</color>";
			}
			if(burnDuration > 0) {
				toShow = toShow + "<color=#ff6c6c>, " + dictionary["stats_burning"]+": -" + ( burnDps/1000f) + "</color>";
			}
			if(freezeDuration > 0) {
				toShow = toShow + "<color=#6bbeee>, " + dictionary["stats_frozen"]+": " + Mathf.Round((1000 - freezeFactor)/10) + "%</color>";
			}
			if(thingType.canBeHealed <= 0 && thingType.isWall == 0) {
				toShow = toShow + "<color=#ff6c6c>, " + dictionary["stats_cant_be_healed"] +"</color>";
			}
			if(sleepingUntil > general.levelDuration) {
				if(sleepingInitially == 1) {
					toShow = toShow + "<color=#ff6c6c>, " + dictionary["stats_sleeping_until_awaken"] +"</color>";
				} else {
					toShow = toShow + "<color=#ff6c6c>, " + dictionary["stats_sleeping_for"] + " " + Mathf.CeilToInt(Mathf.FloorToInt(sleepingUntil - general.levelDuration)/1000) + " " + dictionary["stats_second_time_unit"] + "</color>";
				}
			}
			if(thingType.unSpawnDelay > 0) {
				toShow = toShow + "<color=#ff6c6c>, "+ dictionary["stats_degrades_in_seconds"]+ " "+ Mathf.RoundToInt(unSpawnDelay/ 1000f) + " " + dictionary["stats_second_time_unit"] + "</color>";
			}
		}
		if(thingType.canAttack == 1) {
			toShow = toShow + "\n"+  dictionary["stats_damage"] + ": " + thingType.damage/1000f;
			// The bonus appears only when techs or traits change damage by at least one displayed
			// point.
			if(Mathf.Abs(damage - thingType.damage)/1000 >= 1) {
				toShow = toShow + "<color=#7fcf20> +" + (damage - thingType.damage) /1000+ "</color>";
			}
			if(thingType.poisonDuration > 0) {
				toShow = toShow + "<color=#7fcf20> +" + (thingType.poisonDps/1000f) + " " + dictionary["stats_poison_damage"]+" ("+ (thingType.poisonDuration/1000) + " " + dictionary["stats_second_time_unit"] + ")" + "</color>";
			}
			if(thingType.targetSleepDuration > 0) {
				toShow = toShow + "<color=#7fcf20> + " + dictionary["stats_target_falls_asleep_for"] + " " + (thingType.targetSleepDuration/1000) + " " + dictionary["stats_second_time_unit"] + "</color>";
			}
			if(thingType.burnDuration > 0) {
				toShow = toShow + "<color=#7fcf20> +" + dictionary["stats_burning_damage"] + ": " + (thingType.burnDps/1000f) + " ("+ (thingType.burnDuration/1000) + " " + dictionary["stats_second_time_unit"] + ")" + "</color>";
			}
			if(thingType.freezeDuration > 0) {
				toShow = toShow + "<color=#6bbeee> +" + dictionary["stats_freezing"] + ": " + Mathf.Round((1000 - thingType.freezeFactor)/10) + "% " + dictionary["stats_slow_down"] +" ( " + (thingType.freezeDuration/1000) + " " + dictionary["stats_second_time_unit"] + ")" + "</color>";
			}
			if(thingType.lifeStealFactor > 0) {
				toShow = toShow + "<color=#7fcf20> +" + dictionary["stats_lifesteal"] + ": " + Mathf.Round(thingType.lifeStealFactor/10) + "%</color>";
			}
		}
		if(thingType.isHarvestable == 1) {
			toShow = toShow + "\n"+ resourceAmountTotal + " " + thingType.resourceType.name;
		}

		if(thingType.canBeAttacked == 1) {
			if(thingType.beingKnockbackedFactor != 1000) {
				toShow = toShow + "\n<color=#7fcf20>" + ((1000 - thingType.beingKnockbackedFactor)/10) + " % " + dictionary["stats_knockback_resistance"] +"</color>";
			}
			if(thingType.freezeAplicabilityFactor != 1000) {
				toShow = toShow + "\n<color=#7fcf20>" + ((1000 - thingType.freezeAplicabilityFactor)/10) + " % " + dictionary["stats_freeze_resistance"] + "</color>";
			}
			if(thingType.fireDamageFactor != 1000) {
				toShow = toShow + "\n<color=#7fcf20>" + ((1000 - thingType.fireDamageFactor)/10) + " % " + dictionary["stats_fire_resistance"] + "</color>";
			}
			if(thingType.poisonDamageFactor != 1000) {
				toShow = toShow + "\n<color=#7fcf20>" + ((1000 - thingType.poisonDamageFactor)/10) + " % " + dictionary["stats_poison_resistance"] + "</color>";
			}
		}
		string traitsString = GetTraitsString();
		if(traitsString != string.Empty) {
			toShow = toShow + "\n<color=#cccccc>" + dictionary["stats_personal"] + ": " + traitsString + "</color>";
		}
		return toShow;
	}
	/// <summary>
	/// Starts a 10% pop that TweenVisuals eases back to normal; types with slowdown 1 skip it,
	/// since their easing would snap back at once.
	/// </summary>
	public void PopBigger() {
		if(thingType.effectScaleSlowDown == 1) {
			return;
		}
		effectScale = 1100;
	}
}
