using UnityEngine;

public enum SoundSet
{
    PLAYER = 0,
    MECHANICAL = 1,
    GOBLIN = 2,
    MERMAID = 3,
    LIVING_THING = 4,
    BUILDING = 5,
    FROG = 6
}
