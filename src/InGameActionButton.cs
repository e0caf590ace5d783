/*
 * Drives one in-game action button whose icon, tooltip, price list and behaviour depend on an
 * integer action type. Init stores the type, the thing it acts on, the extra index and the owning
 * player, then picks sprite and tooltip text. CustomUpdate handles hover scaling and tooltip
 * display, and enables or greys the button from ManageUI checks. Click turns a press into an order
 * through General.AddOrderActionButton, or switches the shown button group. Init must run before
 * CustomUpdate or Click, since both switch on type and read owningThing, owningPlayer and prices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Lean.Pool;

public class InGameActionButton : MonoBehaviour
{
	public int type;
	public int furtherType;
	public GameObject imageObject;
	public Image image;
	public GameObject textObject;
	public GameObject textShadowObject;
	public Text textShadow;
	public Text textComponent;
	public Button button;
	public string toolTip;
	public Thing owningThing;
	public Player owningPlayer;
	/// <summary>
	/// Filled by ManageUI.GetPricesForActionButton in Init, and for repair again on each
	/// CustomUpdate; ManageContent.PricesString formats it into tooltips.
	/// </summary>
	public List<int> prices = new List<int>();
	
	/// <summary>
	/// This same component, fetched in Awake so it can be added to ManageUI's button list.
	/// </summary>
	InGameActionButton inGameActionButton;
	GameObject manager;
	General general;
	ManageUI manageUI;
	ManageContent manageContent;
	
	void Awake()
	{
		// Needs a scene object named "Manager" with a General component; if there is none, Find
		// returns null and the GetComponent call throws.
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		manageUI = general.manageUI;
		manageContent = general.manageContent;
		inGameActionButton = GetComponent<InGameActionButton>();
		
		textObject = transform.Find("Text").gameObject;
		textShadowObject = transform.Find("TextShadow").gameObject;
		
		textComponent = textObject.GetComponent<Text>();
		textShadow = textShadowObject.GetComponent<Text>();
		image = imageObject.GetComponent<Image>();
		button = GetComponent<Button>();
		
		// No thing is bound until Init supplies one.
		owningThing = null;
		
		manageUI.inGameActionButtons.Add(inGameActionButton);
	}

	/// <summary>
	/// ttype selects the action, towningThing is the thing acted on (null for player-wide actions),
	/// and tfurtherType is an extra index, such as the tech index for research.
	/// </summary>
	public void Init(int ttype, Thing towningThing, int tfurtherType)
	{
		type = ttype;
		owningThing = towningThing;
		furtherType = tfurtherType;
		// With no owning thing, the button acts for the locally controlled player; otherwise it
		// acts for the player who owns the thing.
		if (owningThing == null)
		{
			owningPlayer = general.locallyControlledPlayer;
		}
		else
		{
			owningPlayer = owningThing.player;
		}
		prices = null;
		prices = manageUI.GetPricesForActionButton(type, owningThing, furtherType);
		
		// Tooltip keys are read with the dictionary indexer, so a missing key throws
		// KeyNotFoundException.
		Dictionary<string, string> d = general.localizationManager.dictionary;
		
		// Types with no case here keep whatever sprite and toolTip they already had.
		switch (ttype)
		{	
			case 0:
				image.sprite = manageUI.backSprite;
				toolTip = d["other_back_to_basic_buttons"];
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS:
				image.sprite = manageUI.unloadSprite;
				toolTip = d["other_drop_carried_thing"];
				break;
				
			case 2:
				RefreshSelectCargoImage();
				toolTip = d["other_select_carried_thing"];
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_DROPEXTRALIVES:
				image.sprite = manageUI.unloadSprite;
				toolTip = d["other_drop_extra_lives"];
				toolTip += "\n" + manageContent.PricesString(prices);
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT:
				image.sprite = manageUI.deConstructSprite;
				toolTip = d["other_deconstruct_description"];
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_REPAIR:
				image.sprite = manageUI.repairSprite;
				// The repair tooltip is built by a helper because CustomUpdate rebuilds it
				// whenever the repair prices are recomputed.
				UpdateRepairPricesToolTip();
				break;
			
			case ConstantsAndTools.INGAMEACTIONS_UPGRADE:
				// Needs a non-null owningThing whose thingType has a non-null nextLevelThingType.
				image.sprite = owningThing.thingType.nextLevelThingType.sprite;
				toolTip = d["other_upgrade_to"] + ": " + owningThing.thingType.nextLevelThingType.name + "\n" + manageContent.PricesString(prices);
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_RESEARCHTECH:
				// furtherType indexes manageContent.techTypes; the tech name is shown both as the
				// label and as the first tooltip line.
				image.sprite = manageContent.techTypes[furtherType].sprite;
				textComponent.text = manageContent.techTypes[furtherType].name;
				toolTip = manageContent.techTypes[furtherType].name + "\n" + manageContent.techTypes[furtherType].description + "\n" + manageContent.PricesString(prices);
				break;
				
			case 8:
				image.sprite = manageUI.additionalBuildOptionsSprite;
				textComponent.text = string.Empty;
				// An empty tooltip makes CustomUpdate skip ShowToolTip on hover.
				toolTip = string.Empty;
				break;
				
			default:
				break;
		}
		
		// Runs after every case, so the shadow also copies any label text left over from earlier.
		textShadow.text = textComponent.text;
	}
	
	public void CustomUpdate()
	{	
		// While paused, hover scaling and enabled state are left frozen.
		if (general.isPaused != 0)
		{
			return;
		}
		
		// Hover test uses a square of side buttonSize centred on transform.position against
		// Input.mousePosition in screen pixels; e.g. size 64 at (200,100) covers x 168 to 232 and
		// y 68 to 132.
		if (new Rect(transform.position.x - 0.5f * manageUI.buttonSize, transform.position.y - 0.5f * manageUI.buttonSize, manageUI.buttonSize, manageUI.buttonSize).Contains(Input.mousePosition))
		{	
			if (toolTip != string.Empty)
			{
				// The tooltip is anchored at the button's lower-left corner.
				manageUI.ShowToolTip(transform.position.x - 0.5f * manageUI.buttonSize, transform.position.y - 0.5f * manageUI.buttonSize, toolTip);
			}
			transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
		}
		else
		{
			transform.localScale = Vector3.one;
		}
		
		// Each case enables the button with a white image when its ManageUI check returns 1, and
		// otherwise disables it and greys it; types with no case keep their current state.
		switch (type)
		{
			case ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS:
				if (manageUI.FirstSelectedTransportWithThing(owningPlayer) != null)
				{
					button.interactable = true;
					image.color = Color.white;
				}
				else
				{
					button.interactable = false;
					image.color = Color.gray;
				}
				break;
				
			case 2:
				// Refreshed here too because the thing may pick up or drop cargo while the button
				// is shown.
				RefreshSelectCargoImage();
				if (manageUI.CanSelectCargo(owningThing) == 1)
				{
					button.interactable = true;
					image.color = Color.white;
				}
				else
				{
					button.interactable = false;
					image.color = Color.gray;
				}
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_DROPEXTRALIVES:
				if (manageUI.CanDropExtraLives(owningThing) == 1)
				{
					button.interactable = true;
					image.color = Color.white;
				}
				else
				{
					button.interactable = false;
					image.color = Color.gray;
				}
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_REPAIR:
				// Repair prices can change while the button is visible, so they are recomputed on
				// each call, passing the Repair enum value as the type.
				prices = manageUI.GetPricesForActionButton((int)InGameActionButtonType.Repair, owningThing, furtherType);
				UpdateRepairPricesToolTip();
				if (manageUI.CanRepair(owningThing) == 1)
				{
					button.interactable = true;
					image.color = Color.white;
				}
				else
				{
					button.interactable = false;
					image.color = Color.gray;
				}
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_UPGRADE:
				if (manageUI.CanUpgrade(owningThing, owningPlayer) == 1)
				{
					button.interactable = true;
					image.color = Color.white;
				}
				else
				{
					button.interactable = false;
					image.color = Color.gray;
				}
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_RESEARCHTECH:
				if (manageUI.CanResearch(furtherType, owningPlayer) == 1)
				{
					button.interactable = true;
					image.color = Color.white;
				}
				else
				{
					button.interactable = false;
					image.color = Color.gray;
				}
				break;
				
			case 8:
				button.interactable = true;
				image.color = Color.white;
				break;
		}
		
	}
	
	public void Click()
	{
		// Paused clicks do nothing; when not paused, the click sound plays even if the action
		// below is then refused.
		if (general.isPaused != 0)
		{
			return;
		}
		
		general.manageSound.PlaySound(general.manageSound.clickSound, -1, 0);
		
		switch(type)
		{
			case 0: //back
				manageUI.SwitchToButtonsGroup((int)ButtonsGroup.Basic, null, 0);
				manageUI.SelectRemoveAllOrder();
				break;
			
			case ConstantsAndTools.INGAMEACTIONS_LOADORUNLOADORANYEVENTS: //unload
				// Unload targets the first selected transport carrying something, and passes its
				// permaId to the order.
				Thing transport = manageUI.FirstSelectedTransportWithThing(owningPlayer);
				if (transport != null)
				{
					general.AddOrderActionButton(type, transport.permaId, owningThing, owningPlayer);
				}
				break;
				
			case 2: //select
				if (manageUI.CanSelectCargo(owningThing) == 1)
				{
					general.AddOrderActionButton(type, 0, owningThing, owningPlayer);
				}
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_DROPEXTRALIVES:
				// After the manager check, every thing in owningThing's circle is scanned; the
				// order is sent only if at least one of them has extraLives above zero.
				if (manageUI.CanDropExtraLives(owningThing) <= 0)
				{
					break;
				}
				int l;
				int results = 0;
				for (l = 0; l < owningThing.circle.things.Count; l++)
				{
					transport = owningThing.circle.things[l];
					if (transport.extraLives > 0)
					{
						results = 1;
					}
				}
				if (results == 1)
				{
					general.AddOrderActionButton(type, 0, owningThing, owningPlayer);
				}
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT:
				general.AddOrderActionButton(type, 0, owningThing, owningPlayer);
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_REPAIR:
				general.AddOrderActionButton(type, 0, owningThing, owningPlayer);
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_UPGRADE:
				// A null owningThing is only logged; execution continues and CanUpgrade receives
				// null.
				if (owningThing == null)
				{
					Debug.LogError("Owningthing null");
				}
				if (manageUI.CanUpgrade(owningThing, owningPlayer) == 1)
				{
					// The deselect runs before the order is added, and only when the target level
					// has no level after it.
					if (owningThing.thingType.nextLevelThingType.nextLevelThingType == null)
					{
						manageUI.SelectRemoveOneWithoutSendingOrder(owningThing, 1); //weil es mit dem Upgrade auf dem End Level ist, auf dem es nicht mehr upgradebar ist
					}
					general.AddOrderActionButton(type, 0, owningThing, owningPlayer);
				}
				break;
				
			case ConstantsAndTools.INGAMEACTIONS_RESEARCHTECH: //research, furtherType ist der laufende Index des Techs
				if (manageUI.CanResearch(furtherType, owningPlayer) == 1)
				{
					general.AddOrderActionButton(type, furtherType, owningThing, owningPlayer);
					general.manageSound.PlaySound(general.manageSound.techResearched, -1, 0);
				}
				// The technologies group is shown again for owningThing whether or not research
				// started.
				manageUI.SwitchToButtonsGroup((int)ButtonsGroup.Technologies, owningThing, 1);
				break;
			
			case 8: //mehr technologien anzeigen
				manageUI.SwitchToButtonsGroup((int)ButtonsGroup.Technologies, null, 0);
				break;
		}
	}
	
	/// <summary>
	/// Shows the carried thing's sprite if there is one, otherwise the thing's own sprite; a null
	/// thing clears the image.
	/// </summary>
	void RefreshSelectCargoImage()
	{
		if (owningThing == null)
		{
			image.sprite = null;
			return;
		}
		
		if (owningThing.transportingThing == null)
		{
			image.sprite = owningThing.spriteRenderer.sprite;
		}
		else
		{
			image.sprite = owningThing.transportingThing.spriteRenderer.sprite;
		}
	}
	
	/// <summary>
	/// The price line is appended only when PricesString returns a non-empty string, so free
	/// repairs show just the description.
	/// </summary>
	void UpdateRepairPricesToolTip()
	{
		toolTip = general.localizationManager.dictionary["other_repair_description"];
		string s = manageContent.PricesString(prices);
		if (s != string.Empty)
		{
			toolTip += "\n" + s;
		}
	}
}
