/*
 * Chases the player until they are within attack range, then starts a capture or falls back to
 * waiting or detection. _Update runs the chase with the diagonal animation and delayed chase
 * speed, while _Update2 watches for a lost player and returns to StDetectPlayer. Leaving clears
 * the diagonal flag.
 */
using System.Collections;
using UnityEngine;
using Gamekit2D;
using System;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
	public class StAttackChase : TeuthidState
	{
		PlayerCharacter player;

		protected override void _Enter()
		{
			player = PlayerCharacter.PlayerInstance;

			Controller.SetPlayerAlert();
		}

		protected override CoroutineMode GetCoroutineMode()
		{
			return CoroutineMode.Double;
		}

		protected override IEnumerator _Update()
		{
			Controller.LookAtPlayer();

			AnimParams.Diagonal.Set(true);
			Controller.SetDelayedSpeed(Controller.m_ChaseSpeed, Controller.m_ChaseSpeedDelay);

			// chase
			yield return new WaitWhile(() => Controller.GetPlayerDistance() > Controller.m_AttackRange);

			// attack
			if (Controller.LookAtPlayer())
			{
				// A dead or immune player, or a refused capture, sends the teuthid to
				// StAttackWait, which retries; otherwise the capture starts in StAttackPrepare.
				if (Controller.IsPlayerDead() || Controller.IsPlayerImmune() || !Controller.AskForCapture())
				{
					Controller.SetState<StAttackWait>();
				}
				else
				{
					Controller.SetState<StAttackPrepare>();
				}
			}
			else
			{
				// Taken when LookAtPlayer returns false.
				SetState<StDetectPlayer>();
			}
		}
		/// <summary>
		/// The wait ends as soon as one condition fails: nothing is in the undetection trigger, or
		/// the player is unreachable, hidden or dead.
		/// </summary>
		protected override IEnumerator _Update2()
		{
			// lost player
			yield return new WaitWhile(() =>
				Controller.m_StandUndetection.CollidersIn > 0
				&& Controller.IsPlayerReachable()
				&& !Controller.IsPlayerHidden()
				&& !Controller.IsPlayerDead()
				);

			SetState<StDetectPlayer>();
		}

		public override void OnGUIPlaying()
		{
			base.OnGUIPlaying();
			if (GUILayout.Button("Attack"))
			{
				Controller.SetState<StAttackPrepare>();
			}
			if (GUILayout.Button("Lost"))
			{
				SetState<StDetectPlayer>();
			}
		}

		protected override void _Leave()
		{
			AnimParams.Diagonal.Set(false);
		}

		/// <summary>
		/// Records the alerted flag and leaves next_save_state unchanged.
		/// </summary>
		public override bool Save(ref DataContainer p, ref Type next_save_state)
		{
			SaveAlerted(p);
			return false;
		}
	}
}
