/*
 * Plays the level's code door, key door, help script and console, and uses the terminal's
 * global-int commands, through the game. It then checks in bare scenes how Condition compares
 * global values and how a sequence orders waiting and non-waiting commands. The game tests read
 * printed screen lines from Output and door states from GlobalVars. The rule tests set Condition's
 * private fields by reflection and call Check directly.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixralin;
using Ixralin.Commands;
using Ixralin.Utils;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests
{
    /// <summary>The level's doors, its script and console, and the terminal's global ints, through the game.</summary>
    public class ScriptTests : GameTest
    {
        /// <summary>Presses keys a quarter of a second apart, then lets a second pass (a dialogue's text is out).</summary>
        static void Keys(params string[] keys)
        {
            // Each key is followed by a quarter second, and the whole group by one more second, so
            // three keys take 1.75 seconds.
            foreach (var key in keys)
            {
                Type("key " + key);
                Seconds(0.25f);
            }
            Seconds(1f);
        }

        [Fact]
        public void CodeDoorRunsTheFailureCommandThenOpensWithTheRightCode()
        {
            StartNewGame();
            Type("key D 3.8");
            Type("key E");
            Seconds(0.5f);
            // Game time is stopped while the code panel is open, and is 1 again once the door
            // opens.
            Assert.Equal(0f, Time.timeScale);
            // Four uses enter a code that is refused: the wrong-code text shows, and Door1.State
            // becomes 2.
            Keys("E", "E", "E", "E");
            Assert.Contains("[screen] Managers/UI/CodePanel/Display/Digit3/Label: 5", Output);
            Assert.Contains("[screen] Managers/UI/Dialogue/Box/Text: Wrong code.", Output);
            Assert.Equal(2, GlobalVars.Get<int>("Door1.State"));

            Keys("E", "E");
            Keys("UpArrow", "LeftArrow", "E", "RightArrow", "E", "RightArrow", "E", "DownArrow", "LeftArrow", "LeftArrow", "E");
            Assert.Contains("[screen] Managers/UI/Dialogue/Box/Text: The lock clicks. The door is open.", Output);
            Assert.Contains("[screen] Level/Door1/Sign/Open: OPEN", Output);
            // After the right code, Door1.State is 1 and the sign shows OPEN.
            Assert.Equal(1, GlobalVars.Get<int>("Door1.State"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void KeyDoorOpensWithTheKeyAndUsesItUp()
        {
            StartNewGame();
            Type("key D 4.7");
            // Without Key1 the door only reports that it is locked.
            Keys("E");
            Assert.Contains("[screen] Managers/UI/Dialogue/Box/Text: The door is locked.", Output);
            Seconds(1f);
            Keys("E");
            Type("add Key1 1");
            Keys("E");
            Assert.Contains("[screen] Managers/UI/Dialogue/Box/Text: You unlocked the door with the Maintenance key.", Output);
            // Opening used up the key: the player no longer holds one.
            Assert.False(Gamekit2D.PlayerCharacter.PlayerInstance.InventoryController.HasItem("Key1", 1));
            Assert.Equal(1, GlobalVars.Get<int>("Door2.State"));
        }

        [Fact]
        public void LevelScriptHintsWaitsForTheLightAndBranchesOnTheKey()
        {
            StartNewGame();
            Assert.Contains("[screen] Managers/UI/Help/Box/Text: Press F to switch the chest light on.", Output);
            Type("getgint Level.Visits");
            // The first visit counts as 1.
            Assert.Contains("Level.Visits: 1", Output);
            Type("add Key1 1");
            Seconds(1f);
            // Holding the key alone does not bring the key hint; the script goes on only after F
            // switches on the light.
            Assert.DoesNotContain("maintenance key", Output);
            Keys("F");
            Assert.Contains("[screen] Managers/UI/Help/Box/Text: You have the maintenance key: use it on the maintenance door.", Output);
        }

        [Fact]
        public void ConsoleStartsUpThenReportsTheTimeOnBoard()
        {
            StartNewGame();
            Type("key A 1.3");
            Keys("E");
            Assert.Contains("[screen] Managers/UI/Help/Box/Text: The console starts up.", Output);
            Keys("E");
            // Only the start of the time is matched, since the seconds depend on timing.
            Assert.Contains("[screen] Managers/UI/Help/Box/Text: Time on board: 00h:00m:0", Output);
            // The walk takes 1.3 seconds and each Keys("E") takes 1.25, so at least 3.8 seconds
            // have passed by now.
            Assert.True(GlobalVars.Get<int>("Timer.Main.Seconds") >= 3);
        }

        [Fact]
        public void SetgintChangesTheDoorStateItsSignShows()
        {
            StartNewGame();
            Type("setgint Door1.State 1");
            Type("getgint Door1.State");
            // Setting the state from the terminal is enough for the door's sign to show OPEN.
            Assert.Contains("[screen] Level/Door1/Sign/Open: OPEN", Output);
            Assert.Contains("Door1.State: 1", Output);
        }
    }

    /// <summary>The rules the level's script rests on: Condition's comparisons and a sequence's order.</summary>
    public class ScriptRuleTests : EngineTest
    {
        /// <summary>The command manager, and the global variables without their persistence (which needs the game's
        /// boot): they stay off, their instance set as their Awake would.</summary>
        public ScriptRuleTests()
        {
            new GameObject("Commands").AddComponent<CommandManager>();
            var vars = new GameObject("Vars");
            vars.SetActive(false);
            GlobalVars.Instance = vars.AddComponent<GlobalVars>();
        }

        /// <summary>
        /// Finds a public or private instance field and parses a string into the field's enum type
        /// when needed. A wrong name leaves f null, so SetValue throws.
        /// </summary>
        static void SetField(object target, string name, object value)
        {
            var f = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, f.FieldType.IsEnum && value is string s ? System.Enum.Parse(f.FieldType, s) : value);
        }

        /// <summary>
        /// Builds a Condition that compares the global Count with the given int.
        /// </summary>
        static Condition GlobalInt(string comparator, int value)
        {
            var condition = new Condition();
            SetField(condition, "m_Check", "GlobalInt");
            SetField(condition, "m_VarName", "Count");
            SetField(condition, "m_Comparator", comparator);
            SetField(condition, "m_IntValue", value);
            return condition;
        }

        [Theory]
        [InlineData("Equal", 5, true)]
        [InlineData("NotEqual", 5, false)]
        [InlineData("Lower", 6, true)]
        [InlineData("LowerOrEqual", 5, true)]
        [InlineData("Greater", 5, false)]
        [InlineData("GreaterOrEqual", 6, false)]
        public void GlobalIntComparesTheVariableWithTheValue(string comparator, int value, bool expected)
        {
            GlobalVars.Set("Count", 5);
            // Count is 5. For example, Lower 6 is 5 < 6, which is true, and GreaterOrEqual 6 is 5
            // >= 6, which is false.
            Assert.Equal(expected, GlobalInt(comparator, value).Check(null));
        }

        [Fact]
        public void UnsetGlobalIntReadsZeroAndGlobalBooleanComparesWithItsValue()
        {
            // An unset global int reads as 0.
            Assert.True(GlobalInt("Equal", 0).Check(null));
            // A Condition with only its variable name set is false while Flag is unset and true
            // once Flag is set to true.
            var condition = new Condition();
            SetField(condition, "m_VarName", "Flag");
            Assert.False(condition.Check(null));
            GlobalVars.Set("Flag", true);
            Assert.True(condition.Check(null));
        }

        [Fact]
        public void SequenceStartsNonWaitingCommandsTogetherAndWaitsForAWaitingOne()
        {
            var log = new List<string>();
            var go = new GameObject("Sequence");
            go.SetActive(false);
            var sequence = go.AddComponent<CmdSequence>();
            // Adds a command that logs its name, with the given wait flag.
            void Step(string name, bool wait)
            {
                var cmd = go.AddComponent<CmdUnityEvent>();
                cmd.unityEvent = new UnityEvent();
                cmd.unityEvent.AddListener(() => log.Add(name));
                cmd.wait = wait;
            }
            Step("a", false);
            Step("b", false);
            go.AddComponent<CmdDelay>().delayTime.Set(0.5f);
            Step("c", true);
            Step("d", false);
            go.SetActive(true);

            sequence.Invoke();
            // a and b start together. The 0.5 delay holds c and d.
            Run(0.1f);
            Assert.Equal(new[] { "a", "b" }, log);
            // Time 0.48: the delay has not ended yet.
            Run(0.38f);
            Assert.Equal(new[] { "a", "b" }, log);
            // Time 0.68: the delay is over. c logs and, since it finishes at once, d follows in
            // the same step.
            Run(0.2f);
            Assert.Equal(new[] { "a", "b", "c", "d" }, log);
        }
    }
}
