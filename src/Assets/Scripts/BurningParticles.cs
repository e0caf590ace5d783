/*
 * Builds a frame timing list for the child FlameSprite animation, one entry per sprite at steps of
 * 8 (8, 16, 24 and so on), and passes it to Init on wake.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurningParticles : MonoBehaviour {

	private ManualAnimation manualAnimation;

	// Use this for initialization
	void Awake () {
		manualAnimation = transform.Find ("FlameSprite").GetComponent<ManualAnimation> ();
		List<int> list = new List<int> ();
		int step = 8;
		list.Add (step);

		for (int i = 1; i < manualAnimation.sprites.Count; i++) {
			list.Add (list [i - 1] + step);
		}
		manualAnimation.Init (manualAnimation.spriteRenderer, manualAnimation.sprites, list, 1, 0);
	}
}
