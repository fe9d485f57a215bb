// The player's HUD in the first scene, the settings of the player's oxygen, energy and stress, and the level's
// hiding place.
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

        /// <summary>The player's Breather, Energy and Stress settings, as the player prefab holds them.</summary>
        static void ConfigurePlayerStats(GameObject player)
        {
        }

        static void BuildHidingPlace(Transform level, float x)
        {
        }
    }
}
