/*
 * Drives a help box through hidden, sliding in, revealing text, idle and sliding out. Show and
 * hide requests reach the current state through OnShow and OnHide. Each state either reacts at
 * once or records the request until its animation ends. The box slides between its laid-out
 * anchored position and the same position with y negated, taking Timings.Appear seconds in both
 * directions.
 */
using System.Collections;

using UnityEngine;

namespace Ixralin.UIHelpInternal
{
    public class FSM : MonoBehaviourFSM<UIHelp, IController, UIHelpState>
    {
        public FSM(UIHelp help) : base(help)
        {
            Add(new StHidden());
            Add(new StShowingBox());
            Add(new StShowingText());
            Add(new StIdle());
            Add(new StHidding());
            SetState<StHidden>();
        }
    }

    // ----------------------

    public abstract class UIHelpState : MonoBehaviourState<UIHelp, IController>
    {
        public abstract void OnShow();
        public abstract void OnHide();

        protected void SetState<StateType>() where StateType : UIHelpState
        {
            Controller.SetState<StateType>();
        }

        protected UIHelp.Timings GetTimings()
        {
            return Controller.GetTimings();
        }

    }

    // ----------------------

    public class StShowingBox : UIHelpState
    {
        private Vector3 pos_ini_, pos_fin_;
        private bool hide_;

        public override void OnShow()
        {
            hide_ = false;
        }
        public override void OnHide()
        {
            hide_ = true;
        }


        /// <summary>
        /// The laid-out position is the target and its y-mirror is the start: at y 120 the box
        /// enters from y -120. It is placed there before activation, so it first appears at the
        /// start.
        /// </summary>
        protected override void _Enter()
        {
            hide_ = false;
            pos_ini_ = pos_fin_ = Controller.GetRoot().GetComponent<RectTransform>().anchoredPosition;
            pos_ini_.y *= -1f;
            Controller.GetRoot().GetComponent<RectTransform>().anchoredPosition = pos_ini_;
            Controller.GetRoot().SetActive(true);
        }
        protected override IEnumerator _Update()
        {
            float alpha = 0f;
            while (alpha < 1f)
            {
                // Alpha advances by the fraction of Appear that elapsed this frame: with Appear
                // 0.5 at 60 frames per second, the slide takes about 30 frames. An Appear of zero
                // gives infinity, which is clamped and finishes in one frame.
                alpha += Time.deltaTime / GetTimings().Appear;
                alpha = Mathf.Min(alpha, 1f);
                Controller.GetRoot().GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(pos_ini_, pos_fin_, alpha);
                yield return null;
            }

            // A hide requested during the slide-in takes effect only after the slide finishes.
            if (hide_)
            {
                SetState<StHidding>();
            }
            else
            {
                SetState<StShowingText>();
            }

        }
    }

    // -----------------------

    public class StShowingText : UIHelpState
    {
        private int shown_chars;

        public override void OnShow()
        {
            // A new show request restarts the reveal from the first character.
            shown_chars = 0;
        }
        public override void OnHide()
        {
            SetState<StHidding>();
        }

        protected override void _Enter()
        {
            shown_chars = 0;
            Controller.GetRoot().SetActive(true);
        }


        protected override IEnumerator _Update()
        {
            // One more character becomes visible each frame; the count is re-read each frame, so
            // text changed mid-reveal sets a new end.
            while(shown_chars < Controller.GetText().textInfo.characterCount)
            { 
                shown_chars++;
                Controller.GetText().maxVisibleCharacters = shown_chars;
                yield return null;
            }

            SetState<StIdle>();
        }
    }

    // -----------------------

    public class StHidden : UIHelpState
    {
        public override void OnHide()
        {
            return;
        }

        public override void OnShow()
        {
            SetState<StShowingBox>();
        }
    }

    public class StHidding : UIHelpState
    {
        private bool show_;
        private Vector3 pos_ini_, pos_fin_;

        public override void OnShow()
        {
            show_ = true;
        }
        public override void OnHide()
        {
            show_ = false;
        }
        protected override void _Enter()
        {
            show_ = false;
            // Slides from the current position to its y-mirror, while show_ remembers a show
            // request made during the slide.
            pos_ini_ = pos_fin_ = Controller.GetRoot().GetComponent<RectTransform>().anchoredPosition;
            pos_fin_.y *= -1f;
        }


        protected override IEnumerator _Update()
        {
            float alpha = 0f;
            while (alpha < 1f)
            {
                alpha += Time.deltaTime / GetTimings().Appear;
                alpha = Mathf.Min(alpha, 1f);
                Controller.GetRoot().GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(pos_ini_, pos_fin_, alpha);
                yield return null;
            }

            Controller.GetRoot().SetActive(false);
            // The laid-out position must be restored while the box is inactive, because
            // StShowingBox takes its target from the current position on its next entry.
            Controller.GetRoot().GetComponent<RectTransform>().anchoredPosition = pos_ini_;
            if(show_)
            {
                SetState<StShowingBox>();
            }
            else
            {
                SetState<StHidden>();
            }
        }
    }

    // -----------------------

    public class StIdle : UIHelpState
    {
        /// <summary>
        /// Showing again while idle replays the text reveal without sliding the box.
        /// </summary>
        public override void OnShow()
        {
            SetState<StShowingText>();
        }
        public override void OnHide()
        {
            SetState<StHidding>();
        }
    }
}
