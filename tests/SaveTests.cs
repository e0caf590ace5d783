using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
using Xunit;
using static Commands;

// Save games and replays (jobs 27, 32-34): saving a match under a name from the in-game menu (asking before an
// existing name is overwritten), loading it from the load menu, quick save and load (F5, F7), watching a
// replay the game wrote, and files that don't load (a missing replay; a save or replay naming another type).
// Each test runs with its own persistent data folder and working directory (replays
// are written relative to it).
public class SaveTests
{
    static readonly string[] StartMatch = { "wait 400", "click NewGameButton", "click RacesNextButton", "click GameModeNextButton", "click MonsterHuntStartButton", "wait 10", "click IntroTextContinueButton" };

    // The match as far as a save keeps it: players, circles, connections, things (the game step apart).
    static string Match()
    {
        General g = Gen;
        StringBuilder s = new StringBuilder();
        s.AppendLine("seed " + g.seed + " mode " + g.gameMode.id + " players " + g.players.Count + " connections " + g.connections.Count);
        foreach (Player p in g.players)
            s.AppendLine("player " + p.id + " race " + p.race.id + " resources " + string.Join(",", p.resources) + " start " + (p.startCircle == null ? -1 : p.startCircle.id)
                + " created " + string.Join(",", p.thingsOfTypeCreatedEver));
        foreach (Circle c in g.circles)
            s.AppendLine("circle " + c.currentPos.x + "," + c.currentPos.y + " terrain " + c.terrainType.id + " owner " + c.owner.id + " visible " + c.isVisible
                + " content " + c.contentIsCreated + " things " + c.things.Count);
        foreach (Thing t in g.allThings)
            if (t != null)
                s.AppendLine("thing " + t.permaId + " type " + t.thingType.id + " at " + t.currentPos.x + "," + t.currentPos.y + " hp " + t.hp + " xp " + t.xp
                    + " player " + t.player.id + " circle " + t.circle.currentPos.x + "," + t.circle.currentPos.y + " target " + (t.targetThing == null ? -1 : t.targetThing.permaId)
                    + " moves " + t.movementList.Count + " carry " + t.carringResourceAmount);
        return s.ToString();
    }

    // Frames until the pending load (StartLoading, 500 ms) has run.
    static void WaitForLoad()
    {
        for (int i = 0; i < 100 && Gen.loadingDelay != -999; i++) GameHost.Run("wait 1");
    }

    static GameState ReadSave(string path)
    {
        using (FileStream f = File.OpenRead(path))
        {
            return (GameState)new BinaryFormatter().Deserialize(f);
        }
    }

    [Fact]
    public void SavingUnderAnExistingNameAsksBeforeOverwriting()
    {
        Session(_ =>
        {
            string dir = Application.persistentDataPath;
            Run(StartMatch);
            Run("wait 60", "click MenuButton", "click InGameSaveButton", "type SaveFileNameInput mine", "click SaveGameButton");
            string file = Path.Combine(dir, "Saves", "mine.sav");
            int firstStep = ReadSave(file).currentGameStepId;
            Assert.Equal(0, Gen.isPaused);
            Assert.DoesNotContain("SaveGameButton", GameHost.Screen());

            Run("wait 60", "click MenuButton", "click InGameSaveButton");
            Assert.Contains("SaveToThisFileButton(Clone) \"mine\"", GameHost.Screen());
            Run("click mine");
            string asking = GameHost.Screen();
            Assert.Contains("OverWriteButton", asking);
            Assert.DoesNotContain("SaveGameButton", asking);
            Assert.Equal(firstStep, ReadSave(file).currentGameStepId);

            Run("click OverWriteBackButton", "type SaveFileNameInput mine", "click SaveGameButton");
            Assert.Contains("OverWriteButton", GameHost.Screen());
            int step = Gen.currentGameStepId;
            Run("click OverWriteButton");
            Assert.Equal(step, ReadSave(file).currentGameStepId);
            Assert.True(step > firstStep);
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "Saves")));
            Assert.DoesNotContain("OverWriteButton", GameHost.Screen());
        });
    }

    [Fact]
    public void ASavedMatchLoadsFromTheLoadMenuAfterARestart()
    {
        Session(output =>
        {
            Run(StartMatch);
            Run("wait 240");
            Gen.locallyControlledPlayer.resources[0] = 777; // resources a new map does not give
            Gen.locallyControlledPlayer.resources[2] = 55;
            Run("click MenuButton", "click InGameSaveButton", "type SaveFileNameInput mine");
            string saved = Match();
            int savedStep = Gen.currentGameStepId;
            Run("click SaveGameButton");
            Assert.Contains("Saved game: mine.sav", output.ToString());
            GameHost.Quit();

            GameHost.Boot();
            Run("wait 400", "click LoadGameButton");
            Assert.Contains("LoadThisGameButton(Clone) \"mine\"", GameHost.Screen());
            Run("click mine");
            WaitForLoad();
            Assert.Equal(saved, Match());
            Assert.Equal(savedStep + 1, Gen.currentGameStepId); // the step of the loading frame has run
            Assert.Equal(0, Gen.isInMainMenu);

            Run("wait 120");
            Assert.True(Gen.currentGameStepId > savedStep + 100);
        });
    }

    [Fact]
    public void QuickLoadRestoresTheQuickSave()
    {
        Session(_ =>
        {
            string dir = Application.persistentDataPath;
            Run(StartMatch);
            Run("wait 120");
            string saved = Match();
            int savedStep = Gen.currentGameStepId;
            Run("key F5", "wait 180");
            Assert.True(File.Exists(Path.Combine(dir, "Saves", "quicksave.sav")));
            Assert.NotEqual(saved, Match());

            Run("key F7");
            WaitForLoad();
            Assert.Equal(saved, Match());
            Assert.Equal(savedStep + 1, Gen.currentGameStepId);
        });
    }

    [Fact]
    public void AReplayTheGameWrotePlaysToItsEnd()
    {
        Session(output =>
        {
            string dir = Application.persistentDataPath;
            Run("wait 400", "click WatchReplayButton");
            Assert.Contains("Replays directory not existing", output.ToString());

            Gen.autoSaveReplays = 1; // off in the code (Awake, quick start); on here to record one
            Run(StartMatch);
            Run("wait 30", "drag 700 300 1200 800", "mouse 1300 700 1", "wait 120");
            Assert.Equal(2, Gen.orders.Count); // select, move
            string recorded = Match();
            int recordedStep = Gen.currentGameStepId;
            Run("click MenuButton", "click EndGameButton");
            Assert.True(File.Exists(Path.Combine(dir, "Replays", "replay.ce")));
            GameHost.Quit();

            GameHost.Boot();
            Run("wait 400", "click WatchReplayButton");
            Assert.Equal(1, Gen.isWatchingReplay);
            while (Gen.currentGameStepId < recordedStep && Gen.isPaused == 0) GameHost.Run("wait 1");
            Assert.Equal(recorded, Match());
            for (int i = 0; i < 20 && Gen.levelIsFinished == 0; i++) GameHost.Run("wait 5");
            Assert.Equal(1, Gen.levelIsFinished);
            Assert.Equal(Gen.replayLastGameStep + 1, Gen.currentGameStepId);
        });
    }

    [Fact]
    public void AMissingReplayLeavesTheMapAsItWas()
    {
        Session(_ =>
        {
            Run(StartMatch);
            Directory.CreateDirectory("Replays"); // the folder without the replay file
            string before = Match();
            Assert.Throws<FileNotFoundException>(() => Gen.manageReplays.LoadReplay());
            Assert.Equal(before, Match());
            Assert.Equal(0, Gen.manageReplays.loadingIsInProgress);
        });
    }

    [Fact]
    public void ASaveOrReplayOfAnotherTypeIsRefused()
    {
        Session(_ =>
        {
            Run(StartMatch);
            string save = Path.Combine(Application.persistentDataPath, "other.sav");
            Directory.CreateDirectory("Replays");
            foreach (string file in new[] { save, "Replays/replay.ce" })
                using (FileStream f = File.Create(file))
                    new BinaryFormatter().Serialize(f, new Version(1, 2)); // a plain framework type no save or replay holds
            Assert.Throws<SerializationException>(() => Gen.saving.Load(save));
            Assert.Throws<SerializationException>(() => Gen.manageReplays.LoadReplay());
        });
    }
}
