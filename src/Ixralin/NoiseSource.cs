/*
 * A scene component that acts as a noise source and hands its state to NoiseManager. Its x
 * position and the preset's range and type are what the manager and listeners read. Starting,
 * stopping, checking, parking and restoring the noise all forward to NoiseManager.Instance with
 * this component as the key, and disabling the component removes its noise.
 */
using Gamekit2D;
using UnityEngine;

namespace Ixralin
{
    //Alarm Emitter#3
    public class NoiseSource : MonoBehaviour, ICoreNoiseSource
    {
        public NoiseSourcePreset preset_ = null;

        float IRangeX.GetRangeX()
        {
            return preset_.range_x_;
        }

        NoiseType INoiseSpot.GetAlarmType()
        {
            return preset_.type_;
        }

        float IGetX.GetX()
        {
            return transform.position.x;
        }

        float INoiseSpot.GetX()
        {
            return transform.position.x;
        }

        void Awake()
        {
            if (!preset_) { Debug.LogError("Not preset defined! " + this.GetFullName()); }
        }

        void INoiseSource.StartRinging(System.Action onEndedAlarm)
        {
            // duration_ is a plain float, so every noise started here has a time limit; a duration
            // of 0 or less ends on the next manager update.
            NoiseManager.Instance.AddNoise(this, preset_.duration_, onEndedAlarm);
        }

        void INoiseSource.StopRinging()
        {
            NoiseManager.Instance.RemoveNoise(this);
        }

        bool INoiseSource.IsRinging()
        {
            return NoiseManager.Instance.IsNoiseActive(this);
        }

        bool INoiseSource.CheckDisabled(string hash_id)
        {
            return NoiseManager.Instance.CheckDisabledNoise(this, hash_id);
        }

        void OnDisable()
        {
            // Removed without running its end callback.
            NoiseManager.Instance.RemoveNoise(this);
        }

        void OnDrawGizmos()
        {
            if (preset_ && preset_.DrawGizmoAlways())
            {
                DrawGizmos();
            }
        }

        void OnDrawGizmosSelected()
        {
            if (preset_ && preset_.DrawGizmoOnSelected(gameObject))
            {
                DrawGizmos();
            }
        }

        void DrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "AlarmSource.png");

            Gizmos.color = (Color.blue * new Color(1, 1, 1, 0.5f));
            Gizmos.DrawCube(transform.position , new Vector3(preset_.range_x_ * 2f, 3, 1));
        }

        void INoiseSource.EnableNoise(string hash_id, System.Action on_end_up)
        {
            NoiseManager.Instance.EnableNoise(this, hash_id, on_end_up);
        }

        void INoiseSource.DisableNoise(out string hash_id, System.Action on_end_up)
        {
            NoiseManager.Instance.DisableNoise(this, out hash_id, on_end_up);
        }

        /// <summary>
        /// Starts with no end callback; calling it again while ringing restarts the timer.
        /// </summary>
        public void MakeNoise()
        {
            (this as INoiseSource).StartRinging(null);
        }
    }
} // namespace Ixralin
