using System.Collections.Generic;
using UnityEngine;

public class Race
{
	public int id;
	public string name;
	public string technicalName;
	public string description;
	public string perkDescription;
	public string unLockDescription;
	public Sprite sprite;
	public int locked;
	public int selectableByPlayer;
	public int recommendedForAI;
	public int unlockDifficultyId;
	public int unlockMapSizeId;
	public int unlockWinWithRaceId;
	public List<ThingType> reqruitList = new List<ThingType>();
	public List<ThingPack> startThings = new List<ThingPack>();
	public List<ThingPack> newCircleThings = new List<ThingPack>();
	public int newCircleThingsDescriptionSpeaksOfWaterOnly;
	public int[] startResourceBonuses = new int[3];
	public int workSpeedFactor;
	public int killLootFactor;
	public List<int> specials = new List<int>();
	public List<int> specialParameters = new List<int>();

	public Race(int id)
	{
		this.id = id;
		name = "A race";
		technicalName = string.Empty;
		description = string.Empty;
		perkDescription = string.Empty;
		unLockDescription = string.Empty;
		locked = 0;
		selectableByPlayer = 1;
		recommendedForAI = 0;
		unlockDifficultyId = -1;
		unlockMapSizeId = -1;
		unlockWinWithRaceId = -1;
		newCircleThingsDescriptionSpeaksOfWaterOnly = 0;
		workSpeedFactor = 1000;
		killLootFactor = 1000;
	}
}
