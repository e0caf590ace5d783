/*
 * Carries the settings tied to one unlock; the three ids start at -1 and the references at null
 * until they are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockedItemData
{
    public int mapsizeId;
    public int difficultyLevelId;
    public int aiDifficultyLevelId;
    public MonsterHuntType monsterHuntType;
    public Race race;
    public Achievement achievement;

    public UnlockedItemData()
    {
        mapsizeId = -1;
        difficultyLevelId = -1;
        aiDifficultyLevelId = -1;
    }
}
