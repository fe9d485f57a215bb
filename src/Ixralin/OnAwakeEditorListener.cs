/*
 * An empty behaviour marked so that its instances also run in edit mode.
 */
using UnityEngine;

namespace Ixralin
{
    [ExecuteInEditMode]
    public class OnAwakeEditorListener : MonoBehaviour
    {

    }
}
