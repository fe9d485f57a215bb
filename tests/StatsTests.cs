/*
 * Checks the player's oxygen, energy, stress, hiding and death through the game, reading both the
 * HUD's printed text lines and the player's components. Most tests start a new game, change the
 * stats with terminal commands and timed waits, then compare values and the state of warnings.
 * Warning finds a HUD child by name so a test can check whether that warning is active.
 */
using Gamekit2D;
using Ixralin;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StatsTests : GameTest
    {
        const string Hud = "[screen] Managers/UI/HUD/HudBase/";
        const string Prompt = "[screen] Level/HidingPlace/prompt_: E: use";

        static PlayerCharacter Player => PlayerCharacter.PlayerInstance;
        /// <summary>
        /// Transform.Find returns null for a missing name, so a wrong name throws here.
        /// </summary>
        static GameObject Warning(string name) => PlayerHud.Instance.HudBase.transform.Find(name).gameObject;

        [Fact]
        public void ANewGameShowsTheHudAndDrainsOxygen()
        {
            StartNewGame();
            Assert.True(PlayerHud.Instance.IsVisible());
            float oxygen = Player.breather.m_oxygen;
            Seconds(1f);
            Assert.True(Player.breather.m_oxygen < oxygen);
            // After one second of a new game, the HUD shows 98.
            Assert.Contains(Hud + "OxygenText: 98", Output);
        }

        [Fact]
        public void StatsCommandsDrainOxygenAndTheHudShowsTheValues()
        {
            StartNewGame();
            Type("statson");
            Seconds(1.2f);
            Assert.Contains(Hud + "OxygenText: 99", Output);
            Type("o2low");
            // o2low sets oxygen to 10 and shows the low-oxygen warning. o2max sets it back to 100
            // and hides the warning.
            Assert.Contains(Hud + "OxygenText: 10", Output);
            Assert.Contains(Hud + "LowOxygen: Low oxygen", Output);
            Type("o2max");
            Assert.Contains(Hud + "OxygenText: 100", Output);
            Assert.False(Warning("LowOxygen").activeSelf);
            Type("energylow");
            Assert.Contains(Hud + "EnergyText: 6", Output);
            Type("energymax");
            Assert.Contains(Hud + "EnergyText: 100", Output);
            Type("hudoff");
            Assert.False(PlayerHud.Instance.IsVisible());
            float oxygen = Player.breather.m_oxygen;
            Seconds(1f);
            // With the HUD off, oxygen stays the same over a second.
            Assert.Equal(oxygen, Player.breather.m_oxygen);
            Type("hudon");
            Assert.True(PlayerHud.Instance.IsVisible());
        }

        [Fact]
        public void OxygenThresholdCountsTheRoundedValue()
        {
            StartNewGame();
            Type("o2low");
            Assert.True(Warning("LowOxygen").activeSelf);
            // The warning follows the rounded value: 10.6 rounds to 11 and is not low, while 10.4
            // rounds to 10 and is. Frames(1) lets the HUD update.
            Player.SetOxygen(10.6f);
            Frames(1);
            Assert.False(Warning("LowOxygen").activeSelf);
            Player.SetOxygen(10.4f);
            Frames(1);
            Assert.True(Warning("LowOxygen").activeSelf);
        }

        [Fact]
        public void EnergyIsLowOnlyWhileItIsBeingConsumed()
        {
            StartNewGame();
            Type("energylow");
            Seconds(0.5f);
            // Low energy alone shows no warning.
            Assert.False(Warning("LowEnergy").activeSelf);
            Type("key F");
            Seconds(0.5f);
            Assert.Contains("ChestLight Interaction: True", Output);
            // With the chest light on, energy falls from 6 to 5 and the warning appears. Switching
            // the light off clears it.
            Assert.Contains(Hud + "EnergyText: 5", Output);
            Assert.Contains(Hud + "LowEnergy: Low energy", Output);
            Type("key F");
            Seconds(1f);
            Assert.False(Warning("LowEnergy").activeSelf);
        }

        [Fact]
        public void OxygenRunningOutKillsThePlayer()
        {
            StartNewGame();
            Type("teuthidsoff");
            Type("o2low");
            // The drain at multiplier 1 is 100/60, about 1.67 per second, so 10 lasts about 6
            // seconds: the player is alive at 5 seconds and dead by 6.5.
            Seconds(5f);
            Assert.False(Player.IsDead);
            Seconds(1.5f);
            Assert.True(Player.IsDead);
            Assert.Contains(Hud + "OxygenText: 0", Output);
            Assert.Contains("[screen] Managers/UI/GameOver: Game over", Output);
        }

        [Fact]
        public void DyingEndsTheGameDisablesPauseAndStopsTransitions()
        {
            StartNewGame();
            var player = Player;
            Assert.True(PauseManager.Instance.PauseButton.Enabled);
            Type("die");
            Assert.True(player.IsDead);
            Assert.Contains("[screen] Managers/UI/GameOver: Game over", Output);
            Assert.False(PauseManager.Instance.PauseButton.Enabled);
            // After death, Escape does not pause: time scale stays 1.
            Type("key Escape");
            Assert.Equal(1f, Time.timeScale);
            // A transition to LevelB after death leaves the same player where it is, at x 0.
            Resources.Load<SceneDestinationPreset>("Destinations/LevelB").Transition();
            Seconds(1f);
            Assert.Same(player, Player);
            Assert.Equal(0f, player.transform.position.x);
        }

        /// <summary>
        /// An empty stress source, used to raise and clear stress on the player.
        /// </summary>
        class Enemy : IStresser { }

        [Fact]
        public void EnemyWarningAndAlertMakeOxygenFallFaster()
        {
            StartNewGame();
            Type("teuthidsoff");
            Type("statson");
            var breather = Player.breather;
            var enemy = new Enemy();
            Player.SetStressWarning(enemy);
            Seconds(1f);
            // A warning brings stress and the oxygen multiplier to 1.5, and an alert brings the
            // multiplier to 2.
            Assert.Equal(1.5f, Player.stress.current_);
            Assert.Equal(1.5f, breather.m_drowningMultiplier, 3);
            Player.SetStressAlert(enemy);
            Seconds(1f);
            Assert.Equal(2f, breather.m_drowningMultiplier, 3);
            float oxygen = breather.m_oxygen;
            Seconds(1f);
            // At multiplier 2, one second drains 2 × 100/60, about 3.3, compared to one decimal
            // place.
            Assert.Equal(2f * 100f / 60f, oxygen - breather.m_oxygen, 1);
            Player.UnsetStress(enemy);
            Seconds(3f);
            // Three seconds after the stress source is removed, the multiplier is back to 1.
            Assert.Equal(1f, breather.m_drowningMultiplier, 3);
        }

        [Fact]
        public void PlayerHidesInTheHidingPlaceAndComesOut()
        {
            StartNewGame();
            Type("statson");
            // Walks right until the hiding place offers itself.
            for (int i = 0; i < 100 && !Output.Contains(Prompt); i++)
                Type("key D 0.1");
            // If 100 steps never reach the prompt, this fails.
            Assert.Contains(Prompt, Output);
            Type("key E");
            Seconds(1.2f);
            Assert.True(Player.IsHidden);
            Assert.False(Player.spriteRenderer.enabled);
            float oxygen = Player.breather.m_oxygen;
            Seconds(2f);
            // While hidden, oxygen does not drain. Once the player is out, it falls again.
            Assert.Equal(oxygen, Player.breather.m_oxygen);
            Type("key E");
            Seconds(2f);
            Assert.False(Player.IsHidden);
            Assert.True(Player.spriteRenderer.enabled);
            Assert.True(Player.breather.m_oxygen < oxygen);
        }

        [Fact]
        public void TerminalHidesAndShowsThePlayerAndTogglesGhostMode()
        {
            StartNewGame();
            Type("hideplayer");
            // Frames(3) lets the hide and show take effect before checking them. Hiding also
            // blocks the breather.
            Frames(3);
            Assert.True(Player.IsHidden);
            Assert.False(Player.spriteRenderer.enabled);
            Assert.True(Player.breather.m_Blocked);
            Type("showplayer");
            Frames(3);
            Assert.False(Player.IsHidden);
            Assert.True(Player.spriteRenderer.enabled);
            // Each ghost command flips the mode and prints its new value.
            Type("ghost");
            Assert.Contains("Ghost mode = True", Output);
            Type("ghost");
            Assert.Contains("Ghost mode = False", Output);
        }
    }
}
