// The code panel of the first scene, the level's door and the level's scripted sequence.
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
        static void BuildCodePanelUI(Transform ui)
        {
            Add<UICodePanel>(Obj("CodePanel", ui));
        }

        static void BuildDoor(Transform level, float x)
        {
        }

        static void BuildScript(Transform level, float x)
        {
        }
    }
}
