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
            Type("save 3 A");
            Assert.True(File.Exists(Path.Combine(DataPath, "dark_abyss_03.save")));
            Assert.Equal(3, PlayerPrefs.GetInt("last_save_slot"));
            Type("del O2Pack 2");
            Type("setgint Score 1");
            Type("load 3");
            Seconds(2f);
            ClearOutput();
            Type("inventory");
            Type("getgint Score");
            Assert.Contains("O2Pack: x2", Output);
            Assert.True(Output.Contains("Score: 2"), Output);
        }

        [Fact]
        public void SaveRefusesABadTagOrSlot()
        {
            Type("save 1 Z");
            Assert.Contains("Error: invalid DEST_TAG", Output);
            Type("save 100");
            Assert.Contains("Error: invalid SLOT", Output);
            Assert.False(PlayerPrefs.HasKey("last_save_slot"));
        }

        [Fact]
        public void LoadingASlotWithNoFileEndsInAnErrorAndTheGameGoesOn()
        {
            StartNewGame();
            Type("load 7");
            Seconds(1f);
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
            float saved = TimeCounterManager.Instance.GetElapsed("Timer.Main");
            Type("add O2Pack 1");
            Type("die");
            Type("key E");
            Seconds(2f);
            Assert.DoesNotContain("Error", Output);
            Assert.Equal(10.5f, PlayerCharacter.PlayerInstance.transform.position.x);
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
            Assert.InRange(TimeCounterManager.Instance.GetElapsed("Timer.Main") - before, 10f, 10.5f);
            Type("add O2Pack 1");
            Type("die");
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
            Type("key S");
            Type("key E");
            Assert.True(Application.QuitRequested);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        [InlineData(5)]
        public void DataOfOneToFiveFieldsSurvivesTheSaveFileForm(int fields)
        {
            Data data = fields switch
            {
                1 => new Data<int>(7),
                2 => new Data<int, string>(7, "a"),
                3 => new Data<int, string, bool>(7, "a", true),
                4 => new Data<int, string, bool, float>(7, "a", true, 1.5f),
                _ => new Data<int, string, bool, float, Vector3>(7, "a", true, 1.5f, new Vector3(1, 2, 3)),
            };
            Data read = Data.DeserializeToStrings(data.SerializeToStrings(), data.NumFields);
            switch (fields)
            {
                case 1: Assert.Equal(7, read.Cast<int>().value); break;
                case 2: Assert.Equal("a", read.Cast<int, string>().value1); break;
                case 3: Assert.True(read.Cast<int, string, bool>().value2); break;
                case 4: Assert.Equal(1.5f, read.Cast<int, string, bool, float>().value3); break;
                default: Assert.Equal(new Vector3(1, 2, 3), read.Cast<int, string, bool, float, Vector3>().value4); break;
            }
        }
    }
}
