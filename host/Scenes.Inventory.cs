// The inventory screen of the first scene.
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
        static void BuildInventoryUI(Transform ui)
        {
            var inventory = Add<InventoryUI>(Obj("Inventory", ui));
            var box = Obj("ItemBox", null, false);
            Object.DontDestroyOnLoad(box);
            inventory.m_PrefabItemBox = Add<InventoryItemBox>(box);
        }
    }
}
