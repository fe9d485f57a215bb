/*
 * Keeps track of ringing noise sources and picks which one each listener hears. A single instance,
 * created with the class, registers its Update through UpdateCaller and counts down each source's
 * timer every frame. Active sources live in enabled_sources_, keyed by source. DisableNoise can
 * park an active entry under a new GUID string in disabled_sources_, where its timer keeps
 * running, and EnableNoise moves it back. When a timer runs out, its on_end_up callback runs and
 * the entry is dropped from whichever map holds it.
 */
using Gamekit2D;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
    //#note SINGLETON
    public class NoiseManager : INoiseManager
    {
        /// <summary>
        /// A null remaining means no time limit. on_end_up runs when the time runs out or when
        /// AddNoise replaces the entry.
        /// </summary>
        private class TimedAction
        {
            public float?       remaining;
            public Action       on_end_up;

            public TimedAction(float? remaining, Action on_end_up)
            {
                this.remaining = remaining;
                this.on_end_up = on_end_up;
            }
        }

        private Dictionary<ICoreNoiseSource, TimedAction> enabled_sources_ = new Dictionary<ICoreNoiseSource, TimedAction>();

        private Dictionary<string, TimedAction> disabled_sources_ = new Dictionary<string, TimedAction>();
        
        private NoiseManager()
        {
            UpdateCaller.Add(Update);
        }

        ~NoiseManager()
        {
            UpdateCaller.Remove(Update);
        }
        
        void           Update()
        {
            UpdateNoises(Time.deltaTime);
        }

        /**SINGLETON ACCESING*/
        static private NoiseManager instance_ = new NoiseManager();
        static public INoiseManager Instance
        {
            get
            {
                return instance_;
            }
        }

        void       INoiseManager.RemoveNoise(ICoreNoiseSource source)
        {
            // Removing a source this way does not run its on_end_up.
            enabled_sources_.Remove(source);
        }

        void       INoiseManager.AddNoise(ICoreNoiseSource source, float? duration, System.Action on_end_up)
        {
            TimedAction last_action;
            // Restarting an active source runs its old callback first; the new entry then starts a
            // fresh timer.
            if (enabled_sources_.TryGetValue(source,out last_action))
            {
                last_action.on_end_up?.Invoke();
            }
            enabled_sources_.Remove(source);
            enabled_sources_.Add(source, new TimedAction(duration, on_end_up));
        }

        /// <summary>
        /// A lower priority wins. Among equal priorities the closer source wins, and an equal
        /// distance goes to the later one in iteration. Example: A has priority 1 at distance 3 and
        /// B priority 0 at distance 10, so B wins; C with priority 0 at distance 10 then replaces
        /// B.
        /// </summary>
        INoiseSpot INoiseManager.GetSpot(ICoreNoiseListener listener)
        {
            ICoreNoiseSource res = null;
            int res_priority = int.MaxValue;
            float res_distance = float.PositiveInfinity;

            foreach(var sor in enabled_sources_)
            {
                int sor_priority;
                if (listener.CheckPriority(sor.Key, out sor_priority))
                {
                    if (RangeX.Intersect(listener, sor.Key))
                    {
                        if (res == null)
                        {
                            res = sor.Key;
                            res_priority = sor_priority;
                            res_distance = RangeX.Distance(listener, sor.Key);
                        }
                        else
                        {
                            if (sor_priority <= res_priority)
                            {
                                if (sor_priority < res_priority || RangeX.Distance(listener, sor.Key) <= res_distance) //when noise are comming from same space
                                {
                                    res = sor.Key;
                                    res_priority = sor_priority;
                                    res_distance = RangeX.Distance(listener, sor.Key);
                                }
                            }
                        }
                    }
                }
            }

            return res;
        }

        bool INoiseManager.IsNoiseActive(ICoreNoiseSource source)
        {
            return enabled_sources_.ContainsKey(source);
        }

        void INoiseManager.DisableNoise(ICoreNoiseSource source, out string hash_id, System.Action on_end_up)
        {
            // Stays empty when the source is not active, and nothing is parked.
            hash_id = "";

            TimedAction disabled_source;
            if (enabled_sources_.TryGetValue(source, out disabled_source))
            {
                hash_id = Guid.NewGuid().ToString();
                // The same TimedAction object moves between maps, so the remaining time carries
                // over.
                disabled_source.on_end_up = on_end_up;
                disabled_sources_.Add(hash_id, disabled_source);
                enabled_sources_.Remove(source);
            }
        }

        /// <summary>
        /// The parked entry moves back to the active set. Add throws if the source is already
        /// active.
        /// </summary>
        void               INoiseManager.EnableNoise(ICoreNoiseSource source, string hash_id, System.Action on_end_up)
        {
            TimedAction disabled_action;
            // An unknown hash, such as one whose parked timer already ran out, does nothing.
            if (disabled_sources_.TryGetValue(hash_id, out disabled_action))
            {
                disabled_sources_.Remove(hash_id);
                disabled_action.on_end_up = on_end_up;
                enabled_sources_.Add(source, disabled_action);
            }
        }

        bool               INoiseManager.CheckDisabledNoise(ICoreNoiseSource source, string hash_id)
        {
            return disabled_sources_.ContainsKey(hash_id);
        }
        
        private void    UpdateNoises(float elapsed)
        {
            UpdateEnabledNoises(elapsed);
            UpdateDisabledNoises(elapsed);
        }

        private void    UpdateEnabledNoises(float elapsed)
        {
            // Keys are collected and removed after the loop, because changing a Dictionary inside
            // foreach throws. Example: remaining 0.5 with frames of 0.2 s gives 0.3, 0.1 and then
            // -0.1, so the callback runs on the third update.
            var dead_alarms = new List<ICoreNoiseSource>();
            foreach (var p in enabled_sources_)
            {
                if (p.Value.remaining.HasValue)
                {
                    p.Value.remaining -= elapsed;

                    if (p.Value.remaining <= 0)
                    {
                        p.Value.on_end_up?.Invoke();
                        dead_alarms.Add(p.Key);
                    }
                }
            }

            foreach (var p in dead_alarms)
            {
                enabled_sources_.Remove(p);
            }
        }

        /// <summary>
        /// Parked entries keep counting down, so a noise can end while disabled and its hash then
        /// stops resolving.
        /// </summary>
        private void            UpdateDisabledNoises(float elapsed)
        {
            var dead_alarms = new List<string>();
            foreach (var p in disabled_sources_)
            {
                if (p.Value.remaining.HasValue)
                {
                    p.Value.remaining -= elapsed;

                    if (p.Value.remaining <= 0)
                    {
                        p.Value.on_end_up?.Invoke();
                        dead_alarms.Add(p.Key);
                    }
                }
            }

            foreach (var p in dead_alarms)
            {
                disabled_sources_.Remove(p);
            }
        }
    }
} // namespace Ixralin
