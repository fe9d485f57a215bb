/*
 * Runtime play-audio command: Prepare takes the audio parameters, ExecAction asks the audio
 * manager to play them, and the command finishes when the manager calls back.
 */
using UnityEngine;

namespace Ixralin.Commands
{
    internal class xCmdPlayAudio : Command
    {
        private AudioParameters audioParameters_;

        public override void ExecAction()
        {
            AudioManager.Instance.PlayAudio(audioParameters_, () =>
            {
                FinishOk();
            });
        }

        public override void Prepare(CommandParams _params)
        {
            audioParameters_ = _params.GetFirst<AudioParameters>();
        }

        public override void UpdateAction()
        {
        }
    }
}
