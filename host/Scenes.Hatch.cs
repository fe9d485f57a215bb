// The hatch terminal of the first scene and the level's hatch with its mini-game.
using Gamekit2D;
using Ixralin;
using Ixralin.Inventory;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildHatchUI(Transform ui)
        {
            Add<EscotillaUI>(Obj("Hatch", ui));
        }

        static void BuildHatch(Transform level, float x)
        {
        }
    }
}
