/*
 * Shows a list of reports inside a note. Each child of ReportsParent is one report, shown only
 * when the global bool "Global.Report.Enabled." plus its 1-based index is true, and each report's
 * first child marks the highlighted entry. Load sets the visibility and highlights the first
 * enabled report; Show starts a small state machine. In Idle, vertical input moves the highlight
 * through ChangingOption, and Accept opens the highlighted report's text in NormalNote through
 * ShowingReport. Cancel goes to Inactive, which tells the listener the list has closed.
 */
using Ixralin.Inputs;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


namespace Ixralin
{

public class UIInformes : MonoBehaviour, IDisplayableNote
    {
        public static readonly string ReportPrefixVar = "Global.Report.Enabled.";

        [Serializable]
        public struct Idiomatics
        {
            public string ReportTitle;  //# --> i
            public string ReportContent;  //# --> i
            
            /// <summary>
            /// The "#" in each template is replaced by the 1-based index before translation, so a
            /// template "REPORT_#" with index 0 becomes the key "REPORT_1".
            /// </summary>
            public string GetReportTitle(int index)
            { 
                string string_id = ReportTitle.Replace("#", (index + 1).ToString());
                return Translator.Instance[string_id];
            }
            public string GetReportContent(int index)
            {
                string string_id = ReportContent.Replace("#", (index + 1).ToString());
                return Translator.Instance[string_id];
            }
        };
    

        protected INoteListener m_Listener;
        /// <summary>
        /// Index of the highlighted report, or -1 when there is none; m_NextReport holds the target
        /// found by NextReport or PreviousReport until StChangingOption applies it.
        /// </summary>
        protected int m_CurrentReport = -1;
        protected int m_NextReport = -1;

        [SerializeField, ReadOnly]
        private string m_ReportPrefixVar = ReportPrefixVar;
        public GameObject Root;
        public GameObject ReportsParent;
        public UINormalNote NormalNote;
        public Idiomatics m_Idiomatics;

        private void Awake()
        {
            m_ReportPrefixVar = ReportPrefixVar;
        }

        /// <summary>
        /// Hides every report and sets each one's title from m_Idiomatics by child index; reports
        /// without a TextMeshProUGUI keep their existing text.
        /// </summary>
        protected void ResetContent()
        {
            m_CurrentReport = -1;
            for (int i = 0; i < ReportsParent.transform.childCount; i++)
            {
                GameObject report = ReportsParent.transform.GetChild(i).gameObject;
                report.SetActive(false);

                var tmp = report.GetComponent<TextMeshProUGUI>();
                if(tmp)
                {
                    tmp.text = m_Idiomatics.GetReportTitle(i);
                }
            }
        }
       
        /// <summary>
        /// Finds the nearest active report after the current one; when there is none, m_NextReport
        /// is reset to the current index and false is returned. From -1 the search starts at child
        /// 0.
        /// </summary>
        protected bool NextReport()
        {
            m_NextReport = m_CurrentReport;
            for (int i = m_CurrentReport + 1; i < ReportsParent.transform.childCount; i++)
            {
                if (ReportsParent.transform.GetChild(i).gameObject.activeSelf)
                {
                    m_NextReport = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches toward index 0; from index 0 or -1 the loop does not run and the method returns
        /// false.
        /// </summary>
        protected bool PreviousReport()
        {
            m_NextReport = m_CurrentReport;
            for (int i = m_CurrentReport - 1; i >= 0; i--)
            {
                if (ReportsParent.transform.GetChild(i).gameObject.activeSelf)
                {
                    m_NextReport = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The content string is not used; which reports appear depends only on the global vars,
        /// read as 1-based, so child 0 reads the key ending in "1".
        /// </summary>
        void IDisplayableNote.Load(string content)
        {
            ResetContent();

            bool first_active = true;
            for (int i = 0; i < ReportsParent.transform.childCount; i++)
            {
                bool activated = GlobalVars.Get<bool>(ReportPrefixVar + (i + 1).ToString());
                GameObject report = ReportsParent.transform.GetChild(i).gameObject;
                report.SetActive(activated);

                if (activated)
                {
                    // Only the first enabled report gets its marker on and every later one is
                    // turned off, so exactly one marker shows when any report is enabled; if none
                    // is enabled, m_CurrentReport stays -1.
                    report.transform.GetChild(0).gameObject.SetActive(first_active);
                    if(first_active)
                    {
                        m_CurrentReport = i;
                        first_active = false;
                    }
                }
            }
        }

        /// <summary>
        /// Entering Idle starts the input polling; if the machine is already Idle, SetState ignores
        /// the call.
        /// </summary>
        void IDisplayableNote.Show(INoteListener listener)
        {
            m_Listener = listener;
            SetState(State.Idle);
        }


        //////////////////
        //// FSM
        enum State
        {
            Inactive,
            Idle,
            ChangingOption,
            ShowingReport
        }
        State m_State = State.Inactive;
        Dictionary<State, InformesState> states = new Dictionary<State, InformesState>()
        {
            { State.Inactive, new StInactive()},
            { State.Idle, new StIdle()},
            { State.ChangingOption, new StChangingOption()},
            { State.ShowingReport, new StShowingReport()},
        };
        /// <summary>
        /// The old state's Leave runs before m_State changes and the new state's Enter runs after
        /// it, so Enter sees the new state.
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

        /// <summary>
        /// Waits in scaled time, so it stalls while Time.timeScale is 0.
        /// </summary>
        private IEnumerator SetStateWithDelayCoroutine(State state, float delay)
        {
            yield return new WaitForSeconds(delay);
            SetState(state);
        }

        private class InformesState : MonoBehaviourState_OLD<UIInformes> { }

        private class StInactive : InformesState
        {
            protected override void _Enter(UIInformes m)
            {
                // Entering Inactive, for example through Cancel in Idle, tells the listener that
                // the report list has closed.
                m.m_Listener?.OnClosed();
            }
        }

        private class StIdle : InformesState
        {
            protected override IEnumerator _Update(UIInformes m)
            {
                // One input is handled per frame, in priority order: vertical, then Accept, then
                // Cancel. Positive vertical input moves toward lower indices. When no report lies
                // in that direction, polling simply continues.
                while(true)
                {
                    if(UIInput.Instance.Vertical.Value > 0)
                    {
                        if(m.PreviousReport())
                        {
                            m.SetState(State.ChangingOption);
                            break;
                        }
                    }
                    else if(UIInput.Instance.Vertical.Value < 0)
                    {
                        if(m.NextReport())
                        {
                            m.SetState(State.ChangingOption);
                            break;
                        }
                    }
                    else if(UIInput.Instance.Accept.Down)
                    {
                        m.SetState(State.ShowingReport);
                        break;
                    }
                    else if (UIInput.Instance.Cancel.Down)
                    {
                        m.SetState(State.Inactive);
                        break;
                    }
                
                    yield return null;
                }
            }
        }

        private class StChangingOption : InformesState
        {
            protected override CoroutineMode GetCoroutineMode()
            {
                return CoroutineMode.Double;
            }

            protected override void _Enter(UIInformes m)
            {
                // Moves the marker from the current report to the target found by NextReport or
                // PreviousReport, then makes that target current.
                m.ReportsParent.transform.GetChild(m.m_CurrentReport).gameObject.transform.GetChild(0).gameObject.SetActive(false);
                m.ReportsParent.transform.GetChild(m.m_NextReport).gameObject.transform.GetChild(0).gameObject.SetActive(true);
                m.m_CurrentReport = m.m_NextReport;
            }

            /// <summary>
            /// Both coroutines lead back to Idle: this one after 0.5 s of real time, _Update2 once
            /// vertical input is back at zero. Whichever comes first wins, so holding a direction
            /// steps one report every half second.
            /// </summary>
            protected override IEnumerator _Update(UIInformes m)
            {
                yield return new WaitForSecondsRealtime(0.5f);
                m.SetState(State.Idle);
            }

            protected override IEnumerator _Update2(UIInformes m)
            {
                while(UIInput.Instance.Vertical.Value!=0)
                    yield return null;

                m.SetState(State.Idle);
            }
        }

        private class StShowingReport : InformesState, INoteListener, IForbidder
        {
            private bool end;

            /// <summary>
            /// Hides the list root and activates NormalNote while a report is open; _Leave reverses
            /// both.
            /// </summary>
            protected override void _Enter(UIInformes m)
            {
                end = false;
                m.Root.SetActive(false);
                m.NormalNote.gameObject.SetActive(true);
            }

            protected override IEnumerator _Update(UIInformes m)
            {
                // Loads the highlighted report's translated content and passes this state as
                // listener, so NormalNote's OnClosed sets end.
                m.NormalNote.Load(m.m_Idiomatics.GetReportContent(m.m_CurrentReport));
                m.NormalNote.Show(this);
                // Waits for OnClosed, then for 0.2 s of real time, before returning to Idle.
                yield return new WaitUntil(() => { return end; });
                yield return new WaitForSecondsRealtime(0.2f);
                m.SetState(State.Idle);
            }

            protected override void _Leave(UIInformes m)
            {
                m.Root.SetActive(true);
                m.NormalNote.gameObject.SetActive(false);
            }

            void INoteListener.OnClosed()
            {
                end = true;
            }
        }
    }
}
