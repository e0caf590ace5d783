/*
 * Builds the fixed table of 23 terrain types during start-up. It first appends one TerrainType per
 * index from 0 to 22, so each later block can write to terrainTypes[n] by list position. This
 * needs the list to be empty on entry; otherwise the new entries would land after older ones while
 * indices 0 to 22 still reached the older ones. Each block then sets a terrain's display name,
 * technical name, ambient sound type, colour and tuning numbers, and registers sets through
 * AddThingTypeSetToTerrain, passing the terrain's own index first. A closing pass over all 23
 * entries derives a darker colour for each one whose colorDarker still equals Color.black.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Networking;

public partial class ManageContent : MonoBehaviour {



	/// <summary>
	/// Every index written below, 0 to 22, must be smaller than terrainTypeCount. Adding a terrain
	/// block means raising the count first, because writing terrainTypes[23] on a 23-entry List
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	private void CreateTerrainTypes () {
		// This count also bounds the closing colour pass, so the creation loop and that pass
		// always cover the same entries.
		int terrainTypeCount = 23;

		// create from 0 to terrainTypeCount - 1
		for (int i = 0; i < terrainTypeCount; i++) {
			// Each TerrainType is constructed with its own index, so the entry at position i was
			// built with i. Any field that a block below leaves unset keeps the value the
			// constructor gives it.
			terrainTypes.Add (new TerrainType (i));
		}



		// Sunny Forest sets no rarity, speed factors, AI start flag, water or ground flags and no
		// colorDarker. It keeps the constructor's values for those and gets its darker colour from
		// the closing pass.
		terrainTypes [0].name = "Sunny Forest";
		terrainTypes [0].technicalName = "sunny_forest";
		terrainTypes [0].ambientSoundType = 0;
		terrainTypes [0].color = ManageUI.HexToColor ("849e21");
		terrainTypes [0].aiFoodPotency = 10;
		// The arguments after the terrain index are four plain integers whose meaning
		// AddThingTypeSetToTerrain defines. The same terrain and second argument may be registered
		// more than once, as in this line and the next, which differ only in the last argument,
		// 1000 against 12000.
		AddThingTypeSetToTerrain (0, 1, 5, 5, 1000); 
		AddThingTypeSetToTerrain (0, 1, 5, 5, 12000);
		AddThingTypeSetToTerrain (0, 17, 4, 5, 1000); 
		AddThingTypeSetToTerrain (0, 4, 0, 2, 1000); 
		AddThingTypeSetToTerrain (0, 40, 0, 1, 1400); 
		AddThingTypeSetToTerrain (0, 62, 1, 1, 8000); 
		AddThingTypeSetToTerrain (0, 68, 1, 1, 12000); 
		AddThingTypeSetToTerrain (0, 72, 1, 1, 12000);
		AddThingTypeSetToTerrain (0, 80, 3, 4, 10000);
		AddThingTypeSetToTerrain (0, 77, 1, 1, 10000);
		AddThingTypeSetToTerrain (0, 79, 1, 2, 8000);
		AddThingTypeSetToTerrain (0, 81, 1, 1, 15000);



		// First water terrain: isWater 1, isGround 0, canBeAiStart 0 and a penaltySpeedFactor of
		// 300 with no nativeSpeedFactor. Ruins lake (13) repeats these values, and the two swamps
		// (14, 15) and Acid Pool (18) reuse the water and ground flags with their own speed
		// numbers.
		terrainTypes [1].name = "Fishy Lake";
		terrainTypes [1].technicalName = "water";
		terrainTypes [1].ambientSoundType = 2;
		terrainTypes [1].penaltySpeedFactor = 300;
		terrainTypes [1].isWater = 1;
		terrainTypes [1].isGround = 0;
		terrainTypes [1].canBeAiStart = 0;
		terrainTypes [1].rarity = 1250;
		terrainTypes [1].aiIdealWorkerCount = 4;
		terrainTypes [1].aiFoodPotency = 2;
		terrainTypes [1].color = ManageUI.HexToColor ("6edfd5");
		// colorDarker is derived here with 200 rather than left to the closing pass. That pass
		// only replaces a value still equal to Color.black, so it keeps this one.
		terrainTypes [1].colorDarker = ManageUI.DarkenRgb (terrainTypes [1].color, 200);

		AddThingTypeSetToTerrain (1, 11, 4, 12, 1000);
		// Second argument 31 is registered twice with the same 1 and 2 and different last
		// arguments, 2000 and 30000, the same pattern as the repeated set on Sunny Forest.
		AddThingTypeSetToTerrain (1, 31, 1, 2, 2000);
		AddThingTypeSetToTerrain (1, 31, 1, 2, 30000);
		AddThingTypeSetToTerrain (1, 13, 0, 5, 1000);
		AddThingTypeSetToTerrain (1, 16, 0, 3, 1000);
		AddThingTypeSetToTerrain (1, 32, 0, 8, 1000);
		AddThingTypeSetToTerrain (1, 37, 0, 8, 1000);
		AddThingTypeSetToTerrain (1, 47, 1, 1, 1000);
		AddThingTypeSetToTerrain (1, 62, 2, 2, 8000);



		// Desert sets both nativeSpeedFactor and penaltySpeedFactor to 700 and keeps the default
		// rarity. Barbarian Desert (10) and Axe Desert (22) reuse its technical name and its
		// speed, worker, food and colour values.
		terrainTypes [2].name = "Desert";
		terrainTypes [2].technicalName = "desert";
		terrainTypes [2].ambientSoundType = 1;

		terrainTypes [2].nativeSpeedFactor = 700;
		terrainTypes [2].penaltySpeedFactor = 700;
		terrainTypes [2].aiIdealWorkerCount = 3;
		terrainTypes [2].aiFoodPotency = 0;
		terrainTypes [2].color = ManageUI.HexToColor ("c69c6c");
		terrainTypes [2].colorDarker = ManageUI.DarkenRgb (terrainTypes [2].color, 250);
		// Desert, Barbarian Desert and Axe Desert all open with this exact set for 12 and differ
		// only in what follows it.
		AddThingTypeSetToTerrain (2, 12, 4, 11, 1000);
		AddThingTypeSetToTerrain (2, 12, 2, 5, 30000);
		AddThingTypeSetToTerrain (2, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (2, 64, 1, 1, 10000);
		AddThingTypeSetToTerrain (2, 68, 1, 1, 12000);





		// Dark Forest keeps the default rarity and minimum circle difficulty and sets no
		// colorDarker. Maugor Dark Forest (20) copies all twelve of its sets and places one more
		// before them.
		terrainTypes [3].name = "Dark Forest";
		terrainTypes [3].ambientSoundType = 0;
		terrainTypes [3].technicalName = "dark_forest";
		terrainTypes [3].canBeAiStart = 0;
		terrainTypes [3].color = ManageUI.HexToColor ("174f2e");
		terrainTypes [3].aiIdealWorkerCount = 5;
		terrainTypes [3].aiFoodPotency = 0;
		AddThingTypeSetToTerrain (3, 1, 8, 12, 1000); 
		AddThingTypeSetToTerrain (3, 5, 0, 8, 1000);
		AddThingTypeSetToTerrain (3, 93, 1, 2, 1000);
		AddThingTypeSetToTerrain (3, 33, 0, 5, 1500);
		AddThingTypeSetToTerrain (3, 139, 2, 8, 2000);
		AddThingTypeSetToTerrain (3, 69, 0, 4, 1000);
		AddThingTypeSetToTerrain (3, 35, 0, 5, 1000);
		AddThingTypeSetToTerrain (3, 43, 0, 3, 1000);
		AddThingTypeSetToTerrain (3, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (3, 72, 1, 1, 12000);
		AddThingTypeSetToTerrain (3, 80, 3, 4, 10000);
		AddThingTypeSetToTerrain (3, 77, 1, 3, 10000);



		// Snow sets nativeSpeedFactor 700 but no penaltySpeedFactor, unlike Desert, which sets
		// both. Its rarity is 2000, and its colorDarker uses 250, the same as Desert.
		terrainTypes [4].name = "Snow";
		terrainTypes [4].technicalName = "snow";
		terrainTypes [4].ambientSoundType = 3;
		terrainTypes [4].aiIdealWorkerCount = 4;
		terrainTypes [4].aiFoodPotency = 0;
		terrainTypes [4].nativeSpeedFactor = 700;
		terrainTypes [4].rarity = 2000;
		terrainTypes [4].color = ManageUI.HexToColor ("cdd6dc");
		terrainTypes [4].colorDarker = ManageUI.DarkenRgb (terrainTypes [4].color, 250);
		AddThingTypeSetToTerrain (4, 138, 4, 5, 1000);
		AddThingTypeSetToTerrain (4, 138, 4, 4, 5000);
		AddThingTypeSetToTerrain (4, 40, 4, 6, 8000);
		AddThingTypeSetToTerrain (4, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (4, 68, 1, 1, 12000);
		AddThingTypeSetToTerrain (4, 81, 1, 1, 15000);






		// Red plains is the lowest-index terrain with a minCircleDifficultyToSpawnIn (1000).
		// Sudogar Red Plains (21) repeats its settings and sets, adds onlyBossCircles and inserts
		// one set for 7.
		terrainTypes [5].name = "Red plains";
		terrainTypes [5].technicalName = "red";
		terrainTypes [5].ambientSoundType = 1;




		terrainTypes [5].canBeAiStart = 0;
		terrainTypes [5].minCircleDifficultyToSpawnIn = 1000;
		terrainTypes [5].rarity = 1500;
		terrainTypes [5].aiIdealWorkerCount = 4;
		terrainTypes [5].aiFoodPotency = 0;
		terrainTypes [5].nativeSpeedFactor = 700;
		terrainTypes [5].color = ManageUI.HexToColor ("9c3414");

		AddThingTypeSetToTerrain (5, 20, 4, 8, 1000);
		AddThingTypeSetToTerrain (5, 20, 2, 5, 4000);
		AddThingTypeSetToTerrain (5, 6, 1, 5, 1000);
		AddThingTypeSetToTerrain (5, 19, 1, 3, 1000);
		AddThingTypeSetToTerrain (5, 34, 0, 5, 1000);
		AddThingTypeSetToTerrain (5, 42, 0, 4, 1000);
		AddThingTypeSetToTerrain (5, 43, 0, 2, 1000);
		AddThingTypeSetToTerrain (5, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (5, 68, 1, 1, 12000);





		// The technicalName here is sunny_forest, which terrains 0, 9, 12 and 17 also use.
		// Technical names repeat across the table (water, desert, dark_forest, snow, red and swamp
		// do too), so a technical name cannot pick out a single terrain.
		terrainTypes [6].name = "Pumpkin field";
		terrainTypes [6].technicalName = "sunny_forest";
		terrainTypes [6].ambientSoundType = 0;
		terrainTypes [6].color = ManageUI.HexToColor ("1c6635");

		terrainTypes [6].canBeAiStart = 0;
		terrainTypes [6].rarity = 4000;
		terrainTypes [6].aiFoodPotency = 2;
		AddThingTypeSetToTerrain (6, 1, 1, 3, 1000);
		AddThingTypeSetToTerrain (6, 3, 6, 8, 1000);
		AddThingTypeSetToTerrain (6, 21, 1, 3, 1000);
		AddThingTypeSetToTerrain (6, 22, 0, 1, 1000);
		AddThingTypeSetToTerrain (6, 42, 0, 3, 1000);
		AddThingTypeSetToTerrain (6, 43, 0, 3, 1000);
		AddThingTypeSetToTerrain (6, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (6, 68, 1, 1, 12000);
		AddThingTypeSetToTerrain (6, 72, 1, 1, 12000);
		AddThingTypeSetToTerrain (6, 80, 3, 4, 10000);
		AddThingTypeSetToTerrain (6, 77, 1, 1, 10000);
		AddThingTypeSetToTerrain (6, 79, 1, 2, 8000);
		AddThingTypeSetToTerrain (6, 81, 1, 1, 15000);





		// aiFoodPotency 300 is far above every other terrain in this table, where the rest range
		// from 0 to 10. jungle and acid are the only technical names used just once.
		terrainTypes [7].name = "Jungle lair";
		terrainTypes [7].technicalName = "jungle";
		terrainTypes [7].ambientSoundType = 0;

		terrainTypes [7].canBeAiStart = 0;
		terrainTypes [7].minCircleDifficultyToSpawnIn = 3100;
		terrainTypes [7].rarity = 2500;
		terrainTypes [7].color = ManageUI.HexToColor ("497910");
		terrainTypes [7].aiFoodPotency = 300;
		AddThingTypeSetToTerrain (7, 1, 7, 11, 1000); 
		AddThingTypeSetToTerrain (7, 4, 5, 7, 1000);
		AddThingTypeSetToTerrain (7, 4, 10, 10, 25000);
		AddThingTypeSetToTerrain (7, 49, 1, 3, 1000);
		AddThingTypeSetToTerrain (7, 62, 1, 1, 8000); 
		AddThingTypeSetToTerrain (7, 68, 1, 1, 12000); 
		AddThingTypeSetToTerrain (7, 80, 3, 4, 10000);
		AddThingTypeSetToTerrain (7, 79, 1, 6, 8000);







		// Waver snow shares Snow's technical name, colour string and 250 darkening. It adds
		// canBeAiStart 0, rarity 1500 and minCircleDifficultyToSpawnIn 2600, and its sets differ.
		terrainTypes [8].name = "Waver snow";
		terrainTypes [8].technicalName = "snow";
		terrainTypes [8].ambientSoundType = 3;

		terrainTypes [8].canBeAiStart = 0;
		terrainTypes [8].rarity = 1500;
		terrainTypes [8].aiIdealWorkerCount = 4;
		terrainTypes [8].aiFoodPotency = 0;
		terrainTypes [8].aiFoodPotency = 0;

		terrainTypes [8].minCircleDifficultyToSpawnIn = 2600;
		terrainTypes [8].color = ManageUI.HexToColor ("cdd6dc");
		terrainTypes [8].colorDarker = ManageUI.DarkenRgb (terrainTypes [8].color, 250);
		AddThingTypeSetToTerrain (8, 1, 4, 5, 1000);
		AddThingTypeSetToTerrain (8, 1, 3, 4, 5000);
		AddThingTypeSetToTerrain (8, 40, 4, 6, 15000);
		AddThingTypeSetToTerrain (8, 139, 2, 8, 2000);
		AddThingTypeSetToTerrain (8, 51, 1, 2, 1000);
		AddThingTypeSetToTerrain (8, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (8, 68, 1, 1, 12000);



		// Goblin Land and Goblin Wasteland (17) share minCircleDifficultyToSpawnIn 800,
		// aiIdealWorkerCount 4 and aiFoodPotency 3. Rarity is 3000 here against 1000 there.
		terrainTypes [9].name = "Goblin Land";
		terrainTypes [9].technicalName = "sunny_forest";
		terrainTypes [9].ambientSoundType = 0;
		terrainTypes [9].color = ManageUI.HexToColor ("1c6635");
		terrainTypes [9].canBeAiStart = 0;
		terrainTypes [9].minCircleDifficultyToSpawnIn = 800;
		terrainTypes [9].rarity = 3000;
		terrainTypes [9].aiIdealWorkerCount = 4;
		terrainTypes [9].aiFoodPotency = 3;


		AddThingTypeSetToTerrain (9, 105, 1, 3, 1000); 
		AddThingTypeSetToTerrain (9, 40, 4, 8, 3000);
		AddThingTypeSetToTerrain (9, 1, 2, 5, 1000); 
		AddThingTypeSetToTerrain (9, 17, 3, 5, 1000); 
		// The set for 60 uses a last argument of 4000 here, while Goblin Wasteland registers 60
		// with 1000.
		AddThingTypeSetToTerrain (9, 60, 1, 1, 4000);
		AddThingTypeSetToTerrain (9, 59, 5, 15, 1000); 
		AddThingTypeSetToTerrain (9, 91, 1, 2, 1000);
		AddThingTypeSetToTerrain (9, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (9, 65, 1, 1, 10000);
		AddThingTypeSetToTerrain (9, 80, 3, 4, 10000);
		AddThingTypeSetToTerrain (9, 79, 1, 2, 8000);




		// Barbarian Desert matches Desert's settings. In its sets, the second entry for 12 uses 4
		// and 7 instead of 2 and 5, and there is no set for 64.
		terrainTypes [10].name = "Barbarian Desert";
		terrainTypes [10].technicalName = "desert";
		terrainTypes [10].ambientSoundType = 1;

		terrainTypes [10].nativeSpeedFactor = 700;
		terrainTypes [10].penaltySpeedFactor = 700;
		terrainTypes [10].aiIdealWorkerCount = 3;
		terrainTypes [10].aiFoodPotency = 0;
		terrainTypes [10].nativeSpeedFactor = 700;
		terrainTypes [10].color = ManageUI.HexToColor ("c69c6c");
		terrainTypes [10].colorDarker = ManageUI.DarkenRgb (terrainTypes [10].color, 250);
		AddThingTypeSetToTerrain (10, 12, 4, 11, 1000);
		AddThingTypeSetToTerrain (10, 12, 4, 7, 30000);
		AddThingTypeSetToTerrain (10, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (10, 68, 1, 1, 12000);

		// Ghost Forest shares Dark Forest's technical name, colour and canBeAiStart 0. It adds
		// rarity 3000 and minCircleDifficultyToSpawnIn 300, and it has eight sets against Dark
		// Forest's twelve.
		terrainTypes [11].name = "Ghost Forest";
		terrainTypes [11].technicalName = "dark_forest";
		terrainTypes [11].ambientSoundType = 0;
		terrainTypes [11].canBeAiStart = 0;
		terrainTypes [11].color = ManageUI.HexToColor ("174f2e");
		terrainTypes [11].rarity = 3000;
		terrainTypes [11].minCircleDifficultyToSpawnIn = 300;
		terrainTypes [11].aiIdealWorkerCount = 4;
		terrainTypes [11].aiFoodPotency = 0;
		AddThingTypeSetToTerrain (11, 1, 8, 12, 1000);
		AddThingTypeSetToTerrain (11, 69, 2, 9, 1000);
		AddThingTypeSetToTerrain (11, 139, 4, 12, 2000);
		AddThingTypeSetToTerrain (11, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (11, 72, 1, 1, 12000);
		AddThingTypeSetToTerrain (11, 77, 1, 2, 10000);
		AddThingTypeSetToTerrain (11, 79, 1, 2, 8000);
		AddThingTypeSetToTerrain (11, 81, 1, 1, 15000);





		// rarity 30000 is the largest rarity value in the table; the next highest is 9000 on
		// Sleepy Golem Plains. How rarity turns into spawn odds is decided by the code that reads
		// it.
		terrainTypes [12].name = "Mushroom Forest";
		terrainTypes [12].technicalName = "sunny_forest";
		terrainTypes [12].ambientSoundType = 0;
		terrainTypes [12].color = ManageUI.HexToColor ("1c6635");
		terrainTypes [12].rarity = 30000;
		terrainTypes [12].aiIdealWorkerCount = 8;
		terrainTypes [12].aiFoodPotency = 10;
		terrainTypes [12].minCircleDifficultyToSpawnIn = 600;

		AddThingTypeSetToTerrain (12, 1, 5, 6, 1000);
		AddThingTypeSetToTerrain (12, 1, 3, 5, 12000);
		AddThingTypeSetToTerrain (12, 17, 3, 5, 1000);
		AddThingTypeSetToTerrain (12, 4, 0, 2, 1000);
		AddThingTypeSetToTerrain (12, 40, 4, 6, 2000);
		AddThingTypeSetToTerrain (12, 62, 1, 1, 8000); 
		AddThingTypeSetToTerrain (12, 68, 1, 1, 12000); 
		AddThingTypeSetToTerrain (12, 72, 1, 1, 12000);
		AddThingTypeSetToTerrain (12, 80, 3, 4, 10000);
		AddThingTypeSetToTerrain (12, 77, 3, 6, 10000);
		AddThingTypeSetToTerrain (12, 79, 4, 8, 8000);
		AddThingTypeSetToTerrain (12, 81, 2, 4, 15000);


		// Ruins lake copies Fishy Lake's water flags, speed, worker, food and colour values, then
		// sets rarity 5000 and minCircleDifficultyToSpawnIn 200. Its sets include 12 and 113,
		// which Fishy Lake lacks.
		terrainTypes [13].name = "Ruins lake";
		terrainTypes [13].technicalName = "water";
		terrainTypes [13].ambientSoundType = 2;
		terrainTypes [13].penaltySpeedFactor = 300;
		terrainTypes [13].isWater = 1;
		terrainTypes [13].isGround = 0;
		terrainTypes [13].canBeAiStart = 0;
		terrainTypes [13].rarity = 5000;
		terrainTypes [13].aiIdealWorkerCount = 4;
		terrainTypes [13].aiFoodPotency = 2;
		terrainTypes [13].minCircleDifficultyToSpawnIn = 200;
		terrainTypes [13].color = ManageUI.HexToColor ("6edfd5");
		terrainTypes [13].colorDarker = ManageUI.DarkenRgb (terrainTypes [13].color, 200);
		AddThingTypeSetToTerrain (13, 12, 1, 2, 1000);
		AddThingTypeSetToTerrain (13, 113, 1, 4, 1000);
		AddThingTypeSetToTerrain (13, 11, 5, 12, 1000);
		AddThingTypeSetToTerrain (13, 31, 4, 6, 2000);





		// The swamps are flagged as water like the lakes but also set nativeSpeedFactor 700, with
		// a penaltySpeedFactor of 600 instead of the lakes' 300. Zombie Swamp and Frog Swamp
		// differ only in rarity (2000 against 4000) and in their sets.
		terrainTypes [14].name = "Zombie Swamp";
		terrainTypes [14].technicalName = "swamp";
		terrainTypes [14].ambientSoundType = 2;

		terrainTypes [14].nativeSpeedFactor = 700;
		terrainTypes [14].penaltySpeedFactor = 600;
		terrainTypes [14].isWater = 1;
		terrainTypes [14].isGround = 0;
		terrainTypes [14].canBeAiStart = 0;
		terrainTypes [14].rarity = 2000;
		terrainTypes [14].aiIdealWorkerCount = 4;
		terrainTypes [14].aiFoodPotency = 2;
		terrainTypes [14].color = ManageUI.HexToColor ("6edfd5");
		terrainTypes [14].colorDarker = ManageUI.DarkenRgb (terrainTypes [14].color, 200);
		AddThingTypeSetToTerrain (14, 138, 2, 5, 1000);
		AddThingTypeSetToTerrain (14, 93, 1, 2, 1000);
		AddThingTypeSetToTerrain (14, 4, 2, 5, 1000);
		AddThingTypeSetToTerrain (14, 5, 0, 8, 1000);
		AddThingTypeSetToTerrain (14, 33, 0, 5, 1000);
		AddThingTypeSetToTerrain (14, 69, 0, 4, 1000);
		AddThingTypeSetToTerrain (14, 35, 0, 5, 1000);
		AddThingTypeSetToTerrain (14, 43, 0, 3, 1000);
		AddThingTypeSetToTerrain (14, 62, 1, 1, 8000);
		// The entry for 142 with 1, 2 and 15000 appears only on the two swamps.
		AddThingTypeSetToTerrain (14, 142, 1, 2, 15000);




		terrainTypes [15].name = "Frog Swamp";
		terrainTypes [15].technicalName = "swamp";
		terrainTypes [15].ambientSoundType = 2;

		terrainTypes [15].nativeSpeedFactor = 700;
		terrainTypes [15].penaltySpeedFactor = 600;
		terrainTypes [15].isWater = 1;
		terrainTypes [15].isGround = 0;
		terrainTypes [15].canBeAiStart = 0;
		terrainTypes [15].rarity = 4000;
		terrainTypes [15].aiIdealWorkerCount = 4;
		terrainTypes [15].aiFoodPotency = 2;
		terrainTypes [15].color = ManageUI.HexToColor ("6edfd5");
		terrainTypes [15].colorDarker = ManageUI.DarkenRgb (terrainTypes [15].color, 200);
		AddThingTypeSetToTerrain (15, 113, 1, 4, 1000);
		AddThingTypeSetToTerrain (15, 138, 2, 4, 1000);
		AddThingTypeSetToTerrain (15, 1, 2, 3, 1000);
		AddThingTypeSetToTerrain (15, 77, 2, 4, 1000);
		AddThingTypeSetToTerrain (15, 112, 1, 4, 1000);
		AddThingTypeSetToTerrain (15, 117, 3, 3, 3000);
		AddThingTypeSetToTerrain (15, 35, 0, 5, 1000);
		AddThingTypeSetToTerrain (15, 42, 0, 3, 1000);
		AddThingTypeSetToTerrain (15, 43, 0, 3, 1000);
		AddThingTypeSetToTerrain (15, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (15, 142, 1, 2, 15000);





		// Deadly Forest has aiIdealWorkerCount 1, the lowest nonzero worker count in the table,
		// along with rarity 8000 and minCircleDifficultyToSpawnIn 500.
		terrainTypes [16].name = "Deadly Forest";
		terrainTypes [16].ambientSoundType = 0;
		terrainTypes [16].technicalName = "dark_forest";
		terrainTypes [16].canBeAiStart = 0;
		terrainTypes [16].color = ManageUI.HexToColor ("174f2e");
		terrainTypes [16].aiIdealWorkerCount = 1;
		terrainTypes [16].aiFoodPotency = 0;
		terrainTypes [16].minCircleDifficultyToSpawnIn = 500;
		terrainTypes [16].rarity = 8000;
		AddThingTypeSetToTerrain (16, 140, 10, 14, 1000); 
		AddThingTypeSetToTerrain (16, 5, 0, 8, 1000);
		AddThingTypeSetToTerrain (16, 139, 2, 8, 2000);
		AddThingTypeSetToTerrain (16, 69, 0, 4, 1000);
		AddThingTypeSetToTerrain (16, 43, 0, 3, 1000);
		AddThingTypeSetToTerrain (16, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (16, 81, 1, 1, 15000);






		// Goblin Wasteland uses the same technical name and colour string as Goblin Land, Pumpkin
		// field and Mushroom Forest, which differs from Sunny Forest's colour.
		terrainTypes [17].name = "Goblin Wasteland";
		terrainTypes [17].technicalName = "sunny_forest";
		terrainTypes [17].ambientSoundType = 0;
		terrainTypes [17].color = ManageUI.HexToColor ("1c6635");
		terrainTypes [17].canBeAiStart = 0;
		terrainTypes [17].minCircleDifficultyToSpawnIn = 800;
		terrainTypes [17].rarity = 1000;
		terrainTypes [17].aiIdealWorkerCount = 4;
		terrainTypes [17].aiFoodPotency = 3;


		AddThingTypeSetToTerrain (17, 105, 2, 5, 1000); 
		AddThingTypeSetToTerrain (17, 40, 4, 8, 3000);
		AddThingTypeSetToTerrain (17, 138, 3, 5, 1000);
		AddThingTypeSetToTerrain (17, 18, 8, 12, 1000); 
		AddThingTypeSetToTerrain (17, 60, 1, 1, 1000);
		AddThingTypeSetToTerrain (17, 59, 5, 15, 1000); 
		AddThingTypeSetToTerrain (17, 43, 2, 5, 1000);
		AddThingTypeSetToTerrain (17, 91, 3, 4, 1000);
		AddThingTypeSetToTerrain (17, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (17, 65, 1, 1, 10000);
		AddThingTypeSetToTerrain (17, 79, 2, 4, 8000);
		AddThingTypeSetToTerrain (17, 81, 1, 1, 15000);



		// Acid Pool is the only terrain that sets poisonDuration, poisonDps, rareStandingPropsMin,
		// rareStandingPropsMax and rarePropsMax, and the only one with aiIdealWorkerCount 0. Every
		// other entry keeps the constructor's values for these fields.
		terrainTypes [18].name = "Acid Pool";
		terrainTypes [18].technicalName = "acid";
		terrainTypes [18].ambientSoundType = 2;

		terrainTypes [18].penaltySpeedFactor = 300;
		terrainTypes [18].isWater = 1;
		terrainTypes [18].isGround = 0;
		terrainTypes [18].canBeAiStart = 0;
		terrainTypes [18].minCircleDifficultyToSpawnIn = 600;
		terrainTypes [18].rarity = 4000;
		terrainTypes [18].aiIdealWorkerCount = 0;
		terrainTypes [18].aiFoodPotency = 0;
		terrainTypes [18].color = ManageUI.HexToColor ("6edfd5");
		terrainTypes [18].colorDarker = ManageUI.DarkenRgb (terrainTypes [18].color, 200);
		terrainTypes [18].poisonDuration = 1500;
		terrainTypes [18].poisonDps = 5000;
		terrainTypes [18].rareStandingPropsMin = 2;
		terrainTypes [18].rareStandingPropsMax = 4;
		terrainTypes [18].rarePropsMax = 2;

		// This reuses Fishy Lake's sets for 13, 32, 37, 47 and 62 with the same numbers. It opens
		// with 20 (6, 12) where Fishy Lake opens with 11, and it has no sets for 16 or 31.
		AddThingTypeSetToTerrain (18, 20, 6, 12, 1000);
		AddThingTypeSetToTerrain (18, 13, 0, 5, 1000);
		AddThingTypeSetToTerrain (18, 32, 0, 8, 1000);
		AddThingTypeSetToTerrain (18, 37, 0, 8, 1000);
		AddThingTypeSetToTerrain (18, 47, 1, 1, 1000);
		AddThingTypeSetToTerrain (18, 62, 2, 2, 8000);




		// everyBodySleepsInitially is set only on Sleepy Golem Plains. It shares Red plains'
		// technical name, colour and nativeSpeedFactor, with rarity 9000 and
		// minCircleDifficultyToSpawnIn 550.
		terrainTypes [19].name = "Sleepy Golem Plains";
		terrainTypes [19].technicalName = "red";
		terrainTypes [19].ambientSoundType = 1;




		terrainTypes [19].canBeAiStart = 0;
		terrainTypes [19].minCircleDifficultyToSpawnIn = 550;
		terrainTypes [19].rarity = 9000;
		terrainTypes [19].aiIdealWorkerCount = 3;
		terrainTypes [19].aiFoodPotency = 0;
		terrainTypes [19].nativeSpeedFactor = 700;
		terrainTypes [19].everyBodySleepsInitially = 1;
		terrainTypes [19].color = ManageUI.HexToColor ("9c3414");

		AddThingTypeSetToTerrain (19, 20, 4, 6, 1000);
		AddThingTypeSetToTerrain (19, 20, 2, 4, 4000);
		// The set for 6 uses 9 and 15 here against 1 and 5 on Red plains.
		AddThingTypeSetToTerrain (19, 6, 9, 15, 1000);
		AddThingTypeSetToTerrain (19, 42, 2, 4, 1000);
		AddThingTypeSetToTerrain (19, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (19, 68, 1, 1, 12000);




		terrainTypes [20].name = "Maugor Dark Forest";
		terrainTypes [20].ambientSoundType = 0;
		terrainTypes [20].technicalName = "dark_forest";
		terrainTypes [20].canBeAiStart = 0;
		terrainTypes [20].color = ManageUI.HexToColor ("174f2e");
		terrainTypes [20].aiIdealWorkerCount = 5;
		terrainTypes [20].aiFoodPotency = 0;
		// onlyBossCircles is set to 1 on exactly three terrains: 20, 21 and 22.
		terrainTypes [20].onlyBossCircles = 1;

		// This is the only call in this method whose last argument is 1; every other call passes
		// 1000 or more.
		AddThingTypeSetToTerrain (20, 126, 4, 4, 1);
		AddThingTypeSetToTerrain (20, 1, 8, 12, 1000); 
		AddThingTypeSetToTerrain (20, 5, 0, 8, 1000);
		AddThingTypeSetToTerrain (20, 93, 1, 2, 1000);
		AddThingTypeSetToTerrain (20, 33, 0, 5, 1500);
		AddThingTypeSetToTerrain (20, 139, 2, 8, 2000);
		AddThingTypeSetToTerrain (20, 69, 0, 4, 1000);
		AddThingTypeSetToTerrain (20, 35, 0, 5, 1000);
		AddThingTypeSetToTerrain (20, 43, 0, 3, 1000);
		AddThingTypeSetToTerrain (20, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (20, 72, 1, 1, 12000);
		AddThingTypeSetToTerrain (20, 80, 3, 4, 10000);
		AddThingTypeSetToTerrain (20, 77, 1, 3, 10000);



		// Sudogar Red Plains uses the same minCircleDifficultyToSpawnIn, rarity, worker, food,
		// speed and colour values as Red plains (5).
		terrainTypes [21].name = "Sudogar Red Plains";
		terrainTypes [21].technicalName = "red";
		terrainTypes [21].ambientSoundType = 1;


		terrainTypes [21].onlyBossCircles = 1;
		terrainTypes [21].canBeAiStart = 0;
		terrainTypes [21].minCircleDifficultyToSpawnIn = 1000;
		terrainTypes [21].rarity = 1500;
		terrainTypes [21].aiIdealWorkerCount = 4;
		terrainTypes [21].aiFoodPotency = 0;
		terrainTypes [21].nativeSpeedFactor = 700;
		terrainTypes [21].color = ManageUI.HexToColor ("9c3414");

		AddThingTypeSetToTerrain (21, 20, 4, 8, 1000);
		AddThingTypeSetToTerrain (21, 20, 2, 5, 4000);
		AddThingTypeSetToTerrain (21, 7, 5, 10, 1000);
		AddThingTypeSetToTerrain (21, 6, 1, 5, 1000);
		AddThingTypeSetToTerrain (21, 19, 1, 3, 1000);
		AddThingTypeSetToTerrain (21, 34, 0, 5, 1000);
		AddThingTypeSetToTerrain (21, 42, 0, 4, 1000);
		AddThingTypeSetToTerrain (21, 43, 0, 2, 1000);
		AddThingTypeSetToTerrain (21, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (21, 68, 1, 1, 12000);





		// Axe Desert repeats Desert's settings and first five sets. Unlike Desert, it sets
		// canBeAiStart 0 and onlyBossCircles 1.
		terrainTypes [22].name = "Axe Desert";
		terrainTypes [22].technicalName = "desert";
		terrainTypes [22].ambientSoundType = 1;

		terrainTypes [22].nativeSpeedFactor = 700;
		terrainTypes [22].penaltySpeedFactor = 700;
		terrainTypes [22].aiIdealWorkerCount = 3;
		terrainTypes [22].aiFoodPotency = 0;
		terrainTypes [22].onlyBossCircles = 1;
		terrainTypes [22].canBeAiStart = 0;
		terrainTypes [22].color = ManageUI.HexToColor ("c69c6c");
		terrainTypes [22].colorDarker = ManageUI.DarkenRgb (terrainTypes [22].color, 250);
		AddThingTypeSetToTerrain (22, 12, 4, 11, 1000);
		AddThingTypeSetToTerrain (22, 12, 2, 5, 30000);
		AddThingTypeSetToTerrain (22, 62, 1, 1, 8000);
		AddThingTypeSetToTerrain (22, 64, 1, 1, 10000);
		AddThingTypeSetToTerrain (22, 68, 1, 1, 12000);
		// The sets for 56 and 97 appear only on Axe Desert.
		AddThingTypeSetToTerrain (22, 56, 6, 12, 1000);
		AddThingTypeSetToTerrain (22, 97, 5, 5, 1000);


		// This pass runs after every block so it sees each explicit colorDarker; terrains 1, 2, 4,
		// 8, 10, 13, 14, 15, 18 and 22 assign one above. Any entry whose value still compares
		// equal to Color.black (Unity's Color equality allows tiny differences) gets its colour
		// darkened by 100 instead.
		for (int i = 0; i < terrainTypeCount; i++) {
			if (terrainTypes [i].colorDarker == Color.black) {
				terrainTypes [i].colorDarker = ManageUI.DarkenRgb (terrainTypes [i].color, 100);
			}
		}


	}

}
