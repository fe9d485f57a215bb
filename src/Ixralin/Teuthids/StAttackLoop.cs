/*
 * Runs the struggle while the player is held. Each frame the player's press rate wears resistance
 * down from 1 to 0, faster for quicker pressing, and a successful electro or the player's death
 * ends it early. The controller's shared ScapeData holds both the tunables and the live counters:
 * _Enter resets the counters, _Update loops, and _Leave picks the exit animation, applies electro
 * damage and releases the player.
 */
using System;
using System.Collections;
using UnityEngine;
using Gamekit2D;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
	public class StAttackLoop : TeuthidState
	{
		/// <summary>
		/// elapsed, pressed and pressPerSecond are reset on each entry, and resistance is reset to
		/// 1 on leave.
		/// </summary>
		[Serializable]
		public class ScapeData
		{
			[ReadOnly] public float elapsed = 0f;
			[ReadOnly] public int pressed = 0;
			[ReadOnly] public float pressPerSecond = 0;
			[Tooltip("Tiempo mínimo atrapado haciéndolo perfecto")]
			public float tMin = 5f;
			[Tooltip("Tiempo máximo atrapado haciéndolo muy mal")]
			public float tMax = 10f;
			[Tooltip("Mínimo de pulsaciones por segundo para reducir el tiempo atrapado")]
			public float minPressPerSecond = 1f;
			[Tooltip("Máximo de pulsaciones por segundo. Superar este umbral no reduce el tiempo atrapado")]
			public float maxPressPerSecond = 8f;
			[Tooltip("Velocidad de la animacion de ataque, si lo haces muy mal")]
			public float worstAttackSpeed = 2f;
			[Tooltip("Velocidad de la animacion de ataque, si lo haces perfecto")]
			public float bestAttackSpeed = 1f;
			[Tooltip("Daño que recibe el calamar al ser elecrocutado")]
			public int electroDamage = 20;
			[HideInInspector] public float resistance = 1f;
		}
		
		bool electro;
		bool playerAlive;
		PlayerCharacter player;
		ScapeData scape;

		protected override void _Enter()
		{
			scape = Controller.m_Scape;
			scape.elapsed = 0f;
			scape.pressed = 0;
			scape.pressPerSecond = 0;
			playerAlive = true;
			electro = false;

			AnimParams.AttackSpeed.Set(scape.worstAttackSpeed);

			// uncapture
			player = PlayerCharacter.PlayerInstance;
			if (player)
			{
				Vector3 pos = player.transform.position;
				pos -= (Vector3)Controller.m_SpriteForward * Controller.m_UncapturePlayerDistance;
				Controller.transform.position = pos;
			}

			Controller.SetSpeed(0);
			Controller.SetScapeNormalizedValue(0, true);
		}

		protected override IEnumerator _Update()
		{
			yield return new WaitForFixedUpdate();

			// If the teuthid has no space behind the player, it moves to the player's other side
			// and turns around, and the player turns to face it.
			if (!Controller.HasSpaceAround())
			{
				Vector3 pos = player.transform.position;
				pos += (Vector3)Controller.m_SpriteForward * Controller.m_UncapturePlayerDistance;
				Controller.transform.position = pos;
				Controller.TurnAround();
				player.LookAt(Controller.transform.position);
			}

			// Drain rates per second. With tMax 10 and tMin 5 they are 0.1 and 0.2, so resistance
			// lasts 10 s at or below minPressPerSecond and 5 s at or above maxPressPerSecond.
			float dec_min = 1f / scape.tMax;
			float dec_max = 1f / scape.tMin;

			while (playerAlive && !electro && scape.resistance > 0f)
			{
				if (player && player.IsDead)
				{
					playerAlive = false;
				}
				else
				{
					// TryElectro is tried only on a Finish press; a success skips this frame's
					// drain.
					if (QuickEventInput.Instance.Finish.Down && player.TryElectro())
					{
						electro = true;
					}
					else
					{
						scape.elapsed += Time.deltaTime;
						if (QuickEventInput.Instance.Main.Down)
							scape.pressed++;

						scape.pressPerSecond = scape.pressed / scape.elapsed;

						// Example: 4.5 presses/s with limits 1 and 8 gives l 0.5, a drain of 0.15
						// per second and an attack speed of 1.5.
						var pps = Mathf.Clamp(scape.pressPerSecond, scape.minPressPerSecond, scape.maxPressPerSecond);
						var l = Mathf.InverseLerp(scape.minPressPerSecond, scape.maxPressPerSecond, pps);
						var dec = Mathf.Lerp(dec_min, dec_max, l);

						scape.resistance -= dec * Time.deltaTime;
						var attack_speed = Mathf.Lerp(scape.worstAttackSpeed, scape.bestAttackSpeed, l);
						AnimParams.AttackSpeed.Set(attack_speed);
					}
				}
				Controller.SetScapeNormalizedValue(1f - scape.resistance, QuickEventInput.Instance.Main.Down);
				yield return null;
			}

			Controller.SetState<StAttackLeave>();
		}

		public override void OnGUIPlaying()
		{
			if (GUILayout.Button("AttackLeave"))
			{
				Controller.SetState<StAttackLeave>();
			}
			if (GUILayout.Button("AttackElectro"))
			{
				// Set before switching so the leave logic takes the electro branch.
				electro = true;
				Controller.SetState<StAttackLeave>();
			}
		}

		protected override void _Leave()
		{
			// Reset here rather than in _Enter, so the next capture starts at full resistance.
			scape.resistance = 1f;

			// A dead player is not uncaptured; only the PlayerDies trigger is set.
			if (!playerAlive)
			{
				AnimParams.PlayerDies.Set();
				return;
			}
			else if (electro)
			{
				AnimParams.AttackElectro.Set();
				AnimParams.Electrified.Set(true);
				Controller.m_HP -= scape.electroDamage;

				Controller._onEscapeElectro.ExecSafe();
			}
			else
			{
				AnimParams.AttackLeave.Set();

				Controller._onEscapeNormal.ExecSafe();
			}
			player.Uncapture(electro);
		}
	}
}
