using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class TreasureHalo : MonoBehaviour {
	[HideInInspector] public GameObject manager;
	[HideInInspector] public General general;
	[HideInInspector] public ManageUI manageUI;
	[HideInInspector] public Treasury treasury;
	public float s;
	public float targetS;

	void Awake () {
		manager = GameObject.Find ("Manager");
		general = manager.GetComponent<General> ();
		manageUI = general.manageUI;
		treasury = general.treasury;
	}

	void Update () {
		if (treasury != null) {
			if (treasury.treasurePiecesCloseToGround.Count > 10) {
				targetS = Mathf.Clamp (treasury.treasurePiecesCloseToGround.Count / 70.0f, 0.000001f, 3);
				s += (targetS - s) / 10;
			} else {
				targetS = 0.0001f;
				s = targetS;
			}
			transform.localScale = new Vector3 (s, s, 1);
		} else {
			treasury = general.treasury;
		}
	}
}
