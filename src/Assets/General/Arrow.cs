/*
 * Flies a projectile from its shooter toward a spread point just ahead of its target and applies
 * its damage. Init aims it and sets its look. Each frame CustomUpdate spins and pulses the
 * transform, while CustomFixedUpdate, through MoveAround, advances the position and tracks the
 * current circle for visibility. It also damages things along the way for line attacks and calls
 * HitTargetPoint once within a step of the aim point. HitTargetPoint damages the single target or
 * every fightable thing within splash radius in the current and connected circles; Remove then
 * grants xp, sets down any carried thing and destroys the object. ArrowData copies an arrow's
 * state into plain integers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Arrow : MonoBehaviour{

	public Arrow arrow;
	public GameObject visual;
	public SpriteRenderer spriteRenderer;
	public V2Int currentPos;
	public int realSpeed;
	public int timeAdjustedRealSpeed;
	private V2Int unitVector; // not timeadjusted
	/// <summary>
	/// Point 20 steps ahead along the flight, passed to TakeDamage as the knockback origin for
	/// splash and line hits.
	/// </summary>
	private V2Int knockingPos;
	private Circle previousUpdateCircle;
	public int visibleToCamera;
	public int peakYOffset;
	public int yOffset;
	public int flightTimeMax;
	public int flightTimer;
	public int highTime;
	private int hDist;
	private int yOffSpeed0;
	/// <summary>
	/// Closest distance to the aim point so far; MoveAround removes the arrow once it gets three
	/// times that far away.
	/// </summary>
	private int minDistEverToTarget;
	public GameObject dragonFlameParticlesPrefab;
	public GameObject poisonSplashParticlesPrefab;
	public float arrowScaleDirection;
	private GameObject manager;
	public ManageContent manageContent;
	public GenerateMap generateMap;
	public General general;
	public ManageUI manageUI;
	public ManageSound manageSound;
	private ParticleSystem particles;
	private AudioSource audioSource;
	private Vector3 visualRotation;
	public DroppableParticles droppableParticles;
	public ThingType thingType;
	public int vspeed;
	public int hspeed;
	public V2Int targetPos;
	public V2Int startPos;
	public Thing targetThing;
	public Circle circle;
	public Circle previousCircle;
	public Player player;
	public Thing shootingThing;
	/// <summary>
	/// A thing carried by the projectile: hidden in flight, shown as the sprite, and set down where
	/// the projectile is removed.
	/// </summary>
	public Thing wasTransportingThing;
	public int damage;

	void Awake(){
	
		manager = GameObject.FindGameObjectWithTag ("Manager");
		arrow = GetComponent<Arrow> ();
		manageContent = manager.GetComponent<ManageContent> ();
		generateMap = manager.GetComponent<GenerateMap> ();
		general = manager.GetComponent<General>();
		manageUI = manager.GetComponent<ManageUI>();
		manageSound = general.manageSound;
		visual = transform.Find ("Visual").gameObject;
		spriteRenderer = visual.GetComponent<SpriteRenderer>();
		audioSource = GetComponent<AudioSource> ();

		hspeed = 0;
		vspeed = 0;
		visualRotation = Vector3.forward;
		peakYOffset = 0;
		yOffset = 0;
		flightTimer = 0;
		minDistEverToTarget = 999999;
		arrowScaleDirection = 1f;
	}

	public void Init(int xx, int yy, ThingType tthingType, Circle tcircle, Player tplayer, Thing ttargetThing, Thing tshootingThing, Thing twasTransportingThing, int tdamage){

		wasTransportingThing = twasTransportingThing;
		thingType = tthingType;
		circle = tcircle;
		player = tplayer;
		spriteRenderer.sprite = thingType.arrowSprite;
		if (thingType.arrowSprite == null && thingType.lineAttackRadius <= 0) {
			Debug.LogWarning (thingType.name + " arrowsprite null!");
		}
		targetThing = ttargetThing;
		shootingThing = tshootingThing;
		SetCurrentPos (new V2Int (xx, yy));
		startPos = new V2Int (currentPos.x, currentPos.y);
		// Leads the target by one step of its current speed.
		int x = targetThing.currentPos.x + targetThing.hspeed;
		int y = targetThing.currentPos.y + targetThing.vspeed;
		damage = tdamage;
		// Spread grows with distance: at distance 5000 with accuracyLack 100 it is 500, and each
		// axis gets a random offset from about -500 to 500.
		int spread = V2Int.AMinusB (new V2Int (x, y), currentPos).magnitude * thingType.accuracyLack / 1000;
		x += general.rnd.Range (-spread, spread);
		y += general.rnd.Range (-spread, spread);
		targetPos = new V2Int (x, y);

		realSpeed = thingType.arrowSpeed;
		// The raw offset, not a unit vector; UpdateSpeeds scales it to the step length.
		unitVector = V2Int.AMinusB (targetPos, currentPos);
		UpdateSpeeds ();

		Vector3 targetDir = new Vector3 (x, y, 0) - new Vector3 (currentPos.x, currentPos.y, 0);
		float angle = Mathf.Atan2 (targetDir.y, targetDir.x) * Mathf.Rad2Deg;
		visual.transform.rotation = Quaternion.AngleAxis (angle, visualRotation);

		// A particle trail appears only for line attacks with arrowParticles set: flames for burn,
		// poison splash otherwise.
		if (thingType.arrowParticles != 0 && thingType.lineAttackRadius > 0) {
			if (thingType.burnDuration > 0) {
				ShowDroppableParticles (dragonFlameParticlesPrefab);
			} else if (thingType.poisonDuration > 0) {
				ShowDroppableParticles (poisonSplashParticlesPrefab);
			}
		}
		if (circle.isVisible == 0) {
			visual.SetActive (false);
		}
		if (wasTransportingThing != null) {
			wasTransportingThing.HideVisual ();
			spriteRenderer.sprite = wasTransportingThing.thingType.sprite;
			visual.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		}

	}

	void Update () {
		// In a network game Update does nothing, so CustomUpdate and CustomFixedUpdate run only
		// when called directly.
		if (general.isNetworkGame <= 0) {
			CustomUpdate ();
			CustomFixedUpdate ();
		}
	}
	public void CustomUpdate () {
		// -1 turns spinning off; otherwise each call turns 360 * arrowRotateSpeed / 1000 degrees,
		// e.g. 18 degrees for 50.
		if (thingType.arrowRotateSpeed != -1) {
			transform.Rotate (new Vector3 (0, 0, 360f * thingType.arrowRotateSpeed / 1000));
		}
		if (thingType.arrowScaleSpeed != -1) {
			// Scale bounces between about 0.75 and 1.2, changing by arrowScaleSpeed / 1000 per
			// call, e.g. 0.01 for 10.
			if (arrowScaleDirection < 0) {
				if (transform.localScale.x <= 0.75f) {
					arrowScaleDirection = 1;
				}
			} else {
				if (transform.localScale.x >= 1.2) {
					arrowScaleDirection = -1;
				}
			}
			float addScale = arrowScaleDirection * thingType.arrowScaleSpeed / 1000;
			transform.localScale += new Vector3 (addScale, addScale, 0f);
		}
	}
	public void CustomFixedUpdate () {
		if (general.isPaused == 0) {
			MoveAround ();
		}
	}
	private void MoveAround(){
		// Speeds are recomputed each step because dTime feeds into them.
		UpdateSpeeds ();
		previousUpdateCircle = circle;
		previousCircle = circle;
		circle = general.CircleWithPoint (currentPos.x, currentPos.y, 0);
		// Outside every circle, both branches keep the circle from before this step, so circle
		// stays set while crossing gaps.
		if (circle == null) {
			circle = general.CircleWithPoint (currentPos.x + 2 * hspeed, currentPos.y + 2 * vspeed, 0);
			if (circle == null) {
				circle = previousUpdateCircle;
			} else {
				circle = previousCircle;
			}
		}
		// Visuals are toggled only when the circle changes.
		if (circle != previousUpdateCircle) {
			if (circle.isVisible == 0 && visual.activeSelf) {
				visual.SetActive (false);
			}
			if (circle.isVisible == 1 && visual.activeSelf == false) {
				visual.SetActive (true);
			}
		}
		// Distance is taken before moving; coming within one step counts as arriving.
		int dist = V2Int.Distance (currentPos, targetPos);
		minDistEverToTarget = Mathf.Min (dist, minDistEverToTarget);
		if (dist <= timeAdjustedRealSpeed) {
			HitTargetPoint (0);
		} else if (thingType.lineAttackRadius > 0) {
			UpdateKnockingPos ();
			// Line damage is per step, scaled by dTime in integer math: damage 300 with dTime 16
			// deals 4.
			int lineDamage = damage * general.dTime / 1000;

			// Each step hits every fightable thing with effectOnFragger -1 that is valid for
			// splash and within lineAttackRadius, so a thing near the path can be hit on several
			// steps.
			for (int i = 0; i < circle.things.Count; i++) {
				if (circle.things [i].CanBeFoughtByPlayer (player) == 1) {
					if (circle.things [i].thingType.effectOnFragger == -1) {
						if (circle.things [i].ValidForSplashDamage () > 0) {
							if (V2Int.Distance (currentPos, circle.things [i].currentPos) <= thingType.lineAttackRadius) {
								ApplyPoisonsAndOthers (circle.things [i]);
								circle.things [i].TakeDamage (lineDamage, shootingThing, 0, 0,
									knockingPos, thingType.knockBackDistance, 0, 1000);
							}
						}
					}
				}
			}

			// Connected circles are checked too, since the radius can reach past the current
			// circle.
			foreach (Circle neigh in circle.connectedCircles) {
				for (int i = 0; i < neigh.things.Count; i++) {
					if (neigh.things [i].thingType.effectOnFragger == -1) {
						if (neigh.things [i].CanBeFoughtByPlayer (player) == 1) {
							if (neigh.things [i].ValidForSplashDamage () > 0) {
								if (V2Int.Distance (currentPos, neigh.things [i].currentPos) <= thingType.lineAttackRadius) {
									ApplyPoisonsAndOthers (neigh.things [i]);
									neigh.things [i].TakeDamage (lineDamage, shootingThing, 0, 0,
										knockingPos, thingType.knockBackDistance, 0, 1000);
								}
							}
						}
					}
				}
			}
		}
		if (hspeed != 0 || vspeed != 0) {
			V2Int unit = new V2Int (hspeed, vspeed);
			SetCurrentPos (V2Int.APlusB (currentPos, unit));
			UpdateVisibilityToCamera ();
			// The transform moves only while visible to the camera; UpdateVisibilityToCamera snaps
			// it when it becomes visible.
			if (visibleToCamera > 0) {
				UpdateTransformPosition ();
			}
		}
		// Removes an arrow that is moving away again: with a closest distance of 200 it goes once
		// the distance exceeds 600.
		if (dist > minDistEverToTarget * 3) {
			Remove ();
		}
	}

	private void SetCurrentPos(V2Int pos){
		currentPos = pos;
	}
	private void UpdateSpeeds(){
		// Step length per update: realSpeed 100 with dTime 16 gives 100 * 16 * 60 / 1000 = 96.
		timeAdjustedRealSpeed = realSpeed * general.dTime * 60 / 1000;
		if (unitVector.magnitude == 0) {
			hspeed = 0;
			vspeed = 0;
			print ("Arrow hspeed, vspeed 0");
		} else {
			// Integer division truncates: with step 96, unitVector x 3000 and magnitude 5000,
			// hspeed is 57.
			hspeed = timeAdjustedRealSpeed * unitVector.x / unitVector.magnitude;
			vspeed = timeAdjustedRealSpeed * unitVector.y / unitVector.magnitude;
		}
	}

	public void UpdateTransformPosition(){
		// World x is currentPos.x / 1000; world y adds yOffset and is scaled by angleY / 1000. The
		// transform is written only when either differs.
		if (transform.position.x != (float)currentPos.x / 1000 || transform.position.y != (((float)(currentPos.y + yOffset) / 1000) * general.angleY / 1000)) {
			transform.position = new Vector3 ((float)currentPos.x / 1000, (((float)(currentPos.y + yOffset) / 1000) * general.angleY / 1000), transform.position.z);
		}
	}
	public void UpdateVisibilityToCamera(){
		// Visible means the circle is visible and the position lies in the camera's world rect.
		if (circle.isVisible > 0 && manageUI.cameraMoves.visibleRectWorld.Contains (currentPos)) {
			if (visibleToCamera == 0) {
				visibleToCamera = 1;
				UpdateTransformPosition ();
			}
		} else {
			if (visibleToCamera == 1) {
				visibleToCamera = 0;
			}
		}
	}
	/// <summary>
	/// Each status effect applies only when its duration is positive.
	/// </summary>
	private void ApplyPoisonsAndOthers(Thing tthing){
		if (thingType.poisonDuration > 0) {
			tthing.ApplyPoison (thingType.poisonDuration, thingType.poisonDps, shootingThing);
		}
		if (thingType.burnDuration > 0) {
			tthing.ApplyBurn (thingType.burnDuration, thingType.burnDps, shootingThing);
		}
		if (thingType.freezeDuration > 0) {
			tthing.ApplyFreeze (thingType.freezeDuration, thingType.freezeFactor, shootingThing);
		}
		if (thingType.targetSleepDuration > 0) {
			// A thing whose sleepingUntil is before levelDuration falls asleep; otherwise
			// PotentiallyGainSleepTime handles it.
			if (tthing.sleepingUntil < general.levelDuration) {
				tthing.FallAsleep (thingType.targetSleepDuration);
			} else {
				tthing.PotentiallyGainSleepTime (thingType.targetSleepDuration);
			}
		}
	}
	private void HitTargetPoint(int dontGainXp){

		// Without splash only the target can be hit, and only if attackable and closer than 1.7
		// steps: with a step of 96, under 163.
		if (thingType.splashRadius <= 0) {
			if (targetThing != null) {
				if (targetThing.thingType.canBeAttacked > 0) {
					if (V2Int.Distance (currentPos, targetThing.currentPos) < timeAdjustedRealSpeed * 17 / 10) {
						if (targetThing.circle.isVisible > 0) {
							targetThing.PlayHitSound (thingType, targetThing,1);
						}
						// Effects are applied before the owner check, so a same-player target gets
						// them but no damage.
						ApplyPoisonsAndOthers (targetThing);
						if (targetThing.player != player) {
							targetThing.TakeDamage (damage, shootingThing, 0, 0, startPos,
								thingType.knockBackDistance, dontGainXp, 1000);
						}
					}
				}
			}
		} else {
			// Screen shake, splash effect and sound happen only for non-line attacks, the visuals
			// only in a visible circle.
			UpdateKnockingPos ();
			if (thingType.lineAttackRadius <= 0) {
				if (circle.isVisible == 1) {
					manageUI.cameraMoves.ScreenShake ();
					generateMap.CreateSplashEffect (currentPos.x, currentPos.y, thingType);
				}
			}
			if (thingType.lineAttackRadius <= 0) {
				if (thingType.freezeDuration > 0) {
					manageSound.PlaySoundInWorldRandom (manageSound.magicHitFreeze, currentPos, 0);
				} else {
					manageSound.PlaySoundInWorldRandom (manageSound.explosionSounds, currentPos, 0);
				}
			}
				
			for (int i = 0; i < circle.things.Count; i++) {
				// The target itself counts even when not valid for splash damage.
				if (circle.things [i].ValidForSplashDamage () == 1 || circle.things [i] == targetThing) {
					if (circle.things[i].CanBeFoughtByPlayer(player) == 1) {
						if (V2Int.Distance (currentPos, circle.things[i].currentPos) <= thingType.splashRadius) {
							Thing hit = circle.things [i];
							ApplyPoisonsAndOthers (circle.things [i]);
							circle.things[i].TakeDamage(damage, shootingThing, 0, 0, knockingPos, thingType.knockBackDistance, dontGainXp, 1000);
							if (circle.things.Contains (hit) == false) { //killed: the next thing has moved to this index
								i--;
							}
						}
					}
				}
			}
			// Connected circles are searched with the same index adjustment after kills.
			foreach (Circle neigh in circle.connectedCircles) {
				for (int i = 0; i < neigh.things.Count; i++) {
					if (neigh.things[i].ValidForSplashDamage() == 1 || neigh.things[i] == targetThing) {
						if (neigh.things[i].CanBeFoughtByPlayer(player) == 1) {
							if (V2Int.Distance (currentPos, neigh.things[i].currentPos) <= thingType.splashRadius) {
								Thing hit = neigh.things [i];
								ApplyPoisonsAndOthers (neigh.things [i]);
								neigh.things[i].TakeDamage(damage, shootingThing, 0, 0, knockingPos, thingType.knockBackDistance, dontGainXp, 1000);
								if (neigh.things.Contains (hit) == false) {
									i--;
								}
							}
						}
					}
				}
			}
		}
		//Create dead arrow
		if (thingType.splashRadius <= 0 || thingType.lineAttackRadius > 0) {
			// A dead arrow is left for single-target and line attacks, not for pure splash.
			generateMap.CreateDeadArrow (currentPos.x, currentPos.y, visual.transform.rotation, circle, thingType);
		}
		Remove ();

	}
	/// <summary>
	/// Also runs when the arrow is removed for moving away, so the shooter gains the target's xp
	/// then too.
	/// </summary>
	private void Remove(){
		if (shootingThing != null && targetThing != null) {
			shootingThing.GainXp (targetThing.thingType.xpForFight);
		}
		if (wasTransportingThing != null) {
			V2Int pp = currentPos;
			Circle nearestCircle = null;
			// Outside every circle, the point moves toward the nearest circle's centre by a tenth
			// of the remaining offset per try, e.g. 1000 for an offset of 10000. It stops inside a
			// circle, within 500 of the centre, or after 1000 tries.
			if(general.CircleWithPoint(pp.x, pp.y, 0) == null){
				nearestCircle = general.ClosestCircleToPoint (pp.x, pp.y);
				V2Int jumpDir = V2Int.AMinusB (nearestCircle.currentPos, pp);
				int triesLeft = 1000;
				Debug.Log ("Arrow remove free place finding triggered");
				while (jumpDir.magnitude > 500 && triesLeft > 0) {
					triesLeft -= 1;
					pp = V2Int.APlusB (pp, V2Int.ADividedByIntB (jumpDir, 10));
					if (general.CircleWithPoint (pp.x, pp.y, 0) != null) {
						break;
					}
					jumpDir = V2Int.AMinusB (nearestCircle.currentPos, pp);
				}
				if (triesLeft <= 0) {
					Debug.LogError ("arrow remove jumptopos didnt find suitable pos. Offset: " + jumpDir);
				}
			}
			wasTransportingThing.JumpToPoint (pp);
			// The carried thing is shown again for the local player or in a visible circle.
			if (wasTransportingThing.player == general.locallyControlledPlayer || wasTransportingThing.circle.isVisible == 1) {
				wasTransportingThing.ShowVisual ();
			}
		}
		if (droppableParticles != null) {
			droppableParticles.Drop (currentPos, circle, 5000, 0);
		}
		// The arrow leaves general.arrows before its object is destroyed.
		general.arrows.Remove (arrow);
		Destroy (gameObject);
	}
	private void UpdateKnockingPos(){
		// Subtracting the negated step adds it: with hspeed 57 the point lies 1140 further along
		// x.
		knockingPos = V2Int.AMinusB(currentPos, new V2Int(-20 * hspeed, -20 * vspeed));
	}
	private void ShowDroppableParticles(GameObject prefab){
		// An existing particle object is reactivated; a new one is placed at the arrow, parented
		// to the visual and initialised with this object.
		if (droppableParticles != null) {
			droppableParticles.gameObject.SetActive (true);
		} else {
			Vector3 offset = new Vector3 ((float)currentPos.x / 1000, (float)currentPos.y / 1000 * general.angleY / 1000, 0);
			GameObject g = Instantiate (prefab, offset, Quaternion.identity);
			g.transform.SetParent (visual.transform);
			droppableParticles = g.GetComponent<DroppableParticles> ();
			droppableParticles.Init (gameObject);
		}
	}
}

[System.Serializable]
public class ArrowData{
	public int id;
	public int x;
	public int y;
	public int thingTypeId;
	public int vspeed;
	public int hspeed;
	public int targetPosX;
	public int targetPosY;
	public int targetThingId;
	public int circleId;
	public int playerId;
	public int shootingThingId;

	public ArrowData(int tid){
		id = tid;
	}
	/// <summary>
	/// Finds the manager by name on each call and uses id as an index into general.arrows;
	/// references become indexes into the general lists, where IndexOf gives -1 for anything
	/// absent.
	/// </summary>
	public void Refresh(){
		General gen = GameObject.Find ("Manager").GetComponent<General> ();
		Arrow arrow = gen.arrows [id];
		if (arrow != null) {
			x = arrow.currentPos.x;
			y = arrow.currentPos.y;
			thingTypeId = arrow.thingType.id;
			vspeed = arrow.vspeed;
			hspeed = arrow.hspeed;
			targetPosX = arrow.targetPos.x;
			targetPosY = arrow.targetPos.y;
			targetThingId = gen.allThings.IndexOf (arrow.targetThing);
			circleId = gen.circles.IndexOf (arrow.circle);
			playerId = gen.players.IndexOf (arrow.player);
			shootingThingId = gen.allThings.IndexOf (arrow.shootingThing);
		}
	}
}
