// The small level below the hatch: the hatch's other end, crossed back up, whose passage lets through the teuthids
// that travel down and whose spawner sends them in; the player, its spawn point, the object tagged "Level" and the
// walls at its ends.
using Gamekit2D;
using Ixralin;
using Ixralin.Commands;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildLower()
        {
            var level = Obj("Lower", null, false);
            level.tag = "Level";
            var data = Add<LevelData>(level);
            data.sector = 1;
            data.floor = 2;
            data.Left.localPosition = new Vector3(-10, 0, 0);
            data.Right.localPosition = new Vector3(10, 0, 0);
            level.AddComponent<LevelConfig>();
            var preloader = level.AddComponent<ScenePreloader>();
            preloader.m_UseDefaultLoad = false;
            preloader.m_OnCustomLoad = Cmd<CmdTransitionDefault>(level.transform, "CustomLoad");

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
