/*
 * Countdown bar: Run sets a speed so the elapsed fraction climbs from 0 to 1 over the given
 * duration, Update draws the bar's x scale as 1 minus that fraction, and reaching 1 calls the
 * time-over callback.
 */
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    public class MiniGameTimer : MonoBehaviour
    {
        public static MiniGameTimer Instance;

        public Transform bar_tmx_;

        private float elapsed_ = 0;
        private float speed_ = 0;
        private bool running_ = false;
        private System.Action on_time_over_;

        private void Awake()
        {
            // A newer timer destroys the previous component and takes its place in the static
            // Instance.
            if (Instance)
                Destroy(Instance);
            Instance = this;
        }

        public void Clear()
        {
            bar_tmx_.localScale = Vector3.one;
        }

        public void Run(float duration, System.Action on_time_over)
        {
            elapsed_ = 0;
            // For a 15-second limit the speed is about 0.067 per second, so after 7.5 seconds the
            // bar is at half width.
            speed_ = 1 / duration;
            running_ = true;
            on_time_over_ = on_time_over;
        }

        public void Pause()
        {
            running_ = false;
        }

        public void Resume()
        {
            running_ = true;
        }

        private void Update()
        {
            if (running_)
            {
                if (speed_ != 0)
                {
                    elapsed_ += speed_ * Time.deltaTime;
                    if (elapsed_ >= 1)
                    {
                        elapsed_ = 1;
                        // Setting speed to 0 stops further updates, so the callback fires once,
                        // and Resume cannot restart it until Run is called again.
                        speed_ = 0;
                        on_time_over_?.Invoke();
                    }

                    bar_tmx_.localScale = new Vector3(1 - elapsed_, 1, 1);
                }
            }
        }
    }
}
