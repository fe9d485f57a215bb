/*
 * An inspector front end for one named timer in TimeCounterManager. It starts the timer, moves it
 * by ten minutes either way, and publishes the elapsed time to GlobalVars. The time is stored
 * under the timer name plus a suffix, once as whole seconds and once as a formatted string.
 */
using System;
using UnityEngine;

namespace Ixralin
{
    public class TimeCounter : MonoBehaviour
    {
        public string timer_name_ = "Timer.Main";
        public string time_format_ = "{0:D2}h:{1:D2}m:{2:D2}s";

        public bool unscaled_ = false;

        private const string StringSuffix = ".String";
        private const string SecondsSuffix = ".Seconds";

        [ContextMenu("StartCount")]
        public void StartCount()
        {
            TimeCounterManager.Instance.StartTimer(timer_name_, unscaled_);
        }

        public void GetElapsed()
        {
            // An unknown timer name yields 0, so this publishes zeros rather than failing.
            float elapsed = TimeCounterManager.Instance.GetElapsed(timer_name_);
            TimeSpan span = TimeSpan.FromSeconds(elapsed);
            // The format receives hours, minutes, seconds and milliseconds as arguments 0 to 3.
            // TimeSpan.Hours wraps at 24, so 90061 seconds is one day plus 1 h 1 m 1 s and formats
            // as 01h:01m:01s.
            string elapsed_str = string.Format(time_format_, span.Hours, span.Minutes, span.Seconds, span.Milliseconds);
            // The cast truncates, so 12.9 seconds is stored as 12 under a key such as
            // Timer.Main.Seconds.
            GlobalVars.Set(timer_name_ + SecondsSuffix, (int)elapsed);
            GlobalVars.Set(timer_name_ + StringSuffix, elapsed_str);
        }

        [ContextMenu("Add 10 Min")]
        private void AddTenMinutes()
        {
            // Increase indexes the dictionary directly, so this throws KeyNotFoundException if the
            // timer has not been started.
            TimeCounterManager.Instance.Increase(timer_name_, 600);
        }

        [ContextMenu("Subtract 10 Min")]
        private void SubtractTenMinutes()
        {
            TimeCounterManager.Instance.Decrease(timer_name_, 600);
        }
    }
}
