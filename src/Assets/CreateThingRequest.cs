using System.Collections.Generic;
using UnityEngine;

public class CreateThingRequest
{
    public int xx;
    public int yy;
    public ThingType thingType;
    public Circle circle;
    public Player player;
    public WallPoint wallPoint;
    public int ignoreFreePlaceFinding;
    public int wasBought;
    public int selectResultingThing;
    public string textBubbleText;
    public int textBubbleDuration;
    public Thing addToThisThingsNoTargetSpawnedThings;
    public int preLevelUpPermaId;
    public int makeBoss;
    public int usedUpResources;
    public int gainExtraLives;
    public int gainXp;
    public List<int> controlGroups;
    public Traits traits;
    public ThingType resourceThingType;
    public int resourceAmount;

    public CreateThingRequest(int xx, int yy, ThingType thingType, Circle circle, Player player, WallPoint wallPoint,
        int ignoreFreePlaceFinding, int wasBought, int selectResultingThing, string textBubbleText, int textBubbleDuration,
        Thing addToThisThingsNoTargetSpawnedThings, int preLevelUpPermaId, int makeBoss, int usedUpResources,
        int gainExtraLives, int gainXp, List<int> controlGroups, Traits traits, ThingType resourceThingType, int resourceAmount)
    {
        this.xx = xx;
        this.yy = yy;
        this.thingType = thingType;
        this.circle = circle;
        this.player = player;
        this.wallPoint = wallPoint;
        this.ignoreFreePlaceFinding = ignoreFreePlaceFinding;
        this.wasBought = wasBought;
        this.selectResultingThing = selectResultingThing;
        this.textBubbleText = textBubbleText;
        this.textBubbleDuration = textBubbleDuration;
        this.addToThisThingsNoTargetSpawnedThings = addToThisThingsNoTargetSpawnedThings;
        this.preLevelUpPermaId = preLevelUpPermaId;
        this.makeBoss = makeBoss;
        this.usedUpResources = usedUpResources;
        this.gainExtraLives = gainExtraLives;
        this.gainXp = gainXp;
        this.controlGroups = controlGroups;
        this.traits = traits;
        this.resourceThingType = resourceThingType;
        this.resourceAmount = resourceAmount;
    }
}
