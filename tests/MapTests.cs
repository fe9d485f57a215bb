/*
 * Checks the map screen through typed commands and keys: which maps are available, where the
 * player's token sits, the door and hatch markers, and the floor selection. OpenMap and Floor pair
 * a key with the wait its animation needs. Part finds an element under MapRoot so a test can check
 * whether it is shown. The selected floor is read from a global that the screen writes as the
 * floor changes.
 */
using Ixralin;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MapTests : GameTest
    {
        const string Root = "[screen] Managers/UI/Map/MapRoot/";

        /// <summary>
        /// An empty path returns MapRoot itself.
        /// </summary>
        static GameObject Part(string path) => UIMap.Instance.transform.Find(path == "" ? "MapRoot" : "MapRoot/" + path).gameObject;
        static int SelectedFloor => GlobalVars.Get<int>("Global.Map.Floor.Selected");

        /// <summary>Opens the map with M and waits out the slide-in and the loading.</summary>
        static void OpenMap()
        {
            Type("key M");
            Seconds(1.5f);
        }

        /// <summary>A floor key, then the time the floor change takes.</summary>
        static void Floor(string key)
        {
            Type("key " + key);
            Seconds(0.6f);
        }

        [Fact]
        public void GetMapMakesMapsAvailableAndMOpensTheMap()
        {
            Type("getmap 2");
            // Before a game starts there is no level to deduce a map or sector from, so getmap
            // fails.
            Assert.Contains("Error: Map/Sector cannot be deduced!", OutputLines);

            StartNewGame();
            Type("getmap 2");
            // Neither command covers floor 1, which the screen opens on, so it shows No map data;
            // floors 2 and 3 show data later in the test.
            Type("getmap 1 3");
            OpenMap();
            Assert.Contains(Root + "SectorValue: Sector 1", OutputLines);
            Assert.Contains(Root + "FloorValue: 1", OutputLines);
            Assert.Contains(Root + "NoData: No map data", OutputLines);
            Type("key X");
            Seconds(0.5f);
            Assert.False(Part("").activeSelf);

            // The level's map terminal makes the current floor available.
            Type("key A 0.4");
            Type("key E");
            ClearOutput();
            OpenMap();
            Assert.Contains(Root + "DataAvailable/CharacterToken: Player", OutputLines);
            Assert.True(Part("DataAvailable").activeSelf);
            // The token sits on the zone's line as far from its reference as the player is from the level's, at a tenth.
            float player_x = Gamekit2D.PlayerCharacter.PlayerInstance.transform.position.x;
            Assert.True(player_x < -0.5f);
            // For example, a player at x -1 puts the token at x -0.1.
            Assert.Equal(0.1 * player_x, Part("DataAvailable/CharacterToken").transform.position.x, 0.01);
            Floor("W");
            Assert.Equal(2, SelectedFloor);
            Assert.True(Part("DataAvailable").activeSelf);
            Floor("W");
            Assert.Equal(3, SelectedFloor);
            Assert.True(Part("DataAvailable").activeSelf);
            // On floor 3 the floor's data shows, but the player's token is hidden.
            Assert.False(Part("DataAvailable/CharacterToken").activeSelf);
            Type("key M");
            Seconds(0.5f);
            Assert.False(Part("").activeSelf);
        }

        [Fact]
        public void DoorAndHatchMarkersFollowTheirGlobals()
        {
            StartNewGame();
            Type("getmap");
            // setgint sets the door's global: state 2 shows the Closed marker, and state 1 shows
            // the Opened marker.
            Type("setgint Door1.State 2");
            // Stores the hatch as opened through its data asset before the map opens.
            Resources.Load<EscotillaData>("Hatches/Hatch1").SaveOpened(true);
            OpenMap();
            Assert.Contains(Root + "DataAvailable/Door1/Closed: Closed", OutputLines);
            Assert.Contains(Root + "DataAvailable/Hatch1/Opened: Opened", OutputLines);

            Type("setgint Door1.State 1");
            // One frame is enough for the marker to follow the changed global while the map is
            // open.
            Frames(1);
            Assert.Contains(Root + "DataAvailable/Door1/Opened: Opened", OutputLines);
            Assert.False(Part("DataAvailable/Door1/Closed").activeSelf);
        }

        [Fact]
        public void TheShownFloorStartsAtThePlayersFloorAndStepsWithinTheRange()
        {
            StartNewGame();
            OpenMap();
            // The screen opens on the player's floor, 1.
            Assert.Equal(1, SelectedFloor);
            Floor("S");
            Assert.Equal(0, SelectedFloor);
            Floor("S");
            // Floor 0 is the lowest, so a second S stays there; four W from 0 stop at 3.
            Assert.Equal(0, SelectedFloor);
            for (int i = 0; i < 4; i++) Floor("W");
            Assert.Equal(3, SelectedFloor);
            Type("key M");
            Seconds(0.5f);
            OpenMap();
            // Reopening goes back to the player's floor instead of keeping 3.
            Assert.Equal(1, SelectedFloor);
        }
    }
}
