/*
 * Runtime stop-audio command: it asks the audio manager to stop audio on the mixer output, with or
 * without fade, passing the clip as the last argument, and finishes in the manager's callback.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Ixralin.Commands
{
    internal class xCmdStopAudio : Command
    {
        public AudioMixerGroup output_;
        public bool fade_out_;
        public AudioClip clip_;

        public override void ExecAction()
        {
            AudioManager.Instance.StopAudio(output_, fade_out_, () =>
            {
                FinishOk();
            }, clip_);
        }

        public override void Prepare(CommandParams _params)
        {
            // Order matches CmdStopAudio.FillParams: output, fade flag, clip.
            output_ = _params.GetFirst<AudioMixerGroup>();
            fade_out_ = _params.GetNext<bool>();
            clip_ = _params.GetNext<AudioClip>();
        }

        public override void UpdateAction()
        {
        }
    }
}
