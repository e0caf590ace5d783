/*
 * Keeps one table of display texts keyed by strings, fills it with built-in English defaults,
 * overlays text from CSV files in the streaming assets Localization folder, and copies the result
 * into game content objects and the lists held by General. PopulateLocalizationFromHardCodedPart1
 * clears both tables and must run before Part2, which adds keys derived from content, scene text
 * keys and fixed phrases, then fills missing character limits. Import only overwrites keys that
 * already exist and ApplyCurrentLocalization reads keys with the indexer, so both need the two
 * populate passes to have run first. SwitchToLocalization picks a file, imports it and applies it;
 * ExportLocalizationToCSV writes every key, limit and text to exported.csv.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One discovered localization file: name and fname both hold the bare file name, and language
/// holds the label read from that file's first line.
/// </summary>
public struct LocalizationOption
{
    public string name;
    public string language;
    public string fname;

    public LocalizationOption(string fname, string language)
    {
        // name gets the file name, not the language label, so the log line in
        // ApplyCurrentLocalization shows the file name.
        this.name = fname;
        this.fname = fname;
        this.language = language;
    }
}

/// <summary>
/// Expects General, ManageContent and CSVManager components on the same GameObject; Awake fetches
/// them with GetComponent and later methods use them without null checks.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Rebuilt by FindLocalizationOptions in the order DirectoryInfo.GetFiles returns the files;
    /// SwitchToLocalization and Awake take the first match in this order.
    /// </summary>
    public List<LocalizationOption> localizationOptions = new List<LocalizationOption>();
    /// <summary>
    /// Chosen in Awake and replaced by each successful SwitchToLocalization; if Awake finds no
    /// English file, List.Find returns the default struct, whose string fields are null.
    /// </summary>
    public LocalizationOption currentLocalization;

    /// <summary>
    /// Ends with a slash, so file names are appended directly, as in Import and
    /// ExportLocalizationToCSV.
    /// </summary>
    private string localizationDirectory;
    /// <summary>
    /// Maps each phrase key to its current text: English defaults after the populate passes,
    /// replaced key by key by Import, and read back into content by ApplyCurrentLocalization.
    /// </summary>
    public Dictionary<string, string> dictionary = new Dictionary<string, string>();
    /// <summary>
    /// Character limit per key, with -1 meaning none was given. AddPhrase adds to both tables
    /// together, and the limit pass in Part2 and the export index this table with dictionary's
    /// keys, so the two must keep the same key set.
    /// </summary>
    public Dictionary<string, int> charLimitDictionary = new Dictionary<string, int>();
    CSVManager csvManager;
    General general;
    ManageContent manageContent;

    /// <summary>
    /// Holds the LocalizedText components found by the last scene search; entries can refer to
    /// objects destroyed since then, which AddLocalizedTextObjectsToDictionary skips through its
    /// null check.
    /// </summary>
    public List<LocalizedText> localizedTexts = new List<LocalizedText>();

    /// <summary>
    /// Only discovers files and selects a default option; no text is populated or imported here, so
    /// dictionary stays empty until the populate methods run.
    /// </summary>
    void Awake()
    {
        general = GetComponent<General>();
        manageContent = GetComponent<ManageContent>();
        csvManager = GetComponent<CSVManager>();

        localizationDirectory = Application.streamingAssetsPath + "/Localization/";

        CreateLocalizationOptions();

        // Case-insensitive substring match on the file name, so a file named English.csv would be
        // picked; nothing is imported at this point.
        currentLocalization = localizationOptions.Find(lo => lo.fname.ToLower().Contains("english"));
    }

    void CreateLocalizationOptions()
    {
        FindLocalizationOptions();
    }

    /// <summary>
    /// Clears both tables, then adds interface, stats, end-of-game, technology, leader and player
    /// phrases. Because it clears first it is the restart point for population; Part2 must follow
    /// it, and running Part2 again without this first throws on its first repeated key, since
    /// AddPhrase uses Dictionary.Add.
    /// </summary>
    public void PopulateLocalizationFromHardCodedPart1()
    {
        dictionary.Clear();
        charLimitDictionary.Clear();
        // Keys are prefix plus suffix: other plus _score gives other_score, which is a different
        // key from game_end_stats_score further down.
        string prefix = "other";
        AddPhrase(prefix + "_price_followed_by_resource_amounts", "Price");
        AddPhrase(prefix + "_monster_pointer", "Monster");
        AddPhrase(prefix + "_score", "Score");
        AddPhrase(prefix + "_total_score", "Total score");
        AddPhrase(prefix + "_player_ranking_based_on_score", "Rank");
        AddPhrase(prefix + "_selected", "Selected");
        // The third argument is the limit stored beside the key; phrases without it get -1 and may
        // get a limit later from Part2's final pass or when exported.
        AddPhrase(prefix + "_strength_rating", "Strength", 8);
        AddPhrase(prefix + "_monster_hunt_base_unlock_criteria", "Defeat previous creatures to unlock this monster");
        AddPhrase(prefix + "_saved","Saved");
        AddPhrase(prefix + "_loading","Loading");
        AddPhrase(prefix + "_number_of_circles","Circles");
        AddPhrase(prefix + "_number_of_workers","Workers");
        AddPhrase(prefix + "_menu","Menu",8);
        AddPhrase(prefix + "_strength", "Strength");
        AddPhrase(prefix + "_not_guarded","Not Guarded");
        AddPhrase(prefix + "_upgrade_to","Upgrade to");
        AddPhrase(prefix + "_repair_description", "Repair all damage done to that thing");
        AddPhrase(prefix + "_back_to_basic_buttons", "Back to basic buttons");
        AddPhrase(prefix + "_deconstruct_description", "Deconstruct this thing and reclaim some resources.");
        AddPhrase(prefix + "_can_bring_resources_here", "You can bring resources here.");
        AddPhrase(prefix + "_hero_has_been_born", "A hero has been born");
        AddPhrase(prefix + "_drop_carried_thing", "Drop the thing you are carring");
        AddPhrase(prefix + "_select_carried_thing", "Select the thing that is being carried");
        AddPhrase(prefix + "_drop_extra_lives", "All creatures that have at least 1 extra life will drop all their extra lives on the ground. This allows trading of extra lives between creatures and snatching extra lives from hostile units.");
        // Entries whose values start with // are notes kept as ordinary phrases, so they are
        // exported, imported and counted like any other key.
        AddPhrase(prefix + "_e1", "// EXAMPLE: 1 per circle allowed (in case player tries to build another bank in a circle that already has one)");
        AddPhrase(prefix + "_no_more_allowed_to_be_built_per_circle", "per circle allowed");
        AddPhrase(prefix + "_e2", "// EXAMPLE: Mermaid can only spawn in water (in case player tries to spawn mermaids in e.g. desert)");
        AddPhrase(prefix + "_can_only_spawn_in_water", "can only spawn in water");
        AddPhrase(prefix + "_attack_badge","Attack!");
        // This key has no underscore, so the prefix-based limit pass at the end of Part2 leaves
        // its -1 limit unchanged.
        AddPhrase("Buildings and Upgrades button name", "Additional buildings and upgrades");

        prefix = "stats";
        AddPhrase(prefix + "_gathers_resources", "Gathers resources.");
        AddPhrase(prefix + "_bonus_resources", "Bonus resources");
        AddPhrase(prefix + "_resource_waste", "Resource waste");

        AddPhrase(prefix + "_e1","// EXAMPLE: Friends in the circle get 50% health regeneration");
        // The e1 note above shows these two pieces joined around a percentage; each piece carries
        // its own limit, 30 for the first and 20 for the second.
        AddPhrase(prefix + "_circle_friends_heal_faster1","Friends in the circle get",30);
        AddPhrase(prefix + "_circle_friends_heal_faster2","health regeneration",20);
        AddPhrase(prefix + "_circle_friends_attack_faster1","Friends in the circle get",30);
        AddPhrase(prefix + "_circle_friends_attack_faster2","attack speed", 20);
        AddPhrase(prefix + "_health", "Health");
        AddPhrase(prefix + "_armor", "Armor");
        AddPhrase(prefix + "_protection", "protection");
        AddPhrase(prefix + "_extra_lives", "Extra Lives");
        AddPhrase(prefix + "_poisoned", "Poisoned");
        AddPhrase(prefix + "_burning", "Burning");
        AddPhrase(prefix + "_frozen", "Frozen");
        AddPhrase(prefix + "_cant_be_healed", "can't be healed");
        AddPhrase(prefix + "_sleeping_until_awaken", "sleeping until awaken");
        AddPhrase(prefix + "_sleeping_for", "sleeping for");
        AddPhrase(prefix + "_second_time_unit", "s");
        AddPhrase(prefix + "_degrades_in_seconds", "degrades in");
        AddPhrase(prefix + "_damage", "Damage");
        AddPhrase(prefix + "_poison_damage", "poison damage");
        AddPhrase(prefix + "_target_falls_asleep_for", "target falls asleep for");
        AddPhrase(prefix + "_burning_damage", "Burning damage");
        AddPhrase(prefix + "_e2", "// EXAMPLE: Freezing: 50% slow down for 3 s");
        AddPhrase(prefix + "_freezing", "Freezing");
        AddPhrase(prefix + "_slow_down", "slow down");
        AddPhrase(prefix + "_lifesteal", "Lifesteal");
        AddPhrase(prefix + "_knockback_resistance", "knockback resistance");
        AddPhrase(prefix + "_freeze_resistance", "freeze resistance");
        AddPhrase(prefix + "_fire_resistance", "fire resistance");
        AddPhrase(prefix + "_poison_resistance", "poison resistance");
        AddPhrase(prefix + "_personal", "Personal");
        AddPhrase(prefix + "_level", "Level");
        AddPhrase(prefix + "_bonus_resources_from_kills", "Bonus resources from kills");
        AddPhrase(prefix + "_harvest_it_for_resources", "Harvest it for");
        AddPhrase(prefix + "_can_gain_xp", "Can gain xp");
        AddPhrase(prefix + "_new_recipes", string.Empty);
        AddPhrase(prefix + "_splash_damage", "splash damage");
        AddPhrase(prefix + "_next_level", "Next level");

        prefix = "stats_ongoing";
        // These note keys have no underscore after the prefix, giving stats_ongoinge1 and
        // stats_ongoinge2, which stay distinct from stats_e1 and stats_e2.
        AddPhrase(prefix + "e1", "//EXAMPLE: Frozen: 50% (5s)");
        AddPhrase(prefix + "_frozen", "frozen");
        AddPhrase(prefix + "_poisoned", "poisoned");
        AddPhrase(prefix + "_burning", "burning");
        AddPhrase(prefix + "e2", "//EXAMPLE: degrades in 180s");

        prefix = "game_end_stats";
        AddPhrase(prefix + "_victory", "Victory!");
        AddPhrase(prefix + "_defeat", "Defeat!");
        AddPhrase(prefix + "_score", "Score");
        AddPhrase(prefix + "_highscore", "Highscore");
        AddPhrase(prefix + "_total_score", "Total score accumulated");
        AddPhrase(prefix + "_rank", "Rank");
        AddPhrase(prefix + "_difficulty", "Difficulty");
        AddPhrase(prefix + "_e1", "//EXAMPLE: Hunting for John Snow");
        AddPhrase(prefix + "_hunting_for", "Hunting for");
        AddPhrase(prefix + "_time", "Time");
        AddPhrase(prefix + "_circles_discovered", "Circles discovered");
        AddPhrase(prefix + "_levels_gained", "Levels gained");
        AddPhrase(prefix + "_resources_gathered", "Resources gathered");
        AddPhrase(prefix + "_stuff_created", "Stuff created");
        AddPhrase(prefix + "_kills", "Kills");
        AddPhrase(prefix + "_economy_and_other", "Economy & other");

        prefix = "technology";
        AddPhrase(prefix + "_e1", "//EXAMPLE: +50% damage to all your hand-to-hand units like guards, knights, vampires etc.");
        AddPhrase(prefix + "_damage_bonus_melee", "damage to all your hand-to-hand units like guards, knights, vampires etc.");
        AddPhrase(prefix + "_damage_bonus_ranged", "damage to all your ranged units, like archers, wizards, towers etc.");
        AddPhrase(prefix + "_damage_bonus_everyone_offencive_mind", "damage to all your creatures and buildings that can attack.");
        AddPhrase(prefix + "_armor_bonus_melee", "armor to all your melee units, like guards, knights, vampires etc.");
        AddPhrase(prefix + "_armor_bonus_ranged", "armor to all your ranged units, like archers, wizards, towers etc.");

        prefix = "leaders_general";
        AddPhrase(prefix + "e1","//EXAMPLE: Starts with +300 Wood");
        AddPhrase(prefix + "_starts_with","Starts with");
        AddPhrase(prefix + "e2","//EXAMPLE: Each claimed circle gets +1 Tree.");
        AddPhrase(prefix + "_each_claimed_circle_gets", "Each claimed circle gets");
        AddPhrase(prefix + "_each_claimed_water_circle_gets", "Each claimed water cirle gets");
        AddPhrase(prefix + "e3","//EXAMPLE: Win a game on L map size on Hard difficulty playing as Jon Snow to unlock.");
        AddPhrase(prefix + "_win_a_game_conditions", "Win a game");
        AddPhrase(prefix + "_on", "on");
        AddPhrase(prefix + "_map_size", "map size");
        AddPhrase(prefix + "_playing_as", "playing as");
        AddPhrase(prefix + "_to_unlock", "to unlock");

        prefix = "player";
        AddPhrase(prefix + "_power_to_you", "Power to you!");
        AddPhrase("option_disabled_during_game", "Can't be changed during the game");
    }

    /// <summary>
    /// Adds keys built from the content lists in manageContent and the lists in general, pushes
    /// scene text components, adds menu, creature talk, trait and credits phrases, and finally
    /// fills limits for keys still at -1. It does not clear, so Part1 must run first; its
    /// key-building must stay identical to ApplyCurrentLocalization, which looks up the same keys.
    /// </summary>
    public void PopulateLocalizationFromHardCodedPart2()
    {
        string name;

        string prefix = "things";
        AddPhrase(prefix + "_localization_comment", "// In-game objects, like units, buildings, harvestable resources etc.");
        // Things named A thing are skipped here and in ApplyCurrentLocalization alike. A technical
        // name of a_thing is shared, so the id is used instead: id 12 gives things_thing_12_name
        // and things_thing_12_description.
        foreach (ThingType tt in manageContent.thingTypes)
        {
            if (tt != null)
                if (tt.name != "A thing")
                {
                    name = tt.technicalName;
                    if (name == "a_thing")
                    {
                        name = "thing_" + tt.id;
                    }
                    AddPhrase(prefix + "_" + name + "_name", tt.name, 22);
                    AddPhrase(prefix + "_" + name + "_description", tt.description, 75);
                }
        }

        prefix = "terrains";
        AddPhrase(prefix + "_localization_comment", "// Different landscape types");
        foreach (TerrainType tt in manageContent.terrainTypes)
        {
            if (tt != null)
            {
                // Technical name and id are joined with no separator: a technical name forest with
                // id 3 gives terrains_forest3_name.
                name = tt.technicalName + tt.id;
                AddPhrase(prefix + "_" + name + "_name", tt.name, 20);
            }
        }

        prefix = "player_types";
        AddPhrase(prefix + "_localization_comment", "// Factions in game");
        foreach (PlayerType pt in manageContent.playerTypes)
        {
            if (pt != null)
            {
                // Player types are keyed by id alone, for example id 2 gives player_types_2_name.
                name = string.Empty + pt.id;
                AddPhrase(prefix + "_" + name + "_name", pt.name, 10);
            }
        }

        prefix = "resources";
        AddPhrase(prefix + "_localization_comment", "// Base resource types");
        foreach (ResourceType rt in manageContent.resourceTypes)
        {
            if (rt != null)
            {
                // Lowercasing here matches the lookup in ApplyCurrentLocalization, so a technical
                // name Wood maps to resources_wood_name in both places.
                name = rt.technicalName.ToLower();
                AddPhrase(prefix + "_" + name + "_name", rt.name,8);
            }
        }

        prefix = "technologies";
        AddPhrase(prefix + "_localization_comment", "// Researchable technologies that grant bonuses");
        foreach (TechType tt in manageContent.techTypes)
        {
            if (tt != null)
            {
                name = tt.technicalName;
                AddPhrase(prefix + "_" + name + "_name", tt.name, 20);
            }
        }

        prefix = "monster_hunts";
        AddPhrase(prefix + "_localization_comment", "// Monsters for hunting");
        foreach (MonsterHuntType tt in manageContent.monsterHuntTypes)
        {
            if (tt != null)
            {
                // Monster hunts are keyed by their thing type's technical name, so every non-null
                // entry needs thingType set or this line throws.
                name = tt.thingType.technicalName;
                AddPhrase(prefix + "_" + name + "_name", tt.name, 30);
                AddPhrase(prefix + "_" + name + "_description", tt.description, 175);
            }
        }

        prefix = "leaders";
        AddPhrase(prefix + "_localization_comment", "// ");
        foreach (Race tt in manageContent.races)
        {
            if (tt != null)
                if (tt.name != "GhostRace")
                {
                    name = tt.technicalName;
                    AddPhrase(prefix + "_" + name + "_name", tt.name, 30);
                    AddPhrase(prefix + "_" + name + "_description", tt.description, 175);
                }
        }

        prefix = "game_modes";
        AddPhrase(prefix + "_localization_comment", "// ");
        foreach (GameMode tt in manageContent.gameModes)
        {
            if (tt != null)
            {
                name = tt.technicalName;
                AddPhrase(prefix + "_" + name + "_name", tt.name, 18);
                AddPhrase(prefix + "_" + name + "_description", tt.description, 160);
            }
        }

        prefix = "difficulty_levels";
        AddPhrase(prefix + "_localization_comment", "// ");
        // Keys use the list index, while the loop count comes from the multipliers list, so the
        // names and descriptions lists must be at least that long. With three levels the keys run
        // from difficulty_levels_0_name to difficulty_levels_2_description.
        for (int x = 0; x < general.difficultyLevelMultipliers.Count; x++)
        {
            name = string.Empty + x;
            AddPhrase(prefix + "_" + name + "_name", general.difficultyLevelNames[x], 10);
            AddPhrase(prefix + "_" + name + "_description", general.difficultyLevelDescriptions[x], 160);
        }

        prefix = "ai_difficulty_levels";
        AddPhrase(prefix + "_localization_comment", "// How strong/agressive the AI players are.");
        for (int x = 0; x < general.aiDifficultyLevelMultipliers.Count; x++)
        {
            name = string.Empty + x;
            AddPhrase(prefix + "_" + name + "_name", general.aiDifficultyLevelNames[x], 10);
            AddPhrase(prefix + "_" + name + "_description", general.aiDifficultyLevelDescriptions[x], 160);
        }

        prefix = "map_sizes";
        AddPhrase(prefix + "_localization_comment", "// ");
        for (int x = 0; x < general.mapSizeSizes.Count; x++)
        {
            name = string.Empty + x;
            // Map size names get a 2-character limit; the matching descriptions are also read by
            // ApplyCurrentLocalization to extend monster hunt descriptions.
            AddPhrase(prefix + "_" + name + "_name", general.mapSizeNames[x], 2);
            AddPhrase(prefix + "_" + name + "_description", general.mapSizeDescriptions[x], 160);
        }

        prefix = "tutorial_tips";
        AddPhrase(prefix + "_localization_comment", "// ");
        foreach (TutorialTip tip in general.tutorialManager.tutorialTips)
        {
            if (tip != null)
            {
                // Tips are keyed by id with no _name suffix, so tip 7 gives tutorial_tips_7.
                name = string.Empty + tip.id;
                AddPhrase(prefix + "_" + name, tip.text, 160);
            }
        }

        prefix = "menus";
        // Scene text components are handled before the remaining menu phrases and before the limit
        // pass below, so any of their entries left at -1 can still receive a prefix-based limit.
        AddLocalizedTextObjectsToDictionary();
        AddPhrase(prefix + "_button_continue", "Continue");
        AddPhrase(prefix + "_achievements", "Achievements");
        AddPhrase(prefix + "_default","Default");
        AddPhrase(prefix + "_restore_defaults", "Restore defaults");
        AddPhrase(prefix + "_localization_comment", "// ");
        AddPhrase(prefix + "_option_language", "Language");
        AddPhrase(prefix + "_option_resolution", "Resolution");
        AddPhrase(prefix + "_option_vertical_sync", "Vertical sync");
        AddPhrase(prefix + "_option_graphics_quality", "Graphics quality");
        AddPhrase(prefix + "_option_graphics_quality_high", "High");
        AddPhrase(prefix + "_option_graphics_quality_medium", "Medium");
        AddPhrase(prefix + "_option_graphics_quality_low", "Low");
        AddPhrase(prefix + "_option_gamma", "Gamma");
        AddPhrase(prefix + "_option_sound_output_device", "Output device");
        AddPhrase(prefix + "_option_sound_master_volume", "Master volume");
        AddPhrase(prefix + "_option_sound_effects", "Sound effects");
        AddPhrase(prefix + "_option_sound_ambient", "Ambient sound");
        AddPhrase(prefix + "_option_sound_interface", "Interface sound");
        AddPhrase(prefix + "_option_sound_alerts", "Alerts");
        AddPhrase(prefix + "_option_mouse_keyboard_left_right_click", "Left and right click");
        AddPhrase(prefix + "_option_mouse_keyboard_left_right_click_description", "Use right click for some actions, like moving your creatures around. Recommended if you are using a mouse.");
        AddPhrase(prefix + "_option_mouse_keyboard_zoom", "Enable mouse wheel zoom");
        AddPhrase(prefix + "_option_mouse_keyboard_confine_mouse", "Confine mouse cursor to the game window");
        AddPhrase(prefix + "_option_mouse_keyboard_mouse_scroll_speed", "Mouse scroll speed");
        AddPhrase(prefix + "_option_mouse_keyboard_keyboard_scroll_speed", "Keyboard scroll speed");
        AddPhrase(prefix + "_option_mouse_keyboard_drag_scroll_speed", "Drag scroll speed");
        AddPhrase(prefix + "_option_mouse_keyboard_invert_drag_scroll", "Invert drag scroll");
        AddPhrase(prefix + "_option_mouse_keyboard_invert_mouse_zoom", "Invert mouse zoom");
        AddPhrase(prefix + "_option_gameplay_game_speed", "Game speed");
        AddPhrase(prefix + "_option_gameplay_game_speed_slower", "Slower");
        AddPhrase(prefix + "_option_gameplay_game_speed_slow", "Slow");
        AddPhrase(prefix + "_option_gameplay_game_speed_normal", "Normal");
        AddPhrase(prefix + "_option_gameplay_game_speed_fast", "Fast");
        AddPhrase(prefix + "_option_gameplay_game_speed_faster", "Faster");
        AddPhrase(prefix + "_option_gameplay_show_health_bars", "Show health bars");
        AddPhrase(prefix + "_option_gameplay_health_bars_always", "Always");
        AddPhrase(prefix + "_option_gameplay_health_bars_damaged", "Damaged");
        AddPhrase(prefix + "_option_gameplay_health_bars_never", "Never");
        AddPhrase(prefix + "_option_gameplay_show_experience_bars", "Show experience bars");
        AddPhrase(prefix + "_option_gameplay_show_experience_bars_always", "Always");
        AddPhrase(prefix + "_option_gameplay_show_experience_bars_close", "Close to level-up");
        AddPhrase(prefix + "_option_gameplay_show_experience_bars_never", "Never");

        AddPhrase(prefix + "_hotkeys", "Hotkeys");
        AddPhrase(prefix + "_hotkeys_scroll", "Scroll");
        AddPhrase(prefix + "_hotkeys_show_health_bars", "Show health bars");
        AddPhrase(prefix + "_hotkeys_add_to_group", "Save currently selected creatures as control group 1, 2, 3 etc");
        AddPhrase(prefix + "_hotkeys_select_control_group", "Select control group 1,2,3 etc");
        AddPhrase(prefix + "_hotkeys_pause", "Pause game");
        AddPhrase(prefix + "_hotkeys_quick_save", "Quick save");
        AddPhrase(prefix + "_hotkeys_quick_load", "Quick load");
        AddPhrase(prefix + "_hotkeys_last_notification", "Go to last notification");
        AddPhrase(prefix + "_hotkeys_toggle_window_fullscreen", "Toggle between window and fullscreen");
        AddPhrase(prefix + "_hotkeys_commands_explanation", "Buttons at the top of the screen use keys Q, W, E, etc. The left-most button is Q, next one is W etc. It maps to your keyboard based on location, starting from Q for top-left button.");

        prefix = "creature_talk";
        AddPhrase(prefix + "_localization_comment", "// In-game text bubbles above creature heads on certain events");
        AddPhrase(prefix + "_click_me_for_more_options_tip","Click me for more build options!");
        AddPhrase(prefix + "_picked_up_a_followed_by_creaturename","Picked up a");
        AddPhrase(prefix + "_common_greeting_1","Hi");
        AddPhrase(prefix + "_common_greeting_2","Hello");
        AddPhrase(prefix + "_common_greeting_3","Greetings!");
        AddPhrase(prefix + "_common_greeting_4","At your command!");
        AddPhrase(prefix + "_common_greeting_5","Ready for battle!");
        AddPhrase(prefix + "_common_greeting_6","I am ready!");
        AddPhrase(prefix + "_common_greeting_7","To battle!");
        AddPhrase(prefix + "_common_greeting_8","Ready for combat!");
        AddPhrase(prefix + "_common_greeting_9","Ready to fight!");

        AddPhrase(prefix + "_level_up_cheer", "Level up!");
        AddPhrase(prefix + "_e1","// EXAMPLE: I have new receipes");
        AddPhrase(prefix + "_level_up_details_text_followed_by_a_bonus","I have ");

        AddPhrase(prefix + "_creature_talk_i_turned_into_pumpkin", "I'm pumpkin now!");
        AddPhrase(prefix + "_creature_talk_i_died_from_inactivity", "Died of boredom!");
        AddPhrase(prefix + "_charge_1", "Attack!");
        AddPhrase(prefix + "_charge_2", "Charge!");
        AddPhrase(prefix + "_charge_3", "Get em!");
        AddPhrase(prefix + "_charge_4", "Attack!");
        AddPhrase(prefix + "_charge_5", "Charge!");
        AddPhrase(prefix + "_monstername_is_dead", "is gone!");
        AddPhrase(prefix + "_hurray_1", "Hurraaay!");
        AddPhrase(prefix + "_hurray_2", "You did it!");
        AddPhrase(prefix + "_hurray_3", "<Cries of happiness>");
        AddPhrase(prefix + "_retreat_1", "Run!");
        AddPhrase(prefix + "_retreat_2", "Help!");
        AddPhrase(prefix + "_retreat_3", "Retreat!");
        AddPhrase(prefix + "_no_where_to_retreat_1", "Nowhere to run!");
        AddPhrase(prefix + "_no_where_to_retreat_2", "Can't retreat!");
        AddPhrase(prefix + "_no_where_to_retreat_3", "Can't escape!");
        AddPhrase(prefix + "_claim_circle_2", "This circle is yours now!");
        AddPhrase(prefix + "_claim_circle_3", "Power to you!");
        AddPhrase(prefix + "_claim_circle_4", "You rule!");
        AddPhrase(prefix + "_power_to_playername", "Power to");
        AddPhrase(prefix + "_event_christmas_1", "Ho-ho-ho!");
        AddPhrase(prefix + "_event_christmas_2", "Merry Christmas!");
        AddPhrase(prefix + "_event_christmas_3", "And one for you...");


        prefix = "trait";
        AddPhrase(prefix + "_e1", "// EXAMPLE: +20% max health");
        AddPhrase(prefix + "_max_health", "max health");
        AddPhrase(prefix + "_xp_needed", "XP needed");
        AddPhrase(prefix + "_damage", "damage");
        AddPhrase(prefix + "_x_faster_healing", "x faster natural healing");
        AddPhrase(prefix + "_profit", "profit");
        AddPhrase(prefix + "_fire_resistance", "fire resistance");
        AddPhrase(prefix + "_frost_resistance", "frost resistance");
        AddPhrase(prefix + "_poison_resistance", "poison resistance");
        AddPhrase(prefix + "_faster_on_rough_terrain", "faster on rough terrain");

        prefix = "credits";
        AddPhrase(prefix + "_development_concept_game_design", "Development, main concept & game design");
        AddPhrase(prefix + "_production_game_design_unit_design", "Production, additional game design, unit design");
        AddPhrase(prefix + "_coproduction", "Co-production");
        AddPhrase(prefix + "_graphics", "Graphics");
        AddPhrase(prefix + "_sound_design", "Sound Design");
        AddPhrase(prefix + "_music_design", "Music");
        AddPhrase(prefix + "_special_thanks", "Special Thanks");

        // Covers every key, including Part1's, but changes only those still at -1. The segment
        // before the first underscore picks the limit: title 25, titlenarrow 20, buttonwide 15,
        // button 10, and menus the text length rounded up to a multiple of 5 but at least 15. Keys
        // with no underscore, an underscore at index 0 or another segment such as things or stats
        // keep -1. Writing into charLimitDictionary while enumerating dictionary is allowed
        // because they are different collections.
        foreach(KeyValuePair<string,string> header in dictionary)
        {
            if(charLimitDictionary[header.Key] == -1)
            {
                int i = header.Key.IndexOf("_");
                if(i > 0)
                {
                    string subKey = header.Key.Substring(0, i);
                    // title sits in its own if; since title matches none of the following
                    // branches, a limit of 25 set here is not overwritten by the chain below.
                    if(subKey == "title")
                    {
                        charLimitDictionary[header.Key] = 25;
                    }
                    if(subKey == "titlenarrow")
                    {
                        charLimitDictionary[header.Key] = 20;
                    }else if(subKey == "buttonwide")
                    {
                        charLimitDictionary[header.Key] = 15;
                    }else if(subKey == "button")
                    {
                        charLimitDictionary[header.Key] = 10;
                    }else if (subKey == "menus")
                    {
                        // Uses the English text present at population time: menus_option_gamma
                        // holds Gamma, 5 characters, CeilTo5 gives 5 and the max raises it to 15;
                        // a 37-character text gives 40.
                        charLimitDictionary[header.Key] = Mathf.Max(CeilTo5(header.Value.Length), 15);
                    }
                }
            }
        }

    }
    /// <summary>
    /// Writes one line per dictionary entry, in enumeration order, to exported.csv in the
    /// localization folder through csvManager. Text is whatever dictionary holds now, so after an
    /// import it is the imported language rather than the defaults.
    /// </summary>
    void ExportLocalizationToCSV()
    {
        List<string> lines = new List<string>();

        foreach(KeyValuePair<string,string> entry in dictionary)
        {
            int charLimit = charLimitDictionary[entry.Key];
            // Keys without a limit get one from the text length, rounded up to a multiple of 5 and
            // raised to 10 when 5 or below: Saved, 5 characters, gives 10; Total score, 11
            // characters, gives 15; an empty text gives 10.
            if (charLimit == -1)
            {
                charLimit = CeilTo5(entry.Value.Length);
                if (charLimit <= 5)
                {
                    charLimit = 10;
                }
            }
            lines.Add("\"," + entry.Key + "\",\"" + charLimit + "\",\"" + entry.Value + "\"");
        }
        csvManager.WriteLines(localizationDirectory + "exported.csv", lines);

        Debug.Log("Localization exported: " + lines.Count);
    }

    /// <summary>
    /// Overlays the current option's file onto dictionary, taking column 1 as the key and column 3
    /// as the text. Lines with three or fewer columns and keys not already in dictionary are
    /// ignored, so a file can never add keys. A key missing from the file keeps its current value,
    /// which after an earlier switch is the previous language's text rather than the English
    /// default; limits are not touched.
    /// </summary>
    void Import()
    {
        string fname = localizationDirectory + currentLocalization.fname;


        List<string> lines = csvManager.ReadLines(fname);

        List<string> stats = new List<string>();

        int valueColumn = 3;
        int from = 0;
        for(int i = 0; i <lines.Count; i++)
        {
            if (i >= from)
            {
                string line = lines[i];
                string[] columns = csvManager.SplitLine(line);

                // Each line must split into at least two columns, or reading column 1 throws
                // before the length check below is reached.
                string key = columns[1];
                
                
                if (columns.Length > valueColumn)
                {
                    string value = columns[valueColumn];
                    if (dictionary.ContainsKey(key))
                    {
                        dictionary[key] = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the first option whose file name contains fnamePart, ignoring case, imports it and
    /// reapplies it to content, returning 1; when nothing matches it logs an error, returns 0 and
    /// leaves currentLocalization unchanged. An empty fnamePart matches the first option and null
    /// throws at ToLower. The populate passes must have run, since Import only replaces existing
    /// keys and Apply reads every content key.
    /// </summary>
    public int SwitchToLocalization(string fnamePart)
    {
        string fname = string.Empty;
        
        foreach(LocalizationOption lo in localizationOptions)
        {
            if(lo.fname.ToLower().Contains(fnamePart.ToLower()))
            {
                fname = lo.fname;
                currentLocalization = lo;
                Import();
                ApplyCurrentLocalization();
                return 1;
            }
        }
        Debug.LogError("Trying to switch to localization that doesn't exist: " + fnamePart);
        return 0;
    }

    /// <summary>
    /// Copies dictionary text into content objects and general's lists using the same keys Part2
    /// built, then has manageContent and the UI refresh. Any key built here that Part2 did not add
    /// throws KeyNotFoundException, so content added after population needs the populate passes
    /// rerun before this is called.
    /// </summary>
    void ApplyCurrentLocalization()
    {
        Debug.Log("Applying localization: " + currentLocalization.name);
        string name;

        string prefix = "things";
        foreach (ThingType tt in manageContent.thingTypes)
        {
            if (tt != null)
                if (tt.name != "A thing")
                {
                    name = tt.technicalName;
                    if (name == "a_thing")
                    {
                        name = "thing_" + tt.id;
                    }
                    tt.name = dictionary[prefix + "_" + name + "_name"];
                    tt.description = dictionary[prefix + "_" + name + "_description"];
                }
        }

        prefix = "terrains";
        foreach (TerrainType tt in manageContent.terrainTypes)
        {
            if (tt != null)
            {
                name = tt.technicalName + tt.id;
                tt.name = dictionary[prefix + "_" + name + "_name"];
            }
        }

        prefix = "player_types";
        foreach (PlayerType pt in manageContent.playerTypes)
        {
            if (pt != null)
            {
                name = string.Empty + pt.id;
                pt.name = dictionary[prefix + "_" + name + "_name"];
            }
        }

        prefix = "resources";
        foreach (ResourceType rt in manageContent.resourceTypes)
        {
            if (rt != null)
            {
                name = rt.technicalName.ToLower();
                rt.name = dictionary[prefix + "_" + name + "_name"];
            }
        }

        prefix = "monster_hunts";
        foreach (MonsterHuntType tt in manageContent.monsterHuntTypes)
        {
            if (tt != null)
            {
                name = tt.thingType.technicalName;
                tt.name = dictionary[prefix + "_" + name + "_name"];
                tt.description = dictionary[prefix + "_" + name + "_description"];
                string mapSizeNr = string.Empty + tt.mapSizeNr;
                
                // The description was just reset from dictionary, so repeated applies do not stack
                // notes; the map size description for the hunt's mapSizeNr is appended inside a
                // color tag. It is read from the dictionary reached through general, before
                // general's map size lists are updated further down.
                tt.description = tt.description + "\n<color=#F6EF0DFF>" + general.localizationManager.dictionary["map_sizes_" + mapSizeNr + "_description"] + "</color>";
            }
        }

        prefix = "leaders";
        foreach (Race tt in manageContent.races)
        {
            if (tt != null)
                if (tt.name != "GhostRace")
                {
                    name = tt.technicalName;
                    tt.name = dictionary[prefix + "_" + name + "_name"];
                    tt.description = dictionary[prefix + "_" + name + "_description"];
                }
        }

        prefix = "game_modes";
        foreach (GameMode tt in manageContent.gameModes)
        {
            if (tt != null)
            {
                name = tt.technicalName;
                tt.name = dictionary[prefix + "_" + name + "_name"];
                tt.description = dictionary[prefix + "_" + name + "_description"];
            }
        }

        prefix = "difficulty_levels";
        for (int x = 0; x < general.difficultyLevelMultipliers.Count; x++)
        {
            name = string.Empty + x;
            // general's lists are overwritten in place by index, so their lengths must cover the
            // multipliers count used as the loop bound.
            general.difficultyLevelNames[x] = dictionary[prefix + "_" + name + "_name"];
            general.difficultyLevelDescriptions[x] = dictionary[prefix + "_" + name + "_description"];
        }

        prefix = "ai_difficulty_levels";
        for (int x = 0; x < general.aiDifficultyLevelMultipliers.Count; x++)
        {
            name = string.Empty + x;
            general.aiDifficultyLevelNames[x] = dictionary[prefix + "_" + name + "_name"];
            general.aiDifficultyLevelDescriptions[x] = dictionary[prefix + "_" + name + "_description"];
        }

        prefix = "map_sizes";
        for (int x = 0; x < general.mapSizeSizes.Count; x++)
        {
            name = string.Empty + x;
            general.mapSizeNames[x] = dictionary[prefix + "_" + name + "_name"];
            general.mapSizeDescriptions[x] = dictionary[prefix + "_" + name + "_description"];
        }

        prefix = "tutorial_tips";
        foreach (TutorialTip tip in general.tutorialManager.tutorialTips)
        {
            if (tip != null)
            {
                name = string.Empty + tip.id;
                tip.text = dictionary[prefix + "_" + name];
            }
        }
        // Called only after every object and list above holds the new text, so rebuilt texts and
        // refreshed UI read the selected language.
        manageContent.CreateAndUpdateTexts();
        general.manageUI.RefreshLocalizationSensitiveUI();
    }

    /// <summary>
    /// Lists every .csv file in the localization folder, reading only each file's first line: the
    /// first 15 characters are dropped and the rest becomes the language label. A missing folder
    /// throws at GetFiles, an empty file throws at Substring on the null line, and a first line
    /// shorter than 15 characters throws too. A file written by ExportLocalizationToCSV into this
    /// folder is picked up as an option on the next search as well.
    /// </summary>
    public void FindLocalizationOptions()
    {
        localizationOptions.Clear();

        
        DirectoryInfo dir = new DirectoryInfo(localizationDirectory);
        List<FileInfo> files = new List<FileInfo>(dir.GetFiles("*.csv"));
        foreach (FileInfo file in files)
        {
            string language = "---";
            StreamReader sr = file.OpenText();
            language = sr.ReadLine();
            language = language.Substring(15);
            localizationOptions.Add(new LocalizationOption(Path.GetFileName(file.Name), language));
            sr.Close();
        }
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so LocalizedText components on inactive
    /// objects are not collected; each object contributes at most its first LocalizedText through
    /// GetComponent.
    /// </summary>
    void FindAllLocalizedTexts()
    {
        localizedTexts.Clear();
        List<GameObject> gameObjects = new List<GameObject>(FindObjectsOfType<GameObject>());
        foreach(GameObject go in gameObjects)
        {
            LocalizedText txt = go.GetComponent<LocalizedText>();
            if(txt != null)
            {
                localizedTexts.Add(txt);
            }
        }
    }

    /// <summary>
    /// Searches the scene again on every call, then calls PushToDictionary on each component found;
    /// the null check skips components destroyed since the search.
    /// </summary>
    void AddLocalizedTextObjectsToDictionary()
    {
        FindAllLocalizedTexts();
        foreach(LocalizedText txt in localizedTexts)
        {
            if(txt != null)
                txt.PushToDictionary();
        }
    }

    

    /// <summary>
    /// Rounds up to the next multiple of 5 using float division: 12 gives 2.4, ceiling 3, result
    /// 15; 15 stays 15 and 0 stays 0.
    /// </summary>
    int CeilTo5(float value)
    {
        return Mathf.CeilToInt(value / 5) * 5;
    }

    int CeilTo2(float value)
    {
        return Mathf.CeilToInt(value / 2) * 2;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a key already present, so each key can be added
    /// once per population; if the first Add throws, the second is not reached and the two tables
    /// stay in step. The default of -1 marks a phrase with no limit.
    /// </summary>
    public void AddPhrase(string key, string value, int charLimit = -1)
    {
        dictionary.Add(key, value);
        charLimitDictionary.Add(key, charLimit);
    }

    /// <summary>
    /// Maps a lowercase platform language code to a label, stores it in general.steamLanguage and
    /// switches to the first file whose name contains that label, ignoring case. For example
    /// schinese gives Simplified Chinese, which would match a file named Simplified Chinese.csv.
    /// </summary>
    public void SwitchToLanguageBasedOnSteamLanguge(string language)
    {
        string steamLanguage = string.Empty;
        if (language == "arabic")
        {
            steamLanguage = "Arabic";
        }else if (language == "bulgarian")
        {
            steamLanguage = "Bulgarian";
        }else if (language == "schinese")
        {
            steamLanguage = "Simplified Chinese";
        } else if (language == "tchinese")
        {
            steamLanguage = "Chinese (Traditional)";
        }else if (language == "czech")
        {
            steamLanguage = "Czech";
        }else if (language == "danish")
        {
            steamLanguage = "Danish";
        }else if (language == "dutch")
        {
            steamLanguage = "Dutch";
        }else if (language == "english")
        {
            steamLanguage = "English";
        }else if (language == "finnish")
        {
            steamLanguage = "Finnish";
        }else if (language == "french")
        {
            steamLanguage = "French";
        }else if (language == "german")
        {
            steamLanguage = "German";
        }else if (language == "greek")
        {
            steamLanguage = "Greek";
        }else if (language == "hungarian")
        {
            steamLanguage = "Hungarian";
        }else if (language == "italian")
        {
            steamLanguage = "Italian";
        }else if (language == "japanese")
        {
            steamLanguage = "Japanese";
        }else if (language == "koreana")
        {
            steamLanguage = "Korean";
        }else if (language == "norwegian")
        {
            steamLanguage = "Norwegian";
        }else if (language == "polish")
        {
            steamLanguage = "Polish";
        }else if (language == "portuguese")
        {
            steamLanguage = "Portuguese";
        }else if (language == "brazilian")
        {
            steamLanguage = "Braz. Portuguese";
        }else if (language == "romanian")
        {
            steamLanguage = "Romanian";
        }else if (language == "russian")
        {
            steamLanguage = "Russian";
        }else if (language == "spanish")
        {
            steamLanguage = "Spanish";
        }else if (language == "swedish")
        {
            steamLanguage = "Swedish";
        }else if (language == "thai")
        {
            steamLanguage = "Thai";
        }else if (language == "turkish")
        {
            steamLanguage = "Turkish";
        }else if (language == "ukrainian")
        {
            steamLanguage = "Ukrainian";
        }

        
        // Unknown codes leave the label empty and change nothing, which also keeps an empty label
        // from matching the first option; when a label matches no file, steamLanguage is still set
        // and SwitchToLocalization logs an error and returns 0.
        if (steamLanguage != string.Empty)
        {
            general.steamLanguage = steamLanguage;
            SwitchToLocalization(steamLanguage);
        }
    }
}
