/*
 * Shows a tooltip for a UI element once the mouse has rested over it long enough, and can replace
 * the tooltip text from the localization dictionary on enable. Update adds general.dTime to a
 * running total while the mouse is inside the element's rect, centred on its position. Once the
 * total reaches 100 it calls manageUI.ShowToolTip, and the total resets to zero when the mouse
 * leaves.
 */
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class ToolTipShower : MonoBehaviour {
	private GameObject manager;
	private General general;
	private ManageUI manageUI;
	private RectTransform rectTransform;

	public string tipText;
	public string localizedKey;
	private float mouseOverDuration;

	void Awake(){
		manager = GameObject.Find ("Manager");
		general = manager.GetComponent<General> ();
		manageUI = manager.GetComponent<ManageUI> ();
		rectTransform = gameObject.GetComponent<RectTransform> ();
		mouseOverDuration = 0;
	}

	void Update(){
		// An empty tipText turns hover tracking off entirely.
		if (tipText != string.Empty) {
			if (new Rect (gameObject.transform.position.x - 0.5f*rectTransform.rect.width, gameObject.transform.position.y - 0.5f*rectTransform.rect.height, rectTransform.rect.width, rectTransform.rect.height).Contains (Input.mousePosition)) {
				mouseOverDuration += general.dTime;
				if (mouseOverDuration >= 100) {
					manageUI.ShowToolTip (gameObject.transform.position.x - 0.5f * rectTransform.rect.width, gameObject.transform.position.y - 0.5f * rectTransform.rect.height, tipText);
				}
			} else {
				mouseOverDuration = 0;
			}
		}
	}
	void OnEnable (){
		UpdateFromDictionary (); 
	}
	public void UpdateFromDictionary(){
		if (localizedKey != string.Empty) {
			if (general != null && general.localizationManager != null) {
				// A missing key only logs a warning and keeps the current tipText; if general or
				// its localization manager is not ready yet, nothing changes.
				if (!general.localizationManager.dictionary.ContainsKey (localizedKey)) {
					Debug.LogWarning ("Localizedtext: key not found: "+localizedKey+". Text: " + tipText);
				} else {
					tipText = general.localizationManager.dictionary [localizedKey];
				}
			}
		}
	}
}
