/*
 * Runs a command whenever the event asset fires while this component is enabled; the OnEvent
 * method group used on both sides compares equal, so Cancel removes what Suscribe added.
 */
using Ixralin.Commands;
using UnityEngine;

namespace Ixralin.Events
{
    public class AssetEventListener : MonoBehaviour
    {
        public AssetEvent event_;

        public CmdDefinition cmd_;

        private void OnEnable()
        {
            event_.Suscribe(OnEvent);
        }

        private void OnDisable()
        {
            event_.Cancel(OnEvent);
        }

        private void OnEvent()
        {
            cmd_.ExecSafe();
        }
    }
}
