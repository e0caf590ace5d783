/*
 * One piece of treasure in the UI. Init picks a random sprite and size, and Start throws the piece
 * with a random impulse. Once it has existed for more than a second, Update registers it once in
 * treasury.treasurePiecesCloseToGround, which TreasureHalo reads. The piece also plays its Sparkle
 * animation at random.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class TreasurePiece : MonoBehaviour {
	private GameObject manager;
	public General general;
	public Treasury treasury;
	private Rigidbody2D rigidBody;
	private Image image;
	private float speed;
	private float scale;
	private float duration;
	private CapsuleCollider2D collider;
	private Animator sparkleAnimator;
	public TreasureType treasureType;

	void Awake () {
		manager = GameObject.FindGameObjectWithTag ("Manager");
		general = manager.GetComponent<General> ();
		treasury = general.treasury;
		rigidBody = GetComponent<Rigidbody2D> ();
		image = GetComponent<Image> ();
		collider = GetComponent<CapsuleCollider2D> ();
		if(collider == null) {
			Debug.LogError("Collider unll");
		}
		duration = 0;

	}
	/// <summary>
	/// speed is set in Init, so Init must run before Start; without it speed stays 0 and the
	/// impulse is zero.
	/// </summary>
	void Start () {
		rigidBody.AddForce (new Vector2 (Random.Range (-speed, speed), Random.Range (0, speed)), ForceMode2D.Impulse);

	}
	public void Init(TreasureType treasureType){
		this.treasureType = treasureType;
		// With int arguments the upper bound is excluded, so the index stays inside sprites.
		image.sprite = treasureType.sprites [Mathf.FloorToInt(Random.RandomRange(0,treasureType.sprites.Count))];
		transform.SetSiblingIndex (0);
		scale = Random.Range (treasureType.minScale, treasureType.maxScale);
		collider.size *= scale;
		transform.localScale = new Vector3 (scale, scale, scale);
		// Speed grows with the cube of scale: scale 0.5 gives 37500. It is then multiplied by
		// treasurePieces.Count/100 clamped to 0.1–1, so 20 pieces bring it to 7500.
		speed = 300000 * scale * scale * scale;
		if (treasury != null) {
			speed *= Mathf.Clamp (treasury.treasurePieces.Count / 100.0f, 0.1f, 1);
		}
	}

	void Update () {
		if (treasury != null) {
			if (duration != -999) {
				duration += Time.deltaTime;
				if (duration > 1) {
					treasury.treasurePiecesCloseToGround.Add (this);
					// -999 marks the piece as registered, so it is added only once.
					duration = -999;
				}
			}
		} else {
			treasury = general.treasury;
		}
			if (sparkleAnimator != null) {
				// About one frame in a hundred restarts the Sparkle state; the Animator is looked
				// up again each frame until one is found.
				if (Random.value < 0.01) {
					sparkleAnimator.CrossFade ("Sparkle", 0.01f);
				}
			} else {
				sparkleAnimator = GetComponent<Animator> ();
			}
	}
}
