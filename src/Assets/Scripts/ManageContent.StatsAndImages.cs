/*
 * Turns loaded content tables into derived values, UI lists and loaded sprites for a partial
 * MonoBehaviour that also holds those tables. Stat-derivation passes fill fields left at -1 and
 * build cross-links such as previous level types, level-up chains and AI lists. Tooltip and AI
 * code reads those links and values later. Art loaders read textures under the Resources "img/"
 * folder and turn them into sprites whose pivots are normalized. Prop types are built in fixed
 * blocks of six per terrain type, then sorted into terrain lists and matched to image folders by
 * category. Several passes read fields that other passes here set, so the order in which they are
 * called matters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;
using UnityEngine.EventSystems;

public partial class ManageContent : MonoBehaviour {

    //////
    //Content: thing stats etc:
    private void UpdateThingTexts() {

        // Rebuilds every type's toolTip from scratch on each call. Stats are stored scaled by
        // 1000, so values are divided by 1000 for display and 1000 acts as the neutral factor.
        // Each key looked up in the localization dictionary must exist, or the indexer throws
        // KeyNotFoundException.
        Dictionary<string, string> dictionary = localizationManager.dictionary;

        foreach (ThingType thingType in thingTypes) {
            thingType.toolTip = thingType.name;
            // An empty prices list, or one holding only zeros, adds just a bare line break,
            // because PricesString then returns an empty string.
            thingType.toolTip += "\n" + PricesString(thingType.prices);
            if (thingType.level != 1) {
                thingType.toolTip += "\n" + dictionary["stats_level"] + ": " + thingType.level;
            }
            if (thingType.isWorker == 1) {
                // A factor above 1000 is shown as a bonus, e.g. 1250 gives (1250 - 1000) / 10 =
                // 25%.
                if (thingType.workerProfitMultiplier > 1000) {
                    thingType.toolTip += " <color=#7fcf20>" + dictionary["stats_bonus_resources"] + ": " + Mathf.RoundToInt((thingType.workerProfitMultiplier - 1000) / 10) + "%</color>";
                }
                // A factor below 1000 is shown as waste with a negative figure, e.g. 900 gives
                // -10%. Exactly 1000 adds nothing.
                if (thingType.workerProfitMultiplier < 1000) {
                    thingType.toolTip += " <color=#ec4916>" + dictionary["stats_resource_waste"] + ": " + Mathf.RoundToInt((thingType.workerProfitMultiplier - 1000) / 10) + "%</color>";
                }
            }
            // A regen factor of 1200 reads as 20% faster healing.
            if(thingType.circleRegenFactor != 1000) {
                thingType.toolTip += ". <color=#7fcf20>" + dictionary["stats_circle_friends_heal_faster1"] + " " + Mathf.Round((thingType.circleRegenFactor - 1000) / 10) + "% " + dictionary["stats_circle_friends_heal_faster2"] + " </color>";
            }

            // The cooldown sign is inverted because a lower cooldown means faster attacks, e.g.
            // 800 gives (1000 - 800) / 10 = 20% faster.
            if (thingType.circleCoolDownFactor != 1000) {
                thingType.toolTip += ". <color=#7fcf20>" + dictionary["stats_circle_friends_attack_faster1"] + " " + Mathf.Round((1000 - thingType.circleCoolDownFactor) / 10) + "% " + dictionary["stats_circle_friends_attack_faster2"] + "</color>";
            }

            if (thingType.canBeAttacked == 1) {
                thingType.toolTip += "\n" + dictionary["stats_health"] + ": " + thingType.hp / 1000;
                if (thingType.armor != 0) {
                    // The protection percent is 1000 minus the damage-take factor returned for
                    // this armor, divided by 10.
                    thingType.toolTip += ", " + dictionary["stats_armor"] + ": " + thingType.armor + " <color=#cccccc>(" + (1000 - general.CalcDamageTakeFactor(thingType.armor)) / 10 + "% " + dictionary["stats_protection"] + ")</color>";
                }
                if(thingType.extraLives > 0) {
                    thingType.toolTip += ", <color=#55ffc6>" + dictionary["stats_extra_lives"] + ": " + thingType.extraLives + "</color>";
                }
                // Walls are left out of the can't-be-healed warning.
                if (thingType.canBeHealed <= 0 && thingType.isWall == 0) {
                    thingType.toolTip += "<color=#ec4916>, " + dictionary["stats_cant_be_healed"] + "</color>";
                }
                if (thingType.unSpawnDelay > 0) {
                    // unSpawnDelay is divided by 1000 and shown in whole seconds, e.g. 4500 shows
                    // as 4 (after RoundToInt).
                    thingType.toolTip += "<color=#ec4916>, " + dictionary["stats_degrades_in_seconds"] + " " + Mathf.RoundToInt((thingType.unSpawnDelay / 1000)) + " " + dictionary["stats_second_time_unit"] + "</color>";
                }

            }
            if (thingType.canAttack == 1) {
                thingType.toolTip += "\n" + dictionary["stats_damage"] + ": " + thingType.damage / 1000;
                // Poison, burn and freeze only appear when their duration is positive, whatever
                // their strength values are.
                if (thingType.poisonDuration > 0) {
                    thingType.toolTip += "<color=#7fcf20> +" + thingType.poisonDps / 1000 + " " + dictionary["stats_poison_damage"] + " (" + thingType.poisonDuration / 1000 + " " + dictionary["stats_second_time_unit"] + ")</color>";
                }
                if (thingType.burnDuration > 0) {
                    thingType.toolTip += "<color=#7fcf20> +" + dictionary["stats_burning_damage"] + ": " + thingType.burnDps / 1000 + " (for " + thingType.burnDuration / 1000 + " " + dictionary["stats_second_time_unit"] + ")</color>";
                }
                if (thingType.freezeDuration > 0) {
                    // Slow-down is shown as 1000 minus freezeFactor over 10, e.g. 700 gives 30%.
                    thingType.toolTip += "<color=#6bbeee> +" + dictionary["stats_freezing"] + ": " + (1000 - thingType.freezeFactor) / 10 + "% " + dictionary["stats_slow_down"] + " ( " + thingType.freezeDuration / 1000 + " " + dictionary["stats_second_time_unit"] + ")</color>";
                }
                if (thingType.lifeStealFactor > 0) {
                    thingType.toolTip += "<color=#7fcf20> +" + dictionary["stats_lifesteal"] + ": " + thingType.lifeStealFactor / 10 + "%</color>";
                }
                // Only the presence of stealFactor is shown, not its size.
                if(thingType.stealFactor > 0) {
                    thingType.toolTip += "<color=#7fcf20> +" + dictionary["stats_bonus_resources_from_kills"] + "</color>";
                }
            }
            if (thingType.isHarvestable == 1) {
                thingType.toolTip += "\n" + dictionary["stats_harvest_it_for_resources"] + " " + thingType.resourceAmountTotal + " " + thingType.resourceType.name;
            }

            // Each resistance line only appears when its factor differs from the neutral 1000,
            // e.g. 750 gives 25% resistance.
            if (thingType.canBeAttacked == 1) {
                if (thingType.beingKnockbackedFactor != 1000) {
                    thingType.toolTip += "\n<color=#7fcf20>" + ((1000 - thingType.beingKnockbackedFactor) / 10) + " % " + dictionary["stats_knockback_resistance"] + "</color>";
                }
                if (thingType.freezeAplicabilityFactor != 1000) {
                    thingType.toolTip += "\n<color=#7fcf20>" + ((1000 - thingType.freezeAplicabilityFactor) / 10) + " % " + dictionary["stats_freeze_resistance"] + "</color>";
                }
                if (thingType.fireDamageFactor != 1000) {
                    thingType.toolTip += "\n<color=#7fcf20>" + ((1000 - thingType.fireDamageFactor) / 10) + " % " + dictionary["stats_fire_resistance"] + "</color>";
                }
                if (thingType.poisonDamageFactor != 1000) {
                    thingType.toolTip += "\n<color=#7fcf20>" + ((1000 - thingType.poisonDamageFactor) / 10) + " % " + dictionary["stats_poison_resistance"] + "</color>";
                }
            }
            // Same bonus and waste display as for workers, but based on the drop-off multiplier.
            if (thingType.isDropOff == 1) {
                if (thingType.dropOffMultiplier > 1000) {
                    thingType.toolTip += " <color=#7fcf20>" + dictionary["stats_bonus_resources"] + ": " + (thingType.dropOffMultiplier - 1000)/10 + "%</color>";
                }
                if (thingType.dropOffMultiplier < 1000) {
                    thingType.toolTip += " <color=#ec4916>" + dictionary["stats_resource_waste"] + ": " + (thingType.dropOffMultiplier - 1000) / 10 + "%</color>";
                }
            }

            // A negative ownsButtonGroup means the type owns no button group.
            if (thingType.ownsButtonGroup > -1) {
                // previousLevelThingType is linked in SetThingTypeAdditionalAutomaticValues. The
                // text is set when there is no previous level or the previous level owns a
                // different group. This method only ever sets levelupImprovementText and never
                // clears it.
                if(thingType.previousLevelThingType == null || thingType.ownsButtonGroup != thingType.previousLevelThingType.ownsButtonGroup) {
                    if(thingType.isWall == 0) {
                        thingType.levelupImprovementText = dictionary["stats_new_recipes"];
                    }
                }
            }

            // The description is appended last, so it always closes the tooltip.
            if (thingType.description != string.Empty) {
                thingType.toolTip += "\n" + thingType.description;
            }
        }
    }

    /// <summary>
    /// Walks prices by position and pairs each entry with resourceTypes at the same index, so
    /// prices must not be longer than resourceTypes. Zero entries are skipped. For example, {0, 50,
    /// 20} gives the localized label, ": ", then "50 &lt;name of resource 1&gt; 20 &lt;name of
    /// resource 2&gt; " with a trailing space. An empty result gets no label.
    /// </summary>
    public string PricesString(List<int> prices) {
        string pricesString = string.Empty;
        for (int i = 0; i < prices.Count; i++) {
            if (prices[i] != 0) {
                pricesString += prices[i] + " " + resourceTypes[i].name + " ";
            }
        }

        if (pricesString != string.Empty) {
            pricesString = localizationManager.dictionary["other_price_followed_by_resource_amounts"] + ": " + pricesString;
        }

        return pricesString;
    }


    /// <summary>
    /// Reads aiValue, so types still at -1 should already have been filled by
    /// SetAIValuesForCombatThingsThatDontHaveIt. Types already at -1 stay out of mystery boxes.
    /// </summary>
    private void AdjustThingTypesInMysteryBoxes() {
        int cost;
        foreach (ThingType thingType in thingTypes) {
            if (thingType.mysteryBoxRarity != -1) {
                // The listed cases take the type out of mystery boxes by setting rarity to -1.
                // These are boss-only, buildings, ground walking type 0, high AI or richness
                // values, entries named "A thing", and anything with an unSpawnDelay other than
                // -1.
                if (thingType.bossOnly == 1 || thingType.isBuilding == 1 || thingType.groundWalkingType == 0 || thingType.aiValue > 150 || thingType.richnessValue > 300 || thingType.name == "A thing" || thingType.unSpawnDelay != -1) {
                    thingType.mysteryBoxRarity = -1;
                } else {
                    // Rarity grows with value, and the floor of 1 keeps it positive. For example,
                    // aiValue 100 and richnessValue 60 give cost 100 and rarity 100 * 1000 / 25 =
                    // 4000.
                    cost = Mathf.Max(thingType.aiValue, thingType.richnessValue, 1);
                    thingType.mysteryBoxRarity = cost * 1000 / 25;
                }
            }
        }
    }

    /// <summary>
    /// Only XP fields left at -1 are filled, and results are scaled by 1000.
    /// </summary>
    private void CalculateThingXps() {
        foreach (ThingType thingType in thingTypes) {
            if (thingType.xpForFight == -1) {
                thingType.xpForFight = 1000 * Mathf.RoundToInt(thingType.level);
            }
            if (thingType.xpForFrag == -1) {
                // Fragging XP is half the AI value rounded up, with a minimum of 1. For example,
                // aiValue 5 gives Ceil(2.5) = 3 and so 3000. An aiValue of -1 gives Ceil(-0.5) =
                // 0, which the minimum raises to 1000.
                thingType.xpForFrag = 1000 * Mathf.RoundToInt(Mathf.Max(1, Mathf.Ceil(thingType.aiValue / 2f)));
            }
        }
    }

    /// <summary>
    /// Stretches each attacking animation's frame end times so that the last frame ends exactly at
    /// the type's coolDown. The sprite count comes from ImportThingImages, which puts the base
    /// sprite in front of the loaded attack frames. attackingAnimationFrameEndTimes must be at
    /// least as long as spritesAttacking.
    /// </summary>
    private void CalculateAnimations() {
        int maxFrameEndTime;
        foreach (ThingType thingType in thingTypes) {
            if (thingType != null && thingType.spritesAttacking != null && thingType.spritesAttacking.Count > 0) {
                // The end time of the last shown frame is the divisor for the rescale.
                maxFrameEndTime = thingType.attackingAnimationFrameEndTimes[thingType.spritesAttacking.Count - 1];
                for (int i = 0; i < thingType.spritesAttacking.Count; i++) {
                    // Integer math multiplies before dividing to keep precision. For example, end
                    // times {100, 200, 300} with coolDown 1500 become {500, 1000, 1500}.
                    thingType.attackingAnimationFrameEndTimes[i] = thingType.attackingAnimationFrameEndTimes[i] * thingType.coolDown / maxFrameEndTime;
                }
                // actualAttackFrame is 1-based. With the times above and actualAttackFrame 2,
                // firstAttackCoolDown becomes 1000.
                thingType.firstAttackCoolDown = thingType.attackingAnimationFrameEndTimes[thingType.actualAttackFrame - 1];
            }
        }
    }

    /// <summary>
    /// Sorts a copy, so thingTypes itself keeps its order.
    /// </summary>
    private void AssembleThingTypesInUiOrder() {
        thingTypesInUiOrder = new List<ThingType>(thingTypes);
        if (thingTypesInUiOrder.Count > 0) {
            thingTypesInUiOrder.Sort((ThingType a, ThingType b) => a.uiOrder.CompareTo(b.uiOrder));
        }
    }

    /// <summary>
    /// Builds a copy of the combat unit types, ordered by the larger of aiValue and richnessValue.
    /// </summary>
    private void AssembleThingTypesForRank() {
        thingTypesForRankOrder = new List<ThingType>(thingTypes);
        ThingType tThingType = null;
        // The index only advances when an entry is kept. RemoveAt shifts the next entry into slot
        // i, and advancing anyway would skip it.
        for (int i = 0; i < thingTypesForRankOrder.Count; ) {
            tThingType = thingTypesForRankOrder[i];
            if (tThingType.isBuilding > 0) {
                thingTypesForRankOrder.RemoveAt(i);
            } else if (tThingType.isWorker > 0) {
                thingTypesForRankOrder.RemoveAt(i);
            } else if (tThingType.isDummy > 0) {
                thingTypesForRankOrder.RemoveAt(i);
            } else if (tThingType.canAttack <= 0) {
                thingTypesForRankOrder.RemoveAt(i);
            } else if (tThingType.name == "A thing") {
                thingTypesForRankOrder.RemoveAt(i);
            } else {
                i++;
            }
        }
        // Entries 3 and 0 of thingTypes are added back whatever the filters above decided.
        // Inserting at the front does not fix their place, because the sort below reorders
        // everything.
        thingTypesForRankOrder.Insert(0, thingTypes[0]);
        thingTypesForRankOrder.Insert(0, thingTypes[3]);
        if (thingTypesForRankOrder.Count > 0) {
            // List.Sort is not stable, so types with equal keys can end up in any order.
            thingTypesForRankOrder.Sort((ThingType a, ThingType b) => (Mathf.Max(a.aiValue, a.richnessValue)).CompareTo(Mathf.Max(b.aiValue, b.richnessValue)));
        }
    }

    /// <summary>
    /// Sorts a copy of techTypes by uiOrder and leaves the source order unchanged.
    /// </summary>
    private void AssembleTechTypesInUiOrder() {
        techTypesInUiOrder = new List<TechType>(techTypes);
        if (techTypesInUiOrder.Count > 0) {
            techTypesInUiOrder.Sort((TechType a, TechType b) => a.uiOrder.CompareTo(b.uiOrder));
        }
    }

    /// <summary>
    /// Only fills aiValue where it is -1. The first matching branch wins, so a circle-owner type
    /// gets 0 even if it can attack.
    /// </summary>
    private void SetAIValuesForCombatThingsThatDontHaveIt() {
        foreach (ThingType thingType in thingTypes) {
            if (thingType.aiValue == -1) {
                if (thingType.ownerIsCircleOwner == 1) {
                    thingType.aiValue = 0;
                } else if (thingType.canAttack > 0) {
                    thingType.aiValue = 1;
                } else if (thingType.isBuilding == 1) {
                    thingType.aiValue = 1;
                } else {
                    thingType.aiValue = 0;
                }
            }
        }
    }

    /// <summary>
    /// Fills defaulted fields (-1) and derived links for each type. It must run before anything
    /// that reads previousLevelThingType or levelUps. Both levelUps and the domestic flag are only
    /// added to, never reset.
    /// </summary>
    private void SetThingTypeAdditionalAutomaticValues() {
        foreach (ThingType thingType in thingTypes) {
            // Workers, healers and harvestables are marked as domestic units for the AI.
            if (thingType.isWorker > 0 || thingType.healAmount > 0 || thingType.isHarvestable > 0) {
                thingType.isDomesticUnitForAI = 1;
            }
            if (thingType.nextLevelThingType != null) {
                // This back-link is what UpdateThingTexts compares when deciding on the
                // new-recipes text.
                thingType.nextLevelThingType.previousLevelThingType = thingType;
            }
            if(thingType.placementRadius == -1) {
                if(thingType.isBuilding > 0) {
                    thingType.placementRadius = 1000;
                } else {
                    thingType.placementRadius = 800;
                }
            }
            if (thingType.armorMaterial == -1) {
                if (thingType.isBuilding > 0) {
                    thingType.armorMaterial =  1;
                } else {
                    thingType.armorMaterial = 0;
                }
            }
            if (thingType.weaponMaterial == -1) {
                // Types with range beyond the general melee range get weapon material 1, and the
                // rest get 0.
                if (thingType.range > general.meleeRange) {
                    thingType.weaponMaterial = 1;
                } else {
                    thingType.weaponMaterial = 0;
                }
            }
            // Ranged non-buildings without splash, or with a line attack, have a nonzero
            // knockBackDistance capped at 100.
            if (thingType.range > general.meleeRange && thingType.isBuilding <= 0) {
                if (thingType.splashRadius <= 0 || thingType.lineAttackRadius > 0) {
                    if (thingType.knockBackDistance != 0) {
                        thingType.knockBackDistance = Mathf.Min(thingType.knockBackDistance, 100);
                    }
                }
            }
            if (thingType.canBeAttacked > 0) {
                thingType.countsAsSkillsInStatistics = 1;
            }

            // Walks the nextLevelThingType chain and appends every later level to this type's
            // levelUps. It stops with a warning as soon as a type repeats. For example, a chain A
            // to B to A gives A the list B, A before the loop stops.
            ThingType tpreviousThingType = thingType;
            while (tpreviousThingType.nextLevelThingType != null) {
                if (thingType.levelUps.Contains(tpreviousThingType.nextLevelThingType)) {
                    Debug.LogWarning("Recursive levelup pattern detected for: " + thingType.name + ". Levelup listing cancelled");
                    break;
                }
                thingType.levelUps.Add(tpreviousThingType.nextLevelThingType);
                tpreviousThingType = tpreviousThingType.nextLevelThingType;
            }

            if(thingType.arrowParticles > 0) {
                thingType.arrowSortingOrderOffSet = 10000;
            }
        }

    }

    /// <summary>
    /// Sorts each prop type into one of six lists on each of its terrain types, chosen by category.
    /// Categories outside 0 to 5 are ignored. This relies on category and terrainTypes being set by
    /// CreatePropTypes.
    /// </summary>
    private void SetTerrainTypeAdditionalAutomaticValues() {
        foreach (PropType propType in propTypes) {
            foreach(TerrainType tterrainType in propType.terrainTypes) {
                switch (propType.category) {
                    case 0: tterrainType.propTypesSpot.Add(propType); break;
                    case 1: tterrainType.propTypesUltraCommon.Add(propType); break;
                    case 2: tterrainType.propTypesCommon.Add(propType); break;
                    case 3: tterrainType.propTypesCommonStanding.Add(propType); break;
                    case 4: tterrainType.propTypesRare.Add(propType); break;
                    case 5: tterrainType.propTypesRareStanding.Add(propType); break;
                }
            }
        }
    }

    /// <summary>
    /// Appends to buildableInitially and buildableInitiallyElite without clearing them first.
    /// Buildable types in button group 0 are sorted by ascending aiValue.
    /// </summary>
    private void CreateAILists() {
        foreach(ThingType t in thingTypes) {
            if(t.isBuildable > 0 && t.inButtonGroups.Contains(0)) {
                buildableInitially.Add(t);
            }
        }
        buildableInitially.Sort((ThingType t1, ThingType t2) => t1.aiValue.CompareTo(t2.aiValue));

        foreach (ThingType t in buildableInitially) {
            // Elite means the first three price entries add up to more than 1000, so every
            // candidate needs at least three prices.
            if(t.prices[0] + t.prices[1] + t.prices[2] > 1000) {
                buildableInitiallyElite.Add(t);
            }
        }
    }

    /// <summary>
    /// Integer math runs left to right. resourceAmountPerHarvest and penaltySpeedFactor must be
    /// nonzero, because integer division by zero throws.
    /// </summary>
    public int HarvestEffortOfThingTypeOnTerrainType(ThingType tthingType, TerrainType tterrainType) {
        // For example, total 1000, per harvest 10 and penalty 1000 give 100 * 1000 / 10 = 10000,
        // then * 1000 / 1000 = 10000.
        int harvestEffort =  100 * tthingType.resourceAmountTotal / tthingType.resourceAmountPerHarvest * 1000 / tterrainType.penaltySpeedFactor ;
        if(tthingType.reSpawnDelay > 0) {
            // Continuing that example, a reSpawnDelay of 20000 gives 10000 * 1000 / 20000 = 500.
            harvestEffort = harvestEffort * 1000 / tthingType.reSpawnDelay; //bigger if regrowth is fast
        } else {
            // Without regrowth the effort is divided by a flat 120, so 10000 becomes 83.
            harvestEffort = harvestEffort / 120;
        }
        return harvestEffort;
    }

    //////
    //Art
    private void ImportThingImages() {
        // Entries named "A thing" are skipped. The base sprite falls back to the sprite already
        // set when no image is found. Water, attack and move sprites are loaded only with
        // loadFullGraphics above zero.
        foreach (ThingType thingType in thingTypes) {
            if (thingType.name != "A thing") {
                thingType.sprite = LoadImg(thingType.technicalName, thingType.sprite, thingType.pivot);
                if(general.loadFullGraphics > 0) {
                    thingType.spriteWater = LoadImg("water/" + thingType.technicalName, thingType.spriteWater, thingType.pivot);
                    if (thingType.canAttack > 0) {
                        // Up to two attack frames are loaded, named with the "_att_" suffix and
                        // zero-padded numbers.
                        thingType.spritesAttacking = LoadListOfSprites(string.Empty, thingType.technicalName + "_att", thingType.pivot, 4, 2);
                        thingType.spritesAttackingWater = LoadListOfSprites("water", thingType.technicalName + "_att", thingType.pivot, 4, 2);
                        if (thingType.spritesAttacking != null) {
                            // The base sprite becomes frame 0, so the attack animation starts from
                            // the idle pose. CalculateAnimations counts this extra frame. The
                            // water list is only prefixed when the land list exists.
                            thingType.spritesAttacking.Insert(0, thingType.sprite);
                            if (thingType.spritesAttackingWater != null) {
                                thingType.spritesAttackingWater.Insert(0, thingType.spriteWater);
                            }
                        }
                    }
                    if (thingType.isMobile > 0) {
                        thingType.spritesMoving = LoadListOfSprites(string.Empty, thingType.technicalName + "_move", thingType.pivot, 4, 8);
                        if (general.loadFullGraphics > 0) { thingType.spritesMovingWater = LoadListOfSprites("water", thingType.technicalName + "_move", thingType.pivot, 4, 8); }
                    }
                }
                // Each wall loads its own four piece sprites. The four gate sprites use the same
                // file names for every wall and differ only in pivot.
                if (thingType.isWall > 0) {
                    thingType.spriteBottom = LoadImg(thingType.technicalName + "_bottom", null, thingType.pivotBottomRight);
                    thingType.spriteTop = LoadImg(thingType.technicalName + "_top", null, thingType.pivotTopRight);
                    thingType.spriteSideTop = LoadImg(thingType.technicalName + "_side_top", null, thingType.pivotSideTop);
                    thingType.spriteSideBottom = LoadImg(thingType.technicalName + "_side_bottom", null, thingType.pivotSideBottom);

                    thingType.spriteTopBottomGateOpen = LoadImg("gate_top_bottom_open", null, thingType.pivotTopGate);
                    thingType.spriteTopBottomGateClosed = LoadImg("gate_top_bottom_closed", null, thingType.pivotTopGate);
                    thingType.spriteSideGateClosed = LoadImg("gate_side_closed", null, thingType.pivotSideGate);
                    thingType.spriteSideGateOpen = LoadImg("gate_side_open", null, thingType.pivotSideGate);
                }
            }
        }
    }

    /// <summary>
    /// All terrain and prop art is skipped unless loadFullGraphics is above zero. Terrain entries
    /// named "A terrain" are passed over.
    /// </summary>
    private void ImportTerrainImages() {
        if (general.loadFullGraphics > 0) {
            circleBasicSprite = LoadImg("terrain/sunny_forest", null, new Vector2(0.5f, 0.5f));

            foreach (TerrainType terrainType in terrainTypes) {
                if (terrainType.name != "A terrain") {
                    string filepath = "terrain/" + terrainType.technicalName;
                    terrainType.sprite0 = LoadImg(filepath + "_bridge_right", null, new Vector2(0.5f, 0.5f));
                    terrainType.sprite0Base = LoadImg(filepath + "_bridge_base_right", null, new Vector2(0.5f, 0.5f));
                    terrainType.sprite1 = LoadImg(filepath + "_bridge_up", null, new Vector2(0.5f, 0.5f));
                    terrainType.sprite1Base = LoadImg(filepath + "_bridge_base_down", null, new Vector2(0.5f, 0.5f));
                    terrainType.sprite4 = LoadImg(filepath, null, new Vector2(0.5f, 0.5f));
                    terrainType.spriteBase = LoadImg(filepath + "_base", null, new Vector2(0.5f, 0.5f));

                    terrainType.spriteCircleDetail = LoadImg(filepath + "_circledetail", null, new Vector2(0.5f, 0.5f));
                }
            }

            // Prop sprites come from a folder path built from mainFolderName and technicalName,
            // which CreatePropTypes fills in. Prop types with an empty technicalName are skipped.
            foreach (PropType propType in propTypes) {
                if (propType.technicalName != string.Empty) {
                    string filepath = "terrain/props/" + propType.mainFolderName;
                    propType.sprites = LoadImgResourcesAll(filepath + "/" + propType.technicalName + "/", propType.pivot);
                    if (propType.sprites == null) {
                        continue;
                    }
                    foreach (Sprite s in propType.sprites) {
                        // Each sprite adds one dimension and one radius, in matching order.
                        propType.dimensions.Add(new V2Int(s.texture.width, s.texture.height));
                        // The radius is half the larger side, scaled by 1000 per 128 pixels. For
                        // example, a 256 by 128 texture gives 256 * 1000 / 128 / 2 = 1000.
                        propType.radiuses.Add(Mathf.Max(s.texture.width, s.texture.height) * 1000 / 128 / 2);
                        // The sorting order is set again for each sprite, so the prop keeps the
                        // value from its last sprite. For example, a height of 128 gives -64.
                        propType.sortingOrder = -s.texture.height / 2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads a centred sprite for each hunt type, race and game mode from "ui/". Entries with the
    /// named placeholder names, or an empty game mode name, are skipped. A missing image only logs
    /// a warning and leaves the sprite null.
    /// </summary>
    private void ImportMonsterHuntRaceGamemodeImages() {
        foreach (MonsterHuntType monsterHuntType in monsterHuntTypes) {
            if (monsterHuntType.name != "The Placeholder Monster") {
                string filepath = "ui/huntable/" + monsterHuntType.technicalName;
                monsterHuntType.sprite = LoadImg(filepath, null, new Vector2(0.5f, 0.5f));
                if (monsterHuntType.sprite == null) {
                    Debug.LogWarning("Sprite " + filepath + " null");
                }
            }
        }

        foreach (Race race in races) {
            if (race.name != "GhostRace") {
                string filepath = "ui/" + race.technicalName;
                race.sprite = LoadImg(filepath, null, new Vector2(0.5f, 0.5f));
                if (race.sprite == null) {
                    Debug.LogWarning("Sprite " + filepath + " null");
                }
            }
        }

        foreach (GameMode gameMode in gameModes) {
            if (gameMode.name != string.Empty) {
                string filepath = "ui/" + gameMode.technicalName;
                gameMode.sprite = LoadImg(filepath, null, new Vector2(0.5f, 0.5f));
                if (gameMode.sprite == null) {
                    Debug.LogWarning("Sprite " + filepath + " null");
                }
            }
        }
    }

    /// <summary>
    /// Loads shared UI icons and effect animations, and gives each effect animation a timing table
    /// of 20 uniform frames.
    /// </summary>
    private void ImportIconAndMiscImages() {
        iconWood = LoadImg("ui/icon_wood", null, new Vector2(0.5f, 0.5f));
        iconFood = LoadImg("ui/icon_food", null, new Vector2(0.5f, 0.5f));
        iconGold = LoadImg("ui/icon_gold", null, new Vector2(0.5f, 0.5f));

        iconFactionBandits = LoadImg("ui/icon_faction_bandits_64", null, new Vector2(0.5f, 0.5f));
        iconFactionBarbars = LoadImg("ui/icon_faction_barbars_64", null, new Vector2(0.5f, 0.5f));
        iconFactionCult = LoadImg("ui/icon_faction_cult_64", null, new Vector2(0.5f, 0.5f));
        iconFactionInvaders = LoadImg("ui/icon_faction_invaders_64", null, new Vector2(0.5f, 0.5f));
        iconFactionKingdom = LoadImg("ui/icon_faction_kingdom_64", null, new Vector2(0.5f, 0.5f));
        iconFactionMonsters = LoadImg("ui/icon_faction_monsters_64", null, new Vector2(0.5f, 0.5f));
        iconFactionRebels = LoadImg("ui/icon_faction_rebels_64", null, new Vector2(0.5f, 0.5f));

        // Needs at least three resource types. Indexes 0 to 2 get the wood, food and gold icons in
        // that order.
        resourceTypes[0].icon = iconWood;
        resourceTypes[1].icon = iconFood;
        resourceTypes[2].icon = iconGold;

        iconDamage= LoadImg("ui/icon_damage", null, new Vector2(0.5f, 0.5f));
        iconDamageRanged = LoadImg("ui/icon_damage_ranged", null, new Vector2(0.5f, 0.5f));
        iconArmor = LoadImg("ui/icon_armor", null, new Vector2(0.5f, 0.5f));
        iconHp = LoadImg("ui/icon_hp", null, new Vector2(0.5f, 0.5f));
        iconXp = LoadImg("ui/icon_xp", null, new Vector2(0.5f, 0.5f));
        iconUpgrade = LoadImg("ui/icon_upgrade", null, new Vector2(0.5f, 0.5f));
        iconAbility = LoadImg("ui/icon_ability", null, new Vector2(0.5f, 0.5f));
        iconExtraLife = LoadImg("ui/icon_extra_life", null, new Vector2(0.5f, 0.5f));

        // The flag pole pivot is at the bottom centre instead of the middle.
        flagPoleWater = LoadImg("water/flag_pole", null, new Vector2(0.5f, 0.0f));
        if (flagPoleWater == null) {
            Debug.Log("Flagpolewater image loading: null");
        }


        // No frame count is passed, so up to 10 flag frames are tried.
        flag = LoadListOfSprites("ingame_extras", "flag", new Vector2(0.5f, 0.5f), 4);
        if (flag == null) {
            Debug.Log("Flag images null");
        }
        flagFrameEndTimes = this.CreateUniformFrameEndTimes(100);

        explosionSplash = LoadListOfSprites("ingame_extras", "explosion_splash", new Vector2(0.5f, 0.5f), 4, 8);
        explosionSplashFrameEndTimes = this.CreateUniformFrameEndTimes(50);

        // The small splash uses a lower pivot (0.35) than the large one.
        explosionSplashSmall = LoadListOfSprites("ingame_extras", "explosion_splash_small", new Vector2(0.5f, 0.35f), 4, 8);
        explosionSplashSmallFrameEndTimes = this.CreateUniformFrameEndTimes(50);

        flame = LoadListOfSprites("ingame_extras", "headburn", new Vector2(0.5f, 0.5f), 4, 7);
        if (flame == null) {
            Debug.Log("Flame images null");
        }
        flameFrameEndTimes = this.CreateUniformFrameEndTimes(40);

        // Only freeze timing is built here; no freeze sprites are loaded in this method.
        freezeFrameEndTimes = CreateUniformFrameEndTimes(80);
    }

    /// <summary>
    /// Builds a base name, then loads numbered frames from 0 upward and stops at the first missing
    /// one, so any gap ends the list. Returns null rather than an empty list when frame 0 is
    /// missing.
    /// </summary>
    public List<Sprite> LoadListOfSprites(string folder, string type, Vector2 pivot, int nrOfLeadingZeros, int numberOfFrames = 10, int custom = 0) {
        Sprite img;
        List<Sprite> imgs = new List<Sprite>();
        string filePath = string.Empty;
        if (folder != string.Empty) {
            // An empty folder means the type is used as the path from the "img/" root.
            filePath = folder + "/" + type;
        } else {
            filePath = type;
        }

        // A negative count drops the underscore and the padding, so frames are named type +
        // number.
        if (nrOfLeadingZeros >= 0) {
            filePath += "_";
            for (int i = 0; i < nrOfLeadingZeros; i++) {
                filePath += "0";
            }
        }
        for (int i = 0; i < numberOfFrames; i++) {
            // For example, folder "water", type "x_att" and four zeros try "water/x_att_00000",
            // then "water/x_att_00001", and so on.
            img = LoadImg(filePath + i, null, pivot);
            if (img == null) {
                break;
            } else {
                imgs.Add(img);
            }
        }
        if (imgs.Count > 0) {
            return imgs;
        }
        return null;
    }

    /// <summary>
    /// Shorthand that loads with a centred pivot and returns null when the image is missing.
    /// </summary>
    public Sprite LoadImg(string filePath) {
        return LoadImg(filePath, null, new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Paths are relative to the "img/" folder in Resources. The sprite covers the whole texture,
    /// and the pivot is given as a fraction of its size. defaultSprite is returned whenever nothing
    /// is created.
    /// </summary>
    public Sprite LoadImg(string filePath, Sprite defaultSprite, Vector2 pivot, int custom = 0) {
        if (custom > 0) {

        } else {
            Texture2D img = Resources.Load<Texture2D>("img/" + filePath);
            if (img != null) {
                var sprite = Sprite.Create(img, new Rect(0.0f, 0.0f, img.width, img.height), pivot);
                if (sprite != null) {
                    return sprite;
                }
            }
        }
        return defaultSprite;
    }

    /// <summary>
    /// Loads every texture under the given Resources folder. The result is an empty list, never
    /// null, when nothing matches.
    /// </summary>
    public List<Sprite> LoadImgResourcesAll(string filePath, Vector2 pivot) {
        List<Texture2D> imgs = new List<Texture2D>(Resources.LoadAll<Texture2D>("img/" + filePath));
        List<Sprite> spritesList = new List<Sprite>();
        foreach (Texture2D img in imgs) {
            if (img != null) {
                Sprite tsprite = Sprite.Create(img, new Rect(0.0f, 0.0f, img.width, img.height), pivot);
                if (tsprite != null) {
                    spritesList.Add(tsprite);
                }
            }
        }
        return spritesList;
    }

    /// <summary>
    /// Returns 20 cumulative end times. For example, a base of 100 gives 100, 200, and so on up to
    /// 2000.
    /// </summary>
    private List<int> CreateUniformFrameEndTimes(int frameBaseDuration) {
        List<int> frameEndTimes = new List<int>();
        frameEndTimes.Add(frameBaseDuration);
        for (int i = 1; i < 20; i++) {
            frameEndTimes.Add((i + 1) * frameBaseDuration);
        }
        return frameEndTimes;
    }

    /// <summary>
    /// Creates 9 * 6 = 54 prop types with ids 0 to 53. Each block of six goes to one primary
    /// terrain type, with categories 0 to 5. The terrain indexes used are 0 to 5, 7, 14 and 18, so
    /// terrainTypes must hold at least 19 entries.
    /// </summary>
    private void CreatePropTypes() {
        int terrainTypesThatHaveProps = 9;
        int propTypesPerTerrainType = 6;
        int propTypeAmount = terrainTypesThatHaveProps * propTypesPerTerrainType;
        for (int i = 0; i < propTypeAmount; i++) {
            propTypes.Add(new PropType(i));
        }

        int startIndex = 0;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[0], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[1], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[2], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[3], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[4], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[5], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[7], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[14], startIndex);
        startIndex += propTypesPerTerrainType;
        CreatePropTypesForPrimaryTerrainType(terrainTypes[18], startIndex);

        // Any other terrain type with the same technicalName as the primary one is also added, so
        // those terrains share its props. The Contains check keeps each terrain from being added
        // twice.
        foreach (PropType propType in propTypes) {
            foreach (TerrainType additionalTerrainType in terrainTypes) {
                if (propType.terrainTypes[0].technicalName == additionalTerrainType.technicalName && !propType.terrainTypes.Contains(additionalTerrainType)) {
                    propType.terrainTypes.Add(additionalTerrainType);
                }
            }
        }

        for (int i = 0; i < propTypeAmount; i++) {
            if(propTypes[i].terrainTypes.Count > 0) {
                // The first terrain's technicalName names the image folder. A prop type with no
                // terrain falls back to "universal".
                propTypes[i].mainFolderName = propTypes[i].terrainTypes[0].technicalName;
            } else {
                propTypes[i].mainFolderName = "universal";
            }
            switch (propTypes[i].category) {
                case 0: propTypes[i].technicalName = "spots"; break;
                case 1: propTypes[i].technicalName = "ultracommon"; break;
                case 2: propTypes[i].technicalName = "common"; break;
                // Standing categories 3 and 5 go on the "Mobiles" sorting layer with a centred
                // pivot. The other categories keep their default layer and pivot.
                case 3: propTypes[i].technicalName = "common_standing"; propTypes[i].sortingLayerName = "Mobiles"; propTypes[i].pivot = new Vector2(0.5f, 0.5f); break;
                case 4: propTypes[i].technicalName = "rare"; break;
                case 5: propTypes[i].technicalName = "rare_standing"; propTypes[i].sortingLayerName = "Mobiles"; propTypes[i].pivot = new Vector2(0.5f, 0.5f); break;
            }
        }
    }

    /// <summary>
    /// Fills six consecutive prop types from index i, with categories 0 to 5 by offset. For
    /// example, i = 12 gives indexes 12 to 17.
    /// </summary>
    private void CreatePropTypesForPrimaryTerrainType(TerrainType tterrainType, int i) {
        for (int j = i; j <= i + 5; j++) {
            propTypes[j].terrainTypes.Add(tterrainType);
            propTypes[j].category = j-i;
        }
    }
}
