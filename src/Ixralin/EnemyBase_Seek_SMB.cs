using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_Seek_SMB : EnemyBase_Alive_SMB
    {
		/// <summary>
		/// Sealed so detection always comes before the seek logic in every seek state; seeing the
		/// player again ends the search and alerts the enemy. Subclasses extend UpdateSeeking
		/// instead.
		/// </summary>
		public sealed override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (m_MonoBehaviour.CheckPlayerDetection())
			{
				EnemyBaseBehaviour.AnimParams.SeekPlayer.Set(animator, false);
				EnemyBaseBehaviour.AnimParams.SeekPlayerPatrol.Set(animator, false);
				EnemyBaseBehaviour.AnimParams.Alerted.Set(animator, true);
			}
			else
			{
				UpdateSeeking(animator, stateInfo, layerIndex);
			}
		}

		public virtual void UpdateSeeking(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
    }
}
