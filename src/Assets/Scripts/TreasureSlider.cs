/*
 * Slider callbacks. ChangeSpeed and ChangeCap write the slider value into the treasury's
 * spawnSpeed or treasureCap and show it rounded to a whole number, for example 12.6 as 13.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class TreasureSlider : MonoBehaviour {
	public Treasury treasury;
	private Slider slider;
	public Text text;

	void Awake () {
		slider = GetComponent<Slider> ();	
	}
	public void ChangeSpeed(){
		treasury.spawnSpeed = slider.value;
		UpdateValue ();
	}
	public void ChangeCap(){
		treasury.treasureCap = slider.value;
		UpdateValue ();
	}
	void UpdateValue(){
		text.text = string.Empty+Mathf.RoundToInt(slider.value);
	}
}
