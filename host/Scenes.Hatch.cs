// The hatch terminal of the first scene and the level's hatch with its mini-game.
using System.Collections.Generic;
using Ixralin;
using Ixralin.Commands;
using Ixralin.EscotillaInternal;
using Ixralin.Events;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Stands in for the clips of a state of the hatch UI's controller: its panels are active while it plays.</summary>
        public class HatchPanels : StateMachineBehaviour
        {
            /// <summary>
            /// The objects this state shows and hides. AddHatchPanelState fills it with one or more
            /// panels per state, and each panel's visibility then follows that state alone.
            /// </summary>
            public GameObject[] panels_;

            public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                // Entering shows every panel and exiting hides them all, so a panel is visible
                // exactly while the controller sits in this state. A transition away, such as on
                // Hide, is what takes a menu off screen.
                foreach (var p in panels_) p.SetActive(true);
            }

            public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                foreach (var p in panels_) p.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the object through Obj with the given active flag, then sets the text directly.
        /// Passing false keeps the label hidden until a command activates its object, as the prompt
        /// keys and the far alarm do.
        /// </summary>
        static TextMeshProUGUI HatchLabel(Transform parent, string name, string text, bool active = true)
        {
            var label = Obj(name, parent, active).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        /// <summary>A label showing the phrase of a key, translated when it is first shown.</summary>
        static TextMeshProUGUI HatchPhrase(Transform parent, string name, string key)
        {
            // Starts with empty text. The TextMeshProIdiomatic component added next fills it from
            // the phrase key.
            var label = HatchLabel(parent, name, "");
            label.gameObject.AddComponent<TextMeshProIdiomatic>().IdiomaticText.key = key;
            return label;
        }

        /// <summary>A text in the world, hidden until shown.</summary>
        static GameObject HatchWorldLabel(Transform parent, string name, string text)
        {
            var go = Obj(name, parent, false);
            go.AddComponent<TextMeshPro>().text = text;
            return go;
        }

        static Button HatchButton(Transform parent, string name, string text)
        {
            var go = Obj(name, parent);
            // A null text gives a button with no Label child. The OpenClose button uses this and
            // gets separate Open and Close phrase children instead.
            if (text != null) HatchPhrase(go.transform, "Label", text);
            return go.AddComponent<Button>();
        }

        /// <summary>
        /// Creates a fresh UnityEvent before adding the listener, so callers can add further
        /// listeners to the same event, as the Cancel and OpenClose commands do.
        /// </summary>
        static CmdUnityEvent HatchEventCmd(Transform parent, string name, UnityEngine.Events.UnityAction call)
        {
            var cmd = Cmd<CmdUnityEvent>(parent, name);
            cmd.unityEvent = new UnityEngine.Events.UnityEvent();
            cmd.unityEvent.AddListener(call);
            return cmd;
        }

        static CmdSetActive HatchSetActiveCmd(Transform parent, string name, GameObject target, bool active)
        {
            var cmd = Cmd<CmdSetActive>(parent, name);
            cmd.target = new CmdGObjectParam("target", target);
            cmd.set = active ? CmdSetActive.Active.Actived : CmdSetActive.Active.Deactived;
            return cmd;
        }

        static void BuildHatchUI(Transform ui)
        {
            // Built inactive and only activated at the end, so its components wake after every
            // field below has been set rather than while they are still empty.
            var hatch = Obj("Hatch", ui, false);
            var t = hatch.transform;
            var animator = hatch.AddComponent<Animator>();
            // Serves as a stack of selections: showing a menu pushes its first button, while
            // unlocking, leaving and Open/Close each pop it.
            var selection = hatch.AddComponent<UIEventSystemWrapper>();

            // The menus: the first button is selected when a menu shows, leaving a menu gives the selection back.
            var locked = Obj("Locked", t, false);
            HatchPhrase(locked.transform, "Title", "UI.Hatch.Locked");
            var unlock = HatchButton(locked.transform, "Unlock", "UI.Hatch.Unlock");
            var cancel_locked = HatchButton(locked.transform, "Cancel", "UI.Hatch.Exit");

            var unlocked = Obj("Unlocked", t, false);
            HatchPhrase(unlocked.transform, "Title", "UI.Hatch.Unlocked");
            // Has no label of its own. Its Open and Close phrases are both children and are both
            // handed to EscotillaUI.
            var open_close = HatchButton(unlocked.transform, "OpenClose", null);
            var txt_open = HatchPhrase(open_close.transform, "Open", "UI.Hatch.Open");
            var txt_close = HatchPhrase(open_close.transform, "Close", "UI.Hatch.Close");
            var cancel_unlocked = HatchButton(unlocked.transform, "Cancel", "UI.Hatch.Exit");

            // The mini-game panel: the sequence counter, the timer bar, the tabs and the prompts.
            var game_panel = Obj("MiniGame", t, false);
            var gp = game_panel.transform;
            // Starts empty. EscotillaMiniGame receives it as the count of sequences done, and
            // receives the Needed label as the count required.
            var done = HatchLabel(gp, "Done", "");
            HatchLabel(gp, "Of", "/");
            var needed = HatchLabel(gp, "Needed", "");
            var timer_go = Obj("Timer", gp);
            var bar = Obj("Bar", timer_go.transform).transform;
            var slots = Obj("Slots", gp);
            var tabs_parent = Obj("Tabs", gp);
            // The prompts are found when the hatch's UI wakes, so their parent is active then; the state that
            // shows the mini-game shows them too, and hides them (stopping their polling) when the game ends.
            var buttons_parent = Obj("Prompts", t);
            var commands = Obj("Commands", t).transform;
            // Three of each: a slot, a tab titled "Sequence 1" to "Sequence 3", and a prompt.
            // These match the three input definitions Button1 to Button3 given below.
            for (int i = 1; i <= 3; i++)
            {
                Obj("Slot" + i, slots.transform);
                HatchLabel(tabs_parent.transform, "Tab" + i, "Sequence " + i);
                var button = Add<MiniGameButton>(Obj("Prompt" + i, buttons_parent.transform));
                // The key label starts hidden. Its Appear command activates it and its Clear
                // command deactivates it, so the prompt shows its key only between those two.
                button.textmesh_ = HatchLabel(button.transform, "Key", "", false);
                button.OnAppear = HatchSetActiveCmd(commands, "Appear" + i, button.textmesh_.gameObject, true);
                button.OnClear = HatchSetActiveCmd(commands, "Clear" + i, button.textmesh_.gameObject, false);
            }

            var input = hatch.AddComponent<MiniGameInput>();
            // Set by field name rather than by a public member. The three input assets fill that
            // list in order.
            Set(input, "inputs_", new List<MiniGameInputDefinitionBase>
            {
                Asset<MiniGameInputDefinitionBase>("MiniGames/Inputs/Button1"),
                Asset<MiniGameInputDefinitionBase>("MiniGames/Inputs/Button2"),
                Asset<MiniGameInputDefinitionBase>("MiniGames/Inputs/Button3"),
            });
            // The timer is given the Bar's transform rather than an image.
            hatch.AddComponent<MiniGameTimer>().bar_tmx_ = bar;
            var tabs = hatch.AddComponent<MiniGameTabs>();
            tabs.Template = slots;
            tabs.TabsParent = tabs_parent;
            hatch.AddComponent<MiniGameButtonSequence>().ButtonsParent = buttons_parent;
            var game = hatch.AddComponent<EscotillaMiniGame>();
            game.txt_sequences_ok = done;
            game.txt_needed_sequences = needed;
            // The same lose event is handed to both Cancel buttons below, so losing the mini-game
            // also presses whichever menu's Cancel is shown.
            game.ev_external_lose_ = Asset<AssetEvent>("Events/MiniGameLose");

            var ui_hatch = hatch.AddComponent<EscotillaUI>();
            Set(ui_hatch, "txt_open_", txt_open);
            Set(ui_hatch, "txt_close_", txt_close);
            // When the locked menu shows, Unlock becomes selected; for the unlocked menu it is
            // OpenClose. Unlocking pops that selection again, handing it back before the
            // mini-game.
            Set(ui_hatch, "on_locked_menu_", HatchEventCmd(commands, "LockedMenu", () => selection.PushSelected(unlock.gameObject)));
            Set(ui_hatch, "on_unlocked_menu_", HatchEventCmd(commands, "UnlockedMenu", () => selection.PushSelected(open_close.gameObject)));
            Set(ui_hatch, "on_unlocking_", HatchEventCmd(commands, "Unlocking", selection.PopSelected));

            // Leaving gives the player's input back; through a command, it does so once the press that left is over.
            unlock.onClick.AddListener(ui_hatch.OnPressUnlock);
            // One command both cancels through EscotillaUI and pops the selection. Both Cancel
            // buttons invoke this command rather than calling either method directly.
            var leave = HatchEventCmd(commands, "Cancel", ui_hatch.OnPressCancel);
            leave.unityEvent.AddListener(selection.PopSelected);
            cancel_locked.onClick.AddListener(leave.Invoke);
            cancel_unlocked.onClick.AddListener(leave.Invoke);
            // The cancel key presses a shown menu's Cancel, and so does what loses the mini-game (death, capture).
            foreach (var cancel in new[] { cancel_locked, cancel_unlocked })
            {
                // Each Cancel button can be pressed three ways: a click, the Cancel key, or the
                // lose event.
                cancel.gameObject.AddComponent<UIButtonKeyTrigger>().triggerKey = UIButtonKeyTrigger.eKey.Cancel;
                cancel.gameObject.AddComponent<UIButtonEventTrigger>().event_ = game.ev_external_lose_;
            }
            // Like leaving, Open/Close pops the selection that showing the unlocked menu pushed.
            var open_close_cmd = HatchEventCmd(commands, "OpenClose", ui_hatch.OnPressOpenClose);
            open_close_cmd.unityEvent.AddListener(selection.PopSelected);
            open_close.onClick.AddListener(open_close_cmd.Invoke);

            // The controller: each menu trigger leads to the state that shows its panel; Hide hides them all.
            animator.AddState("Hidden");
            AddHatchPanelState(animator, "LockedMenu", locked);
            AddHatchPanelState(animator, "UnlockedMenu", unlocked);
            // Unlocking shows the mini-game panel and the prompts' parent together, so leaving
            // that state hides both.
            AddHatchPanelState(animator, "Unlocking", game_panel, buttons_parent);
            animator.AddTransition(null, "Hidden", a => a.GetBool("Hide"));

            // Far alarms, kept across loads with the UI.
            var alarms = Add<AlarmEventListener>(Obj("Alarms", ui));
            var far = HatchLabel(alarms.transform, "FarAlarm", "An alarm rings far away", false);
            alarms.cmd_far_alarm_on = HatchSetActiveCmd(alarms.transform, "FarAlarmOn", far.gameObject, true);
            alarms.cmd_far_alarm_off = HatchSetActiveCmd(alarms.transform, "FarAlarmOff", far.gameObject, false);

            hatch.SetActive(true);
        }

        /// <summary>
        /// Each state gets its own HatchPanels instance and is entered through a bool of the same
        /// name. For example, setting the bool "LockedMenu" leads to the LockedMenu state, whose
        /// instance shows the Locked panel.
        /// </summary>
        static void AddHatchPanelState(Animator animator, string name, params GameObject[] panels)
        {
            var show = ScriptableObject.CreateInstance<HatchPanels>();
            show.panels_ = panels;
            animator.AddState(name, show);
            animator.AddTransition(null, name, a => a.GetBool(name));
        }

        static void BuildHatch(Transform level, float x)
        {
            // As with the UI, the hatch stays inactive until it is fully configured and is
            // activated last.
            var go = Obj("Hatch", level, false);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var hatch = go.AddComponent<Escotilla>();
            var alarm = go.AddComponent<Alarm>();
            go.GetComponent<NoiseSource>().preset_ = Asset<NoiseSourcePreset>("Noise/Alarm");
            hatch.escotilla_data_ = Asset<EscotillaData>("Hatches/Hatch1");
            hatch.minigame_profile_ = Asset<MiniGameProfile>("MiniGames/Hatch");

            // The terminal: using it opens the hatch's UI.
            Labelled(Usable(go, 1.5f)).on_interact_.AddListener(hatch.Interact);

            // The hatch itself, beside the terminal: crossed while it is open.
            var cross = Obj("Cross", go.transform);
            // The crossing point sits 2 units to the right of the terminal and has its own use
            // radius of 2.
            cross.transform.localPosition = new Vector3(2f, 0, 0);
            var crossing = Usable(cross, 2f);
            crossing.on_interact_.AddListener(hatch.Cross);
            crossing.prompt_.AddComponent<TextMeshProUGUI>();
            crossing.prompt_.AddComponent<TextMeshProIdiomatic>().IdiomaticText.key = "UI.Hatch.Cross";
            hatch.cross_collider_ = cross.GetComponent<BoxCollider2D>();
            // Starts disabled, so the crossing cannot be used when the level begins. The hatch
            // holds this collider.
            hatch.cross_collider_.enabled = false;
            Engine.Blanks(hatch);

            // Each command runs the hatch's animation methods. Opening and closing each add a
            // second listener, so the door and the panel animate together.
            hatch.on_unlock_ = HatchEventCmd(go.transform, "OnUnlock", hatch.UnlockTerminalAnim);
            hatch.on_open_ = HatchEventCmd(go.transform, "OnOpen", hatch.OpenDoorAnim);
            hatch.on_open_.GetComponent<CmdUnityEvent>().unityEvent.AddListener(hatch.OpenPanelAnim);
            hatch.on_close_ = HatchEventCmd(go.transform, "OnClose", hatch.CloseDoorAnim);
            hatch.on_close_.GetComponent<CmdUnityEvent>().unityEvent.AddListener(hatch.ClosePanelAnim);

            // The alarm light over the terminal.
            var light = HatchWorldLabel(go.transform, "AlarmLight", "ALARM");
            alarm.on_alarm_on_.AddListener(hatch.AlarmOnAnim);
            alarm.on_alarm_on_.AddListener(() => light.SetActive(true));
            alarm.on_alarm_off_.AddListener(hatch.AlarmOffAnim);
            alarm.on_alarm_off_.AddListener(() => light.SetActive(false));

            go.SetActive(true);
        }
    }
}
