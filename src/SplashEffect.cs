/*
 * Plays a splash-damage effect. Init sizes an expanding circle child from the splash radius and
 * starts the top sprite animation. Update then grows the circle on each unpaused tick and removes
 * the whole object once level time passes the last frame of the splash animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplashEffect : MonoBehaviour {
	float scale;
	float targetScale;
	GameObject manager;
	General general;
	ManageContent manageContent;
	int timeForDestruction;
	GameObject explosionSplashObject;
	SpriteRenderer explosionSplashRenderer;
	ManualAnimation explosionSplashManualAnimation;
	public SpriteRenderer spriteRenderer;
	public List<Sprite> sprites = new List<Sprite>();
	public List<int> frameEndTimes = new List<int>();
	GameObject explosionCircle;
	
	void	Awake () {
		manager = GameObject.FindGameObjectWithTag("Manager");
		general = manager.GetComponent<General>();
		manageContent = general.manageContent;
		explosionSplashObject = transform.Find("ExplosionTop").gameObject;
		explosionSplashRenderer = explosionSplashObject.GetComponent<SpriteRenderer>();
		explosionSplashManualAnimation = explosionSplashObject.GetComponent<ManualAnimation>();
		explosionCircle = transform.Find("ExplosionCircle").gameObject;
		// Negative until Init runs, so Update's positive check never destroys an uninitialised
		// object.
		timeForDestruction = -999;
	}
	
	public void	Init (ThingType tthingType) {
		// E.g. splashRadius 2000 gives 2000.25 / 10 / 1000, about 0.2, and the circle starts at a
		// tenth of that.
		targetScale = (tthingType.splashRadius + 0.25f) / 10 / 1000;
		scale = targetScale / 10;
		timeForDestruction = general.levelDuration + manageContent.explosionSplashFrameEndTimes[manageContent.explosionSplashFrameEndTimes.Count - 1];
		if (explosionSplashManualAnimation == null)
			Debug.Log("explosionSplashManualAnimation null");
		if (manageContent.explosionSplash == null)
			Debug.Log("manageContent.explosionSplash null");
		if (manageContent.explosionSplashFrameEndTimes == null)
			Debug.Log("manageContent.explosionSplashFrameEndTimes null");
		explosionSplashManualAnimation.Init(explosionSplashRenderer, manageContent.explosionSplashSmall, manageContent.explosionSplashSmallFrameEndTimes, 0, 1);
		// Lower positions draw in front: y = 2.3 gives order -23.
		explosionSplashRenderer.sortingOrder = -Mathf.RoundToInt(10 * transform.position.y);
	}
	
	void Update () {
		if (general.isPaused != 0)
			return;
		
		if (timeForDestruction > 0 && general.levelDuration > timeForDestruction)
			Destroy(gameObject);
		
		// Closes 15 * dTime / 1000 of the remaining gap, e.g. 0.24 of it when dTime is 16.
		scale += (targetScale - scale) * general.dTime * 15 / 1000; 
		scale = Mathf.Min(scale, targetScale);
		
		// Past 95% of the target the circle child is destroyed rather than scaled further.
		if (scale >= (0.95f * targetScale))
			Destroy(explosionCircle);
		else
			explosionCircle.transform.localScale = new Vector3(scale, scale, scale);
	}
}
