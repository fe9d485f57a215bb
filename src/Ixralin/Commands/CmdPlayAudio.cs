/*
 * Inspector component for the play-audio command; its single parameter is an audio parameters
 * object, which Unity's editor Reset callback returns to its defaults.
 */
using UnityEngine;

namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Audio/CmdPlayAudio")]
    internal class CmdPlayAudio : UserCommand<xCmdPlayAudio>
    {
        [SerializeField] private AudioParameters audioParameters = new AudioParameters();

        private CmdPlayAudio() : base(false)
        {
        }

        private void Reset()
        {
            audioParameters.Reset();
        }

        protected override void FillParams()
        {
            parms.Add(audioParameters);
        }
    }
}
