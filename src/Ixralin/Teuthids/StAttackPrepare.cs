/*
 * Starts a capture. On entry it saves and blocks the player's stats, triggers the attack, stops,
 * makes its collider a trigger and captures the player. _Update slides the teuthid to the player
 * over the AttackPrepare animation length, and OnSLStateExit moves on to StAttackLoop.
 */
using System.Collections;
using UnityEngine;
using Gamekit2D;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
	public class StAttackPrepare : TeuthidState
	{
		protected override void _Enter()
		{
			AnimParams.Down.Set(true);

			PlayerCharacter.PlayerInstance?.SaveStats();
			PlayerCharacter.PlayerInstance?.SetStatsBlocked(true);

			AnimParams.Attack.Set();

			Controller.SetSpeed(0f);
			Controller.LookAtPlayer();

			Controller.m_CharacterController2D.Collider.isTrigger = true;

			PlayerCharacter.PlayerInstance?.Capture(Controller);

			Controller._onAttackPrepare.ExecSafe();
		}

		protected override IEnumerator _Update()
		{
			PlayerCharacter player = PlayerCharacter.PlayerInstance;

			if (player)
			{
				// acercarse al player
				Vector3 pos = Controller.transform.position;
				Vector3 posEnd = pos;
				float x_from_player = player.transform.position.x - Controller.transform.position.x;
				// Overshoots the player by m_CapturePlayerOffset: a teuthid at x 0, a player at 3
				// and an offset of 0.5 give a target x of 3.5. Only x changes.
				x_from_player += Controller.m_CapturePlayerOffset * Mathf.Sign(x_from_player);
				posEnd.x += x_from_player;
				float alpha = 0f;
				while (alpha < 1f)
				{
					yield return null;
					alpha += Time.deltaTime / Controller.m_AnimsLength.AttackPrepare;
					Controller.transform.position = Vector3.Lerp(pos, posEnd, Mathf.Min(1f, alpha));
				}
			}

			yield return null;
		}

		public override void OnSLStateExit()
		{
			Controller.SetState<StAttackLoop>();
		}

		protected override void _Leave()
		{
			// Restores the stats saved in _Enter.
			PlayerCharacter.PlayerInstance?.RestoreStats();
		}

		public override bool Save(ref DataContainer p, ref System.Type next_save_state)
		{
			SaveAlerted(p);
			return false;
		}
	}
}
