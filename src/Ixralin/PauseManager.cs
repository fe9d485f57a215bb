/*
 * A singleton that toggles pause from a pause button. Pause forbids player input and the pause
 * button, then waits one fixed update and one frame. Only then does it mark the game paused,
 * re-enable the button, pause time through TimePauser and fire on_pause_. Unpause resumes time and
 * lifts the forbids at once, but clears the paused flag only after the same wait. ForbidPause lets
 * other code block pausing and cancels a pause still waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Ixralin.Inputs;
using Ixralin.Utils;
using UnityEngine.Events;

namespace Ixralin {
    public class PauseManager : InputComponent, IForbidder {
        [SerializeField] public InputButton PauseButton = new InputButton(KeyCode.Escape, XboxControllerButtons.Menu);

        public static PauseManager Instance;

        public UnityEvent on_pause_, on_resume_;

        Coroutine pause_cr_ = null;
        Coroutine unpause_cr_ = null;

        TimePauser time_pauser_;

        [ReadOnly]
        public bool m_InPause = false;

        void Awake() {
            // A newer instance wins: the previous one's game object is destroyed.
            if (Instance)
                Destroy(Instance.gameObject);
            Instance = this;

            // Registers the button with the base input list; it starts disabled.
            AllInputs = new List<InputBase>() { PauseButton };
            PauseButton.Disable();
        }

        public void Pause() {
            if (m_InPause)
                return;

            Gamekit2D.PlayerInput.Instance?.Forbid(this);
            // The manager forbids its own button during the wait; PauseCoroutine lifts that forbid
            // once paused.
            ForbidPause(this);

            pause_cr_ = StartCoroutine(PauseCoroutine());
        }

        protected override void Update() {
            base.Update();

            if (PauseButton.Down) {
                if (!m_InPause)
                    Pause();
                else
                    Unpause();
            }
        }

        public void Unpause() {
            // Proceeds only when Time.timeScale is zero or below, whoever set it.
            if (Time.timeScale > 0)
                return;

            unpause_cr_ = StartCoroutine(UnpauseCoroutine());
        }

        protected IEnumerator UnpauseCoroutine() {
            time_pauser_.Resume();
            on_resume_?.Invoke();

            Gamekit2D.PlayerInput.Instance?.Unforbid(this);
            UnforbidPause(this);

            yield return new WaitForFixedUpdate();
            yield return null; // Unity weird things are still alive

            // The flag stays true through the wait, so a press in that window counts as an
            // unpause.
            m_InPause = false;
            unpause_cr_ = null;
        }

        protected IEnumerator PauseCoroutine() {
            yield return new WaitForFixedUpdate();
            yield return null; // Unity weird things are still alive

            m_InPause = true;
            PauseButton.Unforbid(this);

            time_pauser_.Pause();
            on_pause_?.Invoke();

            pause_cr_ = null;
        }

        /************************
        * Inputs
        ************************/
        public void ForbidPause(IForbidder forbidder) {
            Forbid(PauseButton, forbidder);

            // A pause still waiting is stopped and the forbids Pause added are lifted; the
            // caller's own forbid on the button stays.
            if (pause_cr_ != null) {
                StopCoroutine(pause_cr_);
                pause_cr_ = null;

                Gamekit2D.PlayerInput.Instance?.Unforbid(this);
                UnforbidPause(this);
            }
        }
        public void UnforbidPause(IForbidder forbidder) { PauseButton.Unforbid(forbidder); }
        public void UnforbidPause(IForbidder forbidder, float delay) { StartCoroutine(UnforbidPause_CR(forbidder, delay)); }
        protected IEnumerator UnforbidPause_CR(IForbidder forbidder, float delay) {
            yield return new WaitForSeconds(delay);
            UnforbidPause(forbidder);
        }
    }
}
