/*
 * Runtime volume command: it either restores a mixer group's original volume or changes it by the
 * given amount, finishing when the audio manager calls back.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Ixralin.Commands
{
    internal class xCmdSetVolume : Command
    {
        public AudioMixerGroup audio_group;
        public float volume;
        public bool reset;

        public override void ExecAction()
        {
            if (reset)
            {
                AudioManager.Instance.ResetVolume(audio_group, () =>
                {
                    FinishOk();
                });
            }
            else
            {
                AudioManager.Instance.SetVolume(audio_group, volume, () =>
                {
                    FinishOk();
                });
            }
        }

        public override void Prepare(CommandParams _params)
        {
            // Read in the same order CmdSetVolume adds them: group, volume, reset.
            audio_group = _params.GetFirst<AudioMixerGroup>();
            volume = _params.GetNext<float>();
            reset = _params.GetNext<bool>();
        }

        public override void UpdateAction()
        {
        }
    }
}
