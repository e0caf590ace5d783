using UnityEngine;

public enum OrderType
{
    move = 2
}
