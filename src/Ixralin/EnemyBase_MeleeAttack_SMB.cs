/*
 * Melee attack loop. A short pre-attack timer runs, then AttackEffect lands the hit, then a
 * post-attack timer runs. After that the loop either queues another hit or, once the player is
 * beyond the exit range, clears OnMeleeAttackRange. A hidden player halts both timers and raises
 * PlayerHidden. With the durations used here, the first hit comes 0.1 after entering, and later
 * hits follow 0.2 plus 1 apart.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_MeleeAttack_SMB : EnemyBase_Alerted_SMB
    {
        [SerializeField]
        private Timer m_PreAttackTimer = new Timer();

        [SerializeField]
        private Timer m_PostAttackTimer = new Timer();

        /// <summary>
        /// True while a hit is waiting on the pre-attack timer, and false while the post-attack
        /// timer runs.
        /// </summary>
        private bool m_pending_attack;

        public override void AddSMBData()
        {
            AddExiter(ForceExit);
            base.AddSMBData();
        }

        public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_pending_attack = true;
            StartTimer(m_PreAttackTimer, 0.1f);
        }

        public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_MonoBehaviour.LookAtPlayer();

            if (m_MonoBehaviour.PlayerHidden)
            {
                StopTimer(m_PreAttackTimer);
                StopTimer(m_PostAttackTimer);
                EnemyBaseBehaviour.AnimParams.PlayerHidden.Set(animator, true);
            }
            else
            {
                if (m_pending_attack)
                {
                    if (m_PreAttackTimer.NotRunning)
                    {
                        m_pending_attack = false;
                        m_MonoBehaviour.AttackEffect();
                        StartTimer(m_PostAttackTimer, 0.2f);
                    }
                }
                else
                {
                    if (m_PostAttackTimer.NotRunning)
                    {
                        // Between the entry and exit ranges the loop keeps attacking; it only
                        // leaves once the player is beyond the exit range.
                        if (!m_MonoBehaviour.CheckMeleeAttackRangeOut())
                        {
                            m_pending_attack = true;
                            // Repeat hits wait 1 instead of the 0.1 used on entry.
                            StartTimer(m_PreAttackTimer, 1);
                        }
                        else
                        {
                            EnemyBaseBehaviour.AnimParams.OnMeleeAttackRange.Set(animator, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops both timers and clears the range flag so that no pending hit outlasts the exit.
        /// </summary>
        private void ForceExit(Animator animator)
        {
            StopTimer(m_PreAttackTimer);
            StopTimer(m_PostAttackTimer);
            EnemyBaseBehaviour.AnimParams.OnMeleeAttackRange.Set(animator, false);
        }
    }
}
