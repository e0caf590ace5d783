using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Commands;

// Playing a match (jobs 12-18): select, control groups, move, right-click a thing, build and recruit,
// the action buttons, techs. Each test starts a match through the menus of the host's scene and plays it
// with the mouse and keys; positions on the screen come from the game's state.
public class PlayTests
{
    static ManageUI UI => Gen.manageUI;
    static Player Me => Gen.locallyControlledPlayer;

    // Starts a match by the default path (leader, game mode, start, intro text) on the map of a fixed seed.
    static void StartMatch()
    {
        UnityEngine.Random.InitState(6);
        Run("wait 20", "click CloseIntroVideoButton", "click NewGameButton", "click RacesNextButton",
            "click GameModeNextButton", "click MonsterHuntStartButton", "click IntroTextContinueButton");
        Assert.Equal(0, Gen.isPaused);
    }

    static string N(float v) => v.ToString("0", CultureInfo.InvariantCulture);

    static Vector3 OnScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    // Moves the mouse to a world point and presses a button there (0 left, 1 right).
    static void Press(Vector3 world, int button)
    {
        Vector3 s = OnScreen(world);
        GameHost.Run("mouse " + N(s.x) + " " + N(s.y) + " " + button);
    }

    static void Press(Thing t, int button) => Press(t.transform.position, button);

    static void PressUI(GameObject go) => GameHost.Run("mouse " + N(go.transform.position.x) + " " + N(go.transform.position.y) + " 0");

    static List<Thing> Mine(Func<Thing, bool> which) => Me.things.Where(t => t != null && which(t)).OrderBy(t => t.permaId).ToList();

    static string Ids(IEnumerable<Thing> things) => string.Join(",", things.Where(t => t != null).Select(t => t.permaId).OrderBy(i => i));

    static List<Thing> Workers() => Mine(t => t.thingType.isWorker > 0);

    // The build button of a thing type on the bar.
    static ThingButton BuildButton(int thingTypeId) =>
        GameObject.FindGameObjectsWithTag("ThingButton").Select(g => g.GetComponent<ThingButton>()).Single(b => b.thingType.id == thingTypeId);

    static List<InGameActionButton> ActionButtons() =>
        GameObject.FindGameObjectsWithTag("InGameActionButton").Select(g => g.GetComponent<InGameActionButton>()).ToList();

    // Places a thing type with its build button at a world point; returns the new thing (null if none came).
    static Thing Build(int thingTypeId, Vector3 at)
    {
        int before = Me.things.Count(t => t != null && t.thingType.id == thingTypeId);
        PressUI(BuildButton(thingTypeId).gameObject);
        Press(at, 0);
        GameHost.Run("wait 2");
        List<Thing> all = Mine(t => t.thingType.id == thingTypeId);
        return all.Count > before ? all.Last() : null;
    }

    // True when no other thing of the player stands within a click's reach of t.
    static bool Alone(Thing t) => Mine(o => o != t).All(o => V2Int.Distance(o.currentPos, t.currentPos) > 700);

    static void GainResourcesCheat()
    {
        GameObject.Find("MainCanvas").transform.Find("InGameMenu/CheatsBlock/GainResourcesButton").GetComponent<MainMenuButtons>().GainResources();
    }

    [Fact]
    public void SelectByClickShiftClickDoubleClickAndBox()
    {
        Session(_ =>
        {
            StartMatch();
            List<Thing> workers = Workers();
            Assert.Equal(2, workers.Count);
            Assert.True(RunUntil(() => workers.All(Alone), 1200));

            Press(workers[0], 0);
            GameHost.Run("wait 2");
            Assert.Equal(Ids(new[] { workers[0] }), Ids(UI.selectedThings));
            Assert.Equal(Ids(new[] { workers[0] }), Ids(Me.netSelectedThings));

            Input.SetKey(KeyCode.LeftShift, true); GameHost.Run("wait 1");
            Press(workers[1], 0);
            GameHost.Run("wait 2");
            Assert.Equal(Ids(workers), Ids(UI.selectedThings));
            Press(workers[0], 0);
            Input.SetKey(KeyCode.LeftShift, false); GameHost.Run("wait 1");
            GameHost.Run("wait 2");
            Assert.Equal(Ids(new[] { workers[1] }), Ids(Me.netSelectedThings));

            GameHost.Run("key Escape");
            GameHost.Run("wait 2");
            Assert.Empty(UI.selectedThings);
            Assert.Empty(Me.netSelectedThings);

            // A double click on a worker selects the workers of its circle.
            Press(workers[0], 0);
            Press(workers[0], 0);
            GameHost.Run("wait 2");
            Assert.Equal(Ids(workers), Ids(Me.netSelectedThings));
            GameHost.Run("key Escape");

            // A box over all of the player's things takes the workers, not the towers and walls.
            List<Vector3> corners = Mine(t => true).Select(t => OnScreen(t.transform.position)).ToList();
            GameHost.Run("drag " + N(corners.Min(p => p.x) - 30) + " " + N(corners.Min(p => p.y) - 30) + " "
                + N(corners.Max(p => p.x) + 30) + " " + N(corners.Max(p => p.y) + 30));
            GameHost.Run("wait 2");
            Assert.Equal(Ids(workers), Ids(Me.netSelectedThings));
        });
    }

    [Fact]
    public void ControlGroupsSaveRecallAndZoomOnADoublePress()
    {
        Session(_ =>
        {
            StartMatch();
            List<Thing> workers = Workers();
            Assert.True(RunUntil(() => workers.All(Alone), 1200));
            Press(workers[0], 0);
            Input.SetKey(KeyCode.LeftControl, true); GameHost.Run("wait 1");
            GameHost.Run("key Alpha1");
            Input.SetKey(KeyCode.LeftControl, false); GameHost.Run("wait 1");
            Press(workers[1], 0);
            Input.SetKey(KeyCode.G, true); GameHost.Run("wait 1");
            GameHost.Run("key Alpha2");
            Input.SetKey(KeyCode.G, false); GameHost.Run("wait 1");
            GameHost.Run("key Escape");
            GameHost.Run("wait 2");
            Assert.Empty(Me.netSelectedThings);

            GameHost.Run("key Alpha1");
            GameHost.Run("wait 2");
            Assert.Equal(Ids(new[] { workers[0] }), Ids(Me.netSelectedThings));
            GameHost.Run("key Alpha2");
            GameHost.Run("wait 2");
            Assert.Equal(Ids(new[] { workers[1] }), Ids(Me.netSelectedThings));

            // Pan away, then press 2 twice quickly: the camera goes to the group.
            Vector3 before = Camera.main.transform.position;
            GameHost.Run("key D 120");
            if (Camera.main.transform.position.x - before.x < 5) GameHost.Run("key A 240"); // at the map's right edge
            Vector3 away = Camera.main.transform.position;
            Assert.True(Mathf.Abs(away.x - before.x) > 5, "the camera did not pan: " + away);
            GameHost.Run("key Alpha2");
            Assert.Equal(away, Camera.main.transform.position);
            GameHost.Run("key Alpha2");
            GameHost.Run("wait 60");
            Vector3 to = workers[1].transform.position;
            Assert.True(Vector2.Distance(Camera.main.transform.position, to) < Vector2.Distance(away, to) / 4,
                "camera " + Camera.main.transform.position + " group at " + to + " was " + away);
        });
    }

    // The circles joined to the start circle.
    static List<Circle> Neighbours() => Me.startCircle.connections
        .Select(c => c.circle1 == Me.startCircle ? c.circle2 : c.circle1).OrderBy(c => Gen.circles.IndexOf(c)).ToList();

    // How many things in a circle would attack the player's.
    static int Attackers(Circle c) => c.things.Count(t => t.player != Me && t.thingType.canAttack > 0);

    // A world point in a circle with no thing within reach of a click (none for a right click to act on).
    static Vector3 FreeSpot(Circle c)
    {
        for (int r = 1000; r <= 3500; r += 500)
            for (int a = 0; a < 360; a += 30)
            {
                var p = new V2Int(c.currentPos.x + Mathf.RoundToInt(r * Mathf.Cos(a * Mathf.Deg2Rad)), c.currentPos.y + Mathf.RoundToInt(r * Mathf.Sin(a * Mathf.Deg2Rad)));
                if (Gen.allThings.All(t => t == null || V2Int.Distance(t.currentPos, p) > 1200))
                    return new Vector3(p.x / 1000f, p.y / 1000f * Gen.angleY / 1000f, 0);
            }
        throw new InvalidOperationException("no free spot in circle " + c.currentPos.x + "," + c.currentPos.y);
    }

    [Fact]
    public void RightClickOnTheGroundMovesTheSelectedToAnotherCircle()
    {
        Session(_ =>
        {
            StartMatch();
            List<Thing> workers = Workers();
            Assert.True(RunUntil(() => workers.All(Alone), 1200));
            Press(workers[0], 0);
            GameHost.Run("scroll -1");
            GameHost.Run("scroll -1");
            // A land circle where no wall stops the worker at its edge (the map of the seed has one), with the
            // fewest things that attack.
            List<Circle> open = Neighbours().Where(c => c.terrainType.isWater <= 0 && c.things.All(t => t.thingType.isWall <= 0)).ToList();
            Assert.NotEmpty(open);
            Circle target = open.OrderBy(Attackers).First();
            Press(FreeSpot(target), 1);
            Assert.NotNull(GameObject.Find("MovingHere"));
            Assert.True(RunUntil(() => workers[0].circle == target && workers[0].currentCircleArea == 4, 1800),
                "worker at " + workers[0].currentPos.x + "," + workers[0].currentPos.y);
            Assert.Equal(Me.startCircle, workers[1].circle);
        });
    }

    [Fact]
    public void RightClickOnAThingHarvestsAndAttacks()
    {
        Session(_ =>
        {
            StartMatch();
            List<Thing> workers = Workers();
            Assert.True(RunUntil(() => workers.All(Alone), 1200));
            Thing worker = workers[0];
            Thing tree = Me.startCircle.things.Where(t => t.thingType.resourceType != null && t.thingType.resourceType.id == ResourceType.WOOD)
                .OrderBy(t => V2Int.Distance(t.currentPos, worker.currentPos)).First();
            Press(worker, 0);
            Press(tree, 1);
            Assert.True(RunUntil(() => worker.carringResourceAmount > 0, 600));
            Assert.Equal(ResourceType.WOOD, worker.carringResourceType.id);

            // With a storehouse to bring it to, the worker carries the wood back.
            Assert.NotNull(Build(2, FreeSpot(Me.startCircle)));
            int wood = Me.resources[ResourceType.WOOD], carried = worker.carringResourceAmount;
            Assert.True(RunUntil(() => worker.carringResourceAmount == 0, 1200));
            Assert.True(Me.resources[ResourceType.WOOD] >= wood + carried, wood + " + " + carried + " -> " + Me.resources[ResourceType.WOOD]);

            // A guard sent at a thing of another player in a neighbouring circle attacks it.
            Thing guard = Build(7, FreeSpot(Me.startCircle));
            Assert.NotNull(guard);
            Thing foe = Gen.allThings.Where(t => t != null && Neighbours().Contains(t.circle) && t.thingType.isWall <= 0
                && t.CanBeFoughtByPlayer(Me) > 0 && t.circle.things.All(w => w.thingType.isWall <= 0))
                .OrderBy(t => Attackers(t.circle)).ThenByDescending(t => t.thingType.canAttack).ThenBy(t => t.permaId).First();
            int hp = foe.hp;
            Press(guard, 0);
            GameHost.Run("scroll -1");
            GameHost.Run("scroll -1");
            Press(foe, 1);
            GameHost.Run("wait 2");
            Assert.Equal(foe, guard.targetThing);
            Assert.True(RunUntil(() => foe == null || foe.hp < hp, 1800), foe.thingType.name + " hp " + foe.hp);
        });
    }

    [Fact]
    public void BuildAndRecruitWithTheButtonsAndPlaceWallsOnWallPoints()
    {
        Session(_ =>
        {
            StartMatch();
            Assert.Equal(new[] { 800, 500, 0 }, Me.resources);
            Thing storehouse = Build(2, FreeSpot(Me.startCircle));
            Assert.NotNull(storehouse);
            Assert.Null(UI.creatingThing.thingType);
            Assert.Equal(Me.startCircle, storehouse.circle);
            Assert.Equal(new[] { 750, 500, 0 }, Me.resources);
            GameHost.Run("wait 120");
            Assert.True(storehouse != null && storehouse.hp == storehouse.hpMax);

            // Building the storehouse unlocked the recruits: a guard for 150 food.
            Thing guard = Build(7, FreeSpot(Me.startCircle));
            Assert.NotNull(guard);
            Assert.Equal(new[] { 750, 350, 0 }, Me.resources);

            // A wall costs 800 wood: its button does not take the click.
            ThingButton wallButton = BuildButton(92);
            Assert.False(wallButton.button.interactable);
            PressUI(wallButton.gameObject);
            Assert.Null(UI.creatingThing.thingType);

            // Outside the player's own circles nothing is placed; the placement goes on until Escape.
            PressUI(BuildButton(2).gameObject);
            Press(FreeSpot(Neighbours()[0]), 0);
            GameHost.Run("wait 2");
            Assert.Single(Mine(t => t.thingType.id == 2));
            Assert.Equal(new[] { 750, 350, 0 }, Me.resources);
            Assert.Equal(2, UI.creatingThing.thingType.id);
            GameHost.Run("key Escape");
            Assert.Null(UI.creatingThing.thingType);
            Assert.Equal(0, Gen.isPaused);

            // Walls go on the circle's wall points; a taken point refuses another.
            GainResourcesCheat();
            WallPoint point = Me.startCircle.wallPoints[0];
            Thing oldWall = point.thing;
            Assert.NotNull(oldWall);
            Vector3 nearPoint = new Vector3(point.currentPos.x / 1000f - 0.5f, point.currentPos.y / 1000f * Gen.angleY / 1000f + 0.3f, 0);
            Assert.Null(Build(92, nearPoint));
            Assert.Equal(oldWall, point.thing);
            GameHost.Run("key Escape");
            Press(oldWall, 0);
            PressUI(ActionButtons().Single(b => b.type == ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT).gameObject);
            GameHost.Run("wait 2");
            Assert.Null(point.thing);
            int wood = Me.resources[ResourceType.WOOD];
            Thing wall = Build(92, nearPoint);
            Assert.NotNull(wall);
            Assert.Equal(wall, point.thing);
            Assert.Equal(point.currentPos.x, wall.currentPos.x);
            Assert.Equal(point.currentPos.y, wall.currentPos.y);
            Assert.Equal(wood - 800, Me.resources[ResourceType.WOOD]);
        });
    }

    static InGameActionButton ActionButton(int type) => ActionButtons().Single(b => b.type == type);

    [Fact]
    public void ActionButtonsUpgradeAndDeconstructAWall()
    {
        Session(_ =>
        {
            StartMatch();
            GainResourcesCheat();
            int[] resources = Me.resources.ToArray();
            List<Thing> walls = Mine(t => t.thingType.isWall > 0);
            Assert.Equal(4, walls.Count);

            // A selected wall owns the bar: repair (nothing to repair), upgrade, deconstruct.
            Press(walls[0], 0);
            GameHost.Run("wait 2");
            Assert.False(ActionButton(ConstantsAndTools.INGAMEACTIONS_REPAIR).button.interactable);
            Assert.True(ActionButton(ConstantsAndTools.INGAMEACTIONS_UPGRADE).button.interactable);
            PressUI(ActionButton(ConstantsAndTools.INGAMEACTIONS_UPGRADE).gameObject);
            GameHost.Run("wait 2");
            WallPoint point = walls[0].wallPoint;
            Assert.True(walls[0] == null);
            Assert.Equal("Stone Wall", point.thing.thingType.name);
            Assert.Equal(resources[0] - ConstantsAndTools.COST_OF_UPGRADE, Me.resources[0]);
            Assert.Equal(new[] { point.thing }, UI.selectedThings);

            // Deconstructing the stone wall gives back 30 % of its 1500 wood, scaled by the health left (all).
            Thing stone = point.thing;
            int wood = Me.resources[0];
            PressUI(ActionButton(ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT).gameObject);
            GameHost.Run("wait 2");
            Assert.True(stone == null);
            Assert.Equal(wood + 1500 * 300 / 1000, Me.resources[0]);
            Assert.Equal(3, Mine(t => t.thingType.isWall > 0).Count);
        });
    }

    [Fact]
    public void ResearchingATechGivesItsBonusAndUnlocksTheNext()
    {
        Session(_ =>
        {
            StartMatch();
            Thing storehouse = Build(2, FreeSpot(Me.startCircle));
            Thing guard = Build(7, FreeSpot(Me.startCircle));
            Assert.Equal(guard.thingType.damage * guard.traitDamageFactor / 1000, guard.damage);
            TechType swords = Gen.manageContent.techTypes[0], swords2 = Gen.manageContent.techTypes[1];
            Assert.Equal(1, Me.techTypeIsLocked[swords2.id]);
            Assert.Equal(new[] { 750, 350, 0 }, Me.resources);

            // The storehouse's bar lists the techs; a click researches one.
            Press(storehouse, 0);
            GameHost.Run("wait 2");
            Assert.DoesNotContain(ActionButtons(), b => b.furtherType == swords2.id);
            PressUI(ActionButtons().Single(b => b.type == ConstantsAndTools.INGAMEACTIONS_RESEARCHTECH && b.furtherType == swords.id).gameObject);
            GameHost.Run("wait 2");
            Assert.Equal(1, Me.techTypeIsResearched[swords.id]);
            Assert.Equal(new[] { 750 - 300, 350 - 300, 0 }, Me.resources);
            Assert.Equal(guard.thingType.damage * guard.traitDamageFactor / 1000 * swords.damageFactor / 1000, guard.damage);

            // Sharper Swords 2 is open now, shown in its place; a guard recruited now has the bonus too.
            Assert.Equal(0, Me.techTypeIsLocked[swords2.id]);
            Assert.Contains(ActionButtons(), b => b.type == ConstantsAndTools.INGAMEACTIONS_RESEARCHTECH && b.furtherType == swords2.id);
            Assert.DoesNotContain(ActionButtons(), b => b.furtherType == swords.id);
            GainResourcesCheat();
            GameHost.Run("key Escape");
            Thing recruit = Build(7, FreeSpot(Me.startCircle));
            Assert.Equal(recruit.thingType.damage * recruit.traitDamageFactor / 1000 * swords.damageFactor / 1000, recruit.damage);
        });
    }

    // The placement (CreatingThing): Shift keeps it going while the player can pay, a click on the
    // interface over the player's circle places nothing.
    [Fact]
    public void PlacementGoesOnWithShiftUntilThePriceIsTooHighAndIgnoresClicksOnTheInterface()
    {
        Session(_ =>
        {
            StartMatch();
            Assert.NotNull(Build(2, FreeSpot(Me.startCircle)));
            Assert.Equal(500, Me.resources[ResourceType.FOOD]);
            PressUI(BuildButton(7).gameObject);
            Input.SetKey(KeyCode.LeftShift, true); GameHost.Run("wait 1");
            for (int i = 0; i < 4; i++)
            {
                Press(FreeSpot(Me.startCircle), 0);
                GameHost.Run("wait 2");
            }
            Input.SetKey(KeyCode.LeftShift, false); GameHost.Run("wait 1");
            Assert.Equal(3, Mine(t => t.thingType.id == 7).Count);
            Assert.Equal(50, Me.resources[ResourceType.FOOD]);
            Assert.Equal(7, UI.creatingThing.thingType.id);
            GameHost.Run("key Escape");

            // The info panel at the bottom of the screen lies over the circle once zoomed in.
            GameHost.Run("scroll 1");
            GameHost.Run("wait 30");
            var underPanel = new Vector3(1000, 60, 0);
            Assert.NotNull(GameObject.Find("InfoPanel"));
            Vector2 w = Camera.main.ScreenToWorldPoint(underPanel);
            Assert.Equal(Me.startCircle, Gen.CircleWithPoint(Mathf.RoundToInt(w.x * 1000), Mathf.RoundToInt(w.y * 1000 * 1000 / Gen.angleY), 0));
            PressUI(BuildButton(2).gameObject);
            GameHost.Run("mouse " + N(underPanel.x) + " " + N(underPanel.y) + " 0");
            GameHost.Run("wait 2");
            Assert.Single(Mine(t => t.thingType.id == 2));
            Assert.Equal(2, UI.creatingThing.thingType.id);
        });
    }

    // Switching the bar to another thing's buttons removes the old action buttons whole: none is left
    // behind for the next refresh to trip over. Taking the wall out of the selection gives the bar back to
    // the storehouse: no wall button (deconstruct) stays to act on it.
    [Fact]
    public void TheBarKeepsNoOldActionButtons()
    {
        Session(_ =>
        {
            StartMatch();
            Thing storehouse = Build(2, FreeSpot(Me.startCircle));
            Thing wall = Mine(t => t.thingType.isWall > 0)[0];
            Press(storehouse, 0);
            Input.SetKey(KeyCode.LeftShift, true); GameHost.Run("wait 1");
            Press(wall, 0);
            Assert.Equal(6, UI.activeButtonsGroup);
            Press(wall, 0);
            Input.SetKey(KeyCode.LeftShift, false); GameHost.Run("wait 1");
            GameHost.Run("wait 2");
            Assert.Equal(Ids(new[] { storehouse }), Ids(Me.netSelectedThings));
            Assert.Equal(storehouse.thingType.ownsButtonGroup, UI.activeButtonsGroup);
            Assert.DoesNotContain(ActionButtons(), b => b.type == ConstantsAndTools.INGAMEACTIONS_DECONSTRUCT);
            Assert.Equal(UI.inGameActionButtons.Count, GameObject.FindGameObjectsWithTag("InGameActionButton").Length);
            Assert.All(ActionButtons(), b => Assert.NotNull(b));
        });
    }
}
