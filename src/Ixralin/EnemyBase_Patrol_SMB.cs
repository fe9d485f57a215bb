/*
 * Base patrol update with a fixed priority. Seeing the player ends the patrol and raises Alerted.
 * Otherwise, a fresh noise ends the patrol and raises SeekSound. Otherwise, the subclass's
 * UpdatePatrol runs. The override is sealed, so subclasses customise only UpdatePatrol.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_Patrol_SMB : EnemyBase_Alive_SMB
    {
		public sealed override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (m_MonoBehaviour.CheckPlayerDetection())
			{
				EnemyBaseBehaviour.AnimParams.Patrolling.Set(animator, false);
				EnemyBaseBehaviour.AnimParams.Alerted.Set(animator, true);
			}
			else
			{
				if (m_MonoBehaviour.CheckNoise())
				{
					EnemyBaseBehaviour.AnimParams.Patrolling.Set(animator, false);
					EnemyBaseBehaviour.AnimParams.SeekSound.Set(animator, true);
				}
				else
				{
					UpdatePatrol(animator, stateInfo, layerIndex);
				}
			}
		}

		public virtual void UpdatePatrol(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public override void AddSMBData()
		{
			AddExiter(ForceExit);
			base.AddSMBData();
		}

		/// <summary>
		/// Clears Patrolling on any exit.
		/// </summary>
		private void ForceExit(Animator animator)
		{
			EnemyBaseBehaviour.AnimParams.Patrolling.Set(animator, false);
		}
    }
}
