// The map screen of the first scene.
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
        static void BuildMapUI(Transform ui)
        {
            Add<UIMap>(Obj("Map", ui));
        }
    }
}
