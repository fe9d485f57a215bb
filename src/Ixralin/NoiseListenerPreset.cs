using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
    using GizmoUtils;
    
    /// <summary>
    /// Settings shared by listeners of one kind.
    /// </summary>
    [CreateAssetMenuAttribute(menuName = "Ixralin Pressets/NoiseListener", fileName = "NewNoiseListenerPreset")]
    public class NoiseListenerPreset : ScriptableObject, IGizmoDrawCheker
    {
        public DrawModePreset   draw_mode_;
        /// <summary>
        /// Half-width, so the covered span is twice this value.
        /// </summary>
        public float            range_x_ = 0; //Distance at left and right
        
        //listener will follow up any noise users order on this vector, figure out the type of noise is coming looking if the noise type
        //is on this list.
        public List<NoiseType>  priorized_types_ = new List<NoiseType>();
        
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
