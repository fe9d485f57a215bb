/*
 * Walking part of the patrol, in two modes. With a jurisdiction, the enemy walks forward and stops
 * on the update where it leaves the area. Without one, it walks back to its starting position,
 * restores the starting facing and stops there. Stopping zeroes the movement and clears Moving.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_PatrolMoving_SMB : EnemyBase_Patrol_SMB
    {
        public OverridableFloat PatrolSpeed = new OverridableFloat(1f);

        /// <summary>
        /// Records whether the enemy was within its jurisdiction when this state was entered. It is
        /// cleared when the enemy walks out.
        /// </summary>
        private bool m_InJursidiction = true;

        public override void AddSMBData()
        {
            AddExiter(ForceExit);
            base.AddSMBData();
        }

        public override void OnStart(Animator animator)
        {
            EnemyBaseBehaviour.tdSMBValues values = m_MonoBehaviour.SMBValues;
            PatrolSpeed.Overrider = values.PatrolSpeed;
        }

        public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_MonoBehaviour.HasPatrolArea())
            {
                // Entering from outside the jurisdiction turns the enemy toward its center.
                if (m_MonoBehaviour.OutOfJursidiction())
                {
                    m_MonoBehaviour.LookAtJurisdiction();
                }
                m_InJursidiction = m_MonoBehaviour.WithinJursidiction();
            }
            else
            {
                m_MonoBehaviour.LookAtStartingPosition();
            }
        }

        public override void UpdatePatrol(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_MonoBehaviour.HasPatrolArea())
            {
                // Stops only when an enemy that was inside walks out; an enemy that entered from
                // outside keeps walking forward.
                if (m_InJursidiction && !m_MonoBehaviour.WithinJursidiction())
                {
                    m_InJursidiction = false;
                    StopMovement(animator); 
                }
                else
                {
                    UpdateMovement();
                }
            }
            else
            {
                // Within 0.1 of the start, the enemy turns to its starting facing before stopping.
                if (m_MonoBehaviour.IsNearToStartingPoint())
                {
                    m_MonoBehaviour.RestartFacing();
                    StopMovement(animator);
                }
                else
                {
                    UpdateMovement();
                }
            }
        }

        private void UpdateMovement()
        {
            m_MonoBehaviour.SetMoveVector(m_MonoBehaviour.GetFront() * PatrolSpeed.Value);
        }

        private void StopMovement(Animator animator)
        {
            m_MonoBehaviour.SetMoveVector(Vector2.zero);
            EnemyBaseBehaviour.AnimParams.Moving.Set(animator, false);
        }

        /// <summary>
        /// Clears movement and Moving whichever transition leaves the state.
        /// </summary>
        private void ForceExit(Animator animator)
        {
            StopMovement(animator);
        }
    }
}
