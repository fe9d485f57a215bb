/*
 * Plays the child buttons in order: a success moves to the next, a failure clears all of them and
 * starts over at the first, and getting past the last one calls the success callback.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ixralin.EscotillaInternal
{
    public class MiniGameButtonSequence : MonoBehaviour, IMiniGameButtonSequence
    {
        public GameObject ButtonsParent;

        private List<IMiniGameButton> buttons_;
        private System.Action on_success_;
        private bool is_last_;

        private void Awake()
        {
            buttons_ = ButtonsParent.GetComponentsInChildren<IMiniGameButton>().ToList();
        }

        void IMiniGameButtonSequence.Clear()
        {
            foreach (var b in buttons_)
                b.Clear();
        }

        void IMiniGameButtonSequence.Play(System.Action on_success, bool is_last)
        {
            on_success_ = on_success;
            is_last_ = is_last;
            PlayButton(0);
        }

        private void PlayButton(int btn)
        {
            // An empty list, or an index past the end, goes straight to the success callback.
            if (btn < buttons_.Count)
            {
                // Example with 3 buttons: after 2 successes a wrong press on the third restarts at
                // index 0; only the last button of the final sequence gets is_last.
                buttons_[btn].Play(() =>
                {
                    PlayButton(btn + 1);
                },
                () =>
                {
                    ((IMiniGameButtonSequence)this).Clear();
                    PlayButton(0);
                }, (is_last_ && btn == buttons_.Count - 1));
            }
            else
                on_success_?.Invoke();
        }
    }
}
