/*
 * Holds a serializable gizmo draw setting and answers the IGizmoDrawCheker queries from it;
 * drawing always happens only for Always.
 */
using System;
using UnityEngine;

namespace Ixralin.GizmoUtils
{
    [Serializable]
    public class GizmoDrawMode : IGizmoDrawCheker
    {
        public enum DrawMode
        {
            Never = 0,
            SelectedThis = (1 << 2) | (1 << 9),      // (4 + 512) = 516
            Selected = 1024,
            Always = 1 << 11
        }

        [SerializeField]
        public DrawMode drawMode;

        // IGizmoDrawCheker Interface
        public bool DrawGizmoAlways()
        {
            return drawMode == DrawMode.Always;
        }

        /// <summary>
        /// Selection-based drawing is allowed for every mode except Never, so Always, Selected and
        /// SelectedThis all return true.
        /// </summary>
        public bool DrawGizmoOnSelected(GameObject go)
        {
            if (drawMode == DrawMode.Never)
                return false;
            return true;
        }
    }
}
