/*
 * Renders one line of a unit's stats panel. Init stores a Thing and a row type code, and Refresh,
 * rerun every frame, builds a rich-text description and an optional icon for that code. A row
 * whose description comes out empty destroys its own object, so an unset type or a stat that does
 * not apply removes the row. Multi-line text grows the row's height and forces the parent vertical
 * layout to rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatsRow : MonoBehaviour {
	public Image image;
	public Text text;
	private string tipText;
	private float mouseOverDuration;
	private RectTransform rectTransform;
	
	public Thing thing;
	public int type;

	private GameObject manager;
	private General general;
	private ManageUI manageUI;
	private ManageContent manageContent;

	/// <summary>
	/// Finds the manager by object name and the Image and Text children by child name; a missing
	/// child throws on GetComponent before the null warnings are reached.
	/// </summary>
	void Awake () {
		manager = GameObject.Find("Manager");
		general = manager.GetComponent<General>();
		manageUI = manager.GetComponent<ManageUI>();
		manageContent = general.manageContent;
		tipText = string.Empty;
		mouseOverDuration = 0.0f;
		
		image = transform.Find("Image").GetComponent<Image>();
		rectTransform = GetComponent<RectTransform>();
		if (image == null)
			Debug.LogWarning("Image null!");
		
		text = transform.Find("Text").GetComponent<Text>();
		if (text == null)
			Debug.LogWarning("Text null!");

		// No case matches -1, so a Refresh before Init gives an empty description and removes the
		// row.
		type = -1;
	}
	
	/// <summary>
	/// Rebuilding every frame keeps values such as hp, xp and timers current.
	/// </summary>
	void Update () {
		Refresh();
	}
	
	public void Init (Thing thing, int type) {
		this.thing = thing;
		this.type = type;
		Refresh();
	}
	
	public void Refresh () {
		string desc = string.Empty;
		// Most numbers below are stored in thousandths: 1000 means one unit, one second or 100%.
		transform.localScale = Vector3.one;
		Sprite sprite = null;
		
		// Indexing a key that is missing from the localization dictionary throws
		// KeyNotFoundException.
		Dictionary<string, string>	dictionary = general.localizationManager.dictionary;
		
		switch(type) {
		case 0:
			if (thing.thingType.altarType > -1) {
				desc = thing.thingType.description;
			}
			break;
		case 1:
			if (thing.thingType.canBeAttacked == 1) {
				// E.g. hp 45200 of hpMax 80000 shows 45 / 80.
				desc = string.Empty + Mathf.RoundToInt(thing.hp / 1000f) + " / " + Mathf.RoundToInt(thing.hpMax / 1000f);
				sprite = manageContent.iconHp;
				// A freezeFactor of 700 is shown as (1000 - 700) / 10 = 30%.
				if (thing.thingType.canBeAttacked == 1 && thing.freezeDuration > 0)
					desc += "<color=#6bbeee>, " + dictionary["stats_ongoing_frozen"] + ": " + Mathf.Round((1000 - thing.freezeFactor) / 10) + "%</color>";
				if (thing.thingType.canBeAttacked == 1 && thing.poisonDuration > 0)
					desc += "<color=#ff6c6c>, " + dictionary["stats_ongoing_poisoned"] + ": -" + thing.poisonDps / 1000f + "</color>";
				if (thing.thingType.canBeAttacked == 1 && thing.burnDuration > 0)
					desc += "<color=#ff6c6c>, " + dictionary["stats_ongoing_burning"] + ": -" + thing.burnDps / 1000f + "</color>";
				// The type's value decides whether to show the text, but the remaining delay shown
				// is read from the Thing.
				if (thing.thingType.canBeAttacked == 1 && thing.thingType.unSpawnDelay > 0)
					desc += "<color=#ff6c6c>, " + dictionary["stats_degrades_in_seconds"] + " " + Mathf.RoundToInt(thing.unSpawnDelay / 1000f) + " " + dictionary["stats_second_time_unit"] + "</color>";
			}
			break;
		case 2:
			if (thing.thingType.canAttack == 1) {
				sprite = manageContent.iconDamage;
				desc += thing.thingType.damage / 1000f;
				// A bonus is shown only when the Thing's damage differs from its type's base by at
				// least one whole unit.
				if (Mathf.Abs(thing.damage - thing.thingType.damage) / 1000 >= 1)
					desc += " <color=#7fcf20>+" + (thing.damage - thing.thingType.damage) / 1000 + "</color>";
				if (thing.thingType.poisonDuration > 0)
					desc += "<color=#7fcf20> +" + thing.thingType.poisonDps / 1000f + " " + dictionary["stats_poison_damage"] + " (" + thing.thingType.poisonDuration / 1000 + " " + dictionary["stats_second_time_unit"] + ")</color>";
				if (thing.thingType.targetSleepDuration > 0)
					desc += "<color=#7fcf20> + " + dictionary["stats_target_falls_asleep_for"] + " " + thing.thingType.targetSleepDuration / 1000 + " " + dictionary["stats_second_time_unit"] + "</color>";
				if (thing.thingType.burnDuration > 0)
					desc += "<color=#7fcf20> +" + dictionary["stats_burning_damage"] + ": " + thing.thingType.burnDps / 1000f + " (for " + thing.thingType.burnDuration / 1000 + " " + dictionary["stats_second_time_unit"] +")</color>";
				if (thing.thingType.freezeDuration > 0)
					desc += "<color=#6bbeee> +" + dictionary["stats_freezing"] + ": " + Mathf.Round((1000 - thing.thingType.freezeFactor) / 10) + "% " + dictionary["stats_slow_down"] + " " + thing.thingType.freezeDuration / 1000 + " " + dictionary["stats_second_time_unit"] + "</color>";
				if (thing.thingType.lifeStealFactor > 0)
					desc += "<color=#7fcf20> +" + dictionary["stats_lifesteal"] + ": " + Mathf.Round(thing.thingType.lifeStealFactor / 10) + "%</color>";
				if (thing.thingType.stealFactor > 0)
					desc += "<color=#7fcf20> +" + dictionary["stats_bonus_resources_from_kills"] + "</color>";
			}
			break;
		case 3:
			if (thing.thingType.canBeAttacked == 1 && thing.armor != 0) {
				// E.g. a damageTakeFactor of 800 shows as 20% protection.
				desc = string.Empty + thing.armor + " <color=#cccccc>(" + ((1000 - thing.damageTakeFactor) / 10) + "% " + dictionary["stats_protection"] + ")</color>" ;
				sprite = manageContent.iconArmor;
			}
			break;
		case 4:
			if (thing.thingType.isHarvestable == 1) {
				sprite = thing.thingType.resourceType.icon;
				desc = thing.resourceAmountTotal + " " + thing.thingType.resourceType.name;
			}
			break;
		case 5:
			// Only types that have a next level show an xp row.
			if (thing.thingType.nextLevelThingType != null) {
				sprite = manageContent.iconXp;
				// Below half the needed xp the values are rounded; from half onward they are shown
				// in green.
				if (thing.xp < thing.xpMax / 2)
					desc = string.Empty + Mathf.RoundToInt(thing.xp / 1000f) + " / " + Mathf.RoundToInt(thing.xpMax / 1000f);
				else
					desc = "<color=#7fcf20>" + (thing.xp / 1000) + " / " + (thing.xpMax / 1000) + "</color>";
				desc += " " + dictionary["stats_next_level"] + ": " + thing.thingType.nextLevelThingType.name;
				if (thing.thingType.nextLevelThingType.levelupImprovementText != string.Empty)
					desc += " <color=#7fcf20>(" + thing.thingType.nextLevelThingType.levelupImprovementText + ")</color>";
			}
			break;
		case 102:
			if (thing.thingType.isDropOff == 1) {
				desc = dictionary["other_can_bring_resources_here"];
				// Above 1000 is a bonus and below 1000 is a waste. For example, 1250 shows 25% and
				// 800 shows -20%, with the sign coming from the subtraction; exactly 1000 adds
				// nothing.
				if (thing.thingType.dropOffMultiplier > 1000)
					desc += " <color=#7fcf20>" + dictionary["stats_bonus_resources"] + ": " + Mathf.RoundToInt((thing.thingType.dropOffMultiplier - 1000) / 10) + "%</color>";
				if (thing.thingType.dropOffMultiplier < 1000)
					desc += " <color=#ff6c6c>" + dictionary["stats_resource_waste"] + ": " + Mathf.RoundToInt((thing.thingType.dropOffMultiplier - 1000) / 10) + "%</color>";
			}
			break;
		case 103:
			if (thing.thingType.isWorker == 1) {
				desc = dictionary["stats_gathers_resources"];
				if (thing.thingType.workerProfitMultiplier > 1000)
					desc += " <color=#7fcf20>" + dictionary["stats_bonus_resources"] + ": " + Mathf.RoundToInt((thing.thingType.workerProfitMultiplier - 1000) / 10) + "%</color>";
				if (thing.thingType.workerProfitMultiplier < 1000)
					desc += " <color=#ff6c6c>" + dictionary["stats_resource_waste"] + ": " + Mathf.RoundToInt((thing.thingType.workerProfitMultiplier - 1000) / 10) + "%</color>";
			}
			break;
		case 104:
			if (thing.thingType.circleRegenFactor != 1000) {
			// E.g. a circleRegenFactor of 1200 shows 20%.
			desc = "<color=#7fcf20>" + dictionary["stats_circle_friends_heal_faster1"] + " " + Mathf.Round((thing.thingType.circleRegenFactor - 1000) / 10) + "% " + dictionary["stats_circle_friends_heal_faster2"] +  "</color>";
				sprite = manageContent.iconAbility;
			}
			break;
		case 105:
			if (thing.thingType.circleCoolDownFactor != 1000) {
				// Here lower is better: a circleCoolDownFactor of 900 shows 10%.
				desc = "<color=#7fcf20>" + dictionary["stats_circle_friends_attack_faster1"] + " " + Mathf.Round((1000 - thing.thingType.circleCoolDownFactor) / 10) + "% " +  dictionary["stats_circle_friends_attack_faster2"] + "</color>";
				sprite = manageContent.iconAbility;
			}
			break;
		// Cases 106 to 109 share one rule: a factor below 1000 is shown as resistance, e.g. 750
		// gives 25 %. Each appends to a still-empty description.
		case 106:
			if (thing.thingType.canBeAttacked == 1 && thing.thingType.beingKnockbackedFactor != 1000)
				desc += "<color=#7fcf20>" + ((1000 - thing.thingType.beingKnockbackedFactor) / 10) + " % " + dictionary["stats_knockback_resistance"] + "</color> ";
			break;
		case 107:
			if (thing.thingType.canBeAttacked == 1 && thing.thingType.freezeAplicabilityFactor != 1000)
				desc += "<color=#7fcf20>" + ((1000 - thing.thingType.freezeAplicabilityFactor) / 10) + " % " + dictionary["stats_freeze_resistance"] + "</color> ";
			break;
		case 108:
			if (thing.thingType.canBeAttacked == 1 && thing.thingType.fireDamageFactor != 1000)
				desc += "<color=#7fcf20>" + ((1000 - thing.thingType.fireDamageFactor) / 10) + " % " + dictionary["stats_fire_resistance"] + "</color> ";
			break;
		case 109:
			if (thing.thingType.canBeAttacked == 1 && thing.thingType.poisonDamageFactor != 1000)
				desc += "<color=#7fcf20>" + ((1000 - thing.thingType.poisonDamageFactor) / 10) + " % " + dictionary["stats_poison_resistance"] + "</color> ";
			break;
		case 110:
			if (thing.thingType.canBeAttacked == 1 && thing.extraLives > 0) {
				desc = "<color=#55ffc6>" + dictionary["stats_extra_lives"] + ": " + thing.extraLives + "</color>";
				sprite = manageContent.iconExtraLife;
			}
			break;
		case 111:
			// Walls are left out of the cannot-be-healed note.
			if (thing.thingType.canBeAttacked == 1 && thing.thingType.canBeHealed <= 0 && thing.thingType.isWall == 0)
				desc = "<color=#ff6c6c>" + dictionary["stats_cant_be_healed"] + "</color>";
			break;
		case 112:
			// Shown only while the sleep end time lies ahead of the current level time.
			if (thing.thingType.canBeAttacked == 1 && thing.sleepingUntil > general.levelDuration) {
				// Things marked as initially asleep show the until-awakened text instead of a
				// seconds countdown.
				if (thing.sleepingInitially == 1)
					desc = "<color=#ff6c6c>, " + dictionary["stats_sleeping_until_awaken"] + "</color>";
				else
					desc = "<color=#ff6c6c>, " + dictionary["stats_sleeping_for"] + " " + Mathf.CeilToInt(Mathf.FloorToInt((thing.sleepingUntil - general.levelDuration) / 1000)) + " " + dictionary["stats_second_time_unit"] + "</color>";
			}
			break;
		case 113:
			// An empty traits string leaves the description empty, so the row is removed.
			string traitsString = thing.GetTraitsString();
			if (traitsString != string.Empty)
				desc = "<color=#cccccc>" + dictionary["stats_personal"] + ":" + traitsString + "</color>";
			break;
		}
		
		// With no sprite, the image keeps whatever sprite and colour it already had.
		if (sprite != null) {
			image.sprite = sprite;
			image.color = Color.white;
		}
		
		// Destroy takes effect only at the end of the frame, so the rest of this method still runs
		// on the removed row.
		if (desc == string.Empty)
			Remove();
		
		text.text = desc;
		
		int lineCount = text.cachedTextGenerator.lineCount;
		if (lineCount > 1) {
			// Height is 17.47 per line, e.g. three lines give 52.41; the width is kept.
			rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, lineCount * 17.47f);
			VerticalLayoutGroup verticalLayoutGroup = transform.parent.GetComponent<VerticalLayoutGroup>();
			if (verticalLayoutGroup != null) {
				// Toggling the group off and on makes it lay its children out again with the new
				// height.
				verticalLayoutGroup.enabled = false;
				verticalLayoutGroup.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Destroys this row's object; Refresh calls it when it produces no text.
	/// </summary>
	void Remove () {
		Destroy(gameObject);
	}
}
