/*
 * Attaches a simulated pad with the host's pad command and checks that its buttons drive the game
 * and that button prompts name the device used last. Because the first press only switches input
 * to the pad, each test presses Action1 twice to start. Dispose detaches the pad so that later
 * tests begin on the keyboard.
 */
using System.Linq;
using Gamekit2D;
using Ixralin;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>A game pad attached by the host drives the menu and the player, and the prompts name its buttons.</summary>
    public class PadTests : GameTest
    {
        const string Prompt = "[screen] Level/Item O2Pack/prompt_: ";

        [Fact]
        public void APadStartsTheGameMovesThePlayerAndThePromptFollowsTheDevice()
        {
            Type("pad XBox Controller");
            Type("button Action1"); // the first press only switches to the pad
            Type("button Action1");
            Seconds(2f);
            Assert.Equal(Host.Scenes.Level, SceneManager.GetActiveScene().name);
            float x = PlayerCharacter.PlayerInstance.transform.position.x;
            Type("button LeftStickRight 1");
            Assert.True(PlayerCharacter.PlayerInstance.transform.position.x > x + 1f);
            Assert.Contains(Prompt + "A: use", Output);
            // A keyboard key switches the prompt's names back to the keyboard's.
            Type("key LeftControl");
            Assert.Equal(Prompt + "E: use", OutputLines.Last(l => l.StartsWith(Prompt)));
            Type("pad PlayStation Controller");
            Type("button DPadUp");
            Assert.Equal(Prompt + "Cross: use", OutputLines.Last(l => l.StartsWith(Prompt)));
            Type("key LeftControl");
            Type("pad Generic Gamepad");
            Type("button DPadUp");
            // For a pad the game does not know, the interact label shows the keyboard's E.
            Assert.Equal("UnknownController", Translator.CurrentInput);
            Assert.Equal("E: use", Translator.Instance["Input.Btn.Interact"]);
        }

        [Fact]
        public void DetachingThePadBringsBackTheKeyboardsNames()
        {
            Type("pad XBox Controller");
            Type("button Action1");
            Type("button Action1");
            Seconds(2f);
            Assert.Equal("A: use", Translator.Instance["Input.Btn.Interact"]);
            // pad with no name detaches the pad; the next key brings back the keyboard's names.
            Type("pad");
            Type("key D 1");
            Assert.Equal("E: use", Translator.Instance["Input.Btn.Interact"]);
            Assert.Equal(Prompt + "E: use", OutputLines.Last(l => l.StartsWith(Prompt)));
        }

        /// <summary>
        /// Detaches any pad before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            Type("pad");
            base.Dispose();
        }
    }
}
