// The player's HUD in the first scene.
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
        static void BuildHud(Transform ui)
        {
            var hud = Obj("HUD", ui);
            hud.AddComponent<Animator>();
            var player_hud = Add<PlayerHud>(hud);
            player_hud.MinStress = Asset<AssetFloat>("Stats/MinStress");
            player_hud.MaxStress = Asset<AssetFloat>("Stats/MaxStress");
        }
    }
}
