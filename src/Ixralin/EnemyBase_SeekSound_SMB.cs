using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_SeekSound_SMB : EnemyBase_Seek_SMB
    {
        public OverridableFloat SeekSoundSpeed = new OverridableFloat(1.5f);

        /// <summary>
        /// Where the noise came from; a newer noise heard on the way replaces it.
        /// </summary>
        private Vector2 m_NoisePosition;

		public override void OnStart(Animator animator)
		{
			EnemyBaseBehaviour.tdSMBValues values = m_MonoBehaviour.SMBValues;
			SeekSoundSpeed.Overrider = values.SeekSoundSpeed;
		}

		public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// With the noise already gone, the enemy is where it goes and arrives at once.
			m_NoisePosition = m_MonoBehaviour.transform.position;
			m_MonoBehaviour.CheckAndRemoveNoise(ref m_NoisePosition);
		}

		public override void UpdateSeeking(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_MonoBehaviour.CheckAndRemoveNoise(ref m_NoisePosition);

			// Uses the same 0.1 tolerance as IsNearTo, on x only.
			if (m_MonoBehaviour.IsNearTo(m_NoisePosition))
			{
				StopMovement(animator);
				EnemyBaseBehaviour.AnimParams.SeekSoundArrived.Set(animator);
			}
			else
			{
				m_MonoBehaviour.LookAt(m_NoisePosition);
				m_MonoBehaviour.SetMoveVector(m_MonoBehaviour.GetFront() * SeekSoundSpeed.Value);
			}
		}

		private void StopMovement(Animator animator)
		{
			m_MonoBehaviour.SetMoveVector(Vector2.zero);
		}

		public override void AddSMBData()
		{
			AddExiter(ForceExit);
			base.AddSMBData();
		}

		private void ForceExit(Animator animator)
		{
			StopMovement(animator);
			EnemyBaseBehaviour.AnimParams.SeekSound.Set(animator, false);
		}
    }
}
