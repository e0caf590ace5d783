/*
 * Shows a text bubble above a target object. Init puts the same text on the main label and both
 * shadow labels, optionally plays a sound, and sets a lifetime. Update counts that lifetime down
 * with general.dTime and follows the target. DestroyDetailed removes the bubble from the UI
 * manager's list and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBubble : MonoBehaviour {
	GameObject manager;
	public General general;
	public ManageSound manageSound;

	public Text text;
	public Text textShadow1;
	public Text textShadow2;

	float duration;
	public GameObject targetObject;

	float minDuration;
	float maxDuration;
	
	void Awake () {
		manager = GameObject.FindGameObjectWithTag("Manager");
		general = manager.GetComponent<General>();
		manageSound = general.manageSound;

		text = transform.Find("Text").gameObject.GetComponent<Text>();
		textShadow1 = transform.Find("TextShadow1").gameObject.GetComponent<Text>();
		textShadow2 = transform.Find("TextShadow2").gameObject.GetComponent<Text>();

		duration = 5f;
		minDuration = 4;
		maxDuration = 14;
	}
	
	void Update () {

		duration -= general.dTime;
		if(duration <= 0 || targetObject == null){
			DestroyDetailed();
		}else{
			transform.position = new Vector3(targetObject.transform.position.x, targetObject.transform.position.y + 0.9f, transform.position.z);
		}
		
	}
	
	public void Init(string ttext, GameObject ttargetObject, float durationMultiplier){
		if(general.soundSetting > 0 && general.loadSounds > 0){
			manageSound.PlaySoundOnScreen(manageSound.textBubbleSound, manageSound.textBubbleSound.volume, 0, 0);
		}
		
		text.text = ttext;
		textShadow1.text = ttext;
		textShadow2.text = ttext;
		
		targetObject = ttargetObject;
		// The text length is divided by 6 and clamped to 4–14 seconds, then scaled. A 12-character
		// text gives 2, raised to 4; a 120-character text gives 20, cut to 14.
		duration = Mathf.Clamp(ttext.Length / 6f, minDuration, maxDuration) * durationMultiplier;
	}
	
	public void DestroyDetailed(){
		general.manageUI.textBubbles.Remove(gameObject.GetComponent<TextBubble>());
		Object.Destroy(gameObject);
	}
}
