/*
 * Turns the alarm system's static near and far start/end events into two commands. Near alarms are
 * tracked by object and far alarms by string id, each in its own set. Every event updates its set
 * and then recomputes a single state. The far-alarm-on command runs when that state switches to
 * Far, which needs no near alarm and at least one far one; the off command runs when it switches
 * back. Handlers are attached in OnEnable and detached in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
    using Commands;

    public class AlarmEventListener : MonoBehaviour
    {
        /// <summary>
        /// None covers both "nothing ringing" and "a near alarm is ringing"; only the far-only case
        /// gets its own state.
        /// </summary>
        enum State
        {
            None,
            Far
        }

        private State           state_ = State.None;
                
        public CmdDefinition    cmd_far_alarm_on;
        public CmdDefinition    cmd_far_alarm_off;

        private void    OnEnable()
        {
            Alarm.OnNearAlarmStarted += OnNearAlarmStarted;
            Alarm.OnNearAlarmEnded   += OnNearAlarmEnded;
            Alarm.OnFarAlarmStarted  += OnFarAlarmStarted;
            Alarm.OnFarAlarmEnded    += OnFarAlarmEnded;
        }

        private void    OnDisable()
        {
            Alarm.OnNearAlarmStarted -= OnNearAlarmStarted;
            Alarm.OnNearAlarmEnded -= OnNearAlarmEnded;
            Alarm.OnFarAlarmStarted -= OnFarAlarmStarted;
            Alarm.OnFarAlarmEnded -= OnFarAlarmEnded;
        }

        private void OnNearAlarmStarted(Alarm alarm)
        {
            near_alarms_.Add(alarm);
            UpdateState();
        }

        private void OnNearAlarmEnded(Alarm alarm)
        {
            near_alarms_.Remove(alarm);
            UpdateState();
        }

        private void OnFarAlarmStarted(string hash_id)
        {
            far_alarms_.Add(hash_id);
            UpdateState();
        }

        private void OnFarAlarmEnded(string hash_id)
        {
            far_alarms_.Remove(hash_id);
            UpdateState();
        }

        /// <summary>
        /// A set, so a repeated start for the same alarm counts once and a single end event clears
        /// it; removing an unknown alarm does nothing.
        /// </summary>
        private HashSet<Alarm>      near_alarms_ = new HashSet<Alarm>();

        private HashSet<string>     far_alarms_ = new HashSet<string>();

        void UpdateState()
        {
            // Example: a far alarm starts, giving Far, and the on command runs. A near alarm then
            // starts, giving None, and the off command runs. When the near one ends, Far returns
            // and on runs again. Recomputing the same state invokes nothing.
            State    new_state = (near_alarms_.Count == 0 && far_alarms_.Count > 0) ? State.Far : State.None;
            if (state_ != new_state)
            {
                state_ = new_state;
                if (state_ == State.Far)
                {
                    cmd_far_alarm_on?.Invoke();
                }
                else
                {
                    cmd_far_alarm_off?.Invoke();
                }
            }
        }
    }
}
