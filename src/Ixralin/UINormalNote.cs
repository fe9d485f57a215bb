/*
 * Displays one text note with a typewriter effect and tells a listener when the reader dismisses
 * it. Load hides the text and arrow and stores the content. Show records the listener and enters
 * Showing, which reveals characters one at a time; Accept or Cancel during the reveal shows the
 * rest at once. Idle then shows the continue arrow and waits for Accept or Cancel, and Hiding
 * calls the listener's OnClosed.
 */
using Ixralin.Inputs;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace Ixralin
{
    public class UINormalNote : MonoBehaviour, IDisplayableNote
    {
        public TextMeshProUGUI Text;
        public GameObject DialogueArrow;

        [Tooltip("Characters per second")]
        public float m_TextSpeed = 50;

        protected INoteListener m_Listener;

        /// <summary>
        /// maxVisibleCharacters 0 keeps every character hidden even after the text object is
        /// activated again.
        /// </summary>
        protected void ResetContent()
        {
            Text.gameObject.SetActive(false);
            Text.maxVisibleCharacters = 0;
            DialogueArrow.SetActive(false);
        }

        public void Load(string content)
        {
            ResetContent();

            Text.text = content;
        }

        /// <summary>
        /// Showing counts characters from the current text, so Load is expected to have run first.
        /// </summary>
        public void Show(INoteListener listener)
        {
            m_Listener = listener;
            SetState(State.Showing);
        }



        //////////////////
        //// FSM
        enum State
        {
            Hidden,
            Showing,
            Idle,
            Hiding
        }
        State m_State = State.Hidden;

        Dictionary<State, NormalNoteState> states = new Dictionary<State, NormalNoteState>()
        {
            { State.Hidden, new StHidden()},
            { State.Showing, new StShowing()},
            { State.Idle, new StIdle()},
            { State.Hiding, new StHiding()},
        };

        /// <summary>
        /// The old state's Leave runs before the new state's Enter; asking for the current state
        /// does nothing.
        /// </summary>
        private void SetState(State newState)
        {
            if(m_State == newState)
                return;

            Debug.Log("UINotes state change: " + m_State.ToString() + "-->" + newState.ToString());

            if (states.ContainsKey(m_State))
                states[m_State].Leave();

            m_State = newState;

            if (states.ContainsKey(m_State))
                states[m_State].Enter(this);
        }

        private void SetStateWithDelay(State state, float delay)
        {
            StartCoroutine(SetStateWithDelayCoroutine(state, delay));
        }

        private IEnumerator SetStateWithDelayCoroutine(State state, float delay)
        {
            yield return new WaitForSeconds(delay);
            SetState(state);
        }

        private class NormalNoteState : MonoBehaviourState_OLD<UINormalNote> { }

        private class StHidden : NormalNoteState
        {
            protected override void _Enter(UINormalNote m)
            {
                m.m_Listener?.OnClosed();
            }
        }

        private class StShowing : NormalNoteState
        {
            int totalVisibleCharacters;

            protected override CoroutineMode GetCoroutineMode()
            {
                return CoroutineMode.Double;
            }

            protected override void _Enter(UINormalNote m)
            {
                m.Text.gameObject.SetActive(true);
                // Forces TextMeshPro to rebuild its mesh now, so textInfo.characterCount reflects
                // the new text before the first frame renders.
                m.Text.ForceMeshUpdate(true, false);
                totalVisibleCharacters = m.Text.textInfo.characterCount; // Get # of Visible Character in text object
            }

            protected override IEnumerator _Update(UINormalNote m)
            {
                // Adds one character per 1/m_TextSpeed seconds of real time; at 50 characters per
                // second, a 200-character note takes 4 s.
                m.Text.maxVisibleCharacters = 0;
                while (m.Text.maxVisibleCharacters < totalVisibleCharacters)
                {
                    m.Text.maxVisibleCharacters++;
                    yield return new WaitForSecondsRealtime(1.0f / m.m_TextSpeed);
                }

                m.SetState(State.Idle);
            }

            protected override IEnumerator _Update2(UINormalNote m)
            {
                // Skips the entry frame, so an Accept press still down on the frame the note
                // opened does not skip the reveal at once.
                yield return null;
                yield return new WaitUntil(() => { 
                    return UIInput.Instance.Accept.Down || UIInput.Instance.Cancel.Down; 
                });
                // Reaching the full count ends the loop in _Update at its next check, and _Update
                // then moves to Idle.
                m.Text.maxVisibleCharacters = totalVisibleCharacters;
            }

            
        }

        private class StIdle : NormalNoteState
        {
            protected override void _Enter(UINormalNote m)
            {
                m.DialogueArrow.SetActive(true);
            }

            protected override IEnumerator _Update(UINormalNote m)
            {
                yield return new WaitUntil(() => { 
                    return UIInput.Instance.Accept.Down || UIInput.Instance.Cancel.Down; 
                });
                m.SetState(State.Hiding);
            }
        }

        private class StHiding : NormalNoteState
        {
            protected override void _Enter(UINormalNote m)
            {
                m.DialogueArrow.SetActive(false);
            }

            protected override IEnumerator _Update(UINormalNote m)
            {
                // Unlike StHidden, this call has no null check, so Show must have been given a
                // listener. The note stays in Hiding afterwards, and the next Show moves it
                // straight to Showing.
                m.m_Listener.OnClosed();
                yield return null;
            }
            protected override void _Leave(UINormalNote m)
            {
            }
        }

    } // class
} // namespace
