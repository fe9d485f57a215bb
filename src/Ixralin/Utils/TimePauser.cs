/*
 * Pauses game time by setting Time.timeScale to zero and restores the earlier scale on Resume,
 * raising a static event each time. The flag makes a repeated Pause or Resume do nothing. Because
 * this is a struct, the flag and the saved scale belong to the variable the methods are called on.
 */
using UnityEngine;

namespace Ixralin.Utils
{
    public struct TimePauser
    {
        public static event System.Action OnPause;
        public static event System.Action OnResume;

        bool paused_;
        float time_scale_prev_;

        public void Pause()
        {
            if (paused_)
                return;

            paused_ = true;
            // Saved before zeroing, so a scale of 0.5 comes back as 0.5 on Resume rather than 1.
            time_scale_prev_ = Time.timeScale;
            Time.timeScale = 0f;

            OnPause?.Invoke();
        }

        public void Resume()
        {
            if (!paused_)
                return;

            paused_ = false;
            Time.timeScale = time_scale_prev_;
            OnResume?.Invoke();
        }
    }
}
