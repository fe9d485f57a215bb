using System;
using System.Collections.Generic;
using Gamekit2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Ixralin
{
    /// <summary>
    /// A hatch's alarm. ActivateAlarm makes it ring: its NoiseSource makes the alarm noise for the
    /// preset's duration, counted by NoiseManager. While it rings in the loaded scene it is a near
    /// alarm. Leaving the scene while it rings parks the noise in NoiseManager, where its time keeps
    /// running under a hash id: it goes on as a far alarm until that time is up, or until the scene
    /// is entered again, where it rings near for the time left.
    /// </summary>
    [RequireComponent(typeof(NoiseSource))]
    public class Alarm : MonoBehaviour
    {
        public static event Action<Alarm> OnNearAlarmStarted;
        public static event Action<Alarm> OnNearAlarmEnded;
        public static event Action<string> OnFarAlarmStarted;
        public static event Action<string> OnFarAlarmEnded;

        public UnityEvent on_alarm_on_ = new UnityEvent();
        public UnityEvent on_alarm_off_ = new UnityEvent();

        /// <summary>
        /// Hash ids of the far alarms, by scene name and full name of the alarm left ringing.
        /// </summary>
        static Dictionary<string, string> far_ids_ = new Dictionary<string, string>();

        INoiseSource noise_;
        bool ringing_;

        void Awake()
        {
            noise_ = GetComponent<NoiseSource>();
        }

        void OnEnable()
        {
            SceneController.Instance.OnLevelTransition += OnLevelTransition;

            string hash_id;
            if (far_ids_.TryGetValue(GetKey(), out hash_id))
            {
                far_ids_.Remove(GetKey());
                noise_.EnableNoise(hash_id, OnRingEnded);
                OnFarAlarmEnded?.Invoke(hash_id);
                StartRing();
            }
        }

        void OnDisable()
        {
            SceneController.Instance.OnLevelTransition -= OnLevelTransition;

            // Disabled within the scene: the NoiseSource stops the noise without calling back, so
            // the ring ends here.
            if (ringing_)
            {
                noise_.StopRinging();
                EndRing();
            }
        }

        public void ActivateAlarm()
        {
            // Ringing again restarts the noise; NoiseManager first ends the running ring.
            noise_.StartRinging(OnRingEnded);
            StartRing();
        }

        public bool IsRinging()
        {
            return ringing_;
        }

        void StartRing()
        {
            ringing_ = true;
            on_alarm_on_.Invoke();
            OnNearAlarmStarted?.Invoke(this);
        }

        void EndRing()
        {
            ringing_ = false;
            on_alarm_off_.Invoke();
            OnNearAlarmEnded?.Invoke(this);
        }

        void OnRingEnded()
        {
            EndRing();
        }

        /// <summary>
        /// Runs before the scene is left: a ringing alarm becomes a far one.
        /// </summary>
        void OnLevelTransition()
        {
            if (!ringing_)
            {
                return;
            }
            ringing_ = false;

            string key = GetKey();
            string hash_id = null;
            noise_.DisableNoise(out hash_id, () => EndFarAlarm(key, hash_id));
            far_ids_[key] = hash_id;

            OnNearAlarmEnded?.Invoke(this);
            OnFarAlarmStarted?.Invoke(hash_id);
        }

        static void EndFarAlarm(string key, string hash_id)
        {
            far_ids_.Remove(key);
            OnFarAlarmEnded?.Invoke(hash_id);
        }

        string GetKey()
        {
            return SceneManager.GetActiveScene().name + ":" + this.GetFullName();
        }
    }
}
