/*
 * Listens for noise sources on behalf of the noise system. Listen asks NoiseManager for the best
 * current spot for this listener and reports whether it changed, keeping the spot's last x once it
 * is lost. The manager in turn calls CheckPriority. That method accepts a spot only if its section
 * is connected to the listener's and its type is in the preset's priority list, and it ranks the
 * spot by list position. The preset also supplies the horizontal range and the gizmo rules.
 */
using Gamekit2D;
using UnityEngine;

namespace Ixralin
{

    //Alarm Listener#2
    public class NoiseListener : MonoBehaviour, ICoreNoiseListener, INoiseListener
    {
        public NoiseListenerPreset preset_;

        private INoiseSpot   spot_;

        /// <summary>
        /// Holds the x of the most recent spot after it went away; it is 0 until a spot has been
        /// lost.
        /// </summary>
        private float  last_x_;

        float IRangeX.GetRangeX()
        {
            return preset_.range_x_;
        }

        float IGetX.GetX()
        {
            return transform.position.x;
        }

        INoiseSpot INoiseListener.GetSpot()
        {
            return spot_;
        }

        float INoiseListener.GetLastSpotX()
        {
            return (spot_ == null) ? last_x_ : spot_.GetX();
        }

        bool INoiseListener.Listen()
        {
            var prev_spot = spot_;
            spot_ = NoiseManager.Instance.GetSpot(this);
            if (spot_ == null && prev_spot != null) { last_x_ = prev_spot.GetX(); }
            // True on any change: gaining, losing or switching spot.
            return prev_spot != spot_;
        }

        bool ICoreNoiseListener.CheckPriority(INoiseSpot spot, out int priority)
        {
            priority = 0;

            if (SectionsManager.AreConnected(transform.position.x, spot.GetX()))
            {
                // Priority is the type's index in the list, so earlier types win. Example: with a
                // list of A, B, C, a spot of type C gives priority 2. An unlisted type returns
                // false.
                foreach (NoiseType type in preset_.priorized_types_)
                {
                    if (type == spot.GetAlarmType())
                    {
                        return true;
                    }
                    ++priority;
                }
                return false;
            }
            return false;
        }
        
        void Awake()
        {
            // Logged only; the other members read preset_ without a null check.
            if (!preset_) { Debug.LogError("Not preset defined! " + this.GetFullName()); }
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
            Gizmos.DrawIcon(transform.position, "AlarmListener.png");

            Gizmos.color = (Color.gray * new Color(1, 1, 1, 0.5f));
            // The box is twice range_x_ wide because the range reaches that far to each side.
            Gizmos.DrawCube(transform.position, new Vector3(preset_.range_x_ * 2f, 3, 1));

            if (spot_ != null)
            {
                Vector3 end_pos = transform.position;
                Vector3 start_pos = end_pos;
                end_pos.x = spot_.GetX();

                Gizmos.color = Color.red;
                Gizmos.DrawLine(start_pos, end_pos);
            }
        }
    }
} // namespace Ixralin
