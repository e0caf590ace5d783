/*
 * Builds the game's fixed content tables in code: monster hunts, playable leaders (races), game
 * modes and player types, each stored in a list where position equals the id given to its
 * constructor. The builders pick entries from `thingTypes` and `terrainTypes` by index, so those
 * lists must be filled first. `UpdateRaceTexts` must run after `CreateRaces` and once the
 * localization dictionary is loaded, because it turns each race's bonus data into display text.
 * Several methods also set default selections on `general`: the first monster hunt, the first game
 * mode and race 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class ManageContent : MonoBehaviour
{

    /// <summary>
    /// Builds twelve monster hunts with placeholder values, then overwrites each one by index. The
    /// `monsterHuntTypes[i]` lookups assume the list was empty on entry, so that index i is the
    /// entry just added.
    /// </summary>
    void CreateMonsterHunts()
    {
        // The count of twelve must match the highest index set below (11). Adding a hunt means
        // raising this bound and adding its block.
        for (int i = 0; i < 12; i++)
        {
            monsterHuntTypes.Add(new MonsterHuntType(i, thingTypes[135], 1, "The Placeholder Monster", "This monster is a great mystery"));
            // All twelve descriptions are reassigned further down, so this text does not outlast
            // this method.
            monsterHuntTypes[i].description = "and take his place!";
        }

        // Only hunts 0 to 2 get a `terrainType` (`terrainTypes[20]` to `[22]`). The rest keep
        // whatever the `MonsterHuntType` constructor gives them.
        monsterHuntTypes[0].thingType = thingTypes[135];
        monsterHuntTypes[0].mapSizeNr = 1;
        monsterHuntTypes[0].name = "Maugor the Monster";
        monsterHuntTypes[0].terrainType = terrainTypes[20];
        monsterHuntTypes[0].description = "Maugor is a giant warrior chief, commanding an army of thugs. His immense size and power have earned him a dreadful reputation.One swipe with his weapon is enough to send men flying.";

        monsterHuntTypes[1].thingType = thingTypes[30];
        monsterHuntTypes[1].mapSizeNr = 2;
        monsterHuntTypes[1].name = "Sudogar the Sorcerer";
        monsterHuntTypes[1].terrainType = terrainTypes[21];
        monsterHuntTypes[1].description = "A powerful sorcerer has lost his mind, becoming a danger to the whole area. There is a rumor that he constructed a magical eye to see what is down below the circles. And hes saw something so reality-defying that it destroyed his sanity.";

        monsterHuntTypes[2].thingType = thingTypes[136];
        monsterHuntTypes[2].mapSizeNr = 2;
        monsterHuntTypes[2].name = "Arg the Anger Lord";
        monsterHuntTypes[2].terrainType = terrainTypes[22];
        monsterHuntTypes[2].description = "Another giant-sized warlord has appeared, leading an army of tribal warriors. Crugo is known to be extremely angry all the time, expressing his dislike by throwing axes at people. Remove this uncivilized beast from our lands.";

        // From here on the blocks set no terrain, only the creature, map size number, name and
        // description.
        monsterHuntTypes[3].thingType = thingTypes[34];
        monsterHuntTypes[3].mapSizeNr = 3;
        monsterHuntTypes[3].name = "Reeker the Red Dragon";
        monsterHuntTypes[3].description = "Ancient dragon with an appetite for princess-meat. There are not enough princesses even without the dragon. The monster must be killed.";

        monsterHuntTypes[4].thingType = thingTypes[61];
        monsterHuntTypes[4].mapSizeNr = 3;
        monsterHuntTypes[4].name = "Ron the Rebel King";
        monsterHuntTypes[4].description = "A sacked warrior-general has started rebellion in a distant province. His unequaled martial prowess has attracted many strong warriors to his side...";

        monsterHuntTypes[5].thingType = thingTypes[51];
        monsterHuntTypes[5].mapSizeNr = 3;
        monsterHuntTypes[5].name = "Geld-Zom the Ghastly";
        monsterHuntTypes[5].description = "Geld-Zom is a malicious sorceror who managed to aquire several magical artifacts, imbuing him with dangerous summoning powers.";

        monsterHuntTypes[6].thingType = thingTypes[49];
        monsterHuntTypes[6].mapSizeNr = 3;
        monsterHuntTypes[6].name = "Morgana the Mother of Monsters";
        monsterHuntTypes[6].description = "Morgana is a being from another world. She consumes everything in her path and creates smaller versions of herself as she goes. The sooner you stop her, the better.";

        monsterHuntTypes[7].thingType = thingTypes[60];
        monsterHuntTypes[7].mapSizeNr = 4;
        monsterHuntTypes[7].name = "Gruff the Goblin General";
        monsterHuntTypes[7].description = "Gruff is a goblin who has worked himself to become a leader of an entire orcish warcamp. We must stop him before he uses his leadership skills to unite all the tribes.";

        monsterHuntTypes[8].thingType = thingTypes[87];
        monsterHuntTypes[8].mapSizeNr = 4;
        monsterHuntTypes[8].name = "Voltaire the Vicious Vampire";
        monsterHuntTypes[8].description = "Voltaire is a 600 year-old vampire who still remembers the Life Below the Mountaintops. He has aqcuired extreme martial skills and power during his long life.";

        monsterHuntTypes[9].thingType = thingTypes[73];
        monsterHuntTypes[9].mapSizeNr = 4;
        monsterHuntTypes[9].name = "Hur the Hungry Dragon";
        monsterHuntTypes[9].description = "Another dragon has arrived to our lands, this time seeking queen-meat. Since the dragon does not speak reason, you must go and speak war to it.";

        monsterHuntTypes[10].thingType = thingTypes[76];
        monsterHuntTypes[10].mapSizeNr = 4;
        monsterHuntTypes[10].name = "Neu-Morg the Master Necromancer";
        monsterHuntTypes[10].description = "A respected wizard has been revealed to be a necromancer in disguise. You must destroy him and his growing army of undead. We must protect our people’s right to die just once.";

        monsterHuntTypes[11].thingType = thingTypes[74];
        monsterHuntTypes[11].mapSizeNr = 4;
        monsterHuntTypes[11].name = "Mahu the Mad Dragon";
        monsterHuntTypes[11].description = "As long as the Mad Mahu bothered nobody, we left it in peace. But now it has started eating roasted village huts. You have to stop this madness.";

        // Runs after every `thingType` is final, so the technical name comes from the creature
        // actually assigned and not from the placeholder `thingTypes[135]`.
        for (int i=0; i<monsterHuntTypes.Count; i++)
        {
            monsterHuntTypes[i].locked = 1;
            // The name is derived from the creature, so two hunts using the same thing type would
            // get the same technical name.
            monsterHuntTypes[i].technicalName = "huntable_"+ monsterHuntTypes[i].thingType.technicalName;
        }
        
        // The first hunt is the default selection and the only one left unlocked. Every other hunt
        // stays at `locked = 1`.
        general.selectedMonsterHuntType = monsterHuntTypes[0];
        monsterHuntTypes[0].locked = 0;
    }
	
    /// <summary>
    /// Creates 19 races that start from shared defaults: the same 13-entry recruit list,
    /// `recommendedForAI` 0, and unlocked only for indices 0 to 3. Each race block then overrides
    /// what differs. Races that recruit a different roster call `Clear()` on the shared list first,
    /// then add their own.
    /// </summary>
    void CreateRaces()
    {
        // As with the hunts, `races[i]` right after `Add` assumes `races` starts empty.
        for (int i = 0; i < 19; i++)
        {
            races.Add(new Race(i));
            // Races 0 to 3 (the ghost race and the first three leaders) start unlocked. Every
            // later race starts locked.
            if (i > 3)
            {
                races[i].locked = 1;
            }
            // This is reset for every race, so only blocks that set it back to 1 end up in
            // `racesRecommendedForAI` once `UpdateRaceTexts` runs.
            races[i].recommendedForAI = 0;
            // A new array is built on each loop pass, but its entries are the same `ThingType`
            // objects, so every race's list refers to shared thing types.
            races[i].reqruitList.AddRange(new ThingType[]{ 
                thingTypes[2],
                thingTypes[92],
                thingTypes[0],
                thingTypes[3],
                thingTypes[7],
                thingTypes[14],
                thingTypes[56],
                thingTypes[9],
                thingTypes[15],
                thingTypes[53],
                thingTypes[19],
                thingTypes[35],
                thingTypes[34]
                }
            );
        }
        // Index 0 is a non-playable placeholder race. It still passes through `UpdateRaceTexts`
        // and gets perk and unlock texts like the others.
        races[0].name = "GhostRace";
        races[0].selectableByPlayer = 0;

        races[1].name = "Wolfam the Warlord";
        races[1].technicalName = "king";
        races[1].description = "Never lets his guard down.";
        races[1].recommendedForAI = 1;
        // `startResourceBonuses` is indexed here by `ResourceType` and in `UpdateRaceTexts` by the
        // position in `resourceTypes`, so the enum values and that list's order must line up.
        races[1].startResourceBonuses[ResourceType.WOOD] = 300;
        // A `ThingPack` holds a thing type plus a minimum and maximum count. Two to two of
        // `thingTypes[0]` is the common starting pack that `UpdateRaceTexts` leaves out of the
        // perk text.
        races[1].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        // Each race adds one `thingTypes[2]` and usually one `thingTypes[23]` per claimed circle.
        // The perk text hides these defaults, so only the extras such as the two `thingTypes[23]`
        // here are listed.
        races[1].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[1].newCircleThings.Add(new ThingPack(thingTypes[23], 2, 2));

        races[2].name = "Wilberforce the Wizard";
        races[2].technicalName = "mage";
        races[2].description = "Loves reading books & casting fireballs.";
        races[2].recommendedForAI = 1;
        races[2].startResourceBonuses[ResourceType.GOLD] = 400;
        races[2].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[2].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[2].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[2].newCircleThings.Add(new ThingPack(thingTypes[40], 1, 1));

        races[3].name = "Barg the Barbarian";
        races[3].technicalName = "barbarian";
        races[3].description = "A man of few words and many axes. Each new concquered circle draws more warriors to his side.";
        races[3].recommendedForAI = 1;
        races[3].startResourceBonuses[ResourceType.FOOD] = 400; 
        races[3].startThings.Add(new ThingPack(thingTypes[0], 2, 2)); 
        races[3].newCircleThings.Add(new ThingPack(thingTypes[56], 3, 3));
        races[3].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[3].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));

        races[4].name = "Ephius the Economist";
        races[4].technicalName = "farmer";
        races[4].description = "Ephius was a renown merchant before he was crowned the king of a small Circle. He's acumen with resources allows him to find gold anywhere.";
        races[4].recommendedForAI = 1;
        races[4].startResourceBonuses[ResourceType.FOOD] = 400;
        races[4].startThings.Add(new ThingPack(thingTypes[0], 4, 4)); 
        races[4].startThings.Add(new ThingPack(thingTypes[124], 1, 1));
        races[4].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[4].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[4].newCircleThings.Add(new ThingPack(thingTypes[12], 1, 1));

        races[5].name = "Barandur the Builder";
        races[5].technicalName = "barandur";
        races[5].description = "Barandur is a genius engineer who was elected to lead his people after inventing a cost-effective way to produce golems. Can recruit golems instead of knights.";
        races[5].recommendedForAI = 1;
        // Barandur's roster matches the default except that `thingTypes[9]` is dropped and
        // `thingTypes[6]` is added at the end. The final order is set later by the `uiOrder` sort.
        races[5].reqruitList.Clear(); 
        races[5].reqruitList.AddRange(new ThingType[]{ 
            thingTypes[2],
            thingTypes[92],
            thingTypes[0],
            thingTypes[3],
            thingTypes[7],
            thingTypes[14],
            thingTypes[56],
            thingTypes[15],
            thingTypes[53],
            thingTypes[19],
            thingTypes[35],
            thingTypes[34],
            thingTypes[6]
        });
        races[5].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[5].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[5].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[5].newCircleThings.Add(new ThingPack(thingTypes[92], 1, 1));

        races[6].name = "Sentia the Spellbound ";
        races[6].technicalName = "mona";
        races[6].description = "An ancient empire-wide spell allows your workers to harvest resources at double speed, but turns them into pumpkins if they stop working for 12 seconds.";
        races[6].recommendedForAI = 1;
        races[6].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[6].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[6].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        // The factor 2000 is stored as is. `killLootFactor` in `UpdateRaceTexts` treats 1000 as
        // its baseline, which puts this on a thousand-based scale.
        races[6].workSpeedFactor = 2000;
        // A special id and its parameter are appended in matching order to two separate lists.
        races[6].specials.Add(1);
        races[6].specialParameters.Add(3);

        races[7].name = "Harold the Hardy";
        races[7].technicalName = "wolly";
        races[7].description = "An emperor who enjoys a truly gritty challenge. Starts with minimal resources and a single worker.";
        races[7].startThings.Add(new ThingPack(thingTypes[0], 1, 1)); 
        races[7].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[7].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        // Each bonus is the gap between the general starting amount and the price of
        // `thingTypes[2]` in that resource. For example, with `startWood` 500 and a price of 120,
        // the bonus is -380. These must be computed after `general`'s start values and the prices
        // are set.
        races[7].startResourceBonuses[ResourceType.WOOD] =
            -general.startWood + thingTypes[2].prices[ResourceType.WOOD];
        races[7].startResourceBonuses[ResourceType.FOOD] =
            -general.startFood + thingTypes[2].prices[ResourceType.FOOD];
        races[7].startResourceBonuses[ResourceType.GOLD] =
            -general.startGold + thingTypes[2].prices[ResourceType.GOLD];

        races[8].name = "Laura the Lifegiver";
        races[8].technicalName = "laura";
        races[8].description = "Laura was chosen to become the leader of her Circle after she provided everyone with universal, free access to healers. A privilege that used to be reserved only for the rich.";
        races[8].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[8].startThings.Add(new ThingPack(thingTypes[15], 3, 3));
        races[8].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[8].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[8].newCircleThings.Add(new ThingPack(thingTypes[12], 1, 1));
        // `unlockDifficultyId` indexes `general.difficultyLevelNames` when the unlock text is
        // built. `UpdateRaceTexts` treats -1 as no difficulty condition.
        races[8].unlockDifficultyId = 2;

        races[9].name = "Xot and Xess the Demon Couple";
        races[9].technicalName = "xot";
        races[9].description = "A couple of demons from below have ascended to the mountaintops to mess with the lives of mortals. They wield power over deep water creatures and the undead. Can recruit undead and mermaids.";
        races[9].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[9].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[9].newCircleThings.Add(new ThingPack(thingTypes[125], 1, 1));
        races[9].reqruitList.Clear();
        races[9].reqruitList.AddRange(new ThingType[]{
            thingTypes[2],
            thingTypes[0],
            thingTypes[3],
            thingTypes[5],
            thingTypes[33],
            thingTypes[82],
            thingTypes[69],
            thingTypes[35],
            thingTypes[139],
            thingTypes[13],
            thingTypes[32],
            thingTypes[37],
            thingTypes[47],
            thingTypes[16]
        });
        races[9].unlockDifficultyId = 3;

        races[10].name = "Morgoth and the Daughters";
        races[10].technicalName = "morgoth";
        races[10].description = "Morgoths daughters hoard frogs, seeking to turn them into princes. Sometimes they succeed. Sometimes, other beings are created. Morgoth himself has absolute control over all goblins, and can easily press them into military service. Can recruit goblins & frogs.";
        races[10].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[10].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[10].newCircleThings.Add(new ThingPack(thingTypes[125], 1, 1));
        races[10].reqruitList.Clear();
        races[10].reqruitList.AddRange(new ThingType[] { 
            thingTypes[2],
            thingTypes[0],
            thingTypes[3],
            thingTypes[59],
            thingTypes[91],
            thingTypes[112],
            thingTypes[117],
            thingTypes[137],

        });
        races[10].unlockDifficultyId = 4;

        races[11].name = "Swifty the Scavenger Lord";
        races[11].technicalName = "swifty";
        races[11].description = "Swifty trains his soldiers to see value where others see none.";
        races[11].recommendedForAI = 1;
        races[11].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        // `unlockMapSizeId` indexes `general.mapSizeNames` in the unlock text, with -1 meaning no
        // map size condition.
        races[11].unlockMapSizeId = 3;
        // With the 1000 baseline in `UpdateRaceTexts`, 2000 is shown as "+100%" bonus resources
        // from kills. This race adds nothing to `newCircleThings`.
        races[11].killLootFactor = 2000;

        races[12].name = "Puck the Pumpkin King";
        races[12].technicalName = "puck";
        races[12].description = "Result of a magic experiment, the first sentient pumpkin was blessed with unnatural fertility. His seedlings first became a family, then a society, and now a sovereign country. Can recruit pumpkin necromancers.";
        races[12].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[12].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[12].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[12].startResourceBonuses[ResourceType.WOOD] = 1000;
        races[12].reqruitList.Clear();
        races[12].reqruitList.AddRange(new ThingType[] { 
            thingTypes[2],
            thingTypes[0],
            thingTypes[3],
            thingTypes[22],
        });
        races[12].unlockDifficultyId = 4;

        races[13].name = "Darius the Druid";
        races[13].technicalName = "darius";
        races[13].description = "Ancient gives Darious power over trees and ancient monsters, rumored to come from below the mountains. Recruits Crawler-Mothers Giant Poison Frogs instead of knights and dragons.";
        races[13].recommendedForAI = 1;
        races[13].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[13].unlockMapSizeId = 3;
        races[13].startResourceBonuses[ResourceType.WOOD] = 300;
        races[13].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[13].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[13].newCircleThings.Add(new ThingPack(thingTypes[1], 3, 3));
        races[13].reqruitList.Clear();
        races[13].reqruitList.AddRange(new ThingType[] { 
            thingTypes[2],
            thingTypes[92],
            thingTypes[0],
            thingTypes[3],
            thingTypes[7],
            thingTypes[14],
            thingTypes[56],
            thingTypes[15],
            thingTypes[53],
            thingTypes[19],
            thingTypes[35],
            thingTypes[137],
            thingTypes[49]
        });

        races[14].name = "Mindy the Mushroom Mage";
        races[14].technicalName = "mindy";
        races[14].description = "Mindy has specialised on growing magic mushrooms with arcane power.";
        races[14].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[14].unlockDifficultyId = 4;
        races[14].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[14].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[14].newCircleThings.Add(new ThingPack(thingTypes[80], 1, 1));
        races[14].newCircleThings.Add(new ThingPack(thingTypes[79], 1, 1));
        races[14].newCircleThings.Add(new ThingPack(thingTypes[81], 1, 1));

        races[15].name = "Wyona the Water Queen";
        races[15].technicalName = "wyona";
        races[15].description = "Recruits mermaid healers and mermaid spearmen instead of axe throwers and healers. Get's extra fish in lakes and swamps.";
        races[15].startThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[15].unlockMapSizeId = 4;
        // Any value above 0 switches the claimed-circle perk text to the water-circle wording.
        races[15].newCircleThingsDescriptionSpeaksOfWaterOnly = 1;
        races[15].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[15].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[15].newCircleThings.Add(new ThingPack(thingTypes[11], 10, 10));
        races[15].newCircleThings.Add(new ThingPack(thingTypes[31], 1, 1));
        races[15].reqruitList.Clear();
        races[15].reqruitList.AddRange(new ThingType[]{
            thingTypes[2],
            thingTypes[92],
            thingTypes[0],
            thingTypes[3],
            thingTypes[7],
            thingTypes[14],
            thingTypes[37],
            thingTypes[9],
            thingTypes[16],
            thingTypes[53],
            thingTypes[19],
            thingTypes[35],
            thingTypes[34]
        });

        races[16].name = "Angie the Adventurer";
        races[16].technicalName = "angie";
        // Only Angie's description and data are shown. Its recruit list is left empty by the
        // `Clear()` below.
        races[16].description = "Cannot build any buildings or reqruit any creatures. May find recruitment options from conquered circles.";
        races[16].startThings.Add(new ThingPack(thingTypes[15], 2, 2));
        races[16].startThings.Add(new ThingPack(thingTypes[19], 1, 1));
        races[16].startThings.Add(new ThingPack(thingTypes[9], 1, 1));
        races[16].startThings.Add(new ThingPack(thingTypes[14], 5, 5));
        races[16].startThings.Add(new ThingPack(thingTypes[7], 10, 10));
        races[16].startResourceBonuses[ResourceType.GOLD] = 100;
        // The list is cleared and nothing is added, so this race has an empty recruit list, and
        // the sort in `UpdateRaceTexts` is skipped by its `Count > 0` check.
        races[16].reqruitList.Clear();
        races[16].unlockDifficultyId = 4;

        races[17].name = "Tenebria the Tribal King";
        races[17].technicalName = "wallace";
        races[17].description = "Tenebria guides the his circle's kingdom based on trusted traditions. Modern weaponry is disregarded as untraditional. The village elders wield powerful magic.";
        races[17].startThings.Add(new ThingPack(thingTypes[0], 12, 12));
        races[17].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[17].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        races[17].reqruitList.Clear();
        races[17].reqruitList.AddRange(new ThingType[] { 
            thingTypes[2],
            thingTypes[92],
            thingTypes[0],
            thingTypes[3],
            thingTypes[42],
            thingTypes[43],
        }); 
        races[17].unlockDifficultyId = 3;

        races[18].name = "Demian the Dragon";
        races[18].technicalName = "demian";
        races[18].description = "Demian used to be a cruel and uncaring beast, until discovering a philosophy of peace. He is now building a kingdom that serves the poorest people. The peasants love him.";
        races[18].startResourceBonuses[ResourceType.GOLD] = 400;
        races[18].newCircleThings.Add(new ThingPack(thingTypes[2], 1, 1));
        races[18].newCircleThings.Add(new ThingPack(thingTypes[23], 1, 1));
        // This race adds no start things. Its two `thingTypes[0]` come per claimed circle instead,
        // and since only `thingTypes[2]` and a single `thingTypes[23]` are filtered out, they
        // appear in the perk text.
        races[18].newCircleThings.Add(new ThingPack(thingTypes[0], 2, 2));
        races[18].unlockDifficultyId = 4;
    }

    /// <summary>
    /// Builds each race's `perkDescription` and `unLockDescription` from its data and the
    /// localization dictionary. It also fills `racesRecommendedForAI`, sorts each recruit list by
    /// `uiOrder` and selects race 1 as the default. A missing localization key makes the dictionary
    /// indexer throw `KeyNotFoundException`.
    /// </summary>
    void UpdateRaceTexts()
    {
        // Only a reference to the dictionary is kept, so the localization must already be loaded
        // when this runs.
        Dictionary<string, string> tempLocalizDict = localizationManager.dictionary;

        foreach (Race r in races)
        {
            // The race with technical name "wolly" is skipped entirely. Its texts stay as they
            // are, it is not considered for `racesRecommendedForAI`, and its recruit list is not
            // sorted here.
            if (r.technicalName != "wolly")
            {
                string tString = string.Empty;
                r.perkDescription = string.Empty;
                int i = 0;

                // Only positive bonuses are shown, so the negative starting bonuses of other races
                // produce no text. For example, Wolfam's WOOD 300 yields "+300 " followed by the
                // resource's name and a space.
                for (i=0; i < resourceTypes.Count; i++)
                {
                    if (r.startResourceBonuses[i] > 0)
                    {
                        if (r.startResourceBonuses[i] > 0)
                        {
                            tString += "+";
                        }
                        tString += r.startResourceBonuses[i] + " " + resourceTypes[i].name + " ";
                    }
                }
                // Start packs are listed as " +min name", or " +min - max name" when the counts
                // differ. Ephius's four `thingTypes[0]` and one `thingTypes[124]` give " +4 …" and
                // " +1 …".
                for (int j = 0; j < r.startThings.Count; j++)
                {
                    // Hides only the standard two-worker pack. A `thingTypes[0]` pack with a
                    // different `countMax` (1, 4, 12) or any other thing type is listed.
                    if (r.startThings[j].thingType != thingTypes[0] || r.startThings[j].countMax != 2)
                    {
                        tString += " +" + r.startThings[j].countMin;
                        if (r.startThings[j].countMin != r.startThings[j].countMax)
                        {
                            tString += " - " + r.startThings[j].countMax;
                        }
                        tString += " " + r.startThings[j].thingType.name;
                    }
                }
                if (tString != string.Empty)
                {
                    // The localized "starts with" label is prefixed only when at least one bonus
                    // or pack was listed. A race with nothing extra gets no start section.
                    tString = tempLocalizDict["leaders_general_starts_with"] + ": " + tString;
                    r.perkDescription += tString;
                }

                tString = string.Empty;
                // The claimed-circle section uses the same " +min - max name" format with its own
                // filtering.
                for (int j = 0; j < r.newCircleThings.Count; j++)
                {
                    // `thingTypes[2]` is never listed, whatever its count.
                    if (r.newCircleThings[j].thingType != thingTypes[2])
                    {
                        // `thingTypes[23]` is hidden only at a maximum of one. Wolfam's pack of
                        // two is listed as " +2 …".
                        if (r.newCircleThings[j].thingType != thingTypes[23] || r.newCircleThings[j].countMax != 1)
                        {
                            tString += " +" + r.newCircleThings[j].countMin;
                            if (r.newCircleThings[j].countMin != r.newCircleThings[j].countMax)
                            {
                                tString += " - " + r.newCircleThings[j].countMax;
                            }
                            tString += " " + r.newCircleThings[j].thingType.name;
                        }
                    }
                }
                if (tString != string.Empty)
                {
                    // Chooses the general or the water-only localized label according to
                    // `newCircleThingsDescriptionSpeaksOfWaterOnly`.
                    if (r.newCircleThingsDescriptionSpeaksOfWaterOnly <= 0)
                    {
                        tString = tempLocalizDict["leaders_general_each_claimed_circle_gets"] + ": " + tString;
                    }
                    else
                    {
                        tString = tempLocalizDict["leaders_general_each_claimed_water_circle_gets"] + ": " + tString;
                    }
                }
                // The newline separates the two sections when the start section has text. It is
                // added even if the claimed-circle text came out empty.
                if (r.perkDescription != string.Empty) { r.perkDescription += "\n"; }
                r.perkDescription += tString;
                
                tString = string.Empty;
                // A `killLootFactor` of 1000 means no bonus and adds no line.
                if (r.killLootFactor != 1000)
                {
                    if (r.perkDescription != string.Empty) { tString += "\n"; }
                    // `(factor - 1000) / 10` is integer division before `RoundToInt`, so 2000
                    // gives 100 and 1005 gives 0, truncated rather than rounded.
                    tString += tempLocalizDict["stats_bonus_resources_from_kills"] + ": +" +Mathf.RoundToInt((r.killLootFactor - 1000) / 10) + "%";
                    r.perkDescription += tString;
                }

                //recommended races
                
                if (r.recommendedForAI > 0)
                {
                    // Appends every skipped-in race with `recommendedForAI > 0`. The list is not
                    // cleared in this method.
                    racesRecommendedForAI.Add(r);
                }
                if (r.reqruitList.Count>0)
                {
                    // Orders the recruit list by ascending `uiOrder`. `List.Sort` is not stable,
                    // so entries with equal `uiOrder` may come out in any order.
                    r.reqruitList.Sort(delegate (ThingType a, ThingType b) {
                        return a.uiOrder.CompareTo(b.uiOrder);
                    });
                }

                //lock / unlock texts
                r.unLockDescription = tempLocalizDict["leaders_general_win_a_game_conditions"];
                // The unlock sentence is the "win a game" text, then optional difficulty, map size
                // and race clauses, then the "to unlock" text. Laura, for example, gets the name
                // at `difficultyLevelNames[2]` followed by the localized difficulty word. Each
                // clause is added only when its id is not -1.
                if (r.unlockDifficultyId != -1)
                {
                    // The key built here is `game_end_stats_difficulty`, since the concatenated
                    // part is already lowercase.
                    r.unLockDescription += " " + tempLocalizDict["leaders_general_on"] + " "
                        + general.difficultyLevelNames[r.unlockDifficultyId] + " " + tempLocalizDict["game_end_stats_" + "difficulty".ToLower()];
                }
                if (r.unlockMapSizeId != -1)
                {
                    r.unLockDescription += " " + tempLocalizDict["leaders_general_on"] + " " + general.mapSizeNames[r.unlockMapSizeId] + " " + tempLocalizDict["leaders_general_map_size"];
                }
                // `unlockWinWithRaceId` indexes `races`, and the race's `name` field is used
                // directly rather than a localized text.
                if (r.unlockWinWithRaceId != -1)
                {
                    r.unLockDescription += " " + tempLocalizDict["leaders_general_playing_as"] + " " + races[r.unlockWinWithRaceId].name;
                }
                // Every race that passes the "wolly" check gets an unlock text, including races 0
                // to 3, which start unlocked.
                r.unLockDescription += " " + tempLocalizDict["leaders_general_to_unlock"];
            }
        }
        // Set after the loop, so the default selection is the race with technical name "king".
        general.selectedRace = races[1];
    }

    /// <summary>
    /// Creates the three game modes by index and makes the first (Monster Hunt) the default.
    /// </summary>
    void CreateGameModes()
    {
        for (int i = 0; i < 3; i++)
        {
            gameModes.Add(new GameMode(i));
        }

        // Assigned before the names are filled in. This works because `general.gameMode` refers to
        // the same object that is then changed below.
        general.gameMode = gameModes[0];

        gameModes[0].name = "Monster Hunt";
        gameModes[0].technicalName = "monster_hunt";
        gameModes[0].description = "Find the monster and defeat it to win. Taking over all the other circles is not required.";

        gameModes[1].name = "Full Conquest";
        gameModes[1].technicalName = "full_conquest";
        gameModes[1].description = "Conquer all the circles to win.";

        gameModes[2].name = "Imperial Conflict";
        // The technical name "vs_computers" differs from the display name "Imperial Conflict".
        gameModes[2].technicalName = "vs_computers";
        gameModes[2].description = "Compete against AI controlled empires to take over the world. They have world domination plans.";
        
    }

    /// <summary>
    /// Creates eight player types, with ids 0 to 7, and names them by index. Index 4 ("You") is the
    /// human player's type.
    /// </summary>
    void CreatePlayerTypes()
    {
        for (int i = 0; i < 8; i++)
        {
            // Each type starts with an empty name and is given its name right after the loop, so
            // the list order here fixes which id each faction gets.
            playerTypes.Add(new PlayerType(i, string.Empty));
        }
        playerTypes[0].name = "Monsters";
        playerTypes[1].name = "Kingdom";
        playerTypes[2].name = "Barbarians";
        playerTypes[3].name = "Bandits";
        playerTypes[4].name = "You";
        playerTypes[5].name = "Invaders";
        playerTypes[6].name = "Cult";
        playerTypes[7].name = "Rebels";
    }

}
