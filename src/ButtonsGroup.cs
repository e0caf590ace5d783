using UnityEngine;

public enum ButtonsGroup
{
	Basic = ConstantsAndTools.DEFAULTBUTTONSGROUP,
	Technologies = 7
}
