/*
 * Start of seeking the player. On entry it sets SeekPlayer and moves the seek area to the player.
 * It then walks to the area's center and raises SeekPlayerPatrol on arrival.
 */
using Gamekit2D;
using UnityEngine;

namespace Ixralin
{
    public class EnemyBase_SeekInit_SMB : EnemyBase_Seek_SMB
    {
        public OverridableFloat SeekArriveSpeed = new OverridableFloat(2f);

		public override void OnStart(Animator animator)
		{
			EnemyBaseBehaviour.tdSMBValues values = m_MonoBehaviour.SMBValues;
			SeekArriveSpeed.Overrider = values.SeekArriveSpeed;
		}

		public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			EnemyBaseBehaviour.AnimParams.SeekPlayer.Set(animator, true);

			var area = m_MonoBehaviour.SeekArea;
			var player = PlayerCharacter.PlayerInstance;
			if (player)
			{
				var target = (Vector2)player.transform.position;
				// When the player is left of the enemy, the target shifts right by the area's
				// width. For example, width 4, player x = 10 and enemy x = 12 give a target x of
				// 14.
				if (target.x < m_MonoBehaviour.transform.position.x)
				{
					target.x += area.GetLocalArea().width;
				}
				area.SetGlobalPosition(target);
			}
		}

		public override void UpdateSeeking(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			Vector3 pos = m_MonoBehaviour.transform.position;
            Vector3 seekAreaCenter = m_MonoBehaviour.SeekArea.GetGlobalArea().center;

            // The arrival tolerance is 0.1 horizontally. Until then the enemy re-faces the center
            // on each update, so an overshoot turns it back.
            if (Mathf.Abs(pos.x - seekAreaCenter.x) > 0.1f)
            {
				m_MonoBehaviour.LookAt(seekAreaCenter);
				m_MonoBehaviour.SetMoveVector(m_MonoBehaviour.GetFront() * SeekArriveSpeed.Value);
			}
			else
			{
				StopMovement(animator);
				EnemyBaseBehaviour.AnimParams.SeekPlayerPatrol.Set(animator, true);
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

		/// <summary>
		/// Stops on exit so the arrival velocity is not left applied.
		/// </summary>
		private void ForceExit(Animator animator)
		{
			StopMovement(animator);
		}
    }
}
