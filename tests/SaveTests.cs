/*
 * Drives the game through typed console commands and key presses to check saving, loading,
 * restarting, continuing from the menu and from the game-over screen, quitting, and the text form
 * of multi-field Data. Each test uses the helpers inherited from GameTest: StartNewGame, Type,
 * Seconds, ClearOutput and Boot, plus the captured Output that the assertions search. After a
 * load, continue or restart, a test lets time pass with Seconds before it checks anything, so the
 * change has had time to finish. It then clears the output so that only lines printed afterwards
 * can satisfy the checks.
 */
using System.IO;
using Gamekit2D;
using Ixralin;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SaveTests : GameTest
    {
        [Fact]
        public void SaveThenLoadRestoresTheInventoryAndTheGlobals()
        {
            StartNewGame();
            Type("add O2Pack 2");
            Type("setgint Score 2");
            // Saves to slot 3 with tag A. The file pattern below shows the slot written as two
            // digits, so slot 3 matches exactly one "*_03.save".
            Type("save 3 A");
            Assert.Single(Directory.GetFiles(DataPath, "*_03.save"));
            Assert.Equal(3, PlayerPrefs.GetInt("last_save_slot"));
            // Both values are changed after the save so the load has something to undo: the two
            // packs are removed and Score goes from 2 to 1.
            Type("del O2Pack 2");
            Type("setgint Score 1");
            Type("load 3");
            Seconds(2f);
            // Without clearing, the "O2Pack: x2" line printed before the save could satisfy the
            // check below.
            ClearOutput();
            Type("inventory");
            Type("getgint Score");
            Assert.Contains("O2Pack: x2", Output);
            // Passing Output as the message prints the whole captured output if the check fails.
            Assert.True(Output.Contains("Score: 2"), Output);
        }

        [Fact]
        public void SaveRefusesABadTagOrSlot()
        {
            // Runs without starting a game. Tag Z is refused, while A is accepted in the other
            // tests, and slot 100 is refused as out of range.
            Type("save 1 Z");
            Assert.Contains("Error: invalid DEST_TAG", Output);
            Type("save 100");
            Assert.Contains("Error: invalid SLOT", Output);
            // Neither refused save wrote the last-slot key.
            Assert.False(PlayerPrefs.HasKey("last_save_slot"));
        }

        [Fact]
        public void LoadingASlotWithNoFileEndsInAnErrorAndTheGameGoesOn()
        {
            StartNewGame();
            Type("load 7");
            Seconds(1f);
            // Only the text after "Loading game..." is searched, so an error printed before the
            // load cannot pass. If that line is missing, IndexOf returns -1 and Substring throws,
            // which fails the test.
            Assert.Contains("Error: ", Output.Substring(Output.IndexOf("Loading game...")));
            Type("add O2Pack 1");
            Type("inventory");
            Assert.Contains("O2Pack: x1", Output);
            Assert.Equal(Host.Scenes.Level, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RestartDestroysWhatIsKeptAndRunsTheCallback()
        {
            StartNewGame();
            var kept = Object.FindObjectOfType<ItemManager>();
            bool restarted = false;
            InitApplication.Reset(() => restarted = true);
            Seconds(0.5f);
            Assert.True(restarted);
            // Unity's overloaded == reports a destroyed object as null, whereas Assert.Null would
            // see a live reference. This shows that the kept ItemManager was destroyed and a new
            // one was made.
            Assert.True(kept == null);
            Assert.NotNull(Object.FindObjectOfType<ItemManager>());
            Assert.Equal(Host.Scenes.First, SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ContinueAfterTheProgramStartsAgainLeadsToTheSavedGame()
        {
            StartNewGame();
            Type("add O2Pack 3");
            Type("save 2 A");
            Boot();
            Assert.Contains("[screen] Menu/Continue/Label: Continue", Output);
            // After Boot, the same start helper leads into the saved game, as the three packs
            // show.
            StartNewGame();
            ClearOutput();
            Type("inventory");
            Assert.Contains("O2Pack: x3", Output);
        }

        [Fact]
        public void ContinueOnTheGameOverScreenBringsBackTheSavePointsGameAndItsCount()
        {
            StartNewGame();
            Type("teuthidsoff");
            Type("add O2Pack 2");
            Type("key D 3.5");
            Type("key E");
            // The main timer as it stood at the save point, used to check that the count resumes
            // from this value.
            float saved = TimeCounterManager.Instance.GetElapsed("Timer.Main");
            // This pack is added after the save, so Continue should bring the count back to 2, not
            // 3.
            Type("add O2Pack 1");
            Type("die");
            Type("key E");
            Seconds(2f);
            Assert.DoesNotContain("Error", Output);
            Assert.Equal(10.5f, PlayerCharacter.PlayerInstance.transform.position.x);
            // The 2 seconds waited after Continue should show as a gain of 1.5 to 3 over the saved
            // count, so the timer resumes from the save rather than from the death.
            Assert.InRange(TimeCounterManager.Instance.GetElapsed("Timer.Main") - saved, 1.5f, 3f);
            ClearOutput();
            Type("inventory");
            Assert.Contains("O2Pack: x2", Output);
        }

        [Fact]
        public void ThePlayTimeCountFollowsTheGameSpeedAndRestartBeginsItAgain()
        {
            StartNewGame();
            float before = TimeCounterManager.Instance.GetElapsed("Timer.Main");
            Type("speed 10");
            Seconds(1f);
            Type("speed 1");
            // One unscaled second at speed 10 is expected to count 10 to 10.5 seconds, so the
            // timer follows the game speed.
            Assert.InRange(TimeCounterManager.Instance.GetElapsed("Timer.Main") - before, 10f, 10.5f);
            Type("add O2Pack 1");
            Type("die");
            // S moves to the second game-over choice and E takes it. The restart puts the player
            // back at x 0, restarts the timer near zero, and empties the inventory.
            Type("key S");
            Type("key E");
            Seconds(2f);
            Assert.Equal(0f, PlayerCharacter.PlayerInstance.transform.position.x);
            Assert.InRange(TimeCounterManager.Instance.GetElapsed("Timer.Main"), 0.5f, 2f);
            ClearOutput();
            Type("inventory");
            Assert.DoesNotContain("O2Pack", Output);
        }

        [Fact]
        public void QuitOnTheMenuEndsTheRun()
        {
            // The same keys on the menu select and use the quit entry.
            Type("key S");
            Type("key E");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void DataOfFiveFieldsSurvivesTheSaveFileForm()
        {
            Data data = new Data<int, string, bool, float, Vector3>(7, "a", true, 1.5f, new Vector3(1, 2, 3));
            // Serializes to strings, reads them back with the field count, and casts to the same
            // five types, checking that each value survives unchanged.
            var read = Data.DeserializeToStrings(data.SerializeToStrings(), data.NumFields).Cast<int, string, bool, float, Vector3>();
            Assert.Equal((7, "a", true, 1.5f, new Vector3(1, 2, 3)), (read.value0, read.value1, read.value2, read.value3, read.value4));
        }
    }
}
