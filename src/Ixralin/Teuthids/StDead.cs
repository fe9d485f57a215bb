/*
 * Final state: entering it calms the player, plays the death animation, frees interaction and
 * slows to 0. Save keeps the pose and position so a loaded game puts the dead teuthid back where
 * it was.
 */
using System;
using UnityEngine;
using Gamekit2D;

namespace Ixralin.Teuthids
{
	public class StDead : TeuthidState
	{
		public override bool Save(ref DataContainer p, ref Type next_save_state)
		{
			// The keys must match those read in Load.
			p.StoreBool("down", AnimParams.Down.Get());
			p.StoreVec3("spriteForward", Controller.m_SpriteForward);
			p.StoreVec3("pos", Controller.transform.position);
			return true;
		}

		public override bool Load(DataContainer p)
		{
			AnimParams.Down.Set(p.RestoreBool("down"));
			Controller.m_SpriteForward = p.RestoreVec3("spriteForward");
			Controller.transform.position = p.RestoreVec3("pos");
			return true;
		}

		protected override void _Enter()
		{
			Controller.SetPlayerCalmDown();

			AnimParams.Die.Set();
			Controller.m_InteractionDenier.SetEnabled(false);
			Controller.SetDelayedSpeed(0f, Controller.m_SpeedDelay);
		}
	}
}
