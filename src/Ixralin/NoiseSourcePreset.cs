/*
 * An asset holding a noise source's settings: horizontal range, noise type, duration and gizmo
 * draw mode.
 */
using UnityEngine;

namespace Ixralin
{
    using GizmoUtils;

    [CreateAssetMenuAttribute(menuName = "Ixralin Pressets/NoiseSource", fileName = "NewNoiseSourcePreset")]
    public class NoiseSourcePreset : ScriptableObject, IGizmoDrawCheker
    {
        public DrawModePreset   draw_mode_;
        public float            range_x_ = 0; //Distance at left and right
        /// <summary>
        /// Matched against each listener's priority list.
        /// </summary>
        public NoiseType        type_;
        /// <summary>
        /// Counted down by NoiseManager with Time.deltaTime, so it is in seconds.
        /// </summary>
        public float            duration_;
        
        /// <summary>
        /// False when no draw mode asset is set.
        /// </summary>
        public bool DrawGizmoAlways()
        {
            return draw_mode_ && draw_mode_.DrawGizmoAlways();
        }

        public bool DrawGizmoOnSelected(GameObject go)
        {
            return draw_mode_ && draw_mode_.DrawGizmoOnSelected(go);
        }
    }
} // namespace Ixralin
