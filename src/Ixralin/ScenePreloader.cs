/*
 * Holds command definitions for the preload, custom load and postload steps. The custom load
 * command is hidden in the inspector while m_UseDefaultLoad is true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Ixralin.Commands;

namespace Ixralin
{
    public class ScenePreloader : MonoBehaviour
    {
        public CmdDefinition m_OnPreload;

        [HideIf("m_UseDefaultLoad", true, DrawIfAttribute.DisablingType.DontDraw)]
        public CmdDefinition m_OnCustomLoad;
        public bool m_UseDefaultLoad = true;
        public CmdDefinition m_OnPostload;
    }
}
