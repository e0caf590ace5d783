using System.Collections.Generic;
using UnityEngine;

public class CirclePlayerList
{
    public List<Thing> ourThings = new List<Thing>();
    public List<Thing> hostileThings = new List<Thing>();
    public List<Thing> fightableThings = new List<Thing>();
}
