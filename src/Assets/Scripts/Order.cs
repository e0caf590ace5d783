/*
 * Holds one player command as sent over the network: the lock step it applies to, the sender's net
 * id, an order type byte and generic integer, byte, coordinate and id-list arguments.
 * gamestepItWasReceived stays -1 until the receiver stamps it, and ToStringCustom renders all
 * fields for logs, appending ids with no separator.
 */
using System;
using UnityEngine;

[Serializable]
public class Order
{
    public int stepId;
    public int playerNetId;

    public byte orderType;

    public int i1;
    public int i2;
    public byte b;
    public int xTimesK;
    public int yTimesK;
    public int[] ids;

    public int gamestepItWasReceived;

    public Order(int stepid, int playerNetId, byte orderType, int i1, int i2, byte b, int xTimesK, int yTimesK, int[] ids)
    {
        this.stepId = stepid;
        this.playerNetId = playerNetId;
        this.orderType = orderType;
        this.i1 = i1;
        this.i2 = i2;
        this.b = b;
        this.xTimesK = xTimesK;
        this.yTimesK = yTimesK;
        this.ids = ids;

        gamestepItWasReceived = -1;
    }

    public string ToStringCustom()
    {
        string str = "O: lstep " + stepId + " plrNet: " + playerNetId + " i1: " + i1 + "; i2: " + i2 + "; b: " + b + "; xTimesK: " + xTimesK + "; yTimesK: " + yTimesK + " received gstep: " + gamestepItWasReceived;
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                str += "Id " + i + ": " + ids[i];
            }
        }
        return str;
    }
}
