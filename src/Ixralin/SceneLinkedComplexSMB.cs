using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;

namespace Ixralin
{
    /// <summary>
    /// Scene-linked state behaviour whose subclasses register their data once, in AddSMBData:
    /// exiters, run whenever the state is left, and exiters with a checker, run on each update of
    /// the state in which their check holds (to force the state to be left, e.g. on death). Timers
    /// run on the linked MonoBehaviour.
    /// </summary>
    public class SceneLinkedComplexSMB<TMonoBehaviour> : Gamekit2D.SceneLinkedSMB<TMonoBehaviour>
        where TMonoBehaviour : MonoBehaviour
    {
        private class CheckedExiter
        {
            public Action<Animator> m_OnExit;
            public Func<bool> m_Check;
        }

        private List<Action<Animator>> m_Exiters = new List<Action<Animator>>();
        private List<CheckedExiter> m_CheckedExiters = new List<CheckedExiter>();

        /// <summary>
        /// Links the behaviours as SceneLinkedSMB does, then has each complex one register its
        /// data. Subclasses override OnStart without calling the base, so the data is added here.
        /// </summary>
        public static new void Initialise(Animator animator, TMonoBehaviour monoBehaviour)
        {
            Gamekit2D.SceneLinkedSMB<TMonoBehaviour>.Initialise(animator, monoBehaviour);

            foreach (var behaviour in animator.GetBehaviours<SceneLinkedComplexSMB<TMonoBehaviour>>())
            {
                behaviour.m_Exiters.Clear();
                behaviour.m_CheckedExiters.Clear();
                behaviour.AddSMBData();
            }
        }

        /// <summary>
        /// Subclasses add their exiters and chain base.AddSMBData().
        /// </summary>
        public virtual void AddSMBData()
        {
        }

        protected void AddExiter(Action<Animator> onExit)
        {
            m_Exiters.Add(onExit);
        }

        protected void AddExiterWithChecker(Action<Animator> onExit, Func<bool> check)
        {
            m_CheckedExiters.Add(new CheckedExiter { m_OnExit = onExit, m_Check = check });
        }

        protected void StartTimer(Timer timer, float duration)
        {
            timer.Start(m_MonoBehaviour, duration);
        }

        protected void StopTimer(Timer timer)
        {
            timer.Cancel(m_MonoBehaviour);
        }

        /// <summary>
        /// Runs after the subclass's own update of the state, in registration order.
        /// </summary>
        public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            foreach (var exiter in m_CheckedExiters)
            {
                if (exiter.m_Check())
                {
                    exiter.m_OnExit(animator);
                }
            }
        }

        public override void OnSLStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            foreach (var exiter in m_Exiters)
            {
                exiter(animator);
            }
        }
    }
}
