// The small level below the hatch: the hatch's other end, crossed back up, whose passage lets through the teuthids
// that travel down and whose spawner sends them in; the player, its spawn point, the object tagged "Level" and the
// walls at its ends.
using Gamekit2D;
using Ixralin;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildLower()
        {
            var level = LevelRoot("Lower", 2, 10f);

            BuildPlayer(level.transform);
            BuildCameraFollow(level.transform);
            BuildSections(level.transform);
            BuildHatch(level.transform, -2f);
            level.transform.Find("Hatch").GetComponent<Escotilla>().destination_ = EscotillaData.DestinationType.Up;
            BuildHatchPassage(level.transform, false);
            // Arriving from above, the player comes out of the hatch.
            Destination(level.transform, SceneTransitionDestination.DestinationTag.A, 0f);
            Wall(level.transform, "Wall Left", -11f);
            Wall(level.transform, "Wall Right", 11f);
            level.SetActive(true);
        }
    }
}
