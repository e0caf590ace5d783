using UnityEngine;

public enum InGameActionButtonType
{
	Repair = ConstantsAndTools.INGAMEACTIONS_REPAIR
}
