// The player with its components and state behaviours, and the world objects it picks up, hides in and recharges from.
using System.Collections.Generic;
using Gamekit2D;
using Ixralin;
using Ixralin.Commands;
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

        /// <summary>The usable thing's prompt with its translated label, "E: use".</summary>
        static Interactable Labelled(Interactable usable)
        {
            usable.prompt_.AddComponent<TextMeshProUGUI>();
            usable.prompt_.AddComponent<TextMeshProIdiomatic>().IdiomaticText.key = "Input.Btn.Interact";
            return usable;
        }

        /// <summary>A translated hint shown for two seconds, as a designer wires one from a sequence.</summary>
        static CmdDefinition Hint(Transform parent, string name, string key)
        {
            var sequence = Cmd<CmdSequence>(parent, name);
            Set(sequence.gameObject.AddComponent<CmdShowHelp>(), "text", new CmdStringParam("Text", key));
            sequence.gameObject.AddComponent<CmdDelay>().delayTime.Set(2f);
            sequence.gameObject.AddComponent<CmdHideHelp>();
            return sequence;
        }

        static void BuildItem(Transform parent, string key, float x)
        {
            var go = Obj("Item " + key, parent);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var item = go.AddComponent<InventoryItem>();
            item.inventoryKey = key;
            item.disableOnCatch = true;
            Labelled(Usable(go, 1f)).on_interact_.AddListener(item.Catch);
        }

        static void BuildPlayer(Transform parent)
        {
            var player = Obj("Player", parent);
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            // A dynamic body, so that walls stop it; walking to a spot stops at a wall too.
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<CapsuleCollider2D>().size = new Vector2(1f, 2f);
            player.AddComponent<SideCollisionChecker>().m_BlockingLayers = LayerMask.GetMask("Platform");
            player.AddComponent<PlayerInput>();
            var inventory = player.AddComponent<InventoryController>();
            var character = Add<PlayerCharacter>(player);
            character.maxSpeed = 3f;
            character.ev_player_aim_ = Asset<Ixralin.Events.AssetBasicEvent>("Events/PlayerAim");
            character.ev_player_unaim_ = Asset<Ixralin.Events.AssetBasicEvent>("Events/PlayerUnaim");
            character.ConsumeEnergySpeedWithGas = 2f;
            character.ConsumeEnergySpeedWithInvisibility = 1f;
            // Each persister on its own child: its hierarchy path is its save key.
            character.breather = Obj("Breather", player.transform).AddComponent<Breather>();
            character.energy = Obj("Energy", player.transform).AddComponent<Energy>();
            character.stress = Obj("Stress", player.transform).AddComponent<Stress>();
            character.stress.breather = character.breather;
            var light = Add<ChestLight>(Obj("ChestLight", player.transform));
            Set(light, "m_Energy", character.energy);
            character.chestLight = light;
            character.cmd_gas_fail_ = Hint(player.transform, "NoEnergy", "Tuto.NoEnergy");
            // The bubbles of its gas: playing while it is about, as dense as the gas it gives.
            var bubbles = Obj("Bubbles", player.transform);
            bubbles.AddComponent<ParticleSystem>();
            bubbles.AddComponent<BubblePressureController>();
            bubbles.AddComponent<BubblePressure>().particle = bubbles.GetComponent<ParticleSystem>();
            foreach (var name in new[] { "MinStress", "WarningStress", "MaxStress", "CapturedDrowningFactor" })
                Set(character, name, Asset<AssetFloat>("Stats/" + name));
            character.stress.MinStress = character.MinStress;
            character.stress.MaxStress = character.MaxStress;
            // The items it holds turn with it.
            Set(inventory, "SpawnItemsTransform", character.flippeables);
            // The sonar's range: a trigger that meets the enemies' layer only.
            var sonar = Obj("Sonar", player.transform).AddComponent<BoxCollider2D>();
            sonar.isTrigger = true;
            sonar.size = new Vector2(12f, 2f);
            sonar.excludeLayers = ~LayerMask.GetMask("Enemy");
            character.sonar = sonar.gameObject.AddComponent<Sonar>();

            var animator = player.GetComponent<Animator>();
            AddPlayerStates(animator);
            AddCaptureStates(animator);
            ConfigurePlayerStats(player);
        }

        static T Behaviour<T>() where T : StateMachineBehaviour => ScriptableObject.CreateInstance<T>();

        /// <summary>The player's states as its controller asset holds them, on PlayerAnimController's parameters:
        /// walking, gas, crouching and standing up; holding the arm up while the inventory or the map is open, and
        /// lowering it; raising the weapon, aiming, shooting and reloading; a scripted custom animation with its
        /// closing part (CustomAnimationPreset's parameters); death.</summary>
        static void AddPlayerStates(Animator animator)
        {
            animator.AddState("Locomotion", Behaviour<LocomotionSMB>());
            animator.AddState("Gas", Behaviour<GasLocomotionSMB>());
            animator.AddState("Crouch", Behaviour<LocomotionSMB>());
            animator.AddState("StandingUp", 0.3f, Behaviour<StandingUpSMB>());
            animator.AddState("PrepareAim", 0.2f, Behaviour<PrepareAimSMB>());
            animator.AddState("Aiming", Behaviour<AimingSMB>());
            animator.AddState("Shooting", 0.3f);
            animator.AddState("Reloading", 1f, Behaviour<ReloadingSMB>());
            animator.AddState("Arm");
            animator.AddState("ArmDown", 0.2f);
            animator.AddState("Custom", Behaviour<CustomSMB>());
            animator.AddState("CustomPost", 0.5f, Behaviour<CustomPostSMB>());
            animator.AddState("Dead");

            System.Func<Animator, bool> gas = a => a.GetFloat("Gas") > 0f, crouch = a => a.GetBool("Crouch"), aim = a => a.GetBool("Aim");
            animator.AddTransition(null, "Dead", a => a.GetBool("Dead"));
            animator.AddTransition("Locomotion", "Arm", a => a.GetBool("Arm"));
            animator.AddTransition("Arm", "ArmDown", a => !a.GetBool("Arm"));
            animator.AddTransition("ArmDown", "Locomotion", null, 0.2f);
            animator.AddTransition("Locomotion", "Custom", a => a.GetBool("CustomStart"));
            animator.AddTransition("Custom", "CustomPost", a => a.GetBool("CustomPost") && !a.GetBool("CustomKeep"), 1f);
            animator.AddTransition("Custom", "Locomotion", a => !a.GetBool("CustomPost") && !a.GetBool("CustomKeep"), 1f);
            animator.AddTransition("Custom", "CustomPost", a => a.GetBool("CustomEnd") && a.GetBool("CustomPost"));
            animator.AddTransition("Custom", "Locomotion", a => a.GetBool("CustomEnd"));
            animator.AddTransition("CustomPost", "Locomotion", null, 0.5f);
            animator.AddTransition("Locomotion", "Gas", gas);
            animator.AddTransition("Crouch", "Gas", gas);
            animator.AddTransition("Gas", "Locomotion", a => !gas(a));
            animator.AddTransition("Locomotion", "Crouch", crouch);
            animator.AddTransition("Crouch", "StandingUp", a => !crouch(a));
            animator.AddTransition("StandingUp", "Locomotion", null, 0.3f);
            animator.AddTransition("Locomotion", "PrepareAim", aim);
            animator.AddTransition("PrepareAim", "Locomotion", a => !aim(a));
            animator.AddTransition("PrepareAim", "Aiming", aim, 0.2f);
            animator.AddTransition("Aiming", "Locomotion", a => !aim(a));
            animator.AddTransition("Aiming", "Shooting", a => a.GetBool("Shot"));
            animator.AddTransition("Aiming", "Reloading", a => a.GetBool("Reload"));
            animator.AddTransition("Shooting", "Aiming", null, 0.3f);
            animator.AddTransition("Reloading", "Aiming", null, 1f);
        }

        static void BuildEnergyBox(Transform level, float x)
        {
            var go = Obj("EnergyBox", level);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var box = go.AddComponent<EnergyBox>();
            Set(box, "max_reserve_", 30f);
            Set(box, "reserve_", 30f);
            Set(box, "speed_charge_", 10f);
            var empty = Hint(go.transform, "Empty", "Msg.EnergyBox.Empty");
            Set(box, "on_interact_empty_", empty);
            Set(box, "on_finish_reserve_finished_", empty);
            // Its bar: a sliced sprite as tall as the share of the reserve left, red under a quarter.
            go.AddComponent<SpriteRenderer>().drawMode = SpriteDrawMode.Sliced;
            Set(go.AddComponent<EnergyBarDisplay>(), "value_colors_", new List<EnergyBarDisplay.ColorValue>
                { new EnergyBarDisplay.ColorValue { color = Color.green }, new EnergyBarDisplay.ColorValue { value = 0.25f, color = Color.red } });
            var usable = Labelled(Usable(go, 1f));
            usable.on_interact_.AddListener(box.Interact);
            usable.on_interact_.AddListener(box.StartCharge);
        }
    }
}
