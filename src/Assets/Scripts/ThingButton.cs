/*
 * Drives one build-menu button for a ThingType. Awake caches the manager's General and ManageUI
 * plus the button's own Image and Button, and Init then assigns the type and its sprite. Every
 * enable, and every unpaused frame, re-checks whether the local player can afford one and greys
 * the button out when not. While general.isPaused is non-zero, hover and clicks do nothing, and a
 * click on an affordable type hands that type to manageUI.creatingThing.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class ThingButton : MonoBehaviour {
	public ThingType thingType;
	public GameObject imageObject;
	public Image image;
	public Button button;
	public Sprite buttonSprite;

	private GameObject manager;
	private General general;
	private ManageUI manageUI;

	void Awake(){
		manager = GameObject.FindGameObjectWithTag ("Manager");
		general = manager.GetComponent<General> ();
		manageUI = manager.GetComponent<ManageUI> ();
		image = imageObject.GetComponent<Image> ();
		button = gameObject.GetComponent<Button> ();
	}

	void OnEnable (){
		RefreshAvailability ();
	}

	public void Init(ThingType tthingType){
		thingType = tthingType;
		image.sprite = thingType.sprite;
		// The hint arrow goes on this button only for type id 2, and only while the local player
		// has never created that type and no load is in progress.
		if (IsFirstStoreHouseButton () > 0) {
			manageUI.ApplyHintArrow (gameObject);
		}
	}
	void Update(){
		if (general.isPaused != 0) {
			return;
		}
		// Hover test uses a square of side manageUI.buttonSize centred on the button, checked
		// against the mouse position; for example, size 64 at (300,200) spans x 268–332 and y
		// 168–232.
		if (new Rect (gameObject.transform.position.x - 0.5f * manageUI.buttonSize, gameObject.transform.position.y - 0.5f * manageUI.buttonSize, manageUI.buttonSize, manageUI.buttonSize).Contains (Input.mousePosition)) {
			manageUI.ShowToolTip(gameObject.transform.position.x - 0.5f * manageUI.buttonSize, gameObject.transform.position.y - 0.5f * manageUI.buttonSize, thingType.toolTip);
			gameObject.transform.localScale = new Vector3 (1.05f, 1.05f, 1.05f);
		} else {
			gameObject.transform.localScale = Vector3.one;
		}
		RefreshAvailability ();
	}
	public void CustomMouseEnter(){
	}
	public void RefreshAvailability(){
		// With no type, no players or no local player, the button keeps whatever state it had
		// before.
		if (thingType != null && general.players.Count > 0 && general.locallyControlledPlayer != null) {
			if (general.HasResourcesToBuy (general.locallyControlledPlayer, thingType, 1) == 1) {
				button.interactable = true;
				image.color = Color.white;
			} else {
				button.interactable = false;
				image.color = Color.gray;
			}
		}
	}

	public void Click(){
		if (general.isPaused != 0){
			return;
		}
		manageUI.HideHintArrow ();
		general.manageSound.PlaySound (general.manageSound.clickSound, -1f, 0);
		// The click sound and removal of the hint arrow happen even when the type is unaffordable;
		// only the selection depends on affordability.
		if (general.HasResourcesToBuy (general.locallyControlledPlayer, thingType, 1) == 1) {
			manageUI.SelectRemoveAllOrder ();
			manageUI.creatingThing.thingType = thingType;
		}
	}
	int IsFirstStoreHouseButton(){
		if (general.saving.loadingIsInProgress <= 0) {
			if (thingType.id == 2 && general.locallyControlledPlayer.thingsOfTypeCreatedEver [2] <= 0) {
				return 1;
			}
		}
		return 0;
	}
}
