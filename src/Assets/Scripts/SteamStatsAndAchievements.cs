/*
 * Tracks the local player's Steam achievements and a small set of cumulative game stats, and sends
 * changes to Steam through Steamworks.NET. OnEnable registers three Steam callbacks. Update asks
 * Steam for the user's stats once. After OnUserStatsReceived marks them valid, Update checks every
 * not-yet-achieved entry in m_Achievements against the locally controlled player's counts and
 * resources on each frame. UnlockAchievement and OnGameStateChange only raise m_bStoreStats; the
 * next Update then writes all stats and calls StoreStats, retrying each frame until that returns
 * true. Achievement_t holds one entry's Steam ID, display text and achieved flag.
 */
using UnityEngine;
using Steamworks;
using UnityEngine.SocialPlatforms;

public class SteamStatsAndAchievements : MonoBehaviour {
	/// <summary>
	/// Both references are filled in Awake from components on the same GameObject, so this script
	/// must sit next to General and ManageContent.
	/// </summary>
	public General general;
	public ManageContent manageContent;

	/// <summary>
	/// Zero until Update has passed the Steam game language to the localization manager, then 1, so
	/// that lookup happens once per Awake.
	/// </summary>
	public int steamLanguageAsked;

	/// <summary>
	/// Set in OnEnable from the running app ID; each callback compares the incoming game ID against
	/// it so results for other games are dropped.
	/// </summary>
	private CGameID m_GameID;

	/// <summary>
	/// Becomes true once RequestCurrentStats returns true, which stops Update from asking again; a
	/// false return leaves it false so the request is repeated next frame.
	/// </summary>
	private bool m_bRequestedStats;
	/// <summary>
	/// Set only by a successful OnUserStatsReceived for this game. Until then, Update skips
	/// achievement checks and stat writes, and OnGameStateChange ignores state changes.
	/// </summary>
	private bool m_bStatsValid;
	/// <summary>
	/// Raised by UnlockAchievement and at the end of a game; Update clears it only when StoreStats
	/// returns true.
	/// </summary>
	private bool m_bStoreStats;
	
	/// <summary>
	/// Distance for the current game only: AddDistanceTraveled adds to it, it is zeroed when a game
	/// becomes active, and it is folded into the totals when the game ends.
	/// </summary>
	private float m_flGameFeetTraveled;

	/// <summary>
	/// Holds a Time.time value in seconds, taken at game start; the end-of-game duration is
	/// Time.time minus this value.
	/// </summary>
	private float m_ulTickCountGameStart;
	private double m_flGameDurationSeconds;

	/// <summary>
	/// These totals are loaded from Steam in OnUserStatsReceived, changed in OnGameStateChange and
	/// written back by Update, so their key strings must match in both places.
	/// </summary>
	private int m_nTotalGamesPlayed;
	private int m_nTotalNumWins;
	private int m_nTotalNumLosses;
	private float m_flTotalFeetTraveled;
	private float m_flMaxFeetTraveled;
	private float m_flAverageSpeed;

	#region Achievement string names
	/// <summary>
	/// Each entry's enum name, via ToString, is the API name passed to Steam, so each enum member
	/// must match an achievement defined for the app. The names and descriptions here are replaced
	/// by Steam's display attributes when a load succeeds. Order matters to FindAchievementById,
	/// which falls back to the first entry.
	/// </summary>
	public Achievement_t[] m_Achievements = new Achievement_t[] {
		new Achievement_t(Achievement.PROVINCIAL_EXPANDER, "Provincial Expander", "Win Full Conquest mode on Normal difficulty on any map"),
		new Achievement_t(Achievement.IMPERIAL_TACTICIAN, "Imperial Tactician", "Win Full Conquest mode on Hard difficulty on any map"),
		new Achievement_t(Achievement.IMPERIAL_EXPERT_TACTICIAN, " Imperial Expert Tactician", "Win Full Conquest mode on Extreme difficulty on any map"),
		new Achievement_t(Achievement.IMPERIAL_WIZARD_TACTICIAN, "Imperial Wizard Tactician", "Win Full Conquest mode on Nightmare difficulty on any map"),
		new Achievement_t(Achievement.MASTERFUL_STRATEGIST, " Masterful Strategist", "Win Full Conquest mode on Impossible difficulty on any map"),
		new Achievement_t(Achievement.WORLD_CONQUEROR, "World conqueror", "Win on Large map"),
		new Achievement_t(Achievement.NOVICE_EMPEROR, "Novice Emperor", "Win vs AI Players on Easy difficulty on any map"),
		new Achievement_t(Achievement.IMPERIAL_BLOOD, "Imperial Blood", "Win vs AI Players on Normal difficulty on any map"),
		new Achievement_t(Achievement.WISE_EMPEROR, "Wise Emperor", "Win vs AI Players on Hard difficulty on any map"),
		new Achievement_t(Achievement.RESILIENT_EMPEROR, "Resilient Emperor", "Win vs AI Players on Extreme difficulty on any map"),
		new Achievement_t(Achievement.ULTIMATE_EMPEROR, "Ultimate Emperor", "Win vs AI Players on Nightmare difficulty on any map"),
		new Achievement_t(Achievement.THE_WORLD_IS_NOT_TOO_BIG_FOR_US, "The world is not too big for us", "Win on Extra Large map"),
		new Achievement_t(Achievement.INNOVATOR, "Innovator", "Acquired all unit upgrades"),
		new Achievement_t(Achievement.INDUSTRIALIST, "Industrialist", "Amassed 10 000 wood"),
		new Achievement_t(Achievement.TASTE_COLLECTOR, "Taste Collector", "Amassed 10 000 food"),
		new Achievement_t(Achievement.GOLD_MINER, "Gold Miner", "Amassed 10 000 gold"),
		new Achievement_t(Achievement.RAINBOW_GUARD, "Rainbow Guard", "Constructed 4 types of towers in one circle"),
		new Achievement_t(Achievement.ECONOMIC_WARFARE, "Economic Warfare", "Owned 9 banks"),
		new Achievement_t(Achievement.GREAT_WALL, "Great Wall ", "Built 16 or more walls in a single game"),
		new Achievement_t(Achievement.WORKER_ARMY, "Worker Army", "Had 100 workers"),
		new Achievement_t(Achievement.PUMPKIN_PATIENCE, "Pumpkin Patience", "Harvested a max level pumpkin"),
		new Achievement_t(Achievement.MILITARY_CAREER, "Military Career", "Level a swordsman to max level"),
		new Achievement_t(Achievement.STANDARDISED_WARFARE, "Standardised Warfare", "Have 100 or more swordsmen"),
		new Achievement_t(Achievement.SHARPSHOOTER_ARMY, "Sharpshooter Army", "Have 10 or more max level archers"),
		new Achievement_t(Achievement.THE_FLYING_AXE_STRATEGY, "The Flying Axe Strategy", "Have 100 or more axe throwers"),
		new Achievement_t(Achievement.ELITE_FORCE_STRATEGY, "Elite Force Strategy", "Have 10 or more knights"),
		new Achievement_t(Achievement.HEALER_COMMUNITY, "Healer Community ", "Have 10 or more healers"),
		new Achievement_t(Achievement.SPECIAL_FORCES_STRATEGY, "Special Forces Strategy", "Have 10 or more level 2 horse archers"),
		new Achievement_t(Achievement.WIZARD_WAR_COUNCIL, "Wizard War Council", "Have 3 or more wizards"),
		new Achievement_t(Achievement.NECROMANCER_PACT, "Necromancer Pact", "Have 3 or more necromancers"),
		new Achievement_t(Achievement.UNDEAD_ARMY, "Undead Army", "Have 100 or more zombies"),
		new Achievement_t(Achievement.DRAGON_TAMER, "Dragon Tamer", "Have a first dragon"),
		new Achievement_t(Achievement.MUSHROOM_MAGIC, "Mushroom Magic", "Detonate 10 explosive mushrooms"),
		new Achievement_t(Achievement.GOBLIN_HERO, "Goblin Hero", "Have a max level goblin"),
		new Achievement_t(Achievement.GOBLIN_ARMY, "Goblin Army", "Have 100 or more goblins"),
		new Achievement_t(Achievement.GHOST_ARMY, "Ghost Army", "Have 20 ghosts or frost ghosts"),
		new Achievement_t(Achievement.VAMPIRIC_TENDENCIES, "Vampiric Tendencies", "Have a vampire"),
		new Achievement_t(Achievement.VAMPIRE_LORD, "Vampire Lord", "Have a level 4 vampire"),
		new Achievement_t(Achievement.VAMPIRE_KING, "Vampire King", "Have a level 5 vampire"),
		new Achievement_t(Achievement.LEGENDARY_VAMPIRE, "Legendary Vampire", "Have a level 6 vampire"),
		new Achievement_t(Achievement.ZOMBIE_SLAYER, "Zombie Slayer", "Kill 50 zombies in a game"),
		new Achievement_t(Achievement.VAMPIRE_SLAYER, "Vampire Slayer", "kill 50 vampires in a game"),
		new Achievement_t(Achievement.DARKNESS_CONFRONTER, "Darkness Confronter", "Kill 10 necro towers in a game"),
		new Achievement_t(Achievement.DEATH_RIGHTS_PROTECTOR, "Death Rights Protector", "Kill 10 necromancers in a game"),
		new Achievement_t(Achievement.TRUE_HEALER, "True Healer", "Attain rank: Healer"),
		new Achievement_t(Achievement.GOLD_COLLECTOR, "Gold Collector", "Accumulate 20 000 gold"),
		new Achievement_t(Achievement.GOLD_PILER, "Gold Piler", "Accumulate 50 000 gold"),
		new Achievement_t(Achievement.GOLD_HOARDER, "Gold Hoarder", "Accumulate 200 000 gold"),
		new Achievement_t(Achievement.HUMBLE_BEGINNINGS, "Humble Beginnings", "Achieve a total score of 1000"),
		new Achievement_t(Achievement.CONSIDERABLE_RENOWN, "Considerable Renown", "Achieve a total score of 5000"),
		new Achievement_t(Achievement.WEALTH_COLLECTION_SPECIALIST, "Wealth Collection Specialist", "Achieve a total score of 10 000"),
		new Achievement_t(Achievement.WILD_WEALTH, "Wild Wealth", "Achieve a total score of 100 000"),
		new Achievement_t(Achievement.GREED_MANAGEMENT_LORD, "", "Achieve a total score of 1 000 000"),
		new Achievement_t(Achievement.DEFEATED_MAUGOR_THE_MONSTER, "Defeated Maugor the Monster", "Win the Monster Hunt for Maugor the Monster"),
		new Achievement_t(Achievement.DEFEATED_SUDOGAR_THE_SORCERER, "Defeated Sudogar the Sorcerer", "Win the Monster Hunt for Sudogar the Sorcerer"),
		new Achievement_t(Achievement.DEFEATED_ARG_THE_ANGER_LORD, "Defeated Arg the Anger Lord", "Win the Monster Hunt for Arg the Anger Lord"),
		new Achievement_t(Achievement.DEFEATED_REEKER_THE_RED_DRAGON, "Defeated Reeker the Red Dragon", "Win the Monster Hunt for Reeker the Red Dragon"),
		new Achievement_t(Achievement.DEFEATED_RON_THE_REBEL_KING, "Defeated Ron the Rebel King", "Win the Monster Hunt for Ron the Rebel King"),
		new Achievement_t(Achievement.DEFEATED_GELD_ZOM_THE_GHASTLY, "Defeated Geld-Zom the Ghastly", "Win the Monster Hunt for Geld-Zom the Ghastly"),
		new Achievement_t(Achievement.DEFEATED_MORGANA_THE_MOTHER_OF_MONSTERS, "Defeated Morgana the Mother of Monsters", "Win the Monster Hunt for Morgana the Mother of Monsters"),
		new Achievement_t(Achievement.DEFEATED_GRUFF_THE_GOBLIN_GENERAL, "Defeated Gruff the Goblin General", "Win the Monster Hunt for Gruff the Goblin General"),
		new Achievement_t(Achievement.DEFEATED_VOLTAIRE_THE_VICIOUS_VAMPIRE, "Defeated Voltaire the Vicious Vampire", "Win the Monster Hunt for Voltaire the Vicious Vampire"),
		new Achievement_t(Achievement.DEFEATED_HUR_THE_HUNGRY_DRAGON, "Defeated Hur the Hungry Dragon", "Win the Monster Hunt for Hur the Hungry Dragon"),
		new Achievement_t(Achievement.DEFEATED_NEU_MORG_THE_MASTER_NECROMANCER, "Defeated Neu-Morg the Master Necromancer", "Win the Monster Hunt for Neu-Morg the Master Necromancer"),
		new Achievement_t(Achievement.DEFEATED_MAHU_THE_MAD_DRAGON, "Defeated Mahu the Mad Dragon", "Win the Monster Hunt for Mahu the Mad Dragon")
	};
	#endregion

	/// <summary>
	/// Steam callback handles, assigned in OnEnable only when Steam is initialized; they are held
	/// in fields so the handler objects stay referenced while the component lives.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;
	
	// Use this for initialization
	void Awake () {
		general = gameObject.GetComponent<General>();
		manageContent = gameObject.GetComponent<ManageContent>();

		// Reset on every Awake, so the language query in Update runs again after the object is
		// recreated.
		steamLanguageAsked = 0;
	}
	void OnEnable () {
		// If Steam is not up, no callbacks are registered and m_GameID keeps its default; Update
		// returns early in the same condition.
		if (!SteamManager.Initialized) {
			Debug.LogWarning("Steammanger not initialized");
			return;
		}

		m_GameID = new CGameID(SteamUtils.GetAppID());
		
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		// Re-enabling the component starts over: stats are requested again, and achievement checks
		// pause until a new OnUserStatsReceived arrives.
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}
	
	void Update () {
		
		if (!SteamManager.Initialized) {
			Debug.Log("Steammanager not initiated");
			return;
		}

		if(steamLanguageAsked <= 0){
			Debug.LogWarning("Asking current language");
			string sCurrentLanguage = SteamApps.GetCurrentGameLanguage();
			Debug.LogWarning("Currentlanguage: "+sCurrentLanguage);
			// This runs as soon as Steam is up and before the stats request, so the language
			// switch does not wait for stats to load.
			general.localizationManager.SwitchToLanguageBasedOnSteamLanguge(sCurrentLanguage);
			steamLanguageAsked = 1;
		}

		if (!m_bRequestedStats) {
			// Is Steam Loaded? if no, can't get stats, done
			if (!SteamManager.Initialized)
			{
				m_bRequestedStats = true;
				return;
			}
			
			// If yes, request our stats
			bool bSuccess = SteamUserStats.RequestCurrentStats();
			
			// This function should only return false if we weren't logged in, and we already checked that.
			// But handle it being false again anyway, just ask again later.
			m_bRequestedStats = bSuccess;	
		}
		
		// Nothing below runs before Steam has answered with this game's stats. As a result, the
		// m_bAchieved flags loaded from Steam are in place before any unlock check, and any
		// pending stat write waits until the totals have been loaded.
		if (!m_bStatsValid)
			return;

		// Get info from sources
		Player pPlayer = general.locallyControlledPlayer;

		// With no locally controlled player, the per-achievement checks are skipped but the store
		// step below still runs.
		if(pPlayer != null){

			// Achievement_t is a class, so ach refers to the array element itself;
			// UnlockAchievement setting m_bAchieved on it makes the continue below skip that entry
			// on later frames.
			foreach (Achievement_t ach in m_Achievements){
				
				if (ach.m_bAchieved)
					continue;
				
				// Only IDs with a case here are checked each frame. The conquest, monster hunt,
				// score and rank achievements reach default and are unlocked only by a direct call
				// to the public UnlockAchievement.
				switch (ach.m_eAchievementID) {
				case Achievement.INNOVATOR:{
						// i acts as a flag: it starts at 1 and drops to 0 at the first tech type
						// whose researched value is 0 or below. With researched values 1, 0, 2 the
						// loop stops at the second and nothing unlocks. With an empty techTypes
						// list, i stays 1 and the achievement unlocks.
						int i = 1;
						foreach(TechType techType in manageContent.techTypes){
							if(general.locallyControlledPlayer.techTypeIsResearched[techType.id] <= 0){ i = 0; break;}
						}
						if(i > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.INDUSTRIALIST:{
						// Resource checks compare the current amount with >=, so exactly 10000
						// wood unlocks; spending it later has no effect once the flag is set.
						if(pPlayer.resources[ResourceType.WOOD] >= 10000){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.TASTE_COLLECTOR:{
						if(pPlayer.resources[ResourceType.FOOD] >= 10000){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.GOLD_MINER:{
						if(pPlayer.resources[ResourceType.GOLD] >= 10000){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.RAINBOW_GUARD:{
						// A circle qualifies only when the player owns at least one thing of each
						// of the four listed types inside it; any one qualifying circle is enough.
						foreach(Circle c in pPlayer.circles){
							if(c.ContainsPlayerThingsOfType(pPlayer, manageContent.thingTypes[23]) > 0 && c.ContainsPlayerThingsOfType(pPlayer, manageContent.thingTypes[125]) > 0 && 
							   c.ContainsPlayerThingsOfType(pPlayer, manageContent.thingTypes[126]) > 0 && c.ContainsPlayerThingsOfType(pPlayer, manageContent.thingTypes[143]) > 0){
								UnlockAchievement(ach);
							}
						}
					}
					break;
				case Achievement.ECONOMIC_WARFARE:{
						// Many checks below add the counts of several type indices and compare the
						// sum; here, 4 + 3 + 2 gives 9 and unlocks.
						if((pPlayer.thingsOfType[124] + pPlayer.thingsOfType[127] + pPlayer.thingsOfType[128]) >= 9){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.GREAT_WALL:{
						// This check reads thingsOfTypeCreatedEver rather than the thingsOfType
						// count used elsewhere. The mushroom and slayer checks read
						// thingsOfTypeFraggedEver in the same way.
						if(pPlayer.thingsOfTypeCreatedEver[92] >= 16){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.WORKER_ARMY:{
						if(pPlayer.thingsOfType[ConstantsAndTools.WORKER] >= 100){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.PUMPKIN_PATIENCE:{
						if(pPlayer.thingsOfTypeFraggedEver[115] > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.MILITARY_CAREER:{
						if(pPlayer.thingsOfType[46] > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.STANDARDISED_WARFARE:{
						if(pPlayer.thingsOfType[7] + pPlayer.thingsOfType[26] + pPlayer.thingsOfType[27] + pPlayer.thingsOfType[46] >= 100){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.SHARPSHOOTER_ARMY:{
						if(pPlayer.thingsOfType[25] >= 10){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.THE_FLYING_AXE_STRATEGY:{
						if(pPlayer.thingsOfType[56] + pPlayer.thingsOfType[57] + pPlayer.thingsOfType[58] >= 100){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.ELITE_FORCE_STRATEGY:{
						if(pPlayer.thingsOfType[9] + pPlayer.thingsOfType[28] + pPlayer.thingsOfType[29] >= 10){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.HEALER_COMMUNITY:{
						if(pPlayer.thingsOfType[15] + pPlayer.thingsOfType[36] >= 10){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.SPECIAL_FORCES_STRATEGY:{
						if(pPlayer.thingsOfType[54] + pPlayer.thingsOfType[55] >= 10){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.WIZARD_WAR_COUNCIL:{
						if(pPlayer.thingsOfType[19] + pPlayer.thingsOfType[30] + pPlayer.thingsOfType[141] >= 3){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.NECROMANCER_PACT:{
						if(pPlayer.thingsOfType[75] + pPlayer.thingsOfType[76] >= 3){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.UNDEAD_ARMY:{
						if(pPlayer.thingsOfType[5] + pPlayer.thingsOfType[33] >= 100){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.DRAGON_TAMER:{
						if(pPlayer.thingsOfType[34] > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.MUSHROOM_MAGIC:{
						if(pPlayer.thingsOfTypeFraggedEver[80] >= 10){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.GOBLIN_HERO:{
						if(pPlayer.thingsOfType[90] > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.GOBLIN_ARMY:{
						if(pPlayer.thingsOfType[59] + pPlayer.thingsOfType[60] + pPlayer.thingsOfType[88] + pPlayer.thingsOfType[89] + pPlayer.thingsOfType[90] + pPlayer.thingsOfType[91] >= 100){
							UnlockAchievement(ach);
						}
					}
					break;
				case Achievement.GHOST_ARMY:{
						if(pPlayer.thingsOfType[69] + pPlayer.thingsOfType[70] + pPlayer.thingsOfType[71] + pPlayer.thingsOfType[139] >= 20){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.VAMPIRIC_TENDENCIES:{
						// A sum above zero means at least one thing of any of the six types;
						// VAMPIRE_LORD, VAMPIRE_KING and LEGENDARY_VAMPIRE below each test a
						// single one of the last three.
						if(pPlayer.thingsOfType[82] + pPlayer.thingsOfType[83] + pPlayer.thingsOfType[84] + pPlayer.thingsOfType[85] + pPlayer.thingsOfType[86] + pPlayer.thingsOfType[87] > 0){
							UnlockAchievement(ach);
						}
					}
					break;
				case Achievement.VAMPIRE_LORD:{ 
						if(pPlayer.thingsOfType[85] > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.VAMPIRE_KING:{
						if(pPlayer.thingsOfType[86] > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.LEGENDARY_VAMPIRE:{
						if(pPlayer.thingsOfType[87] > 0){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.ZOMBIE_SLAYER:{ 
						if(pPlayer.thingsOfTypeFraggedEver[5] + pPlayer.thingsOfTypeFraggedEver[33] >= 50){
							UnlockAchievement(ach);
						}
					}
					break;
				case Achievement.VAMPIRE_SLAYER:{ 
						if(pPlayer.thingsOfTypeFraggedEver[82] + pPlayer.thingsOfTypeFraggedEver[83] + pPlayer.thingsOfTypeFraggedEver[84] + pPlayer.thingsOfTypeFraggedEver[85] + pPlayer.thingsOfTypeFraggedEver[86] + pPlayer.thingsOfTypeFraggedEver[87] >= 50){
							UnlockAchievement(ach);
						}
					}
					break;
				case Achievement.DARKNESS_CONFRONTER:{
						if(pPlayer.thingsOfTypeFraggedEver[93] + pPlayer.thingsOfTypeFraggedEver[103] + pPlayer.thingsOfTypeFraggedEver[104] >= 10){
							UnlockAchievement(ach);
						}
					}
					break;
				case Achievement.DEATH_RIGHTS_PROTECTOR:{
						if(pPlayer.thingsOfTypeFraggedEver[75] + pPlayer.thingsOfTypeFraggedEver[76] >= 10){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.GOLD_COLLECTOR:{ 
						// The gold tiers are independent checks on the same value. At 60000 gold,
						// GOLD_MINER, GOLD_COLLECTOR and GOLD_PILER all unlock in the same frame,
						// while GOLD_HOARDER waits for 200000.
						if(pPlayer.resources[ResourceType.GOLD] >= 20000){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.GOLD_PILER:{ 
						if(pPlayer.resources[ResourceType.GOLD] >= 50000){ UnlockAchievement(ach); }
					}
					break;
				case Achievement.GOLD_HOARDER:{
						if(pPlayer.resources[ResourceType.GOLD] >= 200000){ UnlockAchievement(ach); }
					}
					break;
				default:
					break;
				}
			}
		}
		
		// see if we need to store stats
		if (m_bStoreStats){
			#region Store current stats

			// Stats
			SteamUserStats.SetStat("NumGames", m_nTotalGamesPlayed);
			SteamUserStats.SetStat("NumWins", m_nTotalNumWins);
			SteamUserStats.SetStat("NumLosses", m_nTotalNumLosses);
			SteamUserStats.SetStat("FeetTraveled", m_flTotalFeetTraveled);
			SteamUserStats.SetStat("MaxFeetTraveled", m_flMaxFeetTraveled);
			
			// Update average feet / second stat
			SteamUserStats.UpdateAvgRateStat("AverageSpeed", m_flGameFeetTraveled, m_flGameDurationSeconds);
			
			// The averaged result is calculated for us
			SteamUserStats.GetStat("AverageSpeed", out m_flAverageSpeed);
			#endregion

			// StoreStats uploads the stats set above together with any pending SetAchievement
			// calls; a false return keeps m_bStoreStats raised so the whole block runs again next
			// frame. Any raise of the flag, including one from UnlockAchievement, resends every
			// stat, and UpdateAvgRateStat gets whatever per-game distance and last game duration
			// are held at that moment.
			bool bSuccess = SteamUserStats.StoreStats();

			m_bStoreStats = !bSuccess;	
		}
	}

	/// <summary>
	/// This only changes the per-game distance; it reaches the totals when OnGameStateChange sees a
	/// win or a loss.
	/// </summary>
	public void AddDistanceTraveled(float flDistance){
		m_flGameFeetTraveled += flDistance;
	}

	/// <summary>
	/// Ignored until stats are valid. An active state clears the per-game distance and notes the
	/// start time. A winner or loser state bumps the matching counter and the games-played count,
	/// adds the distance to the total, raises the maximum if it was beaten, and computes the
	/// duration. Any other state changes nothing.
	/// </summary>
	public void OnGameStateChange(EClientGameState eNewState){
		if (!m_bStatsValid)
			return;
		
		if (eNewState == EClientGameState.k_EClientGameActive) {
			m_flGameFeetTraveled = 0;
			m_ulTickCountGameStart = Time.time;
		}
		else if ((eNewState == EClientGameState.k_EClientGameWinner) || (eNewState == EClientGameState.k_EClientGameLoser)) {
			if(eNewState == EClientGameState.k_EClientGameWinner) {
				m_nTotalNumWins++;
			}else {
				m_nTotalNumLosses++;
			}
			
			m_nTotalGamesPlayed++;
			m_flTotalFeetTraveled += m_flGameFeetTraveled;
			
			if(m_flGameFeetTraveled > m_flMaxFeetTraveled)
			{
				m_flMaxFeetTraveled = m_flGameFeetTraveled;
			}
		
			// For example, a game started at Time.time 100 and ending at 460 gives a duration of
			// 360 seconds, which Update passes to UpdateAvgRateStat.
			m_flGameDurationSeconds = Time.time - m_ulTickCountGameStart;

			m_bStoreStats = true;
		}
	}

	/// <summary>
	/// The local flag is set first so Update skips this entry from now on. SetAchievement only
	/// marks it in the Steam client; the upload happens in Update's StoreStats call, which waits
	/// for stats to be valid even if this is called earlier.
	/// </summary>
	public void UnlockAchievement(Achievement_t achievement){
		Debug.Log("Unlocking steam achievement: "+achievement.m_strName);
		achievement.m_bAchieved = true;
		
		// mark it down
		SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
		
		// Store stats end of frame
		m_bStoreStats = true;
	}

	/// <summary>
	/// Reached from Steam and from OnUserStatsStored. On success, each entry's flag is read from
	/// Steam, and its name and description are replaced with Steam's display attributes. All six
	/// totals are then overwritten with the stored values, replacing anything accumulated locally.
	/// </summary>
	private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
		if (!SteamManager.Initialized)
			return;
		
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			if (EResult.k_EResultOK == pCallback.m_eResult) {
				m_bStatsValid = true;

				// load achievements
				foreach (Achievement_t ach in m_Achievements) {
					// The out argument writes straight into the shared Achievement_t object, so
					// the array sees the loaded flag.
					bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
					if (ret) {
						ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
						ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
					}
					else {
						Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
					}
				}

				SteamUserStats.GetStat("NumGames", out m_nTotalGamesPlayed);
				SteamUserStats.GetStat("NumWins", out m_nTotalNumWins);
				SteamUserStats.GetStat("NumLosses", out m_nTotalNumLosses);
				SteamUserStats.GetStat("FeetTraveled", out m_flTotalFeetTraveled);
				SteamUserStats.GetStat("MaxFeetTraveled", out m_flMaxFeetTraveled);
				SteamUserStats.GetStat("AverageSpeed", out m_flAverageSpeed);
			}
			else {
				Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	private void OnUserStatsStored(UserStatsStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			if (EResult.k_EResultOK == pCallback.m_eResult) {
				Debug.Log("StoreStats - success");
			}
			else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				Debug.Log("StoreStats - some failed to validate");
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				// The built callback carries OK and this game's ID, so it passes both checks in
				// OnUserStatsReceived and the reverted values are read back into the fields.
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			}
			else {
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	private void OnAchievementStored(UserAchievementStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID) {
			// A maximum progress of zero is logged as an unlock; any other value is logged as a
			// progress update with its current and maximum.
			if (0 == pCallback.m_nMaxProgress) {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	/// <summary>
	/// ResetAllStats(true) clears stats and achievements on Steam, and RequestCurrentStats leads to
	/// a fresh OnUserStatsReceived that reloads flags and totals. OnGameStateChange restarts the
	/// per-game distance and clock only if stats are valid at this moment. The local m_bAchieved
	/// flags keep their values until that reload arrives.
	/// </summary>
	public void ResetSteamAchievements(){
		Debug.Log("Resetting steam achievements...");
		
		SteamUserStats.ResetAllStats(true);
		SteamUserStats.RequestCurrentStats();
		OnGameStateChange(EClientGameState.k_EClientGameActive);
	}

	public void Render(){

	}

	/// <summary>
	/// This is a linear scan by ID. When no entry matches, it returns the first entry rather than
	/// null, so callers always get an Achievement_t.
	/// </summary>
	public Achievement_t FindAchievementById(Achievement id){
		foreach (Achievement_t ach in m_Achievements){
			if(ach.m_eAchievementID == id){
				return ach;
			}
		}
		return m_Achievements[0];
	}
}

/// <summary>
/// A class rather than a struct, so entries in m_Achievements are shared and flag changes made
/// through loop variables persist. The constructor leaves sprite unset.
/// </summary>
public class Achievement_t {
	public Achievement m_eAchievementID;
	public string m_strName;
	public string m_strDescription;
	public bool m_bAchieved;
	public Sprite sprite;
	/// <summary>
	/// Creates an Achievement. You must also mirror the data provided in here in Steam itself, so that they match.
	/// </summary>
	/// <param name="achievementID">The achievement whose name is used as the "API Name" to uniquely identify it.</param>
	/// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
	/// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
	public Achievement_t(Achievement achievementID, string name, string desc) {
		m_eAchievementID = achievementID;
		m_strName = name;
		m_strDescription = desc;
		m_bAchieved = false;
	}
}
