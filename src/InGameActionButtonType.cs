// Action-button types, numbered as InGameActionButton handles them.
using UnityEngine;

public enum InGameActionButtonType
{
	Repair = ConstantsAndTools.INGAMEACTIONS_REPAIR
}
