/*
 * Idle pause between patrol walks. With a jurisdiction, it waits PatrolIdleDuration and then sets
 * Moving. Without one, it never sets Moving itself and stays idle until the patrol base reacts to
 * detection or noise.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_PatrolIdle_SMB : EnemyBase_Patrol_SMB
    {
        public OverridableFloat PatrolIdleDuration = new OverridableFloat(2f);

        [SerializeField]
        private Timer m_IdleTimer = new Timer();

        public override void OnStart(Animator animator)
        {
            EnemyBaseBehaviour.tdSMBValues values = m_MonoBehaviour.SMBValues;
            PatrolIdleDuration.Overrider = values.PatrolIdleDuration;
        }

        public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_MonoBehaviour.HasPatrolArea())
            {
                StartTimer(m_IdleTimer, PatrolIdleDuration.Value);
            }
        }

        /// <summary>
        /// Runs only when neither detection nor noise fired on this update.
        /// </summary>
        public override void UpdatePatrol(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_MonoBehaviour.HasPatrolArea())
            {
                if (m_IdleTimer.NotRunning)
                {
                    EnemyBaseBehaviour.AnimParams.Moving.Set(animator, true);
                }
            }
        }
    }
}
