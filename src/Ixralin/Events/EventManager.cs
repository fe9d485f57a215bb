/*
 * Global event hub keyed by any object: StartListening creates a GameEvent on first use and adds
 * listeners, StopListening removes them, and TriggerEvent stores the parameters on the event and
 * invokes its listeners, which can read them back through GetEventParams. A trigger is refused
 * when the same event is already running or nesting has gone too deep, and the counters stay
 * balanced even if a listener throws. The manager is created lazily on first access of instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin.Events
{
    public class GameEventParams : Utils.GenericList
    {
    }

    /// <summary>
    /// UnityEvent that also carries the parameters of its latest accepted trigger and a count of
    /// invocations still running.
    /// </summary>
    public class GameEvent : UnityEvent
    {
        public GameEventParams parameters;

        /// <summary>
        /// Raised before and lowered after each invocation; any value above 0 makes a new trigger
        /// of this event be refused.
        /// </summary>
        public int pendingToResolve;

        public GameEvent()
        {
            parameters = new GameEventParams();
        }
    }

    public class EventDictionary : Dictionary<object, GameEvent>
    {
    }

    public class EventManager
    {
        public const int MAX_GAME_EVENTS = 10000;
        /// <summary>
        /// Shared by all events, so it counts every trigger currently nested, whatever the event.
        /// </summary>
        static private int current_events_depth = 0;
        private const int max_events_depth = 100;

        private EventDictionary eventDictionary;
        private static EventManager s_eventManager;

        public static EventManager instance
        {
            get
            {
                if (s_eventManager == null)
                {
                    s_eventManager = new EventManager();
                    s_eventManager.Init();
                }

                return s_eventManager;
            }
        }

        void Init()
        {
            if (eventDictionary == null)
            {
                eventDictionary = new EventDictionary();
            }

        }

        public static void StartListening(object _eventName, UnityAction _listener)
        {
            GameEvent thisEvent = null;
            if (instance.eventDictionary.TryGetValue(_eventName, out thisEvent))
            {
                thisEvent.AddListener(_listener);
            }
            else
            {
                thisEvent = new GameEvent();
                thisEvent.AddListener(_listener);
                instance.eventDictionary.Add(_eventName, thisEvent);
            }
        }

        public static void StopListening(object _eventName, UnityAction _listener)
        {
            // Returning here avoids creating the manager only to remove a listener from it.
            if (s_eventManager == null) return;
            GameEvent thisEvent = null;
            if (instance.eventDictionary.TryGetValue(_eventName, out thisEvent))
            {
                thisEvent.RemoveListener(_listener);
            }
        }

        /// <summary>
        /// Sends the event to all the listeners and passes the params to it.
        /// </summary>
        /// <param name="_eventName"></param>
        /// <param name="_parameters"></param>
        public static void TriggerEvent(object _eventName, GameEventParams _parameters = null)
        {
            GameEvent thisEvent = null;
            // An event nobody has listened to is ignored, parameters included.
            if (instance.eventDictionary.TryGetValue(_eventName, out thisEvent))
            {
                // The check runs before the increment, so triggers are accepted while the depth is
                // at most 100, allowing 101 nested levels.
                if (current_events_depth > max_events_depth)
                {
                    Debug.LogError("FATAL Error: Max events depth reached! " + _eventName);
                    return;
                }
                else if (thisEvent.pendingToResolve > 0)
                {
                    Debug.LogError("FATAL Error: Recursive events calls detected! " + _eventName);
                    return;
                }
                // Parameters are replaced only once the trigger is accepted, so a rejected one
                // leaves the running invocation's parameters as they are.
                thisEvent.parameters = _parameters;
                thisEvent.pendingToResolve++;
                current_events_depth++;
                try
                {
                    thisEvent.Invoke();
                }
                finally
                {
                    // Lowered even when a listener throws, so the event is not blocked from then on.
                    current_events_depth--;

                    thisEvent.pendingToResolve--;
                }
            }
        }

        public static void TriggerEvent<T>(object _eventName, T t)
        {
            // The typed overloads wrap their values, in argument order, into a new parameters list
            // and go through the main TriggerEvent.
            GameEventParams parms = new GameEventParams();
            parms.Add(t);
            TriggerEvent(_eventName, parms);
        }

        public static void TriggerEvent<T1, T2>(object _eventName, T1 t1, T2 t2)
        {
            GameEventParams parms = new GameEventParams();
            parms.Add(t1);
            parms.Add(t2);
            TriggerEvent(_eventName, parms);
        }

        public static void TriggerEvent<T1, T2, T3>(object _eventName, T1 t1, T2 t2, T3 t3)
        {
            GameEventParams parms = new GameEventParams();
            parms.Add(t1);
            parms.Add(t2);
            parms.Add(t3);
            TriggerEvent(_eventName, parms);
        }

        public static GameEventParams GetEventParams(object _eventName)
        {
            GameEvent thisEvent = null;
            if (instance.eventDictionary.TryGetValue(_eventName, out thisEvent))
            {
                // The last parameters stay on the event after its trigger ends, so a later call
                // still returns them; an unknown key gives null.
                return thisEvent.parameters;
            }

            return null;
        }
    }
}
