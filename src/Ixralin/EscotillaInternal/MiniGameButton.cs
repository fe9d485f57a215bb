/*
 * Defines the contracts for a sequence of buttons and for a single button, plus a button that,
 * when played, picks the next target input, shows its translated name and then watches the input
 * each frame in a coroutine. A right press runs the button's own OK command and then the shared
 * static OnPreButtonOk command before reporting success; a wrong press does the same with the fail
 * commands. A cancel press ends the watch without reporting, leaving the loss to the minigame.
 */
using Ixralin.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin.EscotillaInternal
{
    public interface IMiniGameButtonSequence
    {
        public void Clear();
        public void Play(Action on_success, bool is_last);
    }


    public interface IMiniGameButton {
        public void Clear();
        public void Play(Action on_success, Action on_fail, bool is_last);
    }

    public class MiniGameButton : MonoBehaviour, IMiniGameButton
    {
        public static CmdDefinition OnPreButtonOk;
        public static CmdDefinition OnPreButtonFail;

        public CmdDefinition OnAppear;
        public CmdDefinition OnPressedOk;
        public CmdDefinition OnPressedFailed;
        public CmdDefinition OnClear;

        public TextMeshProUGUI textmesh_;

        private System.Action on_success_;
        private System.Action on_fail_;
        private bool is_last_;

        void IMiniGameButton.Clear()
        {
            OnClear.ExecSafe();
        }

        void IMiniGameButton.Play(System.Action on_success, System.Action on_fail, bool is_last)
        {
            is_last_ = is_last;
            MiniGameTimer.Instance.Resume();
            MiniGameInput.Instance.NextInput();
            on_success_ = on_success;
            on_fail_ = on_fail;
            textmesh_.text = MiniGameInput.Instance.GetInputId();
            OnAppear.ExecSafe();
            StartCoroutine(Play_CR());
        }

        private IEnumerator Play_CR()
        {
            while (true)
            {
                // Waiting one frame before the first check means input is read from the next frame
                // onward.
                yield return null;
                if (!MiniGameInput.Instance.CheckCancel())
                {
                    if (MiniGameInput.Instance.CheckInput(out var success))
                    {
                        if (success)
                        {
                            if (is_last_)
                                MiniGameTimer.Instance.Pause();
                            OnPressedOk.ExecSafe();
                            OnPreButtonOk.ExecSafe(null, () =>
                            {
                                on_success_?.Invoke();
                            });
                        }
                        else
                        {
                            OnPressedFailed.ExecSafe();
                            OnPreButtonFail.ExecSafe(null, () =>
                            {
                                on_fail_?.Invoke();
                            });
                        }

                        // Any counted press, right or wrong, ends this coroutine; the callbacks
                        // start the next Play.
                        yield break;
                    }
                }
                else
                {
                    yield break;
                }
            }
        }
    }
}
