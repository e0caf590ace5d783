/*
 * Grows a halo with the number of treasure pieces that have settled near the ground, easing its
 * scale each frame toward a target derived from treasury.treasurePiecesCloseToGround. While the
 * treasury is unavailable, each frame retries fetching it from general.
 */
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class TreasureHalo : MonoBehaviour {
	[HideInInspector] public GameObject manager;
	[HideInInspector] public General general;
	[HideInInspector] public ManageUI manageUI;
	[HideInInspector] public Treasury treasury;
	public float scale;
	public float targetScale;

	void Awake () {
		manager = GameObject.Find ("Manager");
		general = manager.GetComponent<General> ();
		manageUI = general.manageUI;
		treasury = general.treasury;
	}

	void Update () {
		if (treasury != null) {
			if (treasury.treasurePiecesCloseToGround.Count > 10) {
				// For example, 35 pieces give 35/70 = 0.5, and the cap of 3 is reached at 210
				// pieces. Scale then closes a tenth of the remaining gap each frame, while 10 or
				// fewer pieces snap the halo to near zero.
				targetScale = Mathf.Clamp (treasury.treasurePiecesCloseToGround.Count / 70.0f, 0.000001f, 3);
				scale += (targetScale - scale) / 10;
			} else {
				targetScale = 0.0001f;
				scale = targetScale;
			}
			transform.localScale = new Vector3 (scale, scale, 1);
		} else {
			treasury = general.treasury;
		}
	}
}
