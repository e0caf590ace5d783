using UnityEngine;

public class ActiveMenu
{
    public const int NA = ConstantsAndTools.NOMENUS;
}
