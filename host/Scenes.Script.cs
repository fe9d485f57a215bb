// The level's workshop: a workbench that powers up once and then runs the workshop's fan, the tutorial its power-up
// starts, and a sign that shows whether an oxygen pack is carried.
using System.Collections.Generic;
using Ixralin;
using Ixralin.Commands;
using AssetBasicEvent = Ixralin.Events.AssetBasicEvent;
using AssetEventListener = Ixralin.Events.AssetEventListener;
using Ixralin.Utils;
using UnityEngine;
using TMPro;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Using the workbench runs its switch, one run at a time, on the workshop's state: cold, it powers up
        /// (at once: local var Power = 1, the lamp, the screens, the fan started through its state machine, a second's
        /// wait), hands out an oxygen pack (the pack's item data as context), says so and raises the asset event
        /// Events/WorkshopPowered; powered (Power = 1), it switches the fan on or off; with switch A set, it says there
        /// is nothing left. The event starts the tutorial, with the teuthids kept away: open the inventory, use the pack,
        /// open the map, then A; its last hint stays until accepted, and its end fills the player's oxygen and lets
        /// teuthids in again.</summary>
        static void BuildWorkshop(Transform level, float x)
        {
            var go = Obj("Workshop", level, false);
            go.transform.localPosition = new Vector3(x, 0, 0);
            // Each persister on its own object: its hierarchy path is its save key.
            go.AddComponent<SwitchState>();
            var locals = Obj("LocalVars", go.transform).AddComponent<LocalVars>();
            var lamp = WorldSign(go.transform, "Lamp", "LAMP ON", false);
            var screens = Obj("Screens", go.transform);
            WorldSign(screens.transform, "Status", "ONLINE", false);
            WorldSign(screens.transform, "Tools", "TOOLS READY", false);
            var fan = BuildFan(go.transform);

            var sign = Obj("O2Sign", go.transform).AddComponent<InventorySwitcher>();
            sign.checkOnUpdate = true;
            sign.itemChoices = new[] { new InventorySwitcher.ItemChoice { item = "O2Pack", objectToActive = WorldSign(sign.transform, "Carried", "O2 PACK CARRIED", false) } };
            sign.defaultChoice = WorldSign(sign.transform, "None", "NO O2 PACK", false);

            var bench = Obj("Bench", go.transform);
            var semaphore = bench.AddComponent<CmdSemaphore>();
            var use = Cmd<CmdSwitch>(bench.transform, "Use");

            var cold = Cmd<CmdSequence>(use.transform, "Cold");
            var power = Cmd<CmdParallel>(cold.transform, "PowerUp");
            var set_power = power.gameObject.AddComponent<CmdSetLocalVar>();
            set_power.localVars = locals;
            set_power.varName.Set("Power");
            set_power.value = new TypedObject(typeof(int), 1);
            power.gameObject.AddComponent<CmdSetActive>().target = new CmdGObjectParam("target", lamp);
            power.gameObject.AddComponent<CmdSetActiveChildren>().target = new CmdGObjectParam("target", screens);
            power.gameObject.AddComponent<CmdInvokeStateMachine>().stateMachine.Set(fan);
            power.gameObject.AddComponent<CmdDelay>().delayTime.Set(1f);
            var give = Cmd<CmdAddItem>(cold.transform, "Give");
            Set(give, "itemName", new CmdStringParam("Item") { type = CmdParamType.ContextVar, varName = "ItemKey" });
            Set(give, "amount", new CmdIntParam("Amount") { type = CmdParamType.ContextVar, varName = "ItemAmount" });
            var pack = give.gameObject.AddComponent<PfItemData>();
            pack.m_ItemKey.m_value = "O2Pack";
            Set(cold.gameObject.AddComponent<CmdCmd>(), "cmd", new CmdCommandParam("command", power));
            var run_give = cold.gameObject.AddComponent<CmdCmd>();
            Set(run_give, "cmd", new CmdCommandParam("command", give));
            Set(run_give, "m_ParamFiller", pack);
            HelpCmd(cold.gameObject, "Workshop.On");
            var powered_event = Asset<AssetBasicEvent>("Events/WorkshopPowered");
            EventCmd(cold.gameObject, powered_event.Notify);

            var powered = Cmd<CmdInvokeStateMachine>(use.transform, "Powered");
            powered.stateMachine.Set(fan);
            var condition = new Condition();
            SetEnum(condition, "m_Check", "LocalInt");
            Set(condition, "m_LocalVars", locals);
            Set(condition, "m_VarName", "Power");
            Set(condition, "m_IntValue", 1);
            powered.gameObject.AddComponent<SwitchCondition>().m_Conditions = new List<Condition> { condition };
            var done = Obj("Done", use.transform);
            HelpCmd(done, "Workshop.Done");
            done.AddComponent<SwitchCheker>()._required = new Switch { A = true };
            Labelled(Usable(bench, 1f)).on_interact_.AddListener(() => use.Invoke(semaphore));

            var tutorial = Cmd<CmdSequence>(go.transform, "Tutorial");
            var steps = tutorial.gameObject;
            steps.AddComponent<CmdSetTeuthidsEnabled>();
            HelpCmd(steps, "Tuto.Inventory");
            WaitEventCmd(steps, GameEvent.Name.Inventory, null);
            HelpCmd(steps, "Tuto.UseO2");
            WaitEventCmd(steps, GameEvent.Name.ItemUse, "O2Pack");
            HelpCmd(steps, "Tuto.Map");
            WaitEventCmd(steps, GameEvent.Name.Map, null);
            steps.AddComponent<CmdSetSwitch>().letter = SwitchEnum.A;
            HelpCmd(steps, "Tuto.Done");
            var accept = new GameEvent { name_ = GameEvent.Name.AssetEvent };
            Set(accept, "event_", Asset<AssetBasicEvent>("Events/HelpAccept"));
            Set(steps.AddComponent<CmdWaitEvent>(), "event_", accept);
            steps.AddComponent<CmdHideHelp>();
            steps.AddComponent<CmdSetOxygen>().oxygen.Set(100f);
            steps.AddComponent<CmdSetTeuthidsEnabled>().teuthids_enabled = true;
            var listener = steps.AddComponent<AssetEventListener>();
            listener.event_ = powered_event;
            listener.cmd_ = tutorial;
            go.SetActive(true);
        }

        /// <summary>The fan: its controller shows the still or the spinning blades by the bool "On"; its state machine
        /// (stopped, running, round again) sets that bool and moves on.</summary>
        static StateEventMachine BuildFan(Transform parent)
        {
            var fan = Obj("Fan", parent);
            var animator = fan.AddComponent<Animator>();
            foreach (var state in new[] { "Still", "Spinning" })
            {
                var panels = ScriptableObject.CreateInstance<HatchPanels>();
                panels.panels_ = new[] { WorldSign(fan.transform, state, state == "Still" ? "FAN STILL" : "FAN SPINNING", false) };
                animator.AddState(state, panels);
            }
            animator.AddTransition("Still", "Spinning", a => a.GetBool("On"));
            animator.AddTransition("Spinning", "Still", a => !a.GetBool("On"));

            var machine = fan.AddComponent<StateEventMachine>();
            machine.overStateBehaviour = StateEventMachine.OverStateBehaviour.Cyclic;
            machine.States = new List<StateEventMachine.StateDefinition>();
            foreach (var on in new[] { true, false })
            {
                var sequence = Cmd<CmdSequence>(fan.transform, on ? "Start" : "Stop");
                var param = sequence.gameObject.AddComponent<CmdSetAnimatorParam>();
                Set(param, "animator_", animator);
                param.name_ = "On";
                param.bool_ = on;
                EventCmd(sequence.gameObject, machine.NextState);
                machine.States.Add(new StateEventMachine.StateDefinition { stateName = on ? "Stopped" : "Running", invokeCommand = sequence });
            }
            return machine;
        }

        static GameObject WorldSign(Transform parent, string name, string text, bool active)
        {
            var go = Obj(name, parent, active);
            go.AddComponent<TextMeshPro>().text = text;
            return go;
        }

        static CmdWaitEvent WaitEventCmd(GameObject go, GameEvent.Name name, string id)
        {
            var game_event = new GameEvent { name_ = name };
            if (id != null) Set(game_event, "id_", id);
            var cmd = go.AddComponent<CmdWaitEvent>();
            Set(cmd, "event_", game_event);
            return cmd;
        }
    }
}
