/*
 * Wake-up delay. Entry clears Awaken and starts a timer of WakeUpDuration. Once that timer is no
 * longer running, each update raises Awaken.
 */
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_WakingUp_SMB : EnemyBase_Alive_SMB
    {
        public OverridableFloat WakeUpDuration = new OverridableFloat(5f);

        [SerializeField]
        private Timer m_WakeUpTimer = new Timer();

        public override void AddSMBData()
        {
            AddExiter(ForceExit);
            base.AddSMBData();
        }

        public override void OnStart(Animator animator)
		{
			EnemyBaseBehaviour.tdSMBValues values = m_MonoBehaviour.SMBValues;
			// The duration comes from SMBValues, where the default is 5.
			WakeUpDuration.Overrider = values.WakeUpDuration;
		}

		public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			EnemyBaseBehaviour.AnimParams.Awaken.Set(animator, false);
			StartTimer(m_WakeUpTimer, WakeUpDuration.Value);
		}

		public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (m_WakeUpTimer.NotRunning)
			{
				EnemyBaseBehaviour.AnimParams.Awaken.Set(animator, true);
			}
		}

		/// <summary>
		/// Cancels a still-running timer when the state is left early, for example through the
		/// death exit inherited from EnemyBase_Alive_SMB.
		/// </summary>
		private void ForceExit(Animator animator)
		{
			if (m_WakeUpTimer.Running)
			{
				m_WakeUpTimer.Cancel(m_MonoBehaviour);
			}
		}
    }
}
