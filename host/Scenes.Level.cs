// The level that starting a game leads to: the player with its state behaviours, the spawn points, the object
// tagged "Level", the world objects the player uses, and the walls at its ends.
using Gamekit2D;
using Ixralin;
using Ixralin.Commands;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildLevel()
        {
            var level = LevelRoot("Level", 1, 20f);
            Destination(level.transform, SceneTransitionDestination.DestinationTag.A, 0f);
            Destination(level.transform, SceneTransitionDestination.DestinationTag.B, 10f);

            BuildPlayer(level.transform);
            BuildItem(level.transform, "O2Pack", 3f);
            BuildHidingPlace(level.transform, 6f);
            BuildEnergyBox(level.transform, 9f);
            BuildDoor(level.transform, 12f);
            BuildDoorPassage(level.transform);
            BuildHatch(level.transform, 16f);
            BuildScript(level.transform, -4f);
            BuildEnemy(level.transform, -12f);
            BuildMapTerminal(level.transform, -1.5f);
            BuildPresentation(level.transform);
            BuildWorkshop(level.transform, 7.5f);
            BuildSavePoint(level.transform, 10.5f);
            Wall(level.transform, "Wall Left", -33f);
            Wall(level.transform, "Wall Right", 21f);
            level.SetActive(true);
        }

        /// <summary>A level's root, tagged "Level": its sector and floor with its ends, and a preloader whose load runs the
        /// scene controller's default transition as the level's own.</summary>
        static GameObject LevelRoot(string name, int floor, float half_width)
        {
            var level = Obj(name, null, false);
            level.tag = "Level";
            var data = Add<LevelData>(level);
            data.sector = 1;
            data.floor = floor;
            data.Left.localPosition = new Vector3(-half_width, 0, 0);
            data.Right.localPosition = new Vector3(half_width, 0, 0);
            level.AddComponent<LevelConfig>();
            var preloader = level.AddComponent<ScenePreloader>();
            preloader.m_UseDefaultLoad = false;
            preloader.m_OnCustomLoad = Cmd<CmdTransitionDefault>(level.transform, "CustomLoad");
            return level;
        }

        /// <summary>A solid wall on the Platform layer: it stops the player and splits the level's sections.</summary>
        static void Wall(Transform parent, string name, float x)
        {
            var go = Obj(name, parent);
            go.transform.localPosition = new Vector3(x, 0, 0);
            go.layer = LayerMask.NameToLayer("Platform");
            go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 4f);
        }

        static void Destination(Transform parent, SceneTransitionDestination.DestinationTag tag, float x)
        {
            var go = Obj("Destination " + tag, parent);
            go.transform.localPosition = new Vector3(x, 0, 0);
            go.AddComponent<SceneTransitionDestination>().transitionDestinationTag = tag;
        }

        /// <summary>The save point, used with E: it writes slot 1 with its own destination, G, where a continue
        /// resumes.</summary>
        static void BuildSavePoint(Transform level, float x)
        {
            Destination(level, SceneTransitionDestination.DestinationTag.G, x);
            var go = Obj("SavePoint", level);
            go.transform.localPosition = new Vector3(x, 0, 0);
            Labelled(Usable(go, 1f)).on_interact_.AddListener(go.AddComponent<GameSaver>().SaveGame);
        }

    }
}
