/*
 * Presents notes as a modal overlay: Show finds the child named by noteType, activates its
 * IDisplayableNote, loads the content and slides NotesRoot into place. While a note is open,
 * pausing is forbidden, the player HUD is hidden and time_pauser_ is paused; the slide uses
 * unscaled time, so it still moves. In Idle the note runs with this state as its listener, and its
 * OnClosed starts Hiding, which resumes the timer and slides the root away. Hidden then restores
 * the HUD, disables the note and calls the caller's listener.
 */
using Ixralin.Inputs;
using Ixralin.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Ixralin
{
    public class UINotes : MonoBehaviour, IForbidder
    {
        /// <summary>
        /// Newest instance; Awake destroys the GameObject of any earlier one.
        /// </summary>
        public static UINotes Instance;

        private INoteListener m_Listener;
        private IDisplayableNote m_Note;

        public GameObject NotesRoot;

        public const string NormalNotesID = "NORMAL NOTE";
        public const string ReportsID = "INFORMES";

        /// <summary>
        /// Reset to the constant in Awake.
        /// </summary>
        [SerializeField, ReadOnly]
        private string m_NormalNotesID = NormalNotesID;

        [System.Serializable]
        public struct Timings
        {
            public float Show;
            public float Hide;
        }
        public Timings m_Timings;

        /// <summary>
        /// HUD visibility captured in StShowing and restored in StHidden, so a HUD that was hidden
        /// before the note stays hidden.
        /// </summary>
        protected bool m_HudVisibleBefore;

        private TimePauser time_pauser_;


        private void Awake()
        {
            if (Instance)
            {
                Destroy(Instance.gameObject);
            }

            Instance = this;
            m_NormalNotesID = NormalNotesID;

            NotesRoot.SetActive(false);
            // Every note view starts disabled; Show enables only the one requested. The root is
            // inactive by now, so the search takes inactive views too.
            Component[] notes = NotesRoot.GetComponentsInChildren(typeof(IDisplayableNote), true);
            foreach(var note in notes)
            {
                note.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Breadth-first search that tests aParent itself first, so the shallowest match wins, and
        /// at equal depth the earlier sibling wins; returns null when nothing has the name.
        /// </summary>
        public static Transform FindDeepChild(Transform aParent, string aName)
        {
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(aParent);
            while (queue.Count > 0)
            {
                Transform c = queue.Dequeue();
                if (c.name == aName)
                    return c;
                foreach (Transform t in c)
                    queue.Enqueue(t);
            }
            return null;
        }

        /// <summary>
        /// Ignored unless Hidden, so only one note is open at a time. The search starts at this
        /// object, not NotesRoot. If no child has the name, nothing is shown and the listener is
        /// never called, though it has already replaced m_Listener.
        /// </summary>
        public void Show(string noteType, string noteContent, INoteListener listener)
        {
            if(m_State != State.Hidden)
                return;

            m_Listener = listener;

            Transform tr = FindDeepChild(transform, noteType);
            if(tr)
            {
                // The found object must carry an IDisplayableNote; it is activated before Load,
                // because Awake left every note view disabled.
                m_Note = tr.GetComponent<IDisplayableNote>();
                (m_Note as Component).gameObject.SetActive(true);
                m_Note.Load(noteContent);
                SetState(State.Showing);
            }
        }

        /////////////////////////////////////
        //// FSM
        enum State
        {
            Hidden,
            Showing,
            Idle,
            ChangingNote,
            Hiding
        }
        State m_State = State.Hidden;


        Dictionary<State, IUINotesState> states = new Dictionary<State, IUINotesState>()
        {
            { State.Hidden, new StHidden()},
            { State.Showing, new StShowing()},
            { State.Idle, new StIdle()},
            { State.ChangingNote, new StChangingNote()},
            { State.Hiding, new StHiding()},
        };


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
            // Waits in real time, unlike the delay helpers in UIInformes and UINormalNote.
            yield return new WaitForSecondsRealtime(delay);
            SetState(state);
        }

        private class IUINotesState : MonoBehaviourState_OLD<UINotes> { }

        private class StHidden : IUINotesState
        {
            protected override void _Enter(UINotes m)
            {
                // UNFORBID PAUSE
                PauseManager.Instance?.UnforbidPause(m);

                // SHOW HUD
                PlayerHud.Instance?.SetVisible(m.m_HudVisibleBefore);
                
                (m.m_Note as Component).gameObject.SetActive(false);
                // Fires only after the hide slide has finished and the HUD has been restored.
                m.m_Listener?.OnClosed();
            }
        }

        private class StShowing : IUINotesState
        {
            private Vector3 start;
            private Vector3 target;
            private float alpha;
            private RectTransform rootTransform;

            protected override void _Enter(UINotes m)
            {
                // FORBID PAUSE
                PauseManager.Instance?.ForbidPause(m);

                // HIDE HUD
                m.m_HudVisibleBefore = PlayerHud.Instance.IsVisible();
                PlayerHud.Instance.SetVisible(false);

                m.time_pauser_.Pause();

                rootTransform = m.NotesRoot.GetComponent<RectTransform>();
                // The root slides from its y mirrored across 0 to its rest position; a rest y of
                // 200 starts the slide at -200.
                start = target = rootTransform.anchoredPosition;
                start.y = -start.y;
                rootTransform.anchoredPosition = start;
                alpha = 0;
                m.NotesRoot.SetActive(true);
            }

            protected override IEnumerator _Update(UINotes m)
            {
                while (alpha < 1f)
                {
                    // Advances by unscaled time, so the slide runs while time is paused; with Show
                    // 0.5, alpha reaches 1 after 0.5 s, and Mathf.Min keeps the last step from
                    // overshooting.
                    alpha += 1.0f / m.m_Timings.Show * Time.unscaledDeltaTime;
                    alpha = Mathf.Min(alpha, 1f);
                    float value = MathUtils.LinealToCurve(alpha, MathUtils.LerpType.SuperSmooth);
                    rootTransform.anchoredPosition = Vector3.Lerp(start, target, value);
                    yield return null;
                }
                m.SetState(State.Idle);
            }
        }

        private class StIdle : IUINotesState, INoteListener
        {
            private UINotes uiNotes;

            protected override void _Enter(UINotes m)
            {
                this.uiNotes = m;
                // This state is the note's listener, so the note closing moves the overlay to
                // Hiding.
                m.m_Note.Show(this);
            }

            void INoteListener.OnClosed()
            {
                uiNotes.SetState(State.Hiding);
            }
        }


        private class StChangingNote : IUINotesState
        {
        }


        private class StHiding : IUINotesState
        {
            private Vector3 start;
            private Vector3 target;
            private float alpha;
            private RectTransform rootTransform;

            protected override void _Enter(UINotes m)
            {
                rootTransform = m.NotesRoot.GetComponent<RectTransform>();
                start = target = rootTransform.anchoredPosition;
                // Hiding heads for the mirrored y of the rest position, the reverse of StShowing.
                target.y = -target.y;
                rootTransform.anchoredPosition = target;
                alpha = 0;
                m.NotesRoot.SetActive(true);

                // RESUME TIMER
                m.time_pauser_.Resume();
            }

            protected override IEnumerator _Update(UINotes m)
            {
                while (alpha < 1f)
                {
                    alpha += 1f / m.m_Timings.Hide * Time.unscaledDeltaTime;
                    alpha = Mathf.Min(alpha, 1f);
                    float value = MathUtils.LinealToCurve(alpha, MathUtils.LerpType.SuperSmooth);
                    rootTransform.anchoredPosition = Vector3.Lerp(start, target, value);
                    yield return null;
                }

                m.NotesRoot.SetActive(false);
                // Restores the rest position after hiding, so the next StShowing mirrors from it
                // again.
                rootTransform.anchoredPosition = start;

                m.SetState(State.Hidden);
            }
        }



    } // class
} // namespace
