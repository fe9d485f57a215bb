/*
 * Inspector component for the stop-audio command; it passes the mixer output, the fade-out flag
 * and a specific clip.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Audio/CmdStopAudio")]
    internal class CmdStopAudio : UserCommand<xCmdStopAudio>
    {
        [SerializeField] private AudioMixerGroup output_;
        [SerializeField] private bool fade_out_;
        [SerializeField] private AudioClip specific_clip_;

        private CmdStopAudio() : base(false)
        {
        }

        /// <summary>
        /// The order output, fade flag, clip must match the GetFirst and GetNext calls in the
        /// runtime command's Prepare.
        /// </summary>
        protected override void FillParams()
        {
            parms.Add(output_);
            parms.Add(fade_out_);
            parms.Add(specific_clip_);
        }
    }
}
