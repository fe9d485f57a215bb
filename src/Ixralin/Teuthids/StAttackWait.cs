/*
 * Holds the teuthid still after an attack or a refused capture, and keeps checking whether it can
 * chase or capture again; it fires callbacks on entering and leaving.
 */
using System.Collections;
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
	public class StAttackWait : TeuthidState
	{
		protected override void _Enter()
		{
			Controller.SetSpeed(0);
			AnimParams.Diagonal.Set(false);
			Controller._onAttackWaitEnter.ExecSafe();
		}
		protected override void _Leave()
		{
			Controller._onAttackWaitLeave.ExecSafe();
		}

		protected override IEnumerator _Update()
		{
			while (true)
			{
				// Waits until the player can be captured. If the player is too far, the teuthid
				// chases; if a close capture is refused, it loops back to this wait.
				yield return new WaitWhile(
					() => Controller.IsPlayerImmune() ||
					Controller.IsPlayerDead() ||
					!Controller.IsAvailableToCapture()
				);

				// wait to attack
				if (Controller.GetPlayerDistance() > Controller.m_AttackRange)
				{
					// chase
					Controller.SetState<StAttackChase>();
					yield break;
				}
				else
				{
					// attack
					if (Controller.AskForCapture())
					{
						Controller.SetState<StAttackPrepare>();
						yield break;
					}
				}
			}
		}

		public override bool Save(ref DataContainer p, ref System.Type next_save_state)
		{
			SaveAlerted(p);
			return false;
		}
	}
}
