using UnityEngine;

public class ConstantsAndTools
{
    public const int YES = 1;
    public const int NO = 0;

    public const int WOOD = ResourceType.WOOD;
    public const int FOOD = ResourceType.FOOD;
    public const int GOLD = ResourceType.GOLD;

    public const float FLOATTOGAMESCALE = 1000f;
    public const float FLOATTOMICROSCALE = 1000f;
    public const float MILLIPERSEC = 1000f;

    public const int HUMANPLAYER = 4;
    public const int FIRST_INDEX = 0;

    public const int WORKER = 0;
    public const int BONEMESSIAH = 15;
    public const int RALLYPOINT = 148;
    public const int CATAPULTBEACON = 149;

    public const int DEFAULTBUTTONSGROUP = 0;
    public const int BARRACKSBUTTONSGROUP = 2;
    public const int CATAPULTBUTTONSGROUP = 8;

    public const int INGAMEACTIONS_LOADORUNLOADORANYEVENTS = 1;
    public const int INGAMEACTIONS_DROPEXTRALIVES = 3;
    public const int INGAMEACTIONS_DECONSTRUCT = 4;
    public const int INGAMEACTIONS_REPAIR = 5;
    public const int INGAMEACTIONS_UPGRADE = 6;
    public const int INGAMEACTIONS_RESEARCHTECH = 7;
    public const int INGAMEACTIONS_SEARCHFORNEW = 9;
    public const int INGAMEACTIONS_STOPFIGHTING = 10;
    public const int INGAMEACTIONS_CONTINUEFIGHTING = 11;

    public const int COST_OF_RESPAWN = 500;
    public const int COST_OF_UPGRADE = 1000;
    public const float REPAIRCOSTRATIO = 0.5f;

    public const int CONTROLGROUP_0 = 0;
    public const int CONTROLGROUP_1 = 1;
    public const int CONTROLGROUP_2 = 2;
    public const int CONTROLGROUP_3 = 3;
    public const int CONTROLGROUP_4 = 4;
    public const int CONTROLGROUP_5 = 5;
    public const int CONTROLGROUP_6 = 6;
    public const int CONTROLGROUP_7 = 7;
    public const int CONTROLGROUP_8 = 8;
    public const int CONTROLGROUP_9 = 9;
    public const float CONTROL_GROUP_ZOOM_TO_TIME = 0.5f;

    public const int SELECTED = 1;
    public const int UNSELECTED = 0;
    public const int REFRESH_BUILDABLES = 1;
    public const int CLICKONUI_YESONTHEUI = 1;
    public const int CLICKONUI_NOTONUI = 0;

    public const int ISNOTPAUSED = 0;
    public const int IS_FULLSCREEN = 1;
    public const int IS_NOT_FULLSCREEN = 0;
    public const int IS_IN_MAINMENU = 1;
    public const int PLAYERSCRIPTS_ON = 1;

    public const int LEVELFINISH_DEFEAT = 0;
    public const int LEVELFINISH_VICTORY = 1;
    public const int LEVELFINISH_LONGGAME = 2;

    public const int NOMENUS = 0;
    public const int MAINMENU = 1;

    public const int CURSOR_DEFAULT = 1;
    public const int EDGE_SCROLL_DEFAULT = CURSOR_DEFAULT;

    public const int MAINCIRCLEONLY = 0;

    public const int ISBUILDABLE = 1;
    public const int ISTRANSPORTER = 1;
    public const int ISWORKER = 1;
    public const int ISNOTWORKER = 0;
    public const int ISNOTBUILDING = 0;
    public const int PERMISSION_TO_ATTACK = 1;

    public const int SINGLETHINGMOUSEUNDERDISTANCE = 500;
    public const int EVENTBADGELOCATIONPROXIMITY = 5000;
    public const int RANKINGSTARTSCORE = 100;
    public const float ZOOMEFFECT_LEVEL_FINISHED_COUNTUP_TIME_END = 0.99f;
}
