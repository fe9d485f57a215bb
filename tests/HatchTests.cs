/*
 * Drives a new game through the hatch's terminal with typed keys, then checks what follows in the
 * screen output, the globals, the alarm and the active scene. Each test starts with AtHatch, which
 * starts a game and puts the player at the terminal. StartMiniGame depends on that position: its
 * first E reaches the locked screen and its second starts the mini-game. Prompt reads the next key
 * back from the output lines, so a test can answer each prompt without knowing the sequence in
 * advance.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Gamekit2D;
using Ixralin;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The hatch: its terminal, the unlock mini-game and the alarm a lost game rings.</summary>
    public class HatchTests : GameTest
    {
        /// <summary>
        /// Looked up afresh on every read, so after the crossing it returns the hatch in the new
        /// scene, which the last assertion of the first test relies on.
        /// </summary>
        static Escotilla Hatch => Object.FindObjectOfType<Escotilla>();

        /// <summary>A new game, with the player moved in front of the hatch's terminal.</summary>
        void AtHatch()
        {
            StartNewGame();
            Place(0f);
        }

        /// <summary>Moves the player dx from the terminal (2: over the hatch itself).</summary>
        static void Place(float dx)
        {
            // The offset is along x only, relative to the hatch; Frames(3) lets the terminal or
            // crossing prompt react to the new position before the next key.
            PlayerCharacter.PlayerInstance.transform.position = Hatch.transform.position + new Vector3(dx, 0, 0);
            Frames(3);
        }

        /// <summary>Uses the terminal and presses Unlock: the mini-game starts and shows its first prompt.</summary>
        void StartMiniGame()
        {
            Type("key E");
            Frames(2);
            Assert.Contains("[screen] Managers/UI/Hatch/Locked/Title: Hatch locked", Output);
            Type("key E");
            Frames(2);
            // Needed: 03 is the count shown at the start; the winning test answers nine prompts to
            // reach Done: 03.
            Assert.Contains("[screen] Managers/UI/Hatch/MiniGame/Needed: 03", Output);
        }

        /// <summary>The key the last prompt shown asks for.</summary>
        string Prompt() => OutputLines.Select(l => Regex.Match(l, @"/Prompts/Prompt\d/Key: (\w+)$")).Last(m => m.Success).Groups[1].Value;

        /// <summary>
        /// Each prompt's key is read just before it is typed, so the test follows whatever sequence
        /// the game shows.
        /// </summary>
        [Fact]
        public void WinningTheMiniGameUnlocksTheHatchWhichOpensAndIsCrossed()
        {
            AtHatch();
            StartMiniGame();
            for (int i = 0; i < 9; i++)
                Type("key " + Prompt());
            Frames(2);
            Assert.Contains("[screen] Managers/UI/Hatch/MiniGame/Done: 03", Output);
            Assert.Contains("[screen] Managers/UI/Hatch/Unlocked/Title: Hatch unlocked", Output);
            Assert.False(Hatch.GetComponent<Alarm>().IsRinging());

            Type("key E");
            Frames(2);
            // The false default makes a missing global fail the assertion, just as a stored false
            // would.
            Assert.True(GlobalVars.Get<bool>("Global.Escotilla.Opened.Hatch1", false));

            // Cleared so that the crossing prompt found next is known to come from the placement
            // over the hatch.
            ClearOutput();
            Place(2f);
            Assert.Contains("[screen] Level/Hatch/Cross/prompt_: Go through", Output);
            Type("key E");
            Seconds(2f);
            Assert.Equal(Host.Scenes.Lower, SceneManager.GetActiveScene().name);
            // The crossing puts the player at x 0 in the lower scene, compared to three decimal
            // places.
            Assert.Equal(0f, PlayerCharacter.PlayerInstance.transform.position.x, 3);
            Assert.True(Hatch.IsOpened()); // its other end, open too
        }

        [Fact]
        public void AWrongKeyRestartsTheSequenceAndCancelRingsTheAlarm()
        {
            AtHatch();
            StartMiniGame();
            Type("key " + Prompt());
            Frames(1);
            Assert.Contains("/Prompts/Prompt2/Key: ", Output);
            // The first of X, V and B that differs from the shown prompt, so the typed key is
            // wrong whichever key the game asked for.
            string wrong = new[] { "X", "V", "B" }.First(k => k != Prompt());
            ClearOutput();
            Type("key " + wrong);
            // Output was cleared just before, so Prompt1 here shows the sequence went back to its
            // start, and no round was counted done.
            Assert.Contains("/Prompts/Prompt1/Key: ", Output);
            Assert.DoesNotContain("MiniGame/Done: 01", Output);

            // Z cancels the mini-game, and the cancel rings the alarm, whose noise the noise
            // manager then reports as active.
            Type("key Z");
            Frames(2);
            var alarm = Hatch.GetComponent<Alarm>();
            Assert.True(alarm.IsRinging());
            Assert.True(NoiseManager.Instance.IsNoiseActive(Hatch.GetComponent<NoiseSource>()));
            Assert.Contains("[screen] Level/Hatch/AlarmLight: ALARM", Output);
            Assert.False(((IEscotillaTerminal)Hatch).IsUnlocked());
            // Interact input is allowed again after the cancel, and the hatch stays locked.
            Assert.True(PlayerInput.Instance.Interact.GettingInput);
        }

        [Fact]
        public void AnAlarmLeftRingingRingsOnAfterTheLoadForTheTimeItHadLeftAndEndsOnce()
        {
            AtHatch();
            // Rung by hand rather than by a lost game, so the ring's start is the known Time.time
            // read next.
            Hatch.GetComponent<Alarm>().ActivateAlarm();
            float start = Time.time;
            Seconds(2f);
            // Saved two seconds into the ring, so after the load the alarm must carry on with the
            // time it had left.
            Type("save 1");
            Type("load 1");
            Seconds(1f);
            var alarm = Hatch.GetComponent<Alarm>();
            Assert.True(alarm.IsRinging());
            int ended = 0;
            // Added after the load, so the count sees only the end of the restored alarm.
            alarm.on_alarm_off_.AddListener(() => ended++);
            // Waits until 9.5 s after the ring began, half a second before its end; the next
            // second crosses that end.
            Seconds(9.5f - (Time.time - start)); // the preset's 10 seconds in all
            Assert.True(alarm.IsRinging());
            Seconds(1f);
            Assert.False(alarm.IsRinging());
            // The restored alarm fires its off event exactly once.
            Assert.Equal(1, ended);
        }

        [Fact]
        public void TheTimerBarEmptiesAndTheTimeRunningOutLoses()
        {
            AtHatch();
            StartMiniGame();
            // The bar's x scale is read as the share of the mini-game's time left.
            var bar = Object.FindObjectOfType<Ixralin.EscotillaInternal.MiniGameTimer>().bar_tmx_;
            Seconds(7.5f);
            // About half after 7.5 s; the 7.6 s that follow pass the end, empty the bar and, as a
            // loss, ring the alarm.
            Assert.InRange(bar.localScale.x, 0.48f, 0.52f);
            Assert.False(Hatch.GetComponent<Alarm>().IsRinging());
            Seconds(7.6f);
            Assert.Equal(0f, bar.localScale.x);
            Assert.True(Hatch.GetComponent<Alarm>().IsRinging());
        }
    }
}
