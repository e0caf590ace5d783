using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Commands;

// New game from the menus (jobs 4-11): each game mode is chosen through its menus with settings other than the
// defaults and starts a match that follows them; locked choices stay refused; the same seed gives the same map;
// the intro text and the camera.
public class NewGameTests
{
    // A session on fresh player prefs (nothing unlocked but what `prefs` sets), booted to the main menu; `body`
    // runs inside it.
    static void Session(Action<StringWriter> body, Action prefs = null) => Commands.Session(output =>
    {
        if (prefs != null) prefs();
        GameHost.Run("wait 400");
        body(output);
    });

    static void ChooseRaceAndMode(int raceId, int modeId)
    {
        Run("click NewGameButton");
        ClickOption("RaceOption", b => b.race.id == raceId);
        Run("click RacesNextButton");
        ClickOption("GameModeOption", b => b.gameMode.id == modeId);
        Run("click GameModeNextButton");
    }

    [Fact]
    public void MonsterHuntStartsFromItsMenuWithTheChosenLeaderMonsterAndDifficulty()
    {
        Session(output =>
        {
            ChooseRaceAndMode(3, 0);
            string menu = GameHost.Screen();
            Assert.Contains("MonsterHuntStartButton", menu);
            Assert.Contains("DifficultyButton(Clone) \"Easy\"", menu);
            General g = Gen;
            Assert.Equal(3, g.selectedMonsterHuntType.id);
            ClickOption("MonsterOption", b => b.monsterHuntType.id == 1);
            Run("click Easy", "click MonsterHuntStartButton", "wait 3");

            Assert.Equal(1, g.selectedMonsterHuntType.id);
            Assert.Equal(4, g.mapSize);
            Assert.Same(g.selectedMonsterHuntType.terrainType, g.bossCircle.terrainType);
            Assert.Equal(0, g.gameMode.id);
            Assert.Equal(3, g.locallyControlledPlayer.race.id);
            Assert.Equal(g.difficultyLevelMultipliers[0], g.difficulty);
            Assert.Equal(g.mapSizeSizes[g.selectedMonsterHuntType.mapSizeNr], g.mapSize);
            Assert.Equal(g.mapSize * g.mapSize, g.circles.Count);
            Assert.Equal(0, g.victoryCondition);
            Assert.NotNull(g.bossCircle);
            Assert.NotSame(g.locallyControlledPlayer.startCircle, g.bossCircle);
            string screen = GameHost.Screen();
            Assert.Contains("circle " + g.circles.IndexOf(g.locallyControlledPlayer.startCircle) + " of You [-] at 960,540", screen);
            Assert.Contains("Worker of You", screen);
        }, () => PlayerPrefs.SetInt("monster_hunt", 3)); // the first four hunts unlocked
    }

    [Fact]
    public void FullConquestStartsOnTheChosenMapSize()
    {
        Session(output =>
        {
            ChooseRaceAndMode(2, 1);
            Run("click Hard", "click L", "click FullConquestStartButton", "wait 3");

            General g = Gen;
            Assert.Equal(1, g.gameMode.id);
            Assert.Equal(2, g.locallyControlledPlayer.race.id);
            Assert.Equal(g.difficultyLevelMultipliers[2], g.difficulty);
            Assert.Equal(5, g.mapSize);
            Assert.Equal(25, g.circles.Count);
            Assert.Equal(1, g.victoryCondition);
            Assert.Equal(1, g.activePlayersNr);
            Assert.Equal(1, g.generateMap.ValidatePathing());
        });
    }

    [Fact]
    public void AgainstComputersStartsWithTheChosenNumberOfComputerPlayers()
    {
        Session(output =>
        {
            ChooseRaceAndMode(1, 2);
            Run("click Agressive", "click S", "click ThreeComputersButton", "click ComputersStartButton", "wait 3");

            General g = Gen;
            Assert.Equal(2, g.gameMode.id);
            Assert.Equal(4, g.activePlayersNr);
            Assert.Equal(g.aiDifficultyLevelMultipliers[2], g.activeAIStrength);
            Assert.Equal(g.aiDifficultyMapDifficulties[2], g.difficulty);
            Assert.Equal(3, g.mapSize);
            List<Player> computers = g.players.Where(p => p.isHumanPlayer <= 0 && p.canDiscover > 0).ToList();
            Assert.Equal(3, computers.Count);
            foreach (Player p in computers)
            {
                Assert.Contains(p.race, g.manageContent.racesRecommendedForAI);
                Assert.NotNull(p.startCircle);
                Assert.NotSame(g.locallyControlledPlayer.startCircle, p.startCircle);
            }
            Assert.Equal(4, g.players.Select(p => p.startCircle).Where(c => c != null).Distinct().Count());
        });
    }

    [Fact]
    public void LockedRacesMapSizesAndDifficultiesStayRefused()
    {
        Session(output =>
        {
            Run("click NewGameButton");
            General g = Gen;
            Race race = g.selectedRace;
            Assert.Contains("(disabled)", GameHost.Screen());
            ClickOption("RaceOption", b => b.race.locked > 0);
            Assert.Same(race, g.selectedRace);

            Run("click RacesNextButton");
            ClickOption("GameModeOption", b => b.gameMode.id == 1);
            Run("click GameModeNextButton");
            int size = g.mapSize, difficulty = g.difficulty;
            ClickOption("MapSizeOption", b => g.mapSizeLocked[b.nr] > 0);
            ClickOption("DifficultyOption", b => g.difficultyLevelLocked[b.nr] > 0);
            Run("click XS", "click Extreme");
            Assert.Contains("no active button named XS", output.ToString());
            Assert.Equal(size, g.mapSize);
            Assert.Equal(difficulty, g.difficulty);

            Run("click FullConquestBackButton");
            ClickOption("GameModeOption", b => b.gameMode.id == 2);
            Run("click GameModeNextButton");
            int strength = g.activeAIStrength;
            ClickOption("AiDifficultyOption", b => g.aiDifficultyLevelLocked[b.nr] > 0);
            Assert.Equal(strength, g.activeAIStrength);
        });
    }

    // What generation made: circles (place, terrain, richness, difficulty, owner), the players' start circles and
    // races, the things.
    static string MapOf(General g)
    {
        var s = new System.Text.StringBuilder();
        foreach (Circle c in g.circles)
            s.Append(c.currentPos.x).Append(',').Append(c.currentPos.y).Append(' ').Append(c.terrainType.id).Append(' ')
                .Append(c.richness).Append(' ').Append(c.difficulty).Append(' ').Append(c.owner == null ? -1 : c.owner.id).Append('\n');
        foreach (Player p in g.players)
            s.Append("p").Append(p.id).Append(' ').Append(p.race.id).Append(' ').Append(g.circles.IndexOf(p.startCircle)).Append('\n');
        foreach (Thing t in g.allThings)
            s.Append(t.thingType.id).Append(' ').Append(t.currentPos.x).Append(',').Append(t.currentPos.y).Append(' ').Append(t.player.id).Append('\n');
        return s.ToString();
    }

    [Fact]
    public void TheSameSeedGivesTheSameMap()
    {
        Session(output =>
        {
            ChooseRaceAndMode(2, 2);
            Run("click M", "click TwoComputersButton", "click ComputersStartButton");
            General g = Gen;
            uint seed = g.seed;
            string first = MapOf(g);
            Assert.Equal(16, g.circles.Count);

            // As a replay recreates a match: the seed's random source, then StartGame without a new seed.
            g.rnd = new RandomMT(seed);
            g.StartGame(0);
            Assert.Equal(first, MapOf(g));

            g.rnd = new RandomMT(seed + 1);
            g.StartGame(0);
            Assert.NotEqual(first, MapOf(g));
            Run("wait 2");
        });
    }

    [Fact]
    public void IntroTextShowsTheModeAndTipsAndEscapeStartsPlaying()
    {
        Session(output =>
        {
            ChooseRaceAndMode(1, 1);
            Run("click FullConquestStartButton", "wait 3");
            General g = Gen;
            Assert.Equal(1, g.isPaused);
            string screen = GameHost.Screen();
            Assert.Contains("Panel/Title: Full Conquest", screen);
            Assert.Contains(g.tutorialManager.tutorialTips[0].text.Replace("\n", "\\n"), screen);
            Assert.Contains("IntroTextContinueButton", screen);

            Run("key Escape");
            Assert.Equal(0, g.isPaused);
            Assert.DoesNotContain("IntroTextContinueButton", GameHost.Screen());
            Assert.True(g.cameraDistance > g.manageUI.cameraMoves.defaultCameraDistance);
            Run("wait 200");
            Assert.Equal(g.manageUI.cameraMoves.defaultCameraDistance, g.cameraDistance, 2);
        });
    }

    [Fact]
    public void CameraMovesWithKeysMiddleDragWheelAndZoomButtons()
    {
        Session(output =>
        {
            ChooseRaceAndMode(1, 1);
            Run("click L", "click FullConquestStartButton", "wait 3", "click IntroTextContinueButton", "wait 200");
            General g = Gen;
            Transform cam = Camera.main.transform;

            Vector3 p = cam.position;
            Run("key D 20");
            Assert.True(cam.position.x > p.x + 0.1f);
            p = cam.position;
            Run("key W 20");
            Assert.True(cam.position.y > p.y + 0.1f);
            p = cam.position;
            Run("key LeftArrow 20");
            Assert.True(cam.position.x < p.x - 0.1f);

            p = cam.position;
            Run("drag 1200 540 900 540 2");
            Assert.True(cam.position.x > p.x + 0.1f);

            float d = g.cameraDistance;
            Run("scroll -0.5");
            Assert.True(g.cameraDistance > d);
            d = g.cameraDistance;
            Run("scroll 0.5");
            Assert.True(g.cameraDistance < d);
            d = g.cameraDistance;
            Run("click ZoomPlusButton");
            Assert.True(g.cameraDistance < d);
            d = g.cameraDistance;
            Run("click ZoomMinusButton");
            Assert.True(g.cameraDistance > d);
            Assert.Equal(g.cameraDistance, Camera.main.orthographicSize, 3);
        });
    }
}
