/*
 * Inspector component for the volume command: it passes a mixer group, a volume and a reset flag,
 * in the order the runtime command reads them.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Audio/CmdSetVolume")]
    internal class CmdSetVolume : UserCommand<xCmdSetVolume>
    {
        public AudioMixerGroup audio_group;

        /// <summary>
        /// Not drawn while reset is ticked, since the reset path of the runtime command does not
        /// use the volume.
        /// </summary>
        [HideIf("reset", true, DrawIfAttribute.DisablingType.DontDraw)]
        [Tooltip("dB increment or decrement")]
        public float volume;

        [Tooltip("Reset original dbs")]
        public bool reset;

        private CmdSetVolume() : base(false)
        {
        }

        protected override void FillParams()
        {
            parms.Add(audio_group);
            parms.Add(volume);
            parms.Add(reset);
        }
    }
}
