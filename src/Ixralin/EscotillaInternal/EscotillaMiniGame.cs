/*
 * Runs one round of a button-sequence minigame. PrepareGame must come first, since it stores the
 * profile and resets the counter, tabs, timer bar and buttons; StartGame then starts the countdown
 * and the first sequence. Each completed sequence bumps the counter and starts the next until the
 * profile's count is reached, which is a win. Running out of time, the cancel input or the
 * external lose event end it as a loss, and the playing flag lets only the first ending reach the
 * listener.
 */
using Ixralin.Commands;
using TMPro;
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    public class EscotillaMiniGame : MonoBehaviour, IMiniGame
    {
        public TextMeshProUGUI txt_sequences_ok;
        public TextMeshProUGUI txt_needed_sequences;

        public CmdDefinition on_pre_button_ok_;
        public CmdDefinition on_pre_button_fail_;
        public CmdDefinition on_pre_sequence_ok_;
        public CmdDefinition on_pre_win_;
        public CmdDefinition on_pre_lose_;
        public Events.AssetEvent ev_external_lose_;

        private IMiniGameListener listener_;
        private MiniGameTimer timer_;
        private MiniGameTabs tabs_;
        private IMiniGameButtonSequence buttons_;

        private bool playing = false;
        private int sequences_ok_ = 0;
        private MiniGameProfile profile_;

        private void Awake()
        {
            timer_ = GetComponent<MiniGameTimer>();
            tabs_ = GetComponent<MiniGameTabs>();
            buttons_ = GetComponent<IMiniGameButtonSequence>();

            // These commands are static, so every MiniGameButton shares the ones set by whichever
            // minigame woke last.
            MiniGameButton.OnPreButtonOk = on_pre_button_ok_;
            MiniGameButton.OnPreButtonFail = on_pre_button_fail_;
        }

        void IMiniGame.PrepareGame(MiniGameProfile profile)
        {
            profile_ = profile;
            int sequences = profile.GetNeededSequences();
            sequences_ok_ = 0;
            txt_sequences_ok.text = "00";
            // The "00" format pads to two digits, so 3 needed sequences shows as 03.
            txt_needed_sequences.text = sequences.ToString("00");

            timer_.Clear();
            tabs_.SetMaxTabs(sequences);
            tabs_.SetCurrentTab(0);
            buttons_.Clear();
        }

        void IMiniGame.StartGame(IMiniGameListener listener)
        {
            listener_ = listener;
            playing = true;

            timer_.Run(profile_.GetTimeLimit(), OnLose);
            // is_last is true only when the coming sequence is the final one, here only when a
            // single sequence is needed; it lets that sequence's last button pause the timer.
            buttons_.Play(OnSequenceSuccess, sequences_ok_ == (profile_.GetNeededSequences() - 1));

            ev_external_lose_.Suscribe(OnLose);
        }

        private void OnLose()
        {
            if (playing)
            {
                FinishGame();
                on_pre_lose_.ExecSafe(null, () =>
                {
                    listener_.GameFinished(false);
                });
            }
        }

        private void FinishGame()
        {
            playing = false;
            timer_.Pause();
            ev_external_lose_.Cancel(OnLose);
        }

        private void OnSequenceSuccess()
        {
            // The pre-sequence command runs first; playing is checked inside its callback because
            // the game may have been lost while it ran.
            on_pre_sequence_ok_.ExecSafe(null, () =>
            {
                if (playing)
                {
                    ++sequences_ok_;
                    txt_sequences_ok.text = sequences_ok_.ToString("00");
                    if (sequences_ok_ == profile_.GetNeededSequences())
                    {
                        FinishGame();
                        // Unity object truth test: with no win command assigned, the listener is
                        // told at once.
                        if (on_pre_win_)
                            on_pre_win_.Exec(null,()=> { listener_.GameFinished(true); });
                        else
                            listener_.GameFinished(true);

                        return;
                    }

                    tabs_.SetCurrentTab(sequences_ok_);
                    buttons_.Clear();
                    buttons_.Play(OnSequenceSuccess, sequences_ok_ == (profile_.GetNeededSequences() - 1));
                }
            });
        }

        private void Update()
        {
            if (playing && MiniGameInput.Instance.CheckCancel())
                OnLose();
        }
    }
}
