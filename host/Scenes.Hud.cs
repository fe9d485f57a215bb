// The player's HUD in the first scene, the settings of the player's oxygen, energy and stress, the game-over screen,
// and the level's hiding place.
using Gamekit2D;
using Ixralin;
using Ixralin.Commands;
using Ixralin.Events;
using UnityEngine;
using UnityEngine.EventSystems;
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
            var player_hud = hud.AddComponent<PlayerHud>();
            player_hud.MinStress = Asset<AssetFloat>("Stats/MinStress");
            player_hud.MaxStress = Asset<AssetFloat>("Stats/MaxStress");
            // The readouts and warnings sit under HudBase, which SetVisible shows and hides.
            var hud_base = Obj("HudBase", hud.transform);
            player_hud.HudBase = hud_base;
            player_hud.OxygenText = Obj("OxygenText", hud_base.transform).AddComponent<TextMeshProUGUI>();
            player_hud.EnergyText = Obj("EnergyText", hud_base.transform).AddComponent<TextMeshProUGUI>();
            Engine.Blanks(player_hud);
            var low_o2 = HiddenText(hud_base.transform, "LowOxygen", "Low oxygen");
            var low_energy = HiddenText(hud_base.transform, "LowEnergy", "Low energy");
            var stress_warning = HiddenText(hud_base.transform, "StressRising", "Stress rising");
            var stress_danger = HiddenText(hud_base.transform, "StressCritical", "Stress critical");

            // The threshold commands show or hide the warnings.
            var cmds = Obj("Commands", hud.transform).transform;
            Set(player_hud, "on_oxygen_low_", SetActiveCmd(Obj("OxygenLow", cmds), low_o2, true));
            Set(player_hud, "on_oxygen_normal_", SetActiveCmd(Obj("OxygenNormal", cmds), low_o2, false));
            Set(player_hud, "on_energy_low_", SetActiveCmd(Obj("EnergyLow", cmds), low_energy, true));
            Set(player_hud, "on_energy_normal_", SetActiveCmd(Obj("EnergyNormal", cmds), low_energy, false));
            var both = Obj("EnergyAndOxygenLow", cmds);
            SetActiveCmd(both, low_o2, true);
            SetActiveCmd(both, low_energy, true);
            Set(player_hud, "on_energy_and_o2_low_", both.AddComponent<CmdParallel>());
            // Stress past the warning shows the first sign, past the danger the second instead; below both, neither.
            foreach (var (level, warning, danger) in new[] { ("normal", false, false), ("warning", true, false), ("danger", false, true) })
            {
                var go = Obj("Stress_" + level, cmds);
                SetActiveCmd(go, stress_warning, warning);
                SetActiveCmd(go, stress_danger, danger);
                Set(player_hud, "on_stress_" + level + "_", go.AddComponent<CmdParallel>());
            }
        }

        /// <summary>A text on its own object, hidden until a command shows it.</summary>
        static GameObject HiddenText(Transform parent, string name, string text)
        {
            var go = Obj(name, parent, false);
            go.AddComponent<TextMeshProUGUI>().text = text;
            return go;
        }

        static CmdSetActive SetActiveCmd(GameObject go, GameObject target, bool active)
        {
            var cmd = go.AddComponent<CmdSetActive>();
            cmd.target = new CmdGObjectParam("Target", target);
            cmd.set = active ? CmdSetActive.Active.Actived : CmdSetActive.Active.Deactived;
            return cmd;
        }

        /// <summary>The player's death shows the game-over screen with Continue selected: Continue goes back to the
        /// last save, Restart begins a new game at the level's start.</summary>
        static void BuildGameOver(Transform ui, GameOver game_over)
        {
            var screen = HiddenText(ui, "GameOver", "Game over");
            var cont = MenuButton(screen.transform, "Continue", "Continue");
            cont.onClick.AddListener(screen.AddComponent<PersistenceDataWrapper>().ContinueGame);
            var restart = MenuButton(screen.transform, "Restart", "Restart");
            var cmd = Add<CmdRestartApplication>(restart.gameObject);
            Set(cmd, "destination", Asset<SceneDestinationPreset>("Destinations/LevelStart"));
            restart.onClick.AddListener(cmd.Invoke);
            game_over.on_player_died_.AddListener(() => screen.SetActive(true));
            game_over.on_player_died_.AddListener(() => EventSystem.current.SetSelectedGameObject(cont.gameObject));
        }

        /// <summary>The player's Breather, Energy and Stress settings, as the player prefab holds them.</summary>
        static void ConfigurePlayerStats(GameObject player)
        {
            var character = player.GetComponent<PlayerCharacter>();
            character.breather.OnOxygenEmpty.AddListener(character.OnDie);
            character.ev_player_dies_ = Asset<AssetBasicEvent>("Events/PlayerDies");
            character.ev_player_warning_ = Asset<AssetBasicEvent>("Events/PlayerWarning");
            character.ev_player_alert_ = Asset<AssetBasicEvent>("Events/PlayerAlert");
            character.ev_player_calm_ = Asset<AssetBasicEvent>("Events/PlayerCalm");
            // Plain readouts of the raw stress and oxygen over the player, which their change events feed.
            var readouts = Obj("Readouts", player.transform).transform;
            var stress = Obj("Stress", readouts);
            stress.AddComponent<Text>();
            character.stress.OnStressChanged.AddListener(stress.AddComponent<StressUI>().OnStressChanged);
            var oxygen = Obj("Oxygen", readouts);
            oxygen.AddComponent<Text>();
            character.breather.OnOxygenChanged.AddListener(oxygen.AddComponent<OxygenUI>().OnOxygenChanged);
        }

        static void BuildHidingPlace(Transform level, float x)
        {
            var go = Obj("HidingPlace", level);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var place = go.AddComponent<HidingPlace>();
            Labelled(Usable(go, 1f)).on_interact_.AddListener(place.Hide);
            BuildLockerDoor(go, place);
        }

        /// <summary>The hiding place is a locker whose door, drawn on the locker's layer, swings open as the player goes
        /// in or comes out and shut behind them (its controller shows the open door by the bool "Open"); one reaction
        /// list opens it, one shuts it, each shared by two of the place's events. Inside, the view darkens.</summary>
        static void BuildLockerDoor(GameObject locker, HidingPlace place)
        {
            locker.AddComponent<SpriteRenderer>().sortingLayerName = "Props";
            var door = Obj("Door", locker.transform, false);
            door.AddComponent<SpriteRenderer>();
            door.AddComponent<OrderLayerInheritance>();
            var animator = door.AddComponent<Animator>();
            var open = ScriptableObject.CreateInstance<HatchPanels>();
            open.panels_ = new[] { WorldSign(door.transform, "Open", "DOOR OPEN", false) };
            animator.AddState("Shut");
            animator.AddState("Open", open);
            animator.AddTransition("Shut", "Open", a => a.GetBool("Open"));
            animator.AddTransition("Open", "Shut", a => !a.GetBool("Open"));
            var door_anim = door.AddComponent<AnimatorExtension>();
            var swing = door.AddComponent<TransformModifier>();

            var opens = Obj("OpenDoor", locker.transform).AddComponent<UnityEventInvoker>();
            opens.unnamedEvent.AddListener(() => door_anim.SetBoolTrue("Open"));
            opens.unnamedEvent.AddListener(swing.FlipX);
            var shuts = Obj("ShutDoor", locker.transform).AddComponent<UnityEventInvoker>();
            shuts.unnamedEvent.AddListener(() => door_anim.SetBoolFalse("Open"));
            shuts.unnamedEvent.AddListener(swing.FlipX);
            place.OnPreHide.AddListener(opens.Invoke);
            place.OnPreShowUp.AddListener(opens.Invoke);
            place.OnHidden.AddListener(shuts.Invoke);
            place.OnShowUp.AddListener(shuts.Invoke);

            var darkness = Obj("Darkness", locker.transform).AddComponent<UnityEngine.UI.Image>();
            darkness.color = new Color(0, 0, 0, 0);
            var dim = darkness.gameObject.AddComponent<ImageExtension>();
            place.OnHidden.AddListener(() => dim.SetAlpha255(200));
            place.OnPreShowUp.AddListener(() => dim.SetAlpha(0));
            door.SetActive(true);
        }
    }
}
