/*
 * Reacts to noticing the player: the teuthid stops, turns to the player after a delay and checks
 * detection again. A detected living player leads to StAttackPoderio on the first detection and
 * straight to a chase after that; a lost player leads to StSeekPlayer.
 */
using System.Collections;
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
	public class StDetectPlayer : TeuthidState
	{
		protected override void _Enter()
		{
			AnimParams.Down.Set(true);
			AnimParams.Diagonal.Set(false);
			Controller.m_InteractionDenier.SetEnabled(true);

			Controller.SetPlayerWarning();
		}

		protected override IEnumerator _Update()
		{
			float sdelay = Controller.SetDelayedSpeed(0f, Controller.m_SpeedDelay);
			yield return new WaitForSeconds(sdelay);

			Controller.LookAtPlayer();

			yield return new WaitForSeconds(Controller.m_DetectDelay);

			// chase
			if (Controller.m_StandDetection.CollidersIn > 0 &&
				Controller.IsPlayerReachable() &&
				!Controller.IsPlayerHidden())
			{
				// If the player is dead, no transition is made from here.
				if (!Controller.IsPlayerDead())
				{
					// The flag is cleared before branching, so the intro attack plays only while
					// m_FirstDetection is still true.
					bool first = Controller.m_FirstDetection;
					Controller.m_FirstDetection = false;
					if (first)
					{
						Controller.SetState<StAttackPoderio>();
					}
					else
					{
						yield return new WaitUntil(() => !Controller.IsPlayerImmune());
						Controller.SetState<StAttackChase>();
						Controller._onStartChase.ExecSafe();
					}
				}
			}
			else
			{
				// seek
				Controller.SetState<StSeekPlayer>();
			}
		}

		protected override void _Leave()
		{
		}

		public override void OnGUIPlaying()
		{
			base.OnGUIPlaying();
			if (GUILayout.Button("Attack"))
			{
				Controller.SetState<StAttackPrepare>();
			}
			if (GUILayout.Button("Chase"))
			{
				Controller.SetState<StAttackChase>();
			}
			if (GUILayout.Button("Seek Player"))
			{
				Controller.SetState<StSeekPlayer>();
			}
		}

		public override bool Save(ref DataContainer p, ref System.Type next_save_state)
		{
			SaveAlerted(p);
			return false;
		}
	}
}
