/*
 * Sends Unity Analytics custom events for application start and quit and for level and gameplay
 * milestones. Each event carries a dictionary of settings read from the General component on the
 * same GameObject at the moment of the call. Awake caches that component and the device
 * identifier, so every event method depends on Awake having run first. Start sends the start event
 * once, Unity's quit callback sends the quit event, and the public methods are called from outside
 * to report level outcomes, saves, loads, trained things and researched techs. Every payload
 * carries the device id under "user id", and all but the start event add a version string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class ManageAnalytics : MonoBehaviour {

	/// <summary>
	/// Filled by GetComponent in Awake; if no General sits on this GameObject it stays null, and
	/// every method except StartApplication then throws when it reads a setting.
	/// </summary>
	General general;
	/// <summary>
	/// Cached once so the same identifier goes both to SetUserId and into each payload.
	/// </summary>
	string deviceId;

	void Awake () {
		general = GetComponent<General>();
		deviceId = SystemInfo.deviceUniqueIdentifier;
		// Registers the device identifier as the analytics user for this session before any event
		// is sent.
		Analytics.SetUserId (deviceId);
	}

	/// <summary>
	/// Start runs after Awake, so deviceId is already set when the start event is built.
	/// </summary>
	void Start () {
		StartApplication ();
	}

	void StartApplication () {
		// Dictionary.Add throws on a repeated key, so each key below is added only once per
		// payload.
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		Analytics.CustomEvent ("applicationStart", parameters);
	}

	/// <summary>
	/// Reports whatever values General holds at quit time, which are the settings of the last level
	/// played or the defaults if none was.
	/// </summary>
	void OnApplicationQuit () {
		float lastDifficulty = general.difficulty;
		int lastMapSize = general.mapSize;
		// Divides by 1000 and rounds to the nearest whole number; for a float duration of 125600
		// this gives 125.6, sent as 126, while Mathf.Round sends an exact .5 to the even
		// neighbour.
		float lastLevelDuration = Mathf.Round (general.levelDuration/1000);
		// Counts AI players as all active players but one, so 4 active players report 3; an
		// activePlayersNr of 0 reports -1.
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("lastDifficulty", lastDifficulty);
		parameters.Add ("lastMapSize", lastMapSize);
		parameters.Add ("lastLevelDuration", lastLevelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		Analytics.CustomEvent ("applicationQuit", parameters);
	}

	/// <summary>
	/// Sent at level start, so it carries no duration and no resource totals.
	/// </summary>
	public void LevelStart () {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		Analytics.CustomEvent ("levelStart", parameters);
	}

	/// <summary>
	/// Adds the local player's final wood, food and gold to the shared fields, reading the
	/// resources indexer with three ResourceType keys, so locallyControlledPlayer must be set when
	/// this is called.
	/// </summary>
	public void LevelLost () {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		float levelDuration = Mathf.Round (general.levelDuration/1000);
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		int endWood = general.locallyControlledPlayer.resources[ResourceType.WOOD];
		int endFood = general.locallyControlledPlayer.resources[ResourceType.FOOD];
		int endGold = general.locallyControlledPlayer.resources[ResourceType.GOLD];
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("levelDuration", levelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		parameters.Add ("endWood", endWood);
		parameters.Add ("endFood", endFood);
		parameters.Add ("endGold", endGold);
		Analytics.CustomEvent ("levelLost", parameters);
	}

	/// <summary>
	/// Builds the same payload as LevelLost, so the two events can be compared field by field; only
	/// the event name differs.
	/// </summary>
	public void LevelWon () {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		float levelDuration = Mathf.Round (general.levelDuration/1000);
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		int endWood = general.locallyControlledPlayer.resources[ResourceType.WOOD];
		int endFood = general.locallyControlledPlayer.resources[ResourceType.FOOD];
		int endGold = general.locallyControlledPlayer.resources[ResourceType.GOLD];
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("levelDuration", levelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		parameters.Add ("endWood", endWood);
		parameters.Add ("endFood", endFood);
		parameters.Add ("endGold", endGold);
		Analytics.CustomEvent ("levelWon", parameters);
	}
	
	/// <summary>
	/// Same fields as LevelLost and LevelWon, sent when the player leaves a level before it ends.
	/// </summary>
	public void LevelQuitted () {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		float levelDuration = Mathf.Round (general.levelDuration/1000);
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		int endWood = general.locallyControlledPlayer.resources[ResourceType.WOOD];
		int endFood = general.locallyControlledPlayer.resources[ResourceType.FOOD];
		int endGold = general.locallyControlledPlayer.resources[ResourceType.GOLD];
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("levelDuration", levelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		parameters.Add ("endWood", endWood);
		parameters.Add ("endFood", endFood);
		parameters.Add ("endGold", endGold);
		Analytics.CustomEvent ("levelQuitted", parameters);
	}
	
	/// <summary>
	/// Uses the same fields as LevelStart plus the rounded duration, with no resource totals.
	/// </summary>
	public void LevelSaved () {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		float levelDuration = Mathf.Round (general.levelDuration/1000);
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("levelDuration", levelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		Analytics.CustomEvent ("levelSaved", parameters);
	}
	
	/// <summary>
	/// Same payload as LevelSaved under its own event name; the duration is read after loading, so
	/// it reflects whatever General holds at that point.
	/// </summary>
	public void LevelLoaded () {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		float levelDuration = Mathf.Round (general.levelDuration/1000);
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("levelDuration", levelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		Analytics.CustomEvent ("levelLoaded", parameters);
	}

	/// <summary>
	/// Sends the trained type's name and the xx and yy coordinates unchanged as "x" and "y".
	/// </summary>
	public void ThingTrained (ThingType thingType, float xx, float yy) {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		string thisThing = thingType.name;
		float levelDuration = Mathf.Round (general.levelDuration/1000);
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("thingType", thisThing);
		parameters.Add ("x", xx);
		parameters.Add ("y", yy);
		// Named "levelDurationAtm" rather than "levelDuration" because it is the elapsed time when
		// the unit was trained, not a final level length.
		parameters.Add ("levelDurationAtm", levelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		Analytics.CustomEvent ("thingTrained", parameters);
	}

	/// <summary>
	/// Reports one researched tech by its name under "techName", with the elapsed time at that
	/// moment and the same settings fields as ThingTrained.
	/// </summary>
	public void TechResearched (TechType techType) {
		float difficulty = general.difficulty;
		int mapSize = general.mapSize;
		string techResearched = techType.name;
		float levelDuration = Mathf.Round (general.levelDuration/1000);
		int lastAiNumber = general.activePlayersNr - 1;
		float lastAiDifficulty = general.activeAIStrength;
		string version = general.buildNumber;
		IDictionary<string,object> parameters = new Dictionary<string,object> ();
		parameters.Add ("user id", deviceId);
		parameters.Add ("difficulty", difficulty);
		parameters.Add ("mapSize", mapSize);
		parameters.Add ("techName", techResearched);
		parameters.Add ("levelDurationAtm", levelDuration);
		parameters.Add ("lastAiNumber", lastAiNumber);
		parameters.Add ("lastAiDifficulty", lastAiDifficulty);
		parameters.Add ("version", version);
		Analytics.CustomEvent ("techResearched", parameters);
	}
}
