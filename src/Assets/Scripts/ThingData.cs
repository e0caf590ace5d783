/*
 * Serializable snapshot of one live Thing for saving. The constructor only records the Thing's
 * index, and Refresh then looks that Thing up in general.allThings and copies its state into plain
 * fields. Object references are flattened into indices or ids, with -1 meaning none, so the data
 * can be matched back against general.allThings, general.circles and the content lists. Lists of
 * waypoints and spawned things become int lists.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

[System.Serializable]
public class ThingData {

	public int id;				//Index of this thing in general.allThings
	public int x;
	public int y;
	public int thingTypeId;		//Index of thingType in manageContent.thingTypes
	public int vspeed;
	public int hspeed;
	public int targetThingId;	//Index of targetThing in general.allThings
	public int ignoreTargetSeekingUntilStop;
	public int facingDirection;
	public float visualRotation;
	public float visualScale;
	public float targetVisualScale;
	public int hp;
	public int circleId;
	public int carringResourceTypeId;//Index of the carried resourceType in manageContent.resourceTypes, -1 when none
	public int carringResourceAmount;
	public int resourceAmountTotal;
	public int playerId;
	public int wallPointCircleAreaToSplit;
	public int coolDown;
	public int nonFightActivityCoolDown;
	public int regenCoolDown;
	public int preferredResourceId;
	public int preferredTargetThingId; // index in general.allThings
	public int moveAgainToTargetTimer;
	public List<int> movementListX = new List<int> ();
	public List<int> movementListY = new List<int>();
	public int xp;
	public int poisonDuration;
	public int poisonDps;
	public int lastThingThatAppliedPoisonId;
	public int burnDuration;
	public int burnDps;
	public int lastThingThatAppliedBurnId;
	public int freezeDuration;
	public int freezeFactor;
	public int seekTargetTimer;

	public int isBoss;
	public int extraLives;

	public int beingKnockedBack;
	public int knockBackTargetPosX;
	public int knockBackTargetPosY;
	public int transportingThingId;
	public List<int> noTargetSpawnedThingsIds = new List<int> ();
	public int haveBeenStandingTime;
	public int sleepingUntil;
	public int passiveIncomeCoolDown;

	public int traitHpMaxFactor;
	public int traitXpMaxFactor;
	public int traitDamageFactor;
	public int traitRegenFactor;
	public int traitProfitFactor;
	public int traitFireDamageFactor;
	public int traitFreezeFactorFactor;
	public int traitPoisonDamageFactor;
	public int traitTerrainPenaltyFactor;

	public int certainPosX;
	public int certainPosY;
	public int certainPosIsSet;

	public int seekTargetsInConnectedCircleId;

	public int permaId;
	public int playerThatAppliedBurnOrPoisonId;

	public int idleTime;
	public int extraLevelsGained;

	/// <summary>
	/// tid must be a valid index into general.allThings by the time Refresh runs, because Refresh
	/// reads general.allThings[id] directly.
	/// </summary>
	public ThingData(int tid) {
		id=tid;
	}

	public void Refresh(){

		GameObject managerG = GameObject.FindGameObjectWithTag ("Manager");
		General general = managerG.GetComponent<General> ();
		Thing thing = general.allThings [id];
		x = thing.currentPos.x;
		y = thing.currentPos.y;
		thingTypeId = thing.thingType.id;
		vspeed = thing.vspeed;
		hspeed = thing.hspeed;
		// IndexOf yields -1 when the referenced thing is not in general.allThings, so a missing
		// target is saved as -1; the same holds for the other thing and circle indices below.
		targetThingId = general.allThings.IndexOf (thing.targetThing);
		ignoreTargetSeekingUntilStop = thing.ignoreTargetSeekingUntilStop;
		facingDirection = thing.facingDirection;
		visualRotation = thing.visualRotation;
		visualScale = thing.visualScale;
		targetVisualScale = thing.targetVisualScale;
		hp = thing.hp;
		circleId = general.circles.IndexOf (thing.circle);
		// -1 is written first and replaced only when a resource is carried, so an empty hand is
		// saved as -1.
		carringResourceTypeId = -1;
		if (thing.carringResourceType != null) {
			carringResourceTypeId = thing.carringResourceType.id;
		}
		carringResourceAmount = thing.carringResourceAmount;
		resourceAmountTotal = thing.resourceAmountTotal;
		playerId = thing.player.id;
		// Non-walls keep -1 here; a wall whose wallPoint is null is logged as an error but is
		// still saved with -1.
		wallPointCircleAreaToSplit = -1;
		if (thing.wallPoint != null) {
			wallPointCircleAreaToSplit = thing.wallPoint.circleAreaToSplit;
		}
		if (thing.thingType.isWall == 1 && thing.wallPoint == null) {
			Debug.LogError ("Thing refresh: is wall but wallpoint null");
		}
		coolDown = thing.coolDown;
		nonFightActivityCoolDown = thing.nonFightActivityCoolDown;
		regenCoolDown = thing.regenCoolDown;
		// preferredResource, and player above, are dereferenced with no null check, so Refresh
		// needs the Thing to have both.
		preferredResourceId = thing.preferredResource.id;
		preferredTargetThingId = general.allThings.IndexOf (thing.preferredTargetThing);

		// Each V2Int is split into two parallel lists, so entry i of movementListX and entry i of
		// movementListY together form waypoint i, in the original order.
		foreach (V2Int vec in thing.movementList) {
			movementListX.Add (vec.x);			
			movementListY.Add (vec.y);
		}
		moveAgainToTargetTimer = thing.moveAgainToTargetTimer;
		xp = thing.xp;
		poisonDuration = thing.poisonDuration;
		poisonDps = thing.poisonDps;

		lastThingThatAppliedPoisonId = general.allThings.IndexOf (thing.lastThingThatAppliedPoison);

		burnDuration = thing.burnDuration;
		burnDps = thing.burnDps;
		lastThingThatAppliedBurnId = general.allThings.IndexOf (thing.lastThingThatAppliedBurn);

		freezeDuration = thing.freezeDuration;
		freezeFactor = thing.freezeFactor;
		seekTargetTimer = thing.seekTargetTimer;

		isBoss = thing.isBoss;
		extraLives = thing.extraLives;

		beingKnockedBack = thing.beingKnockedBack;
		knockBackTargetPosX = thing.knockBackTargetPos.x;
		knockBackTargetPosY = thing.knockBackTargetPos.y;
		transportingThingId = general.allThings.IndexOf (thing.transportingThing);

		// Null entries are skipped, so the saved list can be shorter than noTargetSpawnedThings
		// and its positions need not line up with the original's.
		for (int i = 0; i < thing.noTargetSpawnedThings.Count; i++) {
			if (thing.noTargetSpawnedThings [i] != null) {
				noTargetSpawnedThingsIds.Add (general.allThings.IndexOf (thing.noTargetSpawnedThings [i]));
			}
		}
		haveBeenStandingTime = thing.haveBeenStandingTime;
		sleepingUntil = thing.sleepingUntil;
		passiveIncomeCoolDown = thing.passiveIncomeCoolDown;
		traitHpMaxFactor = thing.traitHpMaxFactor;
		traitXpMaxFactor = thing.traitXpMaxFactor;
		traitDamageFactor = thing.traitDamageFactor;
		traitRegenFactor = thing.traitRegenFactor;
		traitProfitFactor = thing.traitProfitFactor;
		traitFireDamageFactor = thing.traitFireDamageFactor;
		traitFreezeFactorFactor = thing.traitFreezeFactorFactor;
		traitPoisonDamageFactor = thing.traitPoisonDamageFactor;
		traitTerrainPenaltyFactor = thing.traitTerrainPenaltyFactor;
		certainPosIsSet = thing.certainPosIsSet;
		// certainPos is copied only when certainPosIsSet is positive; otherwise the coordinates
		// keep their earlier values, which are 0 on a fresh ThingData.
		if (certainPosIsSet > 0) {
			certainPosX = thing.certainPos.x;
			certainPosY = thing.certainPos.y;
		}
		// Unlike the thing indices above, this circle and the player below are stored by their own
		// id field, with -1 for null.
		if (thing.seekTargetsInConnectedCircle != null) {
			seekTargetsInConnectedCircleId = thing.seekTargetsInConnectedCircle.id;
		} else {
			seekTargetsInConnectedCircleId=-1;
		}
		permaId = thing.permaId;
		if (thing.playerThatAppliedBurnOrPoison != null) {
			playerThatAppliedBurnOrPoisonId = thing.playerThatAppliedBurnOrPoison.id;
		} else {
			playerThatAppliedBurnOrPoisonId = -1;
		}
		idleTime = thing.idleTime;
		extraLevelsGained = thing.extraLevelsGained;
	}
}
