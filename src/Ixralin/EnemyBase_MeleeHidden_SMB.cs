/*
 * Waits while the player hides within melee reach. If the player stays hidden until the timer set
 * from WaitForHiddenDuration runs out, the state drops both PlayerHidden and Alerted. If the
 * player reappears first, it stops the timer and clears only PlayerHidden.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_MeleeHidden_SMB : EnemyBase_Alerted_SMB
    {
        [SerializeField]
        private OverridableFloat WaitForHiddenDuration;

        [SerializeField]
        private Timer m_WaitTimer = new Timer();

		public override void AddSMBData()
		{
			AddExiter(ForceExit);
			base.AddSMBData();
		}

		public override void OnStart(Animator animator)
		{
			EnemyBaseBehaviour.tdSMBValues values = m_MonoBehaviour.SMBValues;
			// The duration comes from the enemy's SMBValues, where the default is 20.
			WaitForHiddenDuration.Overrider = values.WaitForHiddenDuration;
		}

		public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			StartTimer(m_WaitTimer, WaitForHiddenDuration.Value);
        }

		public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_MonoBehaviour.LookAtPlayer();

			if (m_MonoBehaviour.PlayerHidden)
			{
				if (m_WaitTimer.NotRunning)
				{
					EnemyBaseBehaviour.AnimParams.PlayerHidden.Set(animator, false);
					EnemyBaseBehaviour.AnimParams.Alerted.Set(animator, false);
				}
			}
			else
			{
				StopTimer(m_WaitTimer);
				EnemyBaseBehaviour.AnimParams.PlayerHidden.Set(animator, false);
			}
		}

		private void ForceExit(Animator animator)
		{
			// Clears PlayerHidden so the flag does not outlast this state.
			EnemyBaseBehaviour.AnimParams.PlayerHidden.Set(animator, false);
		}
    }
}
