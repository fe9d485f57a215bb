// The level's enemy.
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
        static void BuildEnemy(Transform level, float x)
        {
        }

        /// <summary>The states of the player's animator that a capture goes through.</summary>
        static void AddCaptureStates(Animator animator)
        {
        }
    }
}
