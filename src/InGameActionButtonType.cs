// Action-button types, numbered as InGameActionButton handles them.
using UnityEngine;

public enum InGameActionButtonType
{
	Repair = 5
}
