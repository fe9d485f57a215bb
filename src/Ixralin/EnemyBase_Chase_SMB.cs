/*
 * Chase state. Each update faces the player, then either stops and flags melee range when the
 * player is within melee entry range, or runs forward at ChaseSpeed. Exiting zeroes the movement.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_Chase_SMB : EnemyBase_Alerted_SMB
    {
        public OverridableFloat ChaseSpeed = new OverridableFloat(300f);

		public override void AddSMBData()
		{
			AddExiter(ForceExit);
			base.AddSMBData();
		}

		public override void OnStart(Animator animator)
		{
			EnemyBaseBehaviour.tdSMBValues values = m_MonoBehaviour.SMBValues;
			// Binds the speed to the enemy's SMBValues.ChaseSpeed overrider.
			ChaseSpeed.Overrider = values.ChaseSpeed;
		}

		public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
        }

		public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Facing the player first makes GetFront point at them, so the run below heads toward
			// the player.
			m_MonoBehaviour.LookAtPlayer();
			if (m_MonoBehaviour.CheckMeleeAttackRangeIn())
			{
				m_MonoBehaviour.SetMoveVector(Vector2.zero);
				EnemyBaseBehaviour.AnimParams.OnMeleeAttackRange.Set(animator, true);
			}
			else
			{
				UpdateChaseMovement();
			}
		}

		private void UpdateChaseMovement()
		{
			m_MonoBehaviour.SetMoveVector(m_MonoBehaviour.GetFront() * ChaseSpeed.Value);
		}

		private void ForceExit(Animator animator)
		{
			// Without this, FixedUpdate would keep applying the last chase velocity after the
			// state is left.
			m_MonoBehaviour.SetMoveVector(Vector2.zero);
		}
    }
}
