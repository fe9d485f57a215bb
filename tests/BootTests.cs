/*
 * Checks booting and the terminal: the menu's screen lines before any game starts, and inventory
 * after adding items. It covers how the terminal treats unknown names, wrong argument counts and
 * letter case. It also checks a scene transition that places the player at a tagged destination
 * and raises PersistentDataManager.OnLoadedScene.
 */
using System;
using Gamekit2D;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void NewGameFromTheMenuThenTerminalLines()
        {
            // The menu's labels are already printed to Output as [screen] lines before a new game
            // is started.
            Assert.Contains("[screen] Managers/UI/DevelopmentBuild: Development Build", Output);
            Assert.Contains("[screen] Menu/Continue/Label: New game", Output);
            StartNewGame();
            Type("add O2Pack 2");
            Type("inventory");
            Assert.Contains("O2Pack: x2", Output);
        }

        [Fact]
        public void TerminalRefusesUnknownCommandsAndWrongArgumentCounts()
        {
            Type("nosuchcommand");
            Assert.Contains("Error: Command NOSUCHCOMMAND could not be found", Output);
            Type("speed 1 2");
            Assert.Contains("Error: Command SPEED expects exactly 1 argument(s), got 2. Help: Set Time Scale", Output);
            // Command names match whatever their case, so the upper-case SPEED sets
            // Time.timeScale.
            Type("SPEED 0.5");
            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void TransitionPlacesThePlayerAtTheTaggedDestinationAndLoadsThePersisters()
        {
            StartNewGame();
            bool loaded = false;
            Action on_loaded = () => loaded = true;
            PersistentDataManager.OnLoadedScene += on_loaded;
            SceneController.TransitionToScene(Host.Scenes.Level, SceneTransitionDestination.DestinationTag.B, true);
            Seconds(1f);
            // The handler is removed before the asserts, so a failing check does not leave it
            // attached to the static event.
            PersistentDataManager.OnLoadedScene -= on_loaded;
            Assert.True(loaded);
            // The player's x is compared to 3 decimal places against the B destination this level
            // puts at 10.
            Assert.Equal(10f, PlayerCharacter.PlayerInstance.transform.position.x, 3);
        }
    }
}
