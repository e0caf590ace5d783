using UnityEngine;

public class ActiveMenu
{
    public const int None = ConstantsAndTools.NOMENUS;
}
