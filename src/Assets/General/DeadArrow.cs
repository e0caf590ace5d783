using UnityEngine;

public class DeadArrow : MonoBehaviour
{
	public Circle circle;
	public ThingType thingType;
	public int timeLeft;
	public int duration;
	SpriteRenderer spriteRenderer;
	General general;

	void Awake () {
		general = GameObject.FindGameObjectWithTag ("Manager").GetComponent<General> ();
		spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	public void Init (int xx, int yy, Circle tcircle, Quaternion rotation, ThingType tthingType) {
		circle = tcircle;
		thingType = tthingType;
		transform.rotation = rotation;
		duration = Mathf.Max (1, thingType.arrowFadeoutDuration * 100);
		timeLeft = duration;
		spriteRenderer.sprite = thingType.arrowSprite;
		spriteRenderer.sortingLayerName = "Ground";
		spriteRenderer.sortingOrder = -Mathf.RoundToInt (100 * transform.position.y);
		spriteRenderer.enabled = circle.isVisible > 0;
	}

	void Update () {
		timeLeft -= general.dTime;
		if (timeLeft <= 0) {
			Destroy (gameObject);
			return;
		}
		spriteRenderer.enabled = circle.isVisible > 0;
		spriteRenderer.color = new Color (1f, 1f, 1f, (float)timeLeft / duration);
	}
}
