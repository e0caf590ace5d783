/*
 * Waits one frame, then sets the first child scrollbar's value to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarStartTop : MonoBehaviour {
	Scrollbar bar;
	
	public IEnumerator Start () {
		yield return null;
		bar = GetComponentInChildren<Scrollbar>();
		bar.value = 1.0f;
	}
	
}
