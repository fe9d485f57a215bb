// The player with its components and state behaviours, and the world objects it picks up, hides in and recharges from.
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
        /// <summary>A trigger box that the player's body enters, with the component the player uses.</summary>
        static Interactable Usable(GameObject go, float width)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(width, 2f);
            return Add<Interactable>(go);
        }

        static void BuildItem(Transform parent, string key, float x)
        {
            var go = Obj("Item " + key, parent);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var item = go.AddComponent<InventoryItem>();
            item.inventoryKey = key;
            Usable(go, 1f).on_interact_.AddListener(item.Catch);
        }

        static void BuildPlayer(Transform parent)
        {
            var player = Obj("Player", parent);
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>().isKinematic = true;
            player.AddComponent<CapsuleCollider2D>().size = new Vector2(1f, 2f);
            player.AddComponent<PlayerInput>();
            var inventory = player.AddComponent<InventoryController>();
            var character = Add<PlayerCharacter>(player);
            var body = character.spriteRenderer.gameObject;
            character.breather = player.AddComponent<Breather>();
            character.energy = player.AddComponent<Energy>();
            character.stress = player.AddComponent<Stress>();
            character.stress.breather = character.breather;
            var light = Add<ChestLight>(player);
            Set(light, "m_Energy", character.energy);
            character.chestLight = light;
            foreach (var name in new[] { "MinStress", "WarningStress", "MaxStress", "CapturedDrowningFactor" })
                Set(character, name, Asset<AssetFloat>("Stats/" + name));
            character.stress.MinStress = character.MinStress;
            character.stress.MaxStress = character.MaxStress;
            Set(inventory, "SpawnItemsTransform", player.transform);

            var animator = player.GetComponent<Animator>();
            animator.AddState("Locomotion", ScriptableObject.CreateInstance<LocomotionSMB>());
            AddCaptureStates(animator);
            ConfigurePlayerStats(player);
        }

        static void BuildEnergyBox(Transform level, float x)
        {
        }
    }
}
