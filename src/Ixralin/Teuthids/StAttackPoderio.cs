/*
 * Plays the intro attack on first detection: it lowers the teuthid, blocks interaction and alerts
 * the player. It then waits m_PoderioDuration, waits for the player to stop being immune, and
 * starts the chase.
 */
using System.Collections;
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
	public class StAttackPoderio : TeuthidState
	{
		protected override void _Enter()
		{
			AnimParams.Down.Set(true);
			AnimParams.Diagonal.Set(false);
			Controller.m_InteractionDenier.SetEnabled(true);

			Controller.SetPlayerAlert();
		}

		protected override IEnumerator _Update()
		{
			Controller.LookAtPlayer();

			AnimParams.Poderio.Set();

			yield return new WaitForSeconds(Controller.m_PoderioDuration);

			yield return new WaitUntil(() => !Controller.IsPlayerImmune());
			Controller.SetState<StAttackChase>();
			Controller._onStartChase.ExecSafe();
		}

		protected override void _Leave()
		{
		}

		public override bool Save(ref DataContainer p, ref System.Type next_save_state)
		{
			SaveAlerted(p);
			return false;
		}
	}
}
