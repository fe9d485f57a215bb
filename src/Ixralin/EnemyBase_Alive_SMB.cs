/*
 * Base for the living-enemy states: once the enemy is dead, its exit sets Died on the animator.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_Alive_SMB : SceneLinkedComplexSMB<EnemyBaseBehaviour>
    {
        public override void AddSMBData()
		{
			AddExiterWithChecker(ForceExit, CheckSMBExit);
			base.AddSMBData();
		}

		private bool CheckSMBExit()
		{
			return m_MonoBehaviour.IsDead;
		}

		private void ForceExit(Animator animator)
		{
			EnemyBaseBehaviour.AnimParams.Died.Set(animator, true);
		}
    }
}
