/*
 * Runs a hierarchical state machine whose states are UnityAction delegates, and the active state's
 * delegate is also its per-update body. Tables map each state to a parent, enter and leave actions
 * and per-state event handlers, and the fluent builders (StConfig, StEvConfig, DefaultEvents)
 * write into those same tables. SetState leaves only the old states outside the new ancestor
 * chain, child first, then enters only the new states outside the old chain, parent first.
 * SendEvent looks for a handler from the active state upward, falls back to a default table, and
 * refuses events raised from inside another event.
 */
using Ixralin;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FSM
{
    /// <summary>
    /// Bottom_Up runs the collected actions child first, in the order the parent chain is walked;
    /// Up_Bottom reverses them so ancestors run first.
    /// </summary>
    private enum ExecOrder
    {
        Bottom_Up,
        Up_Bottom
    }

    /// <summary>
    /// Delegates compare by target and method, so passing the same method group again names the
    /// same state here and in every dictionary key.
    /// </summary>
    private UnityAction m_activeState;

    /// <summary>
    /// Handlers used only when no state in the active chain handles an event.
    /// </summary>
    private EventAction m_defaultEventActions;
    private StateEventAction m_stateEventActions;

    private StateAction m_stateEnterActions;
    private StateAction m_stateLeaveActions;

    /// <summary>
    /// Child-to-parent links. Every chain must end, because the upward walks loop until they reach
    /// a state with no parent entry.
    /// </summary>
    private StateParent m_stateParents;

    /// <summary>
    /// Set while SendEvent runs, so a handler that sends another event has that event logged and
    /// dropped.
    /// </summary>
    private bool event_sended = false;


    /// <summary>
    /// The active state and its ancestors as they stood at the last SetState; parent links changed
    /// later are not reflected here.
    /// </summary>
    private HashSet<UnityAction> m_currentStates;

    public FSM(UnityAction _state)
    {
        m_defaultEventActions = new EventAction();
        m_stateEventActions = new StateEventAction();

        m_stateEnterActions = new StateAction();
        m_stateLeaveActions = new StateAction();

        m_stateParents = new StateParent();

        m_currentStates = new HashSet<UnityAction>();
        // With no previous state, the leave pass does nothing and every enter action on the chain
        // runs, root first.
        SetState(_state);
    }

    public void SetState(UnityAction _state)
    {
        // Setting the state that is already active does nothing, so its leave and enter actions do
        // not run again.
        if (m_activeState == _state) return;

        // Example: B and C are both children of A and B is active. SetState(C) builds {C, A}, so
        // the leave pass runs only B's leave action and the enter pass only C's, because A is in
        // both chains.
        var hierarchy = GetHierarchyAsSet(_state);

        ExecOnHierarchy(m_activeState, m_stateLeaveActions, ExecOrder.Bottom_Up, hierarchy);

        // The state changes between the two passes, so leave actions run while the old state is
        // still active and enter actions after the new one is.
        m_activeState = _state;

        ExecOnHierarchy(m_activeState, m_stateEnterActions, ExecOrder.Up_Bottom, m_currentStates);

        // Stored last so the enter pass can still skip the old chain.
        m_currentStates = hierarchy;
    }

    public void SendEvent(object _event)
    {
        if (event_sended)
        {
            Debug.LogError("FSM: Event sended by another event!");
            return;
        }

        event_sended = true;

        EventAction eventactions = null; UnityAction action = null;

        //Find event in actual state or parent states
        UnityAction st = m_activeState;
        // Searches from the active state up its parents, and the first handler found wins. A state
        // with no event table of its own passes the search on to its parent.
        while (true)
        {
            if (m_stateEventActions.TryGetValue(st, out eventactions) && eventactions.TryGetValue(_event, out action))
            {
                action();
                break;
            }
            // The walk ends at a state with no parent entry. action is still null then, because a
            // failed TryGetValue outputs null.
            if (!m_stateParents.TryGetValue(st, out st))
                break;
        }

        //Find default event
        if (action == null && m_defaultEventActions.TryGetValue(_event, out action))
        {
            // Defaults run only when no state in the chain handled the event, so an empty handler
            // on a state (ignore) suppresses the default.
            action();
        }

        // Cleared only after the handler returns, so events sent by enter or leave actions that a
        // transition handler triggers are refused as well.
        event_sended = false;
    }

    #region Configure state


    public void SetStateParent(UnityAction _state, UnityAction _parent)
    {
        m_stateParents[_state] = _parent;
    }

    public void SetEnterAction(UnityAction _state, UnityAction _action)
    {
        // Each state has one enter action, and a second call replaces it instead of adding to it;
        // the same holds for leave actions.
        m_stateEnterActions[_state] = _action;
    }

    public void SetLeaveAction(UnityAction _state, UnityAction _action)
    {
        m_stateLeaveActions[_state] = _action;
    }

    public void SetEvent(object _event, UnityAction _action)
    {
        // Event keys use object equality, so equal strings or boxed enum values reach the same
        // handler.
        m_defaultEventActions[_event] = _action;
    }

    public void SetEvent(UnityAction _state, object _event, UnityAction _action)
    {
        EventAction eventAction = null;
        if (!m_stateEventActions.TryGetValue(_state, out eventAction))
        {
            m_stateEventActions[_state] = new EventAction();
        }
        m_stateEventActions[_state][_event] = _action;
    }

    public void SetEventState(object _event, UnityAction _state)
    {
        // The target state is captured now, and SetState runs only when the event is handled.
        SetEvent(_event, delegate () { SetState(_state); });
    }

    public void SetEventState(UnityAction _state, object _event, UnityAction _new_state)
    {
        SetEvent(_state, _event, delegate () { SetState(_new_state); });
    }

    /// <summary>
    /// Returns a builder bound to this FSM and state; each of its calls writes straight into the
    /// FSM's tables and returns the builder for chaining.
    /// </summary>
    public StConfig ConfigState(UnityAction _state)
    {
        return new StConfig(this, _state);
    }

    public DefaultEvents SetDefaultEvents()
    {
        return new DefaultEvents(this);
    }
    #endregion

    #region State Machine configuration classes
    public class StConfig
    {
        UnityAction m_state;
        FSM m_brain;

        public StConfig(FSM _brain, UnityAction _state)
        {
            m_brain = _brain;
            m_state = _state;
        }

        public StConfig Parent(UnityAction _parent)
        {
            m_brain.SetStateParent(m_state, _parent);

            return this;
        }

        public StConfig Enter(UnityAction _action)
        {
            m_brain.SetEnterAction(m_state, _action);
            return this;
        }

        public StConfig Leave(UnityAction _action)
        {
            m_brain.SetLeaveAction(m_state, _action);
            return this;
        }

        /// <summary>
        /// Starts a two-step form in which the returned StEvConfig chooses an action, a target
        /// state or ignore for this event and then hands this builder back.
        /// </summary>
        public StEvConfig @event(object _event)
        {
            return new StEvConfig(this, _event);
        }

        public StConfig Event(object _event, UnityAction _action)
        {
            m_brain.SetEvent(m_state, _event, _action);

            return this;
        }

        public StConfig Event_State(object _event, UnityAction _action)
        {
            m_brain.SetEvent(m_state, _event, delegate () { m_brain.SetState(_action); });
            return this;
        }

    }

    public class StEvConfig
    {
        StConfig m_StConfig;

        object m_event;

        public StEvConfig(StConfig _stConfig, object _event)
        {
            m_StConfig = _stConfig;
            m_event = _event;
        }

        public StConfig action(UnityAction _action)
        {
            m_StConfig.Event(m_event, _action);
            return m_StConfig;
        }

        public StConfig state(UnityAction _state)
        {
            m_StConfig.Event_State(m_event, _state);
            return m_StConfig;
        }

        /// <summary>
        /// Registers an empty handler, so this state counts the event as handled and neither its
        /// parents nor the default table see it.
        /// </summary>
        public StConfig ignore()
        {
            m_StConfig.Event(m_event, delegate () { });
            return m_StConfig;
        }

    }

    /// <summary>
    /// Fluent builder for the default event table, which applies whatever state is active.
    /// </summary>
    public class DefaultEvents
    {
        FSM m_brain;

        public DefaultEvents(FSM _brain)
        {
            m_brain = _brain;
        }

        public DefaultEventCfg @event(object _event) { return new DefaultEventCfg(this, _event); }

        public DefaultEvents action(object _event, UnityAction _action) { m_brain.SetEvent(_event, _action); return this; }

        public DefaultEvents state(object _event, UnityAction _state) { m_brain.SetEventState(_event, _state); return this; }

        public class DefaultEventCfg
        {
            object m_event;
            DefaultEvents m_default_events;

            public DefaultEventCfg(DefaultEvents _default_events, object _event) { m_default_events = _default_events; m_event = _event; }
            public DefaultEvents action(UnityAction _action) { m_default_events.action(m_event, _action); return m_default_events; }
            public DefaultEvents state(UnityAction _state) { m_default_events.state(m_event, _state); return m_default_events; }
        }
    }
    #endregion

    /// <summary>
    /// Runs only the active state's delegate; the delegates of its ancestor states are not run on
    /// update.
    /// </summary>
    public void update()
    {
        if (m_activeState != null)
            m_activeState();
    }
    #region Private

    /// <summary>
    /// Walks from _state up the parent chain, collects the actions of states not in
    /// _states_to_ignore, then runs them in the requested order; a null _state runs nothing.
    /// </summary>
    void ExecOnHierarchy(UnityAction _state, StateAction _stateActions, ExecOrder _order, HashSet<UnityAction> _states_to_ignore)
    {

        var act_actions = new List<UnityAction>();

        UnityAction stateactual = _state;
        while (stateactual != null)
        {
            if (!_states_to_ignore.Contains(stateactual))
            {
                UnityAction action = null;
                if (_stateActions.TryGetValue(stateactual, out action))
                {
                    act_actions.Add(action);
                }
            }

            if (!m_stateParents.TryGetValue(stateactual, out stateactual))
                stateactual = null;
        }

        if (_order == ExecOrder.Up_Bottom)
            act_actions.Reverse();

        foreach (var item in act_actions)
        {
            if (!_states_to_ignore.Contains(item))
                item();
        }
    }
    /// <summary>
    /// Includes _state itself; a null _state yields an empty set.
    /// </summary>
    private HashSet<UnityAction> GetHierarchyAsSet(UnityAction _state)
    {
        var hierarchy = new HashSet<UnityAction>();

        UnityAction stateactual = _state;
        while (stateactual != null)
        {
            hierarchy.Add(stateactual);

            if (!m_stateParents.TryGetValue(stateactual, out stateactual))
                stateactual = null;
        }

        return hierarchy;
    }
    #endregion

    private class EventAction : Dictionary<object, UnityAction>
    {

    }

    private class StateEventAction : Dictionary<UnityAction, EventAction>
    {

    }

    private class StateAction : Dictionary<UnityAction, UnityAction>
    {

    }

    private class StateParent : Dictionary<UnityAction, UnityAction>
    {

    }

}
