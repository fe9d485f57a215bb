/*
 * Base behaviour that gathers event-to-action registrations and subscribes them to the
 * EventManager while enabled, then unsubscribes them on disable. The first action registered for
 * an event is preceded by a step that stores that event's parameters, which subclasses read
 * through GetEventParams. The FSM overload forwards the event into a state machine.
 */
using Ixralin;
using Ixralin.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class MBEventListener : MonoBehaviour
{
    GameEventParams m_EventParams;

    readonly Dictionary<object, UnityAction> m_listeners = new Dictionary<object, UnityAction>();

    public void AddListener(object _event, UnityAction _action)
    {
        UnityAction eventParamsaction = delegate ()
        {
            m_EventParams = EventManager.GetEventParams(_event);
        };

        UnityAction value;
        // Later actions are appended to the existing multicast delegate, so the step that captures
        // parameters stays first and runs before each action. Registrations are only passed to
        // EventManager on the next OnEnable.
        if (m_listeners.TryGetValue(_event, out value))
            m_listeners[_event] = value + _action;
        else
            m_listeners[_event] = eventParamsaction + _action;
    }

    public void AddListener(object _event, FSM _fsm)
    {
        AddListener(_event, delegate () { _fsm.SendEvent(_event); });
    }

    protected GameEventParams GetEventParams()
    {
        return m_EventParams;
    }

    public virtual void OnEnable()
    {
        foreach (var item in m_listeners)
        {
            EventManager.StartListening(item.Key, item.Value);
        }
    }

    public virtual void OnDisable()
    {
        foreach (var item in m_listeners)
        {
            EventManager.StopListening(item.Key, item.Value);
        }
    }
}
