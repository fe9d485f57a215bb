/*
 * Gives each teuthid animator parameter its own wrapper object, so states set bools, floats and
 * triggers through typed fields rather than string lookups. Each wrapper is bound to the animator
 * and to the parameter name that matches its field.
 */
using UnityEngine;

namespace Ixralin.Teuthids
{
	public class AnimController
	{
		public AnimBoolController Down;
		public AnimTriggerController Poderio;
		public AnimBoolController Seek;
		public AnimBoolController Electrified;
		public AnimBoolController Diagonal;
		public AnimTriggerController Init;
		public AnimFloatController AppearMode;
		public AnimTriggerController Die;
		public AnimTriggerController Attack;
		public AnimFloatController AttackSpeed;
		public AnimTriggerController AttackLeave;
		public AnimTriggerController AttackElectro;
		public AnimTriggerController PlayerDies;
		public AnimTriggerController Hurt;

		/// <summary>
		/// Each string must name a parameter in the animator's controller, and the wrapper type
		/// must match that parameter's type.
		/// </summary>
		public AnimController(Animator animator)
		{
			Down = new AnimBoolController(animator, "Down");
			Poderio = new AnimTriggerController(animator, "Poderio");
			Seek = new AnimBoolController(animator, "Seek");
			Electrified = new AnimBoolController(animator, "Electrified");
			Diagonal = new AnimBoolController(animator, "Diagonal");
			Init = new AnimTriggerController(animator, "Init");
			AppearMode = new AnimFloatController(animator, "AppearMode");
			Die = new AnimTriggerController(animator, "Die");
			Attack = new AnimTriggerController(animator, "Attack");
			AttackSpeed = new AnimFloatController(animator, "AttackSpeed");
			AttackLeave = new AnimTriggerController(animator, "AttackLeave");
			AttackElectro = new AnimTriggerController(animator, "AttackElectro");
			PlayerDies = new AnimTriggerController(animator, "PlayerDies");
			Hurt = new AnimTriggerController(animator, "Hurt");
		}
	}
}
