/*
 * Lets an object say whether gizmos draw always or when a GameObject is selected.
 */
using UnityEngine;

namespace Ixralin.GizmoUtils
{
    public interface IGizmoDrawCheker
    {
        bool DrawGizmoAlways();
        bool DrawGizmoOnSelected(GameObject go);
    }
}
