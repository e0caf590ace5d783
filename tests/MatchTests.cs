using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Commands;

// The match runs by itself (jobs 19-26, 28, 29): harvesting and loot, combat and what it leaves, level-ups,
// circles, computer players and their attack warnings, tooltips and the info panel, text bubbles and flying
// labels, pause and the in-game menu, victory and loss, the finished screen. Each test boots the host's scene,
// starts a match from the menus and plays it through typed commands; creatures put on the map for a test are
// created with the map's own CreateThing (the call the game's cheats use).
public class MatchTests
{
    static readonly string[] StartButtons = { "MonsterHuntStartButton", "FullConquestStartButton", "ComputersStartButton" };

    // From the main menu: leader, game mode (clicked by its id), the options the mode's menu would set,
    // Start, then the intro text's Continue.
    static General StartMatch(int seed, int gameModeId = 0, Action<General> options = null)
    {
        Run("wait 400", "click NewGameButton", "click RacesNextButton");
        General g = Gen;
        if (gameModeId != 0)
        {
            GameObject mode = GameObject.FindGameObjectsWithTag("GameModeOption")
                .First(b => b.GetComponent<MainMenuButtons>().gameMode.id == gameModeId);
            ClickAt(mode.transform.position);
            Assert.Equal(gameModeId, g.gameMode.id);
        }
        Run("click GameModeNextButton");
        options?.Invoke(g);
        UnityEngine.Random.InitState(seed); // the match's seed: the simulation then runs the same every time
        Run("click " + StartButtons[g.gameMode.id], "wait 30", "click IntroTextContinueButton");
        Assert.Equal(0, g.isPaused);
        return g;
    }

    // What NewGameComputers, SetAiDifficultyToNr, Ais1/Ais2e/Ais3 and SetSizeToNr set.
    static Action<General> Computers(int computers, int aiDifficulty, int mapSize) => g =>
    {
        g.difficulty = g.difficultyLevelMultipliers[1];
        g.activePlayersNr = computers + 1;
        g.RefreshPlayersNr();
        g.activeAIStrength = g.aiDifficultyLevelMultipliers[aiDifficulty];
        g.difficulty = g.aiDifficultyMapDifficulties[aiDifficulty];
        g.mapSize = g.mapSizeSizes[mapSize];
    };

    static void ClickAt(Vector3 screen) => Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0:0} {1:0} 0", screen.x, screen.y));

    static Vector3 ScreenOf(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    static Vector3 ScreenOf(V2Int pos, General g) => ScreenOf(new Vector3(pos.x / 1000f, pos.y / 1000f * g.angleY / 1000f, 0));

    static Thing Spawn(General g, string technicalName, Player player, Circle circle)
    {
        ThingType type = g.manageContent.thingTypes.First(t => t.technicalName == technicalName);
        return g.generateMap.CreateThing(circle.currentPos.x, circle.currentPos.y, type, circle, player, null, 0, 0);
    }

    static List<T> Live<T>() where T : Component =>
        UnityEngine.Object.FindObjectsOfType<GameObject>().Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();

    static string Line(string screen, string start) =>
        screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(start));

    // Job 19: workers harvest, carry to the storehouse and drop off; the resources shown follow; a kill pays loot.
    [Fact]
    public void WorkersHarvestCarryAndDropOffAndTheResourcesShownFollow() => Session(_ =>
    {
        General g = StartMatch(11);
        Player me = g.locallyControlledPlayer;
        Circle home = me.startCircle;
        List<Thing> workers = me.things.Where(t => t.thingType.isWorker > 0).ToList();
        Assert.Equal(2, workers.Count);

        // Without a storehouse in the circle the workers wait.
        Run("wait 300");
        Assert.All(me.resourcesHarvestedEver, r => Assert.Equal(0, r));

        int woodBefore = me.resources[0];
        Thing storehouse = g.generateMap.Buy(home.currentPos.x, home.currentPos.y, g.manageContent.thingTypes[2], home, null, me);
        Assert.NotNull(storehouse);
        Assert.True(me.resources[0] < woodBefore);

        bool carried = false, label = false;
        RunUntil(() =>
        {
            carried |= workers.Any(w => w != null && w.carringResourceAmount > 0);
            label |= Live<FlyingLabel>().Any(l => l.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text.StartsWith("+"));
            return carried && label && me.resourcesHarvestedEver.Sum() >= 100;
        }, 1200, 5);
        Assert.True(carried);
        Assert.True(label);
        Assert.True(me.resourcesHarvestedEver.Sum() >= 100);

        // The bar shows the resources as the frame began: those of the step before.
        int wood = me.resources[0], food = me.resources[1];
        Run("wait 1");
        string screen = GameHost.Screen();
        Assert.Equal("Wood/Text: " + wood, Line(screen, "Wood/Text:"));
        Assert.Equal("Food/Text: " + food, Line(screen, "Food/Text:"));
        Assert.Equal("Workers/Text: 2", Line(screen, "Workers/Text:"));

        // A pumpkin-man killed in the circle leaves its loot (20 food, one time in four) to the player.
        int foodNotHarvested = me.resources[1] - me.resourcesHarvestedEver[1];
        for (int i = 0; i < 3; i++) Spawn(g, "dragon_l3", me, home);
        int kills = 0, loot = 0;
        while (loot == 0 && kills < 12)
        {
            Thing pumpkin = Spawn(g, "pumpkin_man", g.players[0], home);
            Assert.True(RunUntil(() => pumpkin.hasBeenDestroyed > 0, 600, 5));
            kills++;
            loot = me.resources[1] - me.resourcesHarvestedEver[1] - foodNotHarvested;
        }
        Assert.Equal(kills, me.thingsOfTypeFraggedEver[21]);
        Assert.Equal(20, loot);
    });

    // Job 20: melee, arrows, splash, burning, freezing, poison and an extra life in one fight; the dead leave
    // bodies, spent arrows and dropped flames that fade and go.
    [Fact]
    public void AFightLeavesDeadThingsArrowsAndEffectsThatFadeAway() => Session(_ =>
    {
        General g = StartMatch(12);
        Player me = g.locallyControlledPlayer;
        Circle home = me.startCircle;
        var enemies = new List<Thing>();
        for (int i = 0; i < 6; i++) enemies.Add(Spawn(g, "zombie", g.players[0], home));
        Thing ghost = Spawn(g, "ghost", g.players[0], home);
        enemies.Add(ghost);
        Assert.Equal(1, ghost.extraLives);
        foreach (string t in new[] { "wizard_l2", "necromancer", "giant_poison_frog", "archer", "archer", "knight", "knight" })
            Spawn(g, t, me, home);

        bool burn = false, freeze = false, poison = false, arrow = false, splash = false, lostLife = false, dropped = false;
        RunUntil(() =>
        {
            foreach (Thing e in enemies.Where(e => e != null && e.hasBeenDestroyed == 0))
            {
                burn |= e.burnDuration > 0;
                freeze |= e.freezeDuration > 0;
                poison |= e.poisonDuration > 0;
            }
            lostLife |= ghost.hasBeenDestroyed == 0 && ghost.extraLives == 0;
            arrow |= g.arrows.Count > 0;
            splash |= Live<SplashEffect>().Count > 0;
            dropped |= Live<DroppableParticles>().Any(p => p.isDropped == 1);
            return enemies.All(e => e.hasBeenDestroyed > 0);
        }, 1800, 5);

        Assert.All(enemies, e => Assert.True(e.hasBeenDestroyed > 0));
        Assert.True(burn, "burning");
        Assert.True(freeze, "freezing");
        Assert.True(poison, "poison");
        Assert.True(arrow, "arrows");
        Assert.True(splash, "splash");
        Assert.True(lostLife, "the ghost's extra life");
        Assert.True(dropped, "flames dropped by the dead");

        List<DeadThing> bodies = g.deadThings.Where(d => d != null).ToList();
        Assert.True(bodies.Count >= enemies.Count);
        Assert.All(bodies, d => Assert.Contains(d, d.circle.deadThings));
        Assert.All(bodies, d => Assert.True(d.GetComponent<SpriteRenderer>().enabled));
        List<DeadArrow> spent = Live<DeadArrow>();
        List<DroppableParticles> flames = Live<DroppableParticles>().Where(p => p.isDropped == 1).ToList();
        Assert.NotEmpty(spent);
        Assert.True(me.thingsOfTypeFraggedEver.Sum() >= enemies.Count);

        // Bodies last 20 s, spent arrows and dropped flames less: then they remove themselves.
        Run("wait 1300");
        Assert.All(bodies, d => Assert.True(d == null));
        Assert.DoesNotContain(g.deadThings, d => bodies.Contains(d));
        Assert.DoesNotContain(home.deadThings, d => bodies.Contains(d));
        Assert.All(spent, a => Assert.True(a == null));
        Assert.All(flames, p => Assert.True(p == null));
    });

    // Job 20: a storehouse of the monsters put in the start circle, the one thing there besides a dummy that the
    // player's towers may fight, is attacked wherever it stands in the circle's list.
    [Fact]
    public void ALoneEnemyBuildingInTheCircleIsAttacked() => Session(_ =>
    {
        General g = StartMatch(12);
        Player me = g.locallyControlledPlayer;
        Thing storehouse = Spawn(g, "storehouse", g.players[0], me.startCircle);
        int hp = storehouse.hp;
        Assert.True(RunUntil(() => storehouse.hp < hp, 600, 5));
        Assert.Contains(me.things, t => t.targetThing == storehouse);
    });

    // Job 20: a vampire's hit heals it by its life steal, half of the damage dealt, not to full health.
    [Fact]
    public void AVampireHealsByHalfOfTheDamageItDeals() => Session(_ =>
    {
        General g = StartMatch(12);
        Circle home = g.locallyControlledPlayer.startCircle;
        Thing vampire = Spawn(g, "vampire", g.locallyControlledPlayer, home);
        vampire.hp = vampire.hpMax / 2; // wounded, so that its first hit heals it
        for (int i = 0; i < 2; i++) Spawn(g, "zombie", g.players[0], home);
        int last = vampire.hp, rise = 0;
        for (int i = 0; i < 600 && vampire.hasBeenDestroyed == 0; i++)
        {
            Run("wait 1");
            rise = Math.Max(rise, vampire.hp - last);
            last = vampire.hp;
        }
        Assert.InRange(rise, 1, vampire.damage * vampire.thingType.lifeStealFactor / 1000 + 2000); // + a regeneration tick
    });

    // Job 20: a golem's splash at a circle's gate hits its enemies across the connection, not its own things there.
    [Fact]
    public void SplashSparesTheAttackersOwnThingsInTheNextCircle() => Session(_ =>
    {
        General g = StartMatch(12);
        Player me = g.locallyControlledPlayer, monsters = g.players[0];
        Circle home = me.startCircle, next = home.connectedCircles.First(c => c.terrainType.isWater == 0);
        V2Int dir = V2Int.ADividedByIntB(V2Int.AMinusB(next.currentPos, home.currentPos), 11000);
        V2Int golemAt = V2Int.APlusB(home.currentPos, V2Int.ATimesIntB(dir, 4800)), knightAt = V2Int.APlusB(home.currentPos, V2Int.ATimesIntB(dir, 4300));
        V2Int storehouseAt = V2Int.AMinusB(next.currentPos, V2Int.ATimesIntB(dir, 4800));
        // the monsters' golem at the gate of the player's circle, fighting a knight; their storehouse just across
        Thing storehouse = g.generateMap.CreateThing(storehouseAt.x, storehouseAt.y, g.manageContent.thingTypes[2], next, monsters, null, 1, 0);
        Thing golem = g.generateMap.CreateThing(golemAt.x, golemAt.y, g.manageContent.thingTypes.First(t => t.technicalName == "golem"), home, monsters, null, 0, 0);
        g.generateMap.CreateThing(knightAt.x, knightAt.y, g.manageContent.thingTypes.First(t => t.technicalName == "knight"), home, me, null, 0, 0);
        Thing wall = home.wallPoints[home.connectedCircleDirections[home.connectedCircles.IndexOf(next)]].thing;
        int wallHp = wall.hp;
        Assert.True(RunUntil(() => wall.hp < wallHp - 2 * golem.damage, 900, 5));
        Assert.True(V2Int.Distance(golem.currentPos, storehouse.currentPos) <= golem.thingType.splashRadius);
        Assert.Equal(storehouse.hpMax, storehouse.hp);
    });

    // Job 21: the super dummy cheat; selected workers hit it, reach their XP and become Master Workers
    // that keep their identity and selection.
    [Fact]
    public void XpFromHittingTheSuperDummyLevelsWorkersUp() => Session(_ =>
    {
        General g = StartMatch(13);
        Player me = g.locallyControlledPlayer;
        g.debugModeCE = 1;
        Run("key Escape", "click ToggleCheatMenu", "click CreateSuperDummyButton", "wait 5");
        Thing dummy = g.allThings.First(t => t.thingType.technicalName == "training_dummy_super");

        List<int> workerIds = me.things.Where(t => t.thingType.technicalName == "worker").Select(t => t.permaId).ToList();
        Run("drag 560 140 1360 940");
        Assert.Equal(2, g.manageUI.selectedThings.Count);
        Vector3 at = ScreenOf(dummy.transform.position);
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0:0} {1:0} 1", at.x, at.y));

        Assert.True(RunUntil(() => me.thingsOfType[45] == 2, 900));
        List<Thing> masters = me.things.Where(t => t.thingType.technicalName == "worker_l2").ToList();
        Assert.Equal(workerIds.OrderBy(i => i), masters.Select(t => t.preLevelUpThingPid).OrderBy(i => i));
        Assert.Equal(0, me.thingsOfType[0]);
        Assert.Equal(2, me.levelsGainedEver);
        Assert.All(masters, m => Assert.Contains(m, g.manageUI.selectedThings));
        Assert.Contains("Name: Master Worker", GameHost.Screen());
    });

    // Job 22: discovered circles get badges and ambients; the player's creatures take a neighbouring circle,
    // whose flag turns the player's, the race's towers arrive and the circles shown count it.
    [Fact]
    public void CirclesAreDiscoveredAndCaptured() => Session(_ =>
    {
        General g = StartMatch(14);
        Player me = g.locallyControlledPlayer;
        Circle home = me.startCircle;
        List<Circle> seen = g.circles.Where(c => c.isVisible > 0).ToList();
        Assert.Contains(home, seen);
        Assert.True(seen.Count > 1);
        foreach (Circle c in seen)
        {
            Assert.NotNull(c.circleBadge);
            Assert.Equal(c, c.circleBadge.circle);
            Assert.Equal(c.ownerCombinedAIValue.ToString(), c.circleBadge.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.NotNull(c.ambientAudioSource);
        }
        Assert.Contains("Circles/Text: 1", GameHost.Screen());

        Circle next = home.connectedCircles.First(c => c.terrainType.isWater == 0 && c != g.bossCircle && c.owner != me);
        int towers = me.thingsOfType[23];
        for (int i = 0; i < 6; i++) Spawn(g, "dragon_l3", me, next);
        Assert.True(RunUntil(() => next.owner == me, 1800));
        Assert.Equal(g.manageUI.playerColorsOpaque[me.id], next.flagFlag.color);
        Assert.True(RunUntil(() => me.thingsOfType[23] == towers + 2, 120, 5));
        Assert.Equal(1, next.hasBeenOwnedByPlayers[me.id]);
        Assert.Contains("Circles/Text: 2", GameHost.Screen());
        Assert.Equal(next.ownerCombinedAIValue.ToString(), next.circleBadge.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
        foreach (Player p in g.players) Assert.Equal(g.circles.Where(c => c.owner == p), p.circles); // each once, also the monsters'

        // The match's end silences the ambients.
        Run("key Escape", "click EndGameButton", "wait 2");
        Assert.All(seen, c => Assert.True(c.ambientAudioSource == null));
    });

    // Job 22: walls taken with a circle change sides in the circle's lists too: the new owner's own things, no
    // more hostile to it; the old owner's to fight.
    [Fact]
    public void TakenWallsChangeSidesInTheCirclesLists() => Session(_ =>
    {
        General g = StartMatch(16);
        Player me = g.locallyControlledPlayer;
        Circle next = me.startCircle.connectedCircles.First(c => c.things.Any(t => t.thingType.isWall > 0 && t.player != me));
        Player old = next.owner;
        List<Thing> walls = next.things.Where(t => t.thingType.isWall > 0).ToList();
        for (int i = 0; i < 6; i++) Spawn(g, "dragon_l3", me, next);
        Assert.True(RunUntil(() => next.owner == me, 1800));
        walls = walls.Where(w => w.hasBeenDestroyed == 0).ToList();
        Assert.NotEmpty(walls);
        CirclePlayerList mine = next.circlePlayerLists[me.id], theirs = next.circlePlayerLists[old.id];
        Assert.All(walls, w => Assert.Contains(w, mine.ourThings));
        Assert.All(walls, w => Assert.DoesNotContain(w, theirs.ourThings));
        Assert.All(walls, w => Assert.DoesNotContain(w, mine.hostileThings));
        Assert.All(walls, w => Assert.Contains(w, theirs.fightableThings));
    });

    // Job 23: two "Ultimate" computers (50000 bonus resources each) on a 3 x 3 map harvest, build, research and
    // take circles; when they send creatures at a circle of the player while the camera looks elsewhere, an
    // under-attack badge appears, and its button takes the camera there.
    [Fact]
    public void ComputerPlayersGrowAttackAndTheAttackIsAnnounced() => Session(_ =>
    {
        General g = StartMatch(4, 2, Computers(2, 4, 1));
        Player me = g.locallyControlledPlayer;
        List<Player> computers = g.players.Where(p => p.canDiscover > 0 && p.isHumanPlayer <= 0).ToList();
        Assert.Equal(2, computers.Count);
        Assert.All(computers, p => Assert.True(p.resources.All(r => r >= 50000)));
        List<int> thingsAtStart = computers.Select(p => p.things.Count).ToList();

        Run("key W 120"); // the camera leaves the start circle
        Assert.True(RunUntil(() => g.manageUI.eventBadges.Count > 0, 2400, 30), "no attack on the player");

        for (int i = 0; i < computers.Count; i++)
        {
            Player p = computers[i];
            Assert.True(p.resourcesHarvestedEver.Sum() > 0, "harvest");
            Assert.True(p.things.Count > thingsAtStart[i], "build");
            Assert.Contains(p.techTypeIsResearched, t => t > 0);
        }
        Assert.Contains(computers, p => p.circles.Count > 1);
        Assert.NotEmpty(g.deadThings.Where(d => d != null));

        EventBadge badge = g.manageUI.eventBadges[0];
        V2Int at = badge.eventPos;
        Assert.Contains(me.circles, c => c.currentPos.x == at.x && c.currentPos.y == at.y);
        ClickAt(badge.button.transform.position);
        Assert.True(badge == null);
        Assert.Empty(g.manageUI.eventBadges);
        Vector3 camera = Camera.main.transform.position;
        Assert.Equal(at.x / 1000f, camera.x, 2);
        Assert.Equal(at.y / 1000f * g.angleY / 1000f, camera.y, 2);
    });

    // Job 23: the factions that cannot discover send their first attack once the delay before it has passed:
    // 250 s, divided by the difficulty (125 s on Hard).
    [Fact]
    public void TheFirstAttackComesAfterTheDelayOfTheDifficulty() => Session(_ =>
    {
        General g = StartMatch(8);
        Assert.Equal(2000, g.difficulty);
        Assert.True(RunUntil(() => g.ai.timeOfLastAttack > 0, 140 * 60, 60), "no attack by " + g.levelDuration);
        Assert.InRange(g.ai.timeOfLastAttack, 125000, 140000);
    });

    // Job 23: a computer recruits workers and lays farms only in a circle where none of its things was hurt
    // lately: a second for each circle it owns, five at most.
    [Fact]
    public void ComputersRecruitWorkersAndLayFarmsOnlyInQuietCircles() => Session(_ =>
    {
        General g = StartMatch(4, 2, Computers(1, 4, 1));
        Player p = g.players[5];
        var known = new HashSet<Thing>(p.things);
        int built = 0;
        for (int f = 0; f < 1200; f++)
        {
            Run("wait 1");
            foreach (Thing t in p.things.Where(t => t != null && known.Add(t) && (t.thingType.technicalName == "worker" || t.thingType.technicalName == "farm")))
            {
                built++;
                int quiet = g.levelDuration - t.circle.aiLastBattleEndedMoments[p.id];
                Assert.True(quiet >= Mathf.Min(5000, 1000 * p.circles.Count), t.thingType.technicalName + " at " + g.levelDuration + ", quiet for " + quiet);
            }
        }
        Assert.True(built > 0);
    });

    // Job 24: a build button's tooltip on hover, the tooltip of another player's creature while the left
    // button is held on it (with the circle-heal line), the info panel and its stats rows for a selection.
    [Fact]
    public void TooltipsAndTheInfoPanelDescribeWhatIsUnderTheMouse() => Session(_ =>
    {
        General g = StartMatch(21);
        Player me = g.locallyControlledPlayer;

        GameObject build = UnityEngine.Object.FindObjectsOfType<GameObject>().First(o => o.name == "ThingButton(Clone)" && o.activeInHierarchy);
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0:0} {1:0}", build.transform.position.x, build.transform.position.y), "wait 2");
        Assert.StartsWith("ToolTipGroup/Text: Storehouse\\nPrice: 50 Wood", Line(GameHost.Screen(), "ToolTipGroup/Text:"));

        Thing worker = me.things.First(t => t.thingType.isWorker > 0);
        Vector3 w = ScreenOf(worker.transform.position);
        ClickAt(w);
        Thing selected = g.manageUI.selectedThings.Single();
        string screen = GameHost.Screen();
        Assert.Equal("Name: " + selected.thingType.name, Line(screen, "Name:"));
        Assert.Contains("StatsRow(Clone)/Text: " + selected.hp / 1000 + " / " + selected.hpMax / 1000, screen);
        Assert.Contains("Selected: 1", Line(screen, "LeftText:"));

        // A druid of the monsters in a neighbouring circle: held on where nothing else stands.
        Circle next = me.startCircle.connectedCircles.First(c => c.isVisible > 0 && c.terrainType.isWater == 0);
        Thing druid = Spawn(g, "circle_healer", g.players[0], next);
        Assert.True(RunUntil(() => Alone(g, druid), 1200, 5), "the druid never stood alone");
        g.manageUI.cameraMoves.ToV2Int(druid.currentPos);
        Run("wait 1");
        Vector3 d = ScreenOf(druid.currentPos, g);
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0:0} {1:0} {0:0} {1:0}", d.x, d.y));
        string tip = Line(GameHost.Screen(), "ToolTipGroup/Text:");
        Assert.StartsWith("ToolTipGroup/Text: Druid", tip);
        Assert.Contains("Friends in the circle get", tip);
        Assert.Contains("% health regeneration", tip);
    });

    static bool Alone(General g, Thing t) =>
        t.hasBeenDestroyed == 0 && !t.circle.things.Any(o => o != t && V2Int.Distance(o.currentPos, t.currentPos) < 700);

    // Job 25: with the computer players shown (the debug switch), a computer taking a circle has one of its
    // creatures shout "Power to" its faction in a bubble that follows it and goes.
    [Fact]
    public void ACapturingComputerShoutsInABubble() => Session(_ =>
    {
        General g = Gen;
        g.debugShowAIs = 1;
        StartMatch(5, 2, Computers(1, 4, 1));
        Player computer = g.players[5];
        Assert.Equal(1, computer.isVisible);

        TextBubble bubble = null;
        Assert.True(RunUntil(() => (bubble = g.manageUI.textBubbles.FirstOrDefault(b => b != null && b.text.text.StartsWith("Power to"))) != null, 2400, 5));
        Assert.Equal("Power to " + computer.playerType.name, bubble.text.text);
        Assert.Equal(bubble.text.text, bubble.textShadow1.text);
        Thing shouter = bubble.targetObject.GetComponent<Thing>();
        Assert.Equal(computer, shouter.player);
        Run("wait 1");
        Assert.Equal(shouter.transform.position.x, bubble.transform.position.x, 3);
        Assert.Equal(shouter.transform.position.y + 0.9f, bubble.transform.position.y, 3);
        Assert.True(RunUntil(() => bubble == null, 900, 30));
    });

    // Job 26: P, F10, Escape and the Menu button pause and show the in-game menu; Continue and Escape resume;
    // Alt+Enter toggles full screen; F hides and shows the in-game interface in debug mode.
    [Fact]
    public void PauseAndTheInGameMenuStopAndResumeTheMatch() => Session(_ =>
    {
        General g = StartMatch(31);
        Run("wait 30");
        foreach (string open in new[] { "key P", "key F10", "key Escape", "click MenuButton" })
        {
            Run(open);
            Assert.Equal(1, g.isPaused);
            Assert.True(g.manageUI.inGameMenu.activeSelf, open);
            Assert.Equal("UnderTitleText: Hard Difficulty\\nMonster Hunt", Line(GameHost.Screen(), "UnderTitleText:"));
            int t = g.levelDuration;
            Run("wait 60");
            Assert.Equal(t, g.levelDuration);
            if (open == "key Escape") Run("wait 20", "key Escape");
            else Run("click ContinueButton");
            Assert.Equal(0, g.isPaused);
            Assert.False(g.manageUI.inGameMenu.activeSelf);
            Run("wait 60");
            Assert.True(g.levelDuration > t);
        }

        bool full = Screen.fullScreen;
        Input.SetKey(KeyCode.LeftAlt, true);
        Run("key Return");
        Input.SetKey(KeyCode.LeftAlt, false);
        Assert.Equal(!full, Screen.fullScreen);

        g.debugModeCE = 1;
        Run("key F");
        Assert.Equal(0, g.manageUI.inGameUI.transform.localScale.x);
        Run("key F");
        Assert.Equal(1, g.manageUI.inGameUI.transform.localScale.x);
    });

    // Job 28, a win: the dragons cheat, a box around them, the camera zoomed out, a right click on the
    // monster's circle; they kill the boss and the match is won.
    [Fact]
    public void KillingTheBossWinsTheMonsterHunt() => Session(_ =>
    {
        General g = StartMatch(41);
        g.debugModeCE = 1;
        Run("key Escape", "click ToggleCheatMenu", "click CreateDragonsButton", "wait 5");
        Run("drag 560 140 1360 940");
        Assert.Equal(20, g.manageUI.selectedThings.Count(t => t.thingType.technicalName == "dragon"));
        Run("scroll -5", "scroll -5", "scroll -5", "wait 30");
        Vector3 boss = ScreenOf(g.bossCircle.currentPos, g);
        Assert.InRange(boss.x, 0, 1920);
        Assert.InRange(boss.y, 0, 1080);
        Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0:0} {1:0} 1", boss.x, boss.y));

        Assert.True(RunUntil(() => g.levelIsFinished == 1, 4200, 30));
        Assert.Equal(1, g.levelFinishResult);
        Assert.Equal(1, g.locallyControlledPlayer.thingsOfTypeFraggedEver[g.selectedMonsterHuntType.thingType.id]);
        Assert.DoesNotContain(g.allThings, t => t != null && t.isBoss == 1);
        Run("wait 300");
        string screen = GameHost.Screen();
        Assert.Equal("ScoreBig: Victory!! Score: " + g.score, Line(screen, "ScoreBig:"));
        Assert.StartsWith("RankName: Rank ", Line(screen, "RankName:"));
        Assert.Contains("FinishedStatsDestroyed:", screen);
    });

    // Job 28, a loss: monsters overrun the player's only circle; with no circle and no fighter left the
    // match is lost.
    [Fact]
    public void LosingEveryCircleAndFighterLosesTheMatch() => Session(_ =>
    {
        General g = StartMatch(42);
        Player me = g.locallyControlledPlayer;
        for (int i = 0; i < 12; i++) Spawn(g, "zombie", g.players[0], me.startCircle);
        Assert.True(RunUntil(() => g.levelIsFinished == 1, 2400, 30));
        Assert.Equal(0, g.levelFinishResult);
        Assert.Empty(me.circles);
        Assert.DoesNotContain(me.things, t => t != null && t.thingType.isMobile > 0 && t.thingType.canAttack > 0);
        Assert.Equal(1, g.isPaused);
        Run("wait 300");
        Assert.Equal("ScoreBig: Defeat!! Score: " + g.score, Line(GameHost.Screen(), "ScoreBig:"));
    });

    // Job 28, conquest: in a full conquest the player who owns every circle wins.
    [Fact]
    public void OwningEveryCircleWinsAFullConquest() => Session(_ =>
    {
        General g = StartMatch(47, 1, og => og.mapSize = og.mapSizeSizes[1]);
        Player me = g.locallyControlledPlayer;
        Assert.Equal(9, g.circles.Count);
        foreach (Circle c in g.circles.Where(c => c.owner != me))
            for (int i = 0; i < 4; i++) Spawn(g, c.terrainType.isWater > 0 ? "mermaid_lord" : "dragon_l3", me, c);
        Assert.True(RunUntil(() => g.levelIsFinished == 1, 4800, 30));
        Assert.Equal(1, g.levelFinishResult);
        Assert.All(g.circles, c => Assert.Equal(me, c.owner));
        Run("wait 300");
        Assert.StartsWith("ScoreBig: Victory!! Score: ", Line(GameHost.Screen(), "ScoreBig:"));
    });

    // Job 29: End game shows the score and rank; Retry starts the match again; New game leads through the game
    // modes to a new match; Continue after a lost or quit match goes to the leaders.
    [Fact]
    public void TheFinishedScreenLeadsToARestartOrANewGame() => Session(_ =>
    {
        General g = StartMatch(51);
        Run("wait 120", "key Escape", "click EndGameButton", "wait 300");
        Assert.Equal(2, g.levelFinishResult);
        string screen = GameHost.Screen();
        Assert.Equal("ScoreBig: Score: " + g.score, Line(screen, "ScoreBig:"));
        Assert.Equal("RankName: Rank 0: Worker", Line(screen, "RankName:"));
        Assert.Equal("ScoreSmall: Highscore: " + g.score + "\\nTotal score accumulated: " + g.score, Line(screen, "ScoreSmall:"));

        Circle oldStart = g.locallyControlledPlayer.startCircle;
        Run("click StatsRetryButton", "wait 30");
        Assert.False(g.manageUI.statsMenu.activeSelf);
        Assert.True(g.manageUI.inGameUI.activeSelf);
        Assert.Equal(0, g.isPaused);
        Assert.Equal(0, g.levelIsFinished);
        Assert.True(oldStart == null);
        Assert.True(g.levelDuration < 1000);
        Assert.Equal(8, g.locallyControlledPlayer.things.Count);

        Run("key Escape", "click EndGameButton", "click StatsNewGameButton");
        Assert.True(g.manageUI.newGameGameModeMenu.activeSelf);
        Run("click GameModeNextButton", "click MonsterHuntStartButton", "wait 30");
        Assert.True(g.manageUI.introText.activeSelf);
        Run("click IntroTextContinueButton", "wait 30");
        Assert.Equal(0, g.levelIsFinished);
        Assert.True(g.levelDuration > 0);

        Run("key Escape", "click EndGameButton", "click StatsContinueButton");
        Assert.True(g.manageUI.newGameRacesMenu.activeSelf);
        Assert.False(g.manageUI.statsMenu.activeSelf);
    });

    // The finished screen's count-up: the total is shown with this match's score added once, and a score below
    // the ranking start shows rank 0 even after a match that reached a high rank.
    [Fact]
    public void TheFinishedScreenCountsTheScoreIntoTheTotalOnceAndRanksIt() => Session(_ =>
    {
        General g = StartMatch(61);
        for (int i = 0; i < 10; i++) Spawn(g, "dragon_l3", g.locallyControlledPlayer, g.bossCircle);
        Assert.True(RunUntil(() => g.levelIsFinished == 1, 3000, 30));
        Run("wait 400");
        int won = g.score;
        string screen = GameHost.Screen();
        Assert.Equal("ScoreSmall: Highscore: " + won + "\\nTotal score accumulated: " + won, Line(screen, "ScoreSmall:"));
        Assert.DoesNotContain("Rank 0:", Line(screen, "RankName:"));
        Assert.Equal(won, PlayerPrefs.GetInt("totalScore", -1));

        Run("click StatsRetryButton", "wait 30", "key Escape", "click EndGameButton", "wait 400");
        screen = GameHost.Screen();
        Assert.True(g.score <= ConstantsAndTools.RANKINGSTARTSCORE);
        Assert.Equal("ScoreSmall: Highscore: " + won + "\\nTotal score accumulated: " + (won + g.score), Line(screen, "ScoreSmall:"));
        Assert.Equal("RankName: Rank 0: " + g.manageContent.thingTypesForRankOrder[0].name, Line(screen, "RankName:"));
    });

    // Things that turn into others: Sentia's workers idle for 12 s become pumpkins; a pumpkin necromancer
    // raises a pumpkin into a pumpkin-man.
    [Fact]
    public void IdleSpellboundWorkersAndNecromancedPumpkinsChangeKind() => Session(_ =>
    {
        Run("wait 400", "click NewGameButton");
        Race sentia = Gen.manageContent.races.First(r => r.technicalName == "mona");
        Gen.manageUI.ActivateRace(sentia); // what the leader's button does (the leader is locked at first)
        Run("click RacesNextButton");
        Run("click GameModeNextButton");
        UnityEngine.Random.InitState(71);
        Run("click MonsterHuntStartButton", "wait 30", "click IntroTextContinueButton");
        General g = Gen;
        Player me = g.locallyControlledPlayer;
        Assert.Equal(sentia, me.race);
        Assert.Equal(2, me.thingsOfType[0]);
        Assert.True(RunUntil(() => me.thingsOfType[0] == 0, 2700, 30));
        Assert.Equal(2, me.thingsOfType[3]);

        Circle home = me.startCircle;
        Spawn(g, "pumpkin_necromancer", me, home);
        Assert.True(RunUntil(() => me.thingsOfType[21] == 1, 900, 10));
        Assert.Equal(1, me.thingsOfType[3]);
    });
}
