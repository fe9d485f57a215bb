// The code panel of the first scene, the level's doors and the level's scripted sequence.
using System;
using System.Collections.Generic;
using Ixralin;
using Ixralin.Commands;
using Ixralin.UICodePanelInternal;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The keypad (rows of buttons; one without a label deletes), its four display digits, and the
        /// panel's controller: the Show trigger shows the keypad, Hide hides it.</summary>
        static void BuildCodePanelUI(Transform ui)
        {
            var go = Obj("CodePanel", ui, false);
            var root = Obj("Keypad", go.transform, false);
            var rows = Obj("Buttons", root.transform);
            foreach (var row_keys in new[] { "123", "456", "789", "-0" })
            {
                var row = Obj("Row" + row_keys, rows.transform);
                foreach (char key in row_keys)
                {
                    var button = Obj(key == '-' ? "Delete" : "Key" + key, row.transform);
                    button.AddComponent<Animator>();
                    if (key != '-') Obj("Label", button.transform).AddComponent<TextMeshProUGUI>().text = key.ToString();
                }
            }
            Set(go.AddComponent<ButtonGrid>(), "buttons_grid_parent_", rows);
            var display = go.AddComponent<Display>();
            display.DisplayDigitsParent = Obj("Display", go.transform).transform;
            for (int i = 0; i < 4; i++)
                Obj("Label", Obj("Digit" + i, display.DisplayDigitsParent).AddComponent<DisplayDigit>().transform).AddComponent<TextMeshProUGUI>();

            var panel = go.AddComponent<UICodePanel>();
            var shown = ScriptableObject.CreateInstance<HatchPanels>();
            shown.panels_ = new[] { root };
            var animator = go.GetComponent<Animator>();
            animator.AddState("Hidden");
            animator.AddState("Shown", shown);
            animator.AddTransition(null, "Shown", a => a.GetBool("Show"));
            animator.AddTransition(null, "Hidden", a => a.GetBool("Hide"));

            // While the panel reads, the player's input is blocked; the panel takes input once the show animation
            // ends (unscaled: the panel pauses the game). Every end of a read plays the hide animation.
            var commands = Obj("Commands", go.transform).transform;
            var show = Cmd<CmdSequence>(commands, "Show");
            show.gameObject.AddComponent<CmdBlockPlayer>();
            var delay = show.gameObject.AddComponent<CmdDelay>();
            delay.delayTime.Set(0.3f);
            delay.unscaled = true;
            Set(panel, "on_show_panel", show);
            var hide = Cmd<CmdSequence>(commands, "Hide");
            EventCmd(hide.gameObject, panel.AnimHide);
            hide.gameObject.AddComponent<CmdUnblockPlayer>();
            foreach (var field in new[] { "on_cancel", "on_code_ok", "on_code_ko" }) Set(panel, field, hide);
            go.SetActive(true);
        }

        /// <summary>Door1 opens with the code of Doors/DoorCode, Door2 with the key Key1 (used up). Each says
        /// what happens in the dialogue box; Door1's sign shows its state as kept in the global "Door1.State".</summary>
        static void BuildDoor(Transform level, float x)
        {
            var door1 = NewDoor(level, "Door1", x);
            door1.CodeAsset = Asset<DoorCodeAsset>("Doors/DoorCode");
            door1.OnUnlockedByCode = DialogCmd(door1.transform, "OnUnlockedByCode", "Dialog.Door.Unlocked");
            door1.OnWrongCode = DialogCmd(door1.transform, "OnWrongCode", "Dialog.Door.WrongCode");
            door1.OnCancelledCode = DialogCmd(door1.transform, "OnCancelledCode", "Dialog.Door.Locked");

            var sign = Obj("Sign", door1.transform);
            sign.AddComponent<ObjectSwitcher>().checkOnUpdate = true;
            Obj("Locked", sign.transform).AddComponent<TextMeshPro>().text = "LOCKED";
            var open = Obj("Open", sign.transform);
            open.AddComponent<TextMeshPro>().text = "OPEN";
            open.AddComponent<SwitchCondition>().m_Conditions = new List<Condition> { GlobalIntIs("Door1.State", 1) };

            var door2 = NewDoor(level, "Door2", x + 2f);
            door2.RequiredItem = "Key1";
            door2.ConsumeItem = true;
            // The unlock message comes from the door in the command's context: "Dialog.Door.UnlockByItem$<item>".
            var unlocked = Cmd<CmdShowDialog>(door2.transform, "OnUnlockedByItem");
            unlocked.phraseKey.type = CmdParamType.ContextVar;
            unlocked.phraseKey.varName = "Message";
            door2.OnUnlockedByItem = unlocked;
            door2.OnClosed = DialogCmd(door2.transform, "OnClosed", "Dialog.Door.Locked");

            door1.gameObject.SetActive(true);
            door2.gameObject.SetActive(true);
        }

        /// <summary>A closed door the player uses; using it once open says so.</summary>
        static Door NewDoor(Transform level, string name, float x)
        {
            var go = Obj(name, level, false);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var door = go.AddComponent<Door>();
            door.DoorName = name;
            door.FirstDoorState = Door.eInternalDoorState.Closed;
            door.OnOpened = DialogCmd(go.transform, "OnOpened", "Dialog.Door.Open");
            Labelled(Usable(go, 1f)).on_interact_.AddListener(door.Invoke);
            return door;
        }

        /// <summary>The level's script. On loading: start the play-time counter on a new game's first visit, count the
        /// visit, show the HUD and let the player's stats run, wait, show the light hint, wait for the light, then a hint
        /// that depends on having Key1. The console beside it starts up on its first use; then, the player immune
        /// meanwhile, it reports the time on board and offers the captain's log, which says to keep the lights off and so
        /// switches the chest light off. The player's capture or death closes the inventory, map and dialogue.</summary>
        static void BuildScript(Transform level, float x)
        {
            var script = Obj("Script", level, false);
            script.transform.localPosition = new Vector3(x, 0, 0);
            var timer = script.AddComponent<TimeCounter>();

            var intro = Cmd<CmdSequence>(script.transform, "Intro");
            var first_visit = intro.gameObject.AddComponent<CmdBranch>();
            Set(first_visit, "m_Condition", GlobalIntIs("Level.Visits", 0));
            Set(first_visit, "m_OnTrue", new CmdCommandParam("On True", EventCmd(Obj("NewGame", intro.transform), timer.StartCount)));
            var visits = intro.gameObject.AddComponent<CmdSetGlobalVar>();
            visits.varName.Set("Level.Visits");
            visits.increment = true;
            visits.value = new Ixralin.Utils.TypedObject(typeof(int), 1);
            visits.wait = false;
            // The game starts: the HUD shows, then the player's stats run.
            intro.gameObject.AddComponent<CmdSetHudVisible>();
            intro.gameObject.AddComponent<CmdSetStatsBlocked>().blocked.Set(false);
            intro.gameObject.AddComponent<CmdDelay>().delayTime.Set(1f);
            HelpCmd(intro.gameObject, "Tuto.Light");
            var torch = new GameEvent { name_ = GameEvent.Name.Torch };
            Set(intro.gameObject.AddComponent<CmdWaitEvent>(), "event_", torch);
            var branch = intro.gameObject.AddComponent<CmdBranch>();
            var condition = new Condition();
            SetEnum(condition, "m_Check", "CheckItem");
            Set(condition, "m_ItemKey", "Key1");
            Set(branch, "m_Condition", condition);
            Set(branch, "m_OnTrue", new CmdCommandParam("On True", HelpCmd(Obj("HasKey", intro.transform), "Hint.UseKey")));
            Set(branch, "m_OnFalse", new CmdCommandParam("On False", HelpCmd(Obj("NoKey", intro.transform), "Intro.2")));
            script.AddComponent<OnLoadedScene>().on_loaded_scene_ = intro;

            var console = Obj("Console", script.transform);
            var machine = console.AddComponent<StateEventMachine>();
            machine.overStateBehaviour = StateEventMachine.OverStateBehaviour.StayInLast;
            var start_up = Cmd<CmdSequence>(console.transform, "StartUp");
            HelpCmd(start_up.gameObject, "Hint.ConsoleOn");
            EventCmd(start_up.gameObject, machine.NextState);
            var report = Cmd<CmdSequence>(console.transform, "Report");
            report.gameObject.AddComponent<CmdSetImmunity>();
            EventCmd(report.gameObject, timer.GetElapsed);
            HelpCmd(report.gameObject, "Hint.Time");
            var ask = report.gameObject.AddComponent<CmdShowChoice>();
            ask.phraseKey.Set("Q.Log");
            var read = Cmd<CmdSequence>(report.transform, "ReadLog");
            read.gameObject.AddComponent<CmdHideHelp>();
            read.gameObject.AddComponent<CmdShowNote>().noteContent.Set("ItemNote2.Content");
            Set(read.gameObject.AddComponent<CmdTorch>(), "on_", false);
            ask.onFirstOption.Set(read);
            ask.onSecondOption.Set(Cmd<CmdHideHelp>(report.transform, "Close"));
            report.gameObject.AddComponent<CmdSetImmunity>().immunity.Set(false);
            machine.States = new List<StateEventMachine.StateDefinition>
            {
                new StateEventMachine.StateDefinition { stateName = "Off", invokeCommand = start_up },
                new StateEventMachine.StateDefinition { stateName = "On", invokeCommand = report },
            };
            Labelled(Usable(console, 1f)).on_interact_.AddListener(machine.Invoke);

            var close = Cmd<CmdCloseBottomUI>(script.transform, "CloseBottomUI");
            foreach (var name in new[] { "Events/PlayerCaptured", "Events/PlayerDies" })
            {
                var listener = close.gameObject.AddComponent<Ixralin.Events.AssetEventListener>();
                listener.event_ = Asset<Ixralin.Events.AssetBasicEvent>(name);
                listener.cmd_ = close;
            }
            script.SetActive(true);
        }

        // ---- commands as a designer adds them -----------------------------------------------------------
        static CmdShowDialog DialogCmd(Transform parent, string name, string phrase)
        {
            var cmd = Cmd<CmdShowDialog>(parent, name);
            cmd.phraseKey.Set(phrase);
            return cmd;
        }

        static CmdShowHelp HelpCmd(GameObject go, string phrase)
        {
            var cmd = go.AddComponent<CmdShowHelp>();
            Set(cmd, "text", new CmdStringParam("Text", phrase));
            return cmd;
        }

        static CmdUnityEvent EventCmd(GameObject go, UnityAction call)
        {
            var cmd = go.AddComponent<CmdUnityEvent>();
            cmd.unityEvent = new UnityEvent();
            cmd.unityEvent.AddListener(call);
            return cmd;
        }

        static Condition GlobalIntIs(string name, int value)
        {
            var condition = new Condition();
            SetEnum(condition, "m_Check", "GlobalInt");
            Set(condition, "m_VarName", name);
            Set(condition, "m_IntValue", value);
            return condition;
        }

        /// <summary>Sets a serialized enum field whose type the host cannot name, by the value's name.</summary>
        static void SetEnum(object target, string field, string value)
        {
            var f = target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            f.SetValue(target, Enum.Parse(f.FieldType, value));
        }
    }
}
