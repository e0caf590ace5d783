/*
 * Builds the game's technology definitions and connects them to the rest of the content.
 * CreateTechTypes adds 23 new TechType entries and fills in their names, icons, resource prices,
 * bonuses, unlock chains and localized descriptions. UpdateTechTexts later rebuilds the names and
 * descriptions from the current localization dictionary. AddApplicableTechsToThingTypes then
 * matches each tech to the thing types it affects. AddThingTypeSetToTerrain records which thing
 * types can appear on a terrain. All of them work on the shared techTypes, thingTypes,
 * terrainTypes and localizationManager state, so resourceTypes and the dictionary must be loaded
 * before CreateTechTypes runs.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ManageContent : MonoBehaviour
{
	/// <summary>
	/// Appends the 23 techs to techTypes and fills them in by fixed indexes 0 to 22. Those indexes
	/// only reach the new entries if techTypes is empty when this is called. The five-level chains
	/// are melee damage (0-4), ranged damage (5-9), offensive mindset for every attacker (10-12),
	/// melee armor (13-17) and ranged armor (18-22).
	/// </summary>
	void CreateTechTypes ()
	{

	#region CREATE TECHTYPES

		// Every description below reads this dictionary with the indexer, so a missing
		// localization key throws KeyNotFoundException and stops tech creation partway.
		Dictionary<string, string> dict = localizationManager.dictionary;
		//create 23 new (!) techtypes (so techtypes after this are generated completely new and DONT point to previous techtypes (no problem eg if researching on a server and clients dont have these techs nesesarily)
		for (int i=0; i<23; i++){
			// Each entry starts as a placeholder named "Secret Technology" and keeps that name
			// only if nothing below overwrites it.
			techTypes.Add(new TechType(i, "Secret Technology", "", null, -1, -1, 0, 1000, 1000, 1000, 1000, 1000, 1000, 0f));

			// Gives the price list one zero slot per resource type, so the prices[ResourceType.X]
			// writes below are in range and any resource a tech doesn't set stays free.
			for (int j=0; j<resourceTypes.Count; j++){
				techTypes[i].prices.Add(0);
			}
		}

		//fill all 23 techtypes with data
		techTypes[0].name = "Sharper Swords";
		// technicalName is the stable key that UpdateTechTexts uses to look up the localized name.
		techTypes[0].technicalName = "melee_dam_1";
		techTypes[0].sprite = meleeDam;
		// bonusType 0 marks a damage tech, whose bonus is read from damageFactor. Type 1, used
		// further down, reads armorBonus instead.
		techTypes[0].bonusType = 0;
		// appliesToGroup 2 is matched in AddApplicableTechsToThingTypes to units that can attack
		// and whose range is at or below general.meleeRange.
		techTypes[0].appliesToGroup = 2;
		techTypes[0].prices[ResourceType.WOOD] = 300;
		techTypes[0].prices[ResourceType.FOOD] = 300;
		techTypes[0].damageFactor = 1100; //first tech level adds 10% damage
		// Drops whatever button groups the constructor set, so the tech is listed only in button
		// group 7, like every tech here.
		techTypes[0].inButtonGroups.Clear();
		techTypes[0].inButtonGroups.Add(7);
		// Techs in one chain share a uiOrder: 5 for melee damage, 6 for melee armor, 7 for ranged
		// damage, 8 for ranged armor, 9 for offensive mindset.
		techTypes[0].uiOrder = 5f;
		// The percentage comes from damageFactor on a base of 1000. Here (1100 - 1000) / 10 = 10,
		// which gives "+10% " followed by the localized melee text.
		techTypes[0].description = "+" + ((techTypes[0].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_melee"]; //we use % because this totally flexible - we can change damage factors later without altering the text and it still shows the correct percentage

		techTypes[1].name = "Sharper Swords 2";
		techTypes[1].technicalName = "melee_dam_2";
		techTypes[1].sprite = meleeDamL2;
		techTypes[1].bonusType = 0;
		techTypes[1].appliesToGroup = 2;
		//->do NOT set prices[ResourceType.WOOD] - it is set to 0 intentionaly!!
		techTypes[1].prices[ResourceType.FOOD] = 500;
		techTypes[1].prices[ResourceType.GOLD] = 300;
		techTypes[1].damageFactor = 1150; //2nd tech level adds 15% damage
		// The unlock chain holds references to the TechType objects themselves. That works only
		// because the first loop created all 23 entries before any of them is filled in.
		techTypes[1].unlockRequirements.Add(techTypes[0]); //need previous tech to unlock
		techTypes[1].inButtonGroups.Clear();
		techTypes[1].inButtonGroups.Add(7);
		techTypes[1].uiOrder = 5f;
		// With damageFactor 1150 this gives (1150 - 1000) / 10 = 15, so the text reads "+15% ".
		techTypes[1].description = "+" + ((techTypes[1].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_melee"];
		
		techTypes[2].name = "Sharper Swords 3";
		techTypes[2].technicalName = "melee_dam_3";
		techTypes[2].sprite = meleeDamL3;
		techTypes[2].bonusType = 0;
		techTypes[2].appliesToGroup = 2;
		//-> no wood again
		techTypes[2].prices[ResourceType.FOOD] = 1000;
		techTypes[2].prices[ResourceType.GOLD] = 800;
		techTypes[2].damageFactor = 1100; //3rd tech level adds 10% damage
		techTypes[2].unlockRequirements.Add(techTypes[1]);
		techTypes[2].inButtonGroups.Clear();
		techTypes[2].inButtonGroups.Add(7);
		techTypes[2].uiOrder = 5f;
		techTypes[2].description = "+" + ((techTypes[2].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_melee"];
		
		techTypes[3].name = "Sharper Swords 4";
		techTypes[3].technicalName = "melee_dam_4";
		techTypes[3].sprite = meleeDamL4;
		techTypes[3].bonusType = 0;
		techTypes[3].appliesToGroup = 2;
		//->no wood again
		techTypes[3].prices[ResourceType.FOOD] = 3000;
		techTypes[3].prices[ResourceType.GOLD] = 3000;
		techTypes[3].damageFactor = 1150; //4th tech level adds 15% damage
		techTypes[3].unlockRequirements.Add(techTypes[2]);
		techTypes[3].inButtonGroups.Clear();
		techTypes[3].inButtonGroups.Add(7);
		techTypes[3].uiOrder = 5f;
		techTypes[3].description = "+" + ((techTypes[3].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_melee"];

		techTypes[4].name = "Sharper Swords 5";
		techTypes[4].technicalName = "melee_dam_5";
		techTypes[4].sprite = meleeDamL5;
		techTypes[4].bonusType = 0;
		techTypes[4].appliesToGroup = 2;
		//->no wood again
		techTypes[4].prices[ResourceType.FOOD] = 8000;
		techTypes[4].prices[ResourceType.GOLD] = 8000;
		techTypes[4].damageFactor = 1200; //adds 20% damage
		techTypes[4].unlockRequirements.Add(techTypes[3]);
		techTypes[4].inButtonGroups.Clear();
		techTypes[4].inButtonGroups.Add(7);
		techTypes[4].uiOrder = 5f;
		techTypes[4].description = "+" + ((techTypes[4].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_melee"];
		



		// appliesToGroup 3 is the ranged counterpart: it matches attackers whose range is greater
		// than general.meleeRange.
		techTypes[5].name = "Improved Shooting";
		techTypes[5].technicalName = "ranged_dam_1";
		techTypes[5].bonusType = 0;
		techTypes[5].sprite = rangedDam;
		techTypes[5].appliesToGroup = 3;
		techTypes[5].prices[ResourceType.WOOD] = 400;
		techTypes[5].prices[ResourceType.FOOD] = 400;
		techTypes[5].damageFactor = 1100; //first tech level adds 10% damage
		techTypes[5].inButtonGroups.Clear();
		techTypes[5].inButtonGroups.Add(7);
		techTypes[5].uiOrder = 7f;
		// The same formula as the melee chain, but with the ranged damage text key.
		techTypes[5].description = "+" + ((techTypes[5].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_ranged"];
		
		techTypes[6].name = "Improve Shooting 2";
		techTypes[6].technicalName = "ranged_dam_2";
		techTypes[6].sprite = rangedDamL2;
		techTypes[6].bonusType = 0;
		techTypes[6].appliesToGroup = 3;
		techTypes[6].prices[ResourceType.FOOD] = 500;
		techTypes[6].prices[ResourceType.GOLD] = 600;
		techTypes[6].damageFactor = 1150; //2nd tech level adds 15% damage
		techTypes[6].unlockRequirements.Add(techTypes[5]);
		techTypes[6].inButtonGroups.Clear();
		techTypes[6].inButtonGroups.Add(7);
		techTypes[6].uiOrder = 7f;
		techTypes[6].description = "+" + ((techTypes[6].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_ranged"];
		
		techTypes[7].name = "Improve Shooting 3";
		techTypes[7].technicalName = "ranged_dam_3";
		techTypes[7].sprite = rangedDamL3;
		techTypes[7].bonusType = 0;
		techTypes[7].appliesToGroup = 3;
		techTypes[7].prices[ResourceType.FOOD] = 1500;
		techTypes[7].prices[ResourceType.GOLD] = 1200;
		techTypes[7].damageFactor = 1100; //3rd tech level adds 10% damage
		techTypes[7].unlockRequirements.Add(techTypes[6]);
		techTypes[7].inButtonGroups.Clear();
		techTypes[7].inButtonGroups.Add(7);
		techTypes[7].uiOrder = 7f;
		techTypes[7].description = "+" + ((techTypes[7].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_ranged"];
		
		techTypes[8].name = "Improve Shooting 4";
		techTypes[8].technicalName = "ranged_dam_4";
		techTypes[8].sprite = rangedDamL4;
		techTypes[8].bonusType = 0;
		techTypes[8].appliesToGroup = 3;
		techTypes[8].prices[ResourceType.FOOD] = 4000;
		techTypes[8].prices[ResourceType.GOLD] = 4000;
		techTypes[8].damageFactor = 1200; //4th tech level adds 20% damage
		techTypes[8].unlockRequirements.Add(techTypes[7]);
		techTypes[8].inButtonGroups.Clear();
		techTypes[8].inButtonGroups.Add(7);
		techTypes[8].uiOrder = 7f;
		techTypes[8].description = "+" + ((techTypes[8].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_ranged"];
		
		techTypes[9].name = "Improve Shooting 5";
		techTypes[9].technicalName = "ranged_dam_5";
		techTypes[9].sprite = rangedDamL5;
		techTypes[9].bonusType = 0;
		techTypes[9].appliesToGroup = 3;
		techTypes[9].prices[ResourceType.FOOD] = 9000;
		techTypes[9].prices[ResourceType.GOLD] = 9000;
		techTypes[9].damageFactor = 1200; //5th tech level adds 20% damage
		techTypes[9].unlockRequirements.Add(techTypes[8]);
		techTypes[9].inButtonGroups.Clear();
		techTypes[9].inButtonGroups.Add(7);
		techTypes[9].uiOrder = 7f;
		techTypes[9].description = "+" + ((techTypes[9].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_ranged"];


		// appliesToGroup 4 matches every thing that can attack, whether melee or ranged.
		techTypes[10].name = "Offensive Mindset";
		techTypes[10].technicalName = "offencive_1";
		techTypes[10].sprite = offenciveMind;
		techTypes[10].bonusType = 0;
		techTypes[10].appliesToGroup = 4;
		techTypes[10].prices[ResourceType.WOOD] = 1000;
		techTypes[10].prices[ResourceType.FOOD] = 1000;
		techTypes[10].damageFactor = 1100; //first tech level effects everyone - all classes
		techTypes[10].inButtonGroups.Clear();
		techTypes[10].inButtonGroups.Add(7);
		techTypes[10].uiOrder = 9f;
		// Gives "+10% " plus the everyone-damage text, since (1100 - 1000) / 10 = 10.
		techTypes[10].description = "+" + ((techTypes[10].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_everyone_offencive_mind"];
		
		techTypes[11].name = "Offensive Mindset 2";
		techTypes[11].technicalName = "offencive_2";
		techTypes[11].sprite = offenciveMindL2;
		techTypes[11].bonusType = 0;
		techTypes[11].appliesToGroup = 4;
		techTypes[11].prices[ResourceType.WOOD] = 3000;
		techTypes[11].prices[ResourceType.FOOD] = 4000;
		techTypes[11].damageFactor = 1150; //second tech level effects everyone - all classes
		techTypes[11].unlockRequirements.Add(techTypes[10]);
		techTypes[11].inButtonGroups.Clear();
		techTypes[11].inButtonGroups.Add(7);
		techTypes[11].uiOrder = 9f;
		techTypes[11].description = "+" + ((techTypes[11].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_everyone_offencive_mind"];
		
		techTypes[12].name = "Offensive Mindset 3";
		techTypes[12].technicalName = "offencive_3";
		techTypes[12].sprite = offenciveMindL3;
		techTypes[12].bonusType = 0;
		techTypes[12].appliesToGroup = 4;
		techTypes[12].prices[ResourceType.WOOD] = 5000;
		techTypes[12].prices[ResourceType.FOOD] = 8000;
		techTypes[12].damageFactor = 1150; //third tech level effects everyone - all classes
		techTypes[12].unlockRequirements.Add(techTypes[11]);
		techTypes[12].inButtonGroups.Clear();
		techTypes[12].inButtonGroups.Add(7);
		techTypes[12].uiOrder = 9f;
		techTypes[12].description = "+" + ((techTypes[12].damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_everyone_offencive_mind"];
		
		
		//armor upgrades here
		techTypes[13].name = "Melee Armor";
		// The armor chains leave damageFactor at its constructor value, so only armorBonus carries
		// their effect.
		techTypes[13].technicalName = "melee_armor_1";
		techTypes[13].sprite = meleeArmor;
		// bonusType 1 makes UpdateTechTexts rebuild this description from armorBonus rather than
		// damageFactor.
		techTypes[13].bonusType = 1;
		techTypes[13].appliesToGroup = 2;
		// Only food is set here, so the wood and gold slots keep their zero price.
		techTypes[13].prices[ResourceType.FOOD] = 300;
		techTypes[13].armorBonus = 2;
		techTypes[13].inButtonGroups.Clear();
		techTypes[13].inButtonGroups.Add(7);
		techTypes[13].uiOrder = 6f;
		// Armor descriptions show the flat armorBonus with no percentage. For example, 2 gives "+2
		// " and then the melee armor text.
		techTypes[13].description = "+" + techTypes[13].armorBonus + " " + dict["technology_armor_bonus_melee"];
		
		techTypes[14].name = "Melee Armor 2";
		techTypes[14].technicalName = "melee_armor_2";
		techTypes[14].sprite = meleeArmorL2;
		techTypes[14].bonusType = 1;
		techTypes[14].appliesToGroup = 2;
		techTypes[14].prices[ResourceType.FOOD] = 600;
		techTypes[14].prices[ResourceType.GOLD] = 200;
		techTypes[14].armorBonus = 3;
		techTypes[14].unlockRequirements.Add(techTypes[13]);
		techTypes[14].inButtonGroups.Clear();
		techTypes[14].inButtonGroups.Add(7);
		techTypes[14].uiOrder = 6f;
		techTypes[14].description = "+" + techTypes[14].armorBonus + " " + dict["technology_armor_bonus_melee"];
		
		techTypes[15].name = "Melee Armor 3";
		techTypes[15].technicalName = "melee_armor_3";
		techTypes[15].sprite = meleeArmorL3;
		techTypes[15].bonusType = 1;
		techTypes[15].appliesToGroup = 2;
		techTypes[15].prices[ResourceType.FOOD] = 1000;
		techTypes[15].prices[ResourceType.GOLD] = 500;
		techTypes[15].armorBonus = 4;
		techTypes[15].unlockRequirements.Add(techTypes[14]);
		techTypes[15].inButtonGroups.Clear();
		techTypes[15].inButtonGroups.Add(7);
		techTypes[15].uiOrder = 6f;
		techTypes[15].description = "+" + techTypes[15].armorBonus + " " + dict["technology_armor_bonus_melee"];
		
		techTypes[16].name = "Melee Armor 4";
		techTypes[16].technicalName = "melee_armor_4";
		techTypes[16].sprite = meleeArmorL4;
		techTypes[16].bonusType = 1;
		techTypes[16].appliesToGroup = 2;
		techTypes[16].prices[ResourceType.FOOD] = 4000;
		techTypes[16].prices[ResourceType.GOLD] = 1200;
		techTypes[16].armorBonus = 6;
		techTypes[16].unlockRequirements.Add(techTypes[15]);
		techTypes[16].inButtonGroups.Clear();
		techTypes[16].inButtonGroups.Add(7);
		techTypes[16].uiOrder = 6f;
		techTypes[16].description = "+" + techTypes[16].armorBonus + " " + dict["technology_armor_bonus_melee"];

		techTypes[17].name = "Melee Armor 5";
		techTypes[17].technicalName = "melee_armor_5";
		techTypes[17].sprite = meleeArmorL5;
		techTypes[17].bonusType = 1;
		techTypes[17].appliesToGroup = 2;
		techTypes[17].prices[ResourceType.FOOD] = 8000;
		techTypes[17].prices[ResourceType.GOLD] = 3500;
		techTypes[17].armorBonus = 10;
		techTypes[17].unlockRequirements.Add(techTypes[16]);
		techTypes[17].inButtonGroups.Clear();
		techTypes[17].inButtonGroups.Add(7);
		techTypes[17].uiOrder = 6f;
		techTypes[17].description = "+" + techTypes[17].armorBonus + " " + dict["technology_armor_bonus_melee"];
		



		// The ranged armor chain repeats the melee armor pattern with group 3 and uiOrder 8.
		techTypes[18].name = "Ranged Armor";
		techTypes[18].technicalName = "ranged_armor_1";
		techTypes[18].sprite = rangedArmor;
		techTypes[18].bonusType = 1;
		techTypes[18].appliesToGroup = 3;
		techTypes[18].prices[ResourceType.FOOD] = 500;
		techTypes[18].armorBonus = 2;
		techTypes[18].inButtonGroups.Clear();
		techTypes[18].inButtonGroups.Add(7);
		techTypes[18].uiOrder = 8f;
		// Gives "+2 " followed by the ranged armor text.
		techTypes[18].description = "+" + techTypes[18].armorBonus + " " + dict["technology_armor_bonus_ranged"];
		
		techTypes[19].name = "Ranged Armor 2";
		techTypes[19].technicalName = "ranged_armor_2";
		techTypes[19].sprite = rangedArmorL2;
		techTypes[19].bonusType = 1;
		techTypes[19].appliesToGroup = 3;
		techTypes[19].prices[ResourceType.FOOD] = 1000;
		techTypes[19].prices[ResourceType.GOLD] = 200;
		techTypes[19].armorBonus = 3;
		techTypes[19].unlockRequirements.Add(techTypes[18]);
		techTypes[19].inButtonGroups.Clear();
		techTypes[19].inButtonGroups.Add(7);
		techTypes[19].uiOrder = 8f;
		techTypes[19].description = "+" + techTypes[19].armorBonus + " " + dict["technology_armor_bonus_ranged"];
		
		techTypes[20].name = "Ranged Armor 3";
		techTypes[20].technicalName = "ranged_armor_3";
		techTypes[20].sprite = rangedArmorL3;
		techTypes[20].bonusType = 1;
		techTypes[20].appliesToGroup = 3;
		techTypes[20].prices[ResourceType.FOOD] = 2000;
		techTypes[20].prices[ResourceType.GOLD] = 500;
		techTypes[20].armorBonus = 4;
		techTypes[20].unlockRequirements.Add(techTypes[19]);
		techTypes[20].inButtonGroups.Clear();
		techTypes[20].inButtonGroups.Add(7);
		techTypes[20].uiOrder = 8f;
		techTypes[20].description = "+" + techTypes[20].armorBonus + " " + dict["technology_armor_bonus_ranged"];
		
		techTypes[21].name = "Ranged Armor 4";
		techTypes[21].technicalName = "ranged_armor_4";
		techTypes[21].sprite = rangedArmorL4;
		techTypes[21].bonusType = 1;
		techTypes[21].appliesToGroup = 3;
		techTypes[21].prices[ResourceType.FOOD] = 5000;
		techTypes[21].prices[ResourceType.GOLD] = 2000;
		techTypes[21].armorBonus = 6;
		techTypes[21].unlockRequirements.Add(techTypes[20]);
		techTypes[21].inButtonGroups.Clear();
		techTypes[21].inButtonGroups.Add(7);
		techTypes[21].uiOrder = 8f;
		techTypes[21].description = "+" + techTypes[21].armorBonus + " " + dict["technology_armor_bonus_ranged"];

		techTypes[22].name = "Ranged Armor 5";
		techTypes[22].technicalName = "ranged_armor_5";
		techTypes[22].sprite = rangedArmorL5;
		techTypes[22].bonusType = 1;
		techTypes[22].appliesToGroup = 3;
		techTypes[22].prices[ResourceType.FOOD] = 9000;
		techTypes[22].prices[ResourceType.GOLD] = 4000;
		techTypes[22].armorBonus = 10;
		techTypes[22].unlockRequirements.Add(techTypes[21]);
		techTypes[22].inButtonGroups.Clear();
		techTypes[22].inButtonGroups.Add(7);
		techTypes[22].uiOrder = 8f;
		techTypes[22].description = "+" + techTypes[22].armorBonus + " " + dict["technology_armor_bonus_ranged"];

#endregion
	}

	/// <summary>
	/// Re-applies localization to every tech in techTypes. It needs to run after CreateTechTypes,
	/// and after any change to the dictionary, so that names and descriptions follow the current
	/// language.
	/// </summary>
	void UpdateTechTexts ()
	{
		Dictionary<string, string> dict = localizationManager.dictionary;

		// Goes over every entry in techTypes, including any entries that were already in the list
		// before CreateTechTypes ran.
		foreach (TechType tech in techTypes){ //go for all "creatable" techs
			// For example, technicalName "melee_dam_1" is looked up as
			// "technologies_melee_dam_1_name".
			string dictKeyName = "technologies_" + tech.technicalName + "_name";
			// The name is guarded by ContainsKey, unlike the description lookups below. A missing
			// name key therefore leaves the current name, which may still be the English default.
			if (dict.ContainsKey(dictKeyName)) tech.name = dict[dictKeyName]; //only update the tech name text if found in the dictionary, otherwise keep the old name

			// These descriptions must use the same formulas as CreateTechTypes, or a language
			// change would alter the bonus value shown. Combinations not listed here, such as
			// bonusType 1 with group 4, keep their existing description.
			switch (tech.bonusType){
				case 0: //refer back to the template function to check that it is never different - but just to be sure, its written here again!
				switch(tech.appliesToGroup){
					// The description lookups use the indexer, so a missing key throws here just
					// as it does during creation.
					case 2: tech.description = "+" + ((tech.damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_melee"]; break;
					case 3: tech.description = "+" + ((tech.damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_ranged"]; break;
					case 4: tech.description = "+" + ((tech.damageFactor-1000)/10) + "% " + dict["technology_damage_bonus_everyone_offencive_mind"]; break;
				}
				break;
				case 1:
				switch (tech.appliesToGroup){
					// For example, armorBonus 6 gives "+6 " followed by the localized melee armor
					// text.
					case 2: tech.description = "+" + tech.armorBonus + " " + dict["technology_armor_bonus_melee"]; break;
					case 3: tech.description = "+" + tech.armorBonus + " " + dict["technology_armor_bonus_ranged"]; break;

				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Checks every thing type against every tech and adds each match to that thing's
	/// applicableTechs. The Contains checks keep the list free of duplicates, so calling this again
	/// after adding techs or things only adds the new matches.
	/// </summary>
	void AddApplicableTechsToThingTypes () //this function looks for all possible applications of all techs on all things
	{
		// thingTypes must already be filled in, and thing.applicableTechs must exist for each
		// thing.
		foreach (ThingType thing in thingTypes) {
			foreach (TechType tech in techTypes){
				switch (tech.appliesToGroup){
					// Group 0 matches every thing type, including buildings.
					case 0: if (!thing.applicableTechs.Contains(tech)) thing.applicableTechs.Add(tech); break;//apply to all things in this class
					// Any isBuilding value of zero or below is treated as a unit.
					case 1: if (thing.isBuilding<=0 && !thing.applicableTechs.Contains(tech)) thing.applicableTechs.Add(tech); break; //apply if thing is a unit
					// The melee test uses <= and the ranged test below uses >, so each attacker
					// falls into exactly one of groups 2 and 3. A range exactly equal to
					// general.meleeRange counts as melee.
					case 2: if (thing.canAttack>0 && thing.range<=general.meleeRange && !thing.applicableTechs.Contains(tech)) thing.applicableTechs.Add(tech); break; //if thing can attack and is using a melee attack
					case 3: if (thing.canAttack>0 && thing.range>general.meleeRange && !thing.applicableTechs.Contains(tech)) thing.applicableTechs.Add(tech); break; //if thing can attack and is using a ranged attack
					// Group 4 needs only canAttack > 0, so an attacker here can also match group 2
					// or 3 and receive both kinds of tech.
					case 4: if (thing.canAttack>0 && !thing.applicableTechs.Contains(tech)) thing.applicableTechs.Add(tech); break;
				}
			}
		}
	}

	/// <summary>
	/// Registers one spawn set for a terrain: a thing type, a minimum and maximum count, and a
	/// rarity. The four values go into four separate lists on the terrain type.
	/// </summary>
	void AddThingTypeSetToTerrain (int terrainId, int thingTypeId, int countMin, int countMax, int rarityOfThisSet)
	{
		//a thingType set takes a thing and defines how much of that thing can exist on that terrain and how rarely this thingtype/set will appear
		terrainTypes[terrainId].thingTypes.Add(thingTypes[thingTypeId]);
		// The four lists stay aligned only because each call appends to all of them together. The
		// same index in each list describes one set, so they must never be appended to separately.
		terrainTypes[terrainId].thingTypeCountMin.Add(countMin);
		terrainTypes[terrainId].thingTypeCountMax.Add(countMax);
		// Nothing here checks that countMin is at most countMax or that the rarity is in any
		// range. The values are stored exactly as passed.
		terrainTypes[terrainId].thingTypeRarityOnThisTerrain.Add(rarityOfThisSet);
	}
}
