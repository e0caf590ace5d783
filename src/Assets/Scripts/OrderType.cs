// Order types, numbered as General builds and runs orders.
using UnityEngine;

public enum OrderType
{
    move = 2
}
