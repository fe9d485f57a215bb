using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Gamekit2D;
using Ixralin;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Boots the game through the host's scene builders, as the start command does, and drives it with
    /// keys and terminal lines while capturing what it prints.</summary>
    public abstract class GameTest : EngineTest
    {
        static bool s_BootedBefore;
        readonly StringWriter output_ = new StringWriter();
        readonly TextWriter console_ = Console.Out;

        protected GameTest()
        {
            Console.SetOut(output_);
            Boot();
        }

        /// <summary>Starts the program again on the same data folder.</summary>
        protected static void Boot()
        {
            Engine.Reset();
            Host.Scenes.Register();
            bool renewed = !s_BootedBefore;
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (!renewed) RenewStaticManagers();
                renewed = true;
            };
            s_BootedBefore = true;
            SceneManager.LoadScene(Host.Scenes.First);
            Frames(10);
        }

        /// <summary>The game's static managers subscribe once to the UpdateCaller of the run; after a reset of the
        /// engine between tests they are made again, as a new run would, once the first scene's UpdateCaller is awake.</summary>
        static void RenewStaticManagers()
        {
            foreach (var type in new[] { typeof(PersistentDataManager), typeof(Ixralin.Passages.PassageManager), typeof(TimeCounterManager), typeof(PersistentSpawner) })
                type.GetField("Instance").SetValue(null, Activator.CreateInstance(type, true));
            typeof(NoiseManager).GetField("instance_", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, Activator.CreateInstance(typeof(NoiseManager), true));
            // The first scene's globals registered with the manager replaced here.
            foreach (var globals in UnityEngine.Object.FindObjectsOfType<GlobalVars>()) PersistentDataManager.RegisterStaticPersister(globals);
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame(Host.Program.FrameTime);
        }

        protected static void Seconds(float seconds) => Frames((int)Math.Ceiling(seconds / Host.Program.FrameTime));

        /// <summary>A line of the host's standard input: a key, or a terminal line, then one frame.</summary>
        protected static void Type(string line, float holdSeconds = 0f)
        {
            var input = new Host.HostInput();
            input.Take(line);
            do
            {
                Engine.Frame(Host.Program.FrameTime);
                input.AfterFrame(Host.Program.FrameTime);
            } while (!input.Ready);
        }

        /// <summary>From the menu, Continue with no save starts a new game in the level.</summary>
        protected void StartNewGame()
        {
            Type("key E");
            Seconds(2f);
            Assert.Equal(Host.Scenes.Level, SceneManager.GetActiveScene().name);
        }

        protected string Output => output_.ToString();
        protected string[] OutputLines => Output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

        /// <summary>Forgets what was printed so far.</summary>
        protected void ClearOutput() => output_.GetStringBuilder().Clear();

        public override void Dispose()
        {
            Console.SetOut(console_);
            base.Dispose();
        }
    }
}
