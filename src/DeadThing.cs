using UnityEngine;

public class DeadThing : MonoBehaviour
{
	public int xx;
	public int yy;
	public Circle circle;
	public ThingType thingType;
	public int timeLeft;
	public int duration;
	public int fadeDuration;
	SpriteRenderer spriteRenderer;
	General general;

	void Awake() {
		general = GameObject.FindGameObjectWithTag("Manager").GetComponent<General>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		duration = 20000;
		fadeDuration = 5000;
	}

	public void Init(int txx, int tyy, Circle tcircle, ThingType tthingType, Thing killingThing) {
		xx = txx;
		yy = tyy;
		circle = tcircle;
		thingType = tthingType;
		timeLeft = duration;

		float fallAngle = -90f;
		if(killingThing != null && killingThing.currentPos.x > xx) {
			fallAngle = 90f;
		}
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, fallAngle));

		spriteRenderer.sprite = thingType.sprite;
		if(thingType.spriteWater != null && circle.terrainType.isWater == 1) {
			spriteRenderer.sprite = thingType.spriteWater;
		}
		spriteRenderer.color = Color.gray;
		spriteRenderer.sortingLayerName = "Ground";
		spriteRenderer.sortingOrder = -Mathf.RoundToInt(100 * (transform.position.y + thingType.sortingOrderOffSet));

		if(circle.isVisible > 0) {
			ShowVisual();
		} else {
			HideVisual();
		}
	}

	public void ShowVisual() {
		spriteRenderer.enabled = true;
	}

	public void HideVisual() {
		spriteRenderer.enabled = false;
	}

	public void CustomUpdate() {
		timeLeft -= general.dTime;
		if(timeLeft <= 0) {
			Remove();
			return;
		}
		if(timeLeft < fadeDuration) {
			Color c = Color.gray;
			spriteRenderer.color = new Color(c.r, c.g, c.b, (float)timeLeft / fadeDuration);
		}
	}

	void Remove() {
		general.deadThings.Remove(this);
		circle.deadThings.Remove(this);
		Destroy(gameObject);
	}
}
