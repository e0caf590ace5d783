// Button groups of the build/action panel, numbered as ManageUI.SwitchToButtonsGroup handles them.
using UnityEngine;

public enum ButtonsGroup
{
	Basic = ConstantsAndTools.DEFAULTBUTTONSGROUP,
	Technologies = 7
}
