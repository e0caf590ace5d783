/*
 * Holds nine per-thing trait multipliers. A new Traits starts with every one of them at 1000, and
 * CopysFromThing overwrites them one-for-one with a Thing's trait fields, the same nine values
 * that ThingData saves.
 */
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class Traits {
	public int hpMaxFactor;
	public int xpMaxFactor;
	public int damageFactor;
	public int regenFactor;
	public int profitFactor;
	public int fireDamageFactor;
	public int freezeFactorFactor;
	public int poisonDamageFactor;
	public int terrainPenaltyFactor;
	public Traits() {
		hpMaxFactor = 1000;
		xpMaxFactor = 1000;
		damageFactor = 1000;
		regenFactor = 1000;
		profitFactor = 1000;
		fireDamageFactor = 1000;
		freezeFactorFactor = 1000;
		poisonDamageFactor = 1000;
		terrainPenaltyFactor = 1000;
	}
	/// <summary>
	/// Values are copied as they are, with no range check or rescaling.
	/// </summary>
	public void CopysFromThing(Thing tthing) {
		hpMaxFactor = tthing.traitHpMaxFactor;
		xpMaxFactor = tthing.traitXpMaxFactor;
		damageFactor = tthing.traitDamageFactor;
		regenFactor = tthing.traitRegenFactor;
		profitFactor = tthing.traitProfitFactor;
		fireDamageFactor = tthing.traitFireDamageFactor;
		freezeFactorFactor = tthing.traitFreezeFactorFactor;
		poisonDamageFactor = tthing.traitPoisonDamageFactor;
		terrainPenaltyFactor = tthing.traitTerrainPenaltyFactor;
	}		
}
