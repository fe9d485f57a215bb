/*
 * Ends an attack: it makes the collider solid again and kills the teuthid if HP fell to 0 or
 * below. Otherwise it fires the attack-finished callback and goes to StStunned if electrified, or
 * to StAttackWait if not.
 */
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
	public class StAttackLeave : TeuthidState
	{
		protected override void _Enter()
		{
		}

		public override void OnSLStateExit()
		{
			Controller.m_CharacterController2D.Collider.isTrigger = false;

			// Checked before the callback, so a teuthid killed by the electro damage does not fire
			// _onAttackFinished.
			if (Controller.m_HP <= 0)
			{
				Controller.Die();
				return;
			}

			Controller._onAttackFinished.ExecSafe();

			// Electrified is set by StAttackLoop when the player escaped with an electro.
			if (AnimParams.Electrified.Get())
				SetState<StStunned>();
			else
				SetState<StAttackWait>();
		}
	}
}
