/*
 * Animates a spawned sprite that rises with a small random sideways drift, grows from a tenth of
 * its size to full size, fades out, and destroys itself after a random five to seven seconds.
 */
using UnityEngine;

public class SleepingZ : MonoBehaviour {
	float duration;
	float durationMax;
	float scaleFactor;
	float scaleFactorChange;
	Vector3 initialScale;
	float alpha;
	SpriteRenderer spriteRenderer;
	float hspeed;
	
	void	Awake () {
		durationMax = Random.Range(5.0f, 7.0f);
		duration = durationMax;
		scaleFactor = 0.1f;
		// Growth rate that takes the scale from 0.1 to 1 in exactly the lifetime, e.g. 0.9 / 5 =
		// 0.18 per second.
		scaleFactorChange = (1.0f - scaleFactor) / durationMax;
		initialScale = transform.localScale;
		transform.localScale = initialScale * scaleFactor;
		alpha = 1.0f;
		spriteRenderer = GetComponent<SpriteRenderer>();
		hspeed = Random.Range(-0.0005f, 0.0005f);
	}
	
	void Update () {
		alpha = Mathf.Max(0.01f, alpha - Time.deltaTime * 1.0f / durationMax);
		spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
		transform.Translate(new Vector3(hspeed, 0.003f, 0.0f));
		duration -= Time.deltaTime;
		scaleFactor = Mathf.Clamp(scaleFactor + scaleFactorChange * Time.deltaTime, 0.0f, 1.0f);
		transform.localScale = initialScale * scaleFactor;
		if (duration <= 0.0f)
			Destroy(gameObject);
	}
}
