/*
 * Plays the workshop at the level's start: the workbench's power-up, the pack it hands out, the
 * fan, the oxygen sign and the tutorial steps. Then, in bare scenes without the game's boot, it
 * checks the command rules the workshop relies on: semaphore limits, a parallel's end, a switch's
 * choice, a nested command's variables and a group event's listeners. The game tests read printed
 * screen lines through OutputLines. The rule tests build inactive GameObjects, add and configure
 * commands, activate them, drive time with Run, and compare the order recorded in log_.
 */
using System.Collections.Generic;
using System.Linq;
using Gamekit2D;
using Ixralin;
using Ixralin.Commands;
using Ixralin.Events;
using Ixralin.Utils;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests
{
    /// <summary>The level's workshop: its workbench, fan, oxygen sign and tutorial, through the game.</summary>
    public class ScriptMoreTests : GameTest
    {
        /// <summary>
        /// Prefix of every line the help box prints.
        /// </summary>
        const string Help = "[screen] Managers/UI/Help/Box/Text: ";
        /// <summary>
        /// Prefix of lines printed by objects under the level's workshop.
        /// </summary>
        const string Workshop = "[screen] Level/Workshop/";

        /// <summary>From the start, walks to the workbench and uses it.</summary>
        static void UseBenchFromTheStart()
        {
            // Holds D for 2.4 seconds to reach the bench, then uses it.
            Type("key D 2.4");
            Type("key E");
        }

        /// <summary>
        /// Counts exact matches, for checks where a line must appear a given number of times rather
        /// than at least once.
        /// </summary>
        int Count(string line) => OutputLines.Count(l => l == line);

        [Fact]
        public void WorkbenchPowersUpOnceHandsOutAPackThenRunsTheFan()
        {
            StartNewGame();
            UseBenchFromTheStart();
            // The second use comes 0.3 seconds after the first, while the power-up is still
            // running.
            Seconds(0.3f);
            Type("key E");
            Seconds(1.5f);
            foreach (var shown in new[] { "Lamp: LAMP ON", "Screens/Status: ONLINE", "Screens/Tools: TOOLS READY", "Fan/Spinning: FAN SPINNING", "O2Sign/Carried: O2 PACK CARRIED" })
                Assert.Contains(Workshop + shown, OutputLines);
            Assert.Contains(Help + "The workbench hums to life and hands you an oxygen pack.", OutputLines);
            // The use during the power-up was dropped: the fan was not switched and one pack was given.
            Assert.Equal(1, Count(Workshop + "Fan/Still: FAN STILL"));
            var inventory = PlayerCharacter.PlayerInstance.InventoryController;
            // Exactly one pack: the player has one, but not two.
            Assert.True(inventory.HasItem("O2Pack") && !inventory.HasItem("O2Pack", 2));
            // Single throws unless the scene holds exactly one LocalVars, so this also checks that
            // there is only one.
            var locals = Object.FindObjectsOfType<LocalVars>().Single();
            // Power is 1, so the power-up ran once despite the second use.
            Assert.Equal(1, locals.GetVar<int>("Power"));

            // A use after the power-up switches the fan, which prints "FAN STILL" a second time.
            Type("key E");
            Seconds(0.5f);
            Assert.Equal(2, Count(Workshop + "Fan/Still: FAN STILL"));
        }

        [Fact]
        public void PowerUpEventStartsTheTutorialThatWaitsForInventoryItemUseAndMap()
        {
            StartNewGame();
            UseBenchFromTheStart();
            Seconds(2f);
            Assert.Contains(Help + "Press Space to open your inventory.", OutputLines);
            // The second tutorial step waits until the inventory is opened.
            Assert.DoesNotContain(Help + "Use the oxygen pack.", OutputLines);
            Type("key Space");
            Seconds(1.5f);
            Assert.Contains(Help + "Use the oxygen pack.", OutputLines);
            // One E in the inventory is not enough: the map step appears only after a second one.
            Type("key E");
            Seconds(0.5f);
            Assert.DoesNotContain(Help + "Close the inventory with X, then press M to open the map.", OutputLines);
            Type("key E");
            Seconds(0.5f);
            Assert.Contains(Help + "Close the inventory with X, then press M to open the map.", OutputLines);
            // The sign showed "NO O2 PACK" twice by this point.
            Assert.Equal(2, Count(Workshop + "O2Sign/None: NO O2 PACK"));
            Type("key X");
            Seconds(0.5f);
            Type("key M");
            Seconds(2f);
            Assert.Contains(Help + "Well done. The workshop is yours.", OutputLines);
            Type("key M");
            Seconds(1f);
            Type("key E");
            Seconds(0.5f);
            // After the tutorial ends, a further use of the bench only reports that it has nothing
            // left.
            Assert.Contains(Help + "The workbench has nothing more for you.", OutputLines);
        }
    }

    /// <summary>The rules the workshop rests on: the semaphore, the parallel's end, the switch's choice, a command's
    /// context and a group event's listeners.</summary>
    public class ScriptMoreRuleTests : EngineTest
    {
        /// <summary>
        /// Names recorded by Step's events in the order they fire. xUnit builds a new class
        /// instance for each test, so every test starts with an empty list.
        /// </summary>
        readonly List<string> log_ = new List<string>();

        public ScriptMoreRuleTests()
        {
            // A fresh CommandManager for each test, made by the constructor that xUnit runs per
            // test.
            new GameObject("Commands").AddComponent<CommandManager>();
        }

        /// <summary>
        /// Adds a command that logs its name. The wait flag decides whether the owning sequence or
        /// parallel waits for it before going on.
        /// </summary>
        CmdUnityEvent Step(GameObject go, string name, bool wait = true)
        {
            var cmd = go.AddComponent<CmdUnityEvent>();
            cmd.unityEvent = new UnityEvent();
            cmd.unityEvent.AddListener(() => log_.Add(name));
            cmd.wait = wait;
            return cmd;
        }

        /// <summary>
        /// Returns an inactive object so components added to it can be configured before activation
        /// runs their Awake and OnEnable. SetParent with false keeps local coordinates.
        /// </summary>
        static GameObject Inactive(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(parent, false);
            return go;
        }

        [Fact]
        public void SemaphoreDropsARunOverItsLimitUntilTheRunningOneFinishes()
        {
            var go = Inactive("Run");
            var run = go.AddComponent<CmdSequence>();
            // AllowMultiple lets the sequence start again, leaving the refusal below to the
            // semaphore.
            run.AllowMultiple = true;
            Step(go, "run");
            go.AddComponent<CmdDelay>().delayTime.Set(0.5f);
            var semaphore = go.AddComponent<CmdSemaphore>();
            go.SetActive(true);

            // Time 0: "run" is logged and the 0.5 second delay holds the first run.
            run.Invoke(semaphore);
            Run(0.1f);
            // Time 0.1: the first run is still in its delay, so this second run is dropped.
            run.Invoke(semaphore);
            Run(0.2f);
            Assert.Equal(new[] { "run" }, log_);
            Run(0.4f);
            // Time 0.7: the first run ended at 0.5, so this run is let through and logs again.
            run.Invoke(semaphore);
            Run(0.1f);
            Assert.Equal(new[] { "run", "run" }, log_);
        }

        [Fact]
        public void ParallelStartsAllAtOnceAndFinishesWhenTheLastWaitingOneDoes()
        {
            var go = Inactive("Parallel");
            var parallel = go.AddComponent<CmdParallel>();
            go.AddComponent<CmdDelay>().delayTime.Set(0.3f);
            go.AddComponent<CmdDelay>().delayTime.Set(0.6f);
            Step(go, "event", wait: false);
            go.SetActive(true);

            // Exec takes no context and a callback that runs when the parallel ends.
            parallel.Exec(null, () => log_.Add("done"));
            Run(0.1f);
            Assert.Equal(new[] { "event" }, log_);
            // Time 0.5: the 0.3 delay is over but the 0.6 one is not, so the parallel has not
            // ended yet.
            Run(0.4f);
            Assert.Equal(new[] { "event" }, log_);
            // Time 0.7: the last waiting delay has ended, so "done" follows.
            Run(0.2f);
            Assert.Equal(new[] { "event", "done" }, log_);
        }

        [Fact]
        public void ParallelWaitsForItsLastWaitingOneWhateverTheOrderAndEndsAtOnceWhenNoneWaits()
        {
            var go = Inactive("Parallel");
            var parallel = go.AddComponent<CmdParallel>();
            go.AddComponent<CmdDelay>().delayTime.Set(0.3f);
            var lamp = Inactive("Lamp");
            go.AddComponent<CmdSetActive>().target = new CmdGObjectParam("target", lamp); // waited for, done at once
            var idle = Inactive("Idle");
            // This parallel holds only a non-waiting event, so it ends without waiting.
            var none = idle.AddComponent<CmdParallel>();
            Step(idle, "idle", wait: false);
            go.SetActive(true);
            idle.SetActive(true);

            parallel.Exec(null, () => log_.Add("done"));
            none.Exec(null, () => log_.Add("none done"));
            Run(0.1f);
            // "none done" comes before "idle", so the ending callback ran before the non-waiting
            // event logged.
            Assert.Equal(new[] { "none done", "idle" }, log_);
            Assert.True(lamp.activeSelf);
            // Time 0.4: the 0.3 delay is the last waiting command, and it has ended.
            Run(0.3f);
            Assert.Equal(new[] { "none done", "idle", "done" }, log_);
        }

        [Fact]
        public void SwitchRunsTheLastActiveChildWhoseCheckersPass()
        {
            // The state stays off, as the globals do here: enabled, it would register to be saved, which needs the game's boot.
            var state = Inactive("State").AddComponent<SwitchState>();
            var go = Inactive("Switch");
            var cmd = go.AddComponent<CmdSwitch>();
            // The children are Default, which needs nothing; A and B, which each need their own
            // flag; and Off, which passes but stays inactive.
            foreach (var (name, required, active) in new[] { ("Default", new Switch(), true), ("A", new Switch { A = true }, true),
                                                            ("B", new Switch { B = true }, true), ("Off", new Switch(), false) })
            {
                var child = Inactive(name, go.transform);
                Step(child, name);
                var checker = child.AddComponent<SwitchCheker>();
                checker._switch_state = state;
                checker._required = required;
                child.SetActive(active);
            }
            go.SetActive(true);

            // First invoke: only Default passes, so it runs. After A is set, both Default and A
            // pass and A comes later, so A runs; B fails and Off is inactive.
            cmd.Invoke();
            state.Set(SwitchEnum.A, true);
            cmd.Invoke();
            Run(0.1f);
            Assert.Equal(new[] { "Default", "A" }, log_);
        }

        [Fact]
        public void CmdCmdVariablesHideTheCallersOfTheSameName()
        {
            var vars = Inactive("Vars");
            GlobalVars.Instance = vars.AddComponent<GlobalVars>();
            var go = Inactive("Cmd");
            var set = go.AddComponent<CmdSetGlobalVar>();
            // The global's name is read from the context variable "Name", not given directly.
            set.varName = new CmdStringParam("Var Name") { type = CmdParamType.ContextVar, varName = "Name" };
            set.value = new TypedObject(typeof(int), 3);
            var outer = Inactive("Outer");
            var cmd = outer.AddComponent<CmdCmd>();
            // The private cmd field is set by reflection so that CmdCmd runs the set command.
            typeof(CmdCmd).GetField("cmd", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(cmd, new CmdCommandParam("command", set));
            var parameters = (VarListTyped)typeof(CmdCmd).GetField("m_Parameters", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(cmd);
            // CmdCmd's own parameter Name is Inner, while the caller below passes Name as Outer.
            parameters.SetVar("Name", "Inner");
            go.SetActive(true);
            outer.SetActive(true);

            var caller = new VarList { { "Name", "Outer" } };
            cmd.Exec(new Command.Context(null, caller));
            Run(0.1f);
            // The command wrote 3 to Inner, and Outer still reads 0, so CmdCmd's parameter hid the
            // caller's variable.
            Assert.Equal(3, GlobalVars.Get<int>("Inner"));
            Assert.Equal(0, GlobalVars.Get<int>("Outer"));
        }

        [Fact]
        public void GroupEventRunsItsListenersOnAnyMemberWhileTheyAreEnabled()
        {
            var first = ScriptableObject.CreateInstance<AssetBasicEvent>();
            var second = ScriptableObject.CreateInstance<AssetBasicEvent>();
            var group = ScriptableObject.CreateInstance<AssetGroupEvent>();
            // The group holds two basic events, and the listener subscribes to the group.
            group.events_ = new List<Ixralin.Events.AssetEvent> { first, second };
            var go = Inactive("Listener");
            var listener = go.AddComponent<AssetEventListener>();
            listener.event_ = group;
            listener.cmd_ = Step(go, "heard");
            go.SetActive(true);

            // Both members reach the listener while it is enabled. The notify after it is disabled
            // is not heard, leaving two entries.
            first.Notify();
            second.Notify();
            go.SetActive(false);
            first.Notify();
            Run(0.1f);
            Assert.Equal(new[] { "heard", "heard" }, log_);
        }
    }
}
