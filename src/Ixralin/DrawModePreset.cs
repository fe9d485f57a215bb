/*
 * A project asset, created from the asset menu, that holds one GizmoDrawMode and forwards both
 * gizmo checks to it, so several objects can share one draw setting.
 */
using Ixralin.GizmoUtils;
using UnityEngine;

namespace Ixralin
{
    [CreateAssetMenu(fileName = "NewDrawMode", menuName = "Ixralin Pressets/Draw Mode")]
    public class DrawModePreset : ScriptableObject, IGizmoDrawCheker
    {
        public GizmoDrawMode draw_gizmos_when_ = new GizmoDrawMode();

        public bool DrawGizmoAlways() => draw_gizmos_when_.DrawGizmoAlways();
        public bool DrawGizmoOnSelected(GameObject go) => draw_gizmos_when_.DrawGizmoOnSelected(go);
    }
}
