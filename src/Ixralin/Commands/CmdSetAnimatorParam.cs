/*
 * Sets one Animator parameter (a trigger, bool, int or float) chosen in the editor. The component
 * passes itself as the only parameter, and the running command calls back ApplyParam on its first
 * update and then finishes. So the values applied are the ones on the component at that update,
 * not at Exec.
 */
using System;
using UnityEngine;

namespace Ixralin.Commands
{
	class xCmdSetAnimatorParam : Command
	{
		[SerializeField]
        private	CmdSetAnimatorParam	cmd;
		
		public	override void ExecAction()
		{}
		
		public	override void Prepare(CommandParams _params)
		{
			cmd		= _params.GetFirst<CmdSetAnimatorParam>();
		}
		
		public	override void UpdateAction()
		{
			cmd.ApplyParam();
			FinishOk();
		}


	}


    [AddComponentMenu("Ixralin/Commands/Animation/CmdSetAnimatorParam")]
	class CmdSetAnimatorParam : UserCommand<xCmdSetAnimatorParam>
	{
		[SerializeField]
		private Animator				animator_;

		public 	ValueType				type_		= ValueType.Bool;
		public	string					name_;
		[DrawIf("type_", Ixralin.Commands.CmdSetAnimatorParam.ValueType.Bool
				, DrawIfAttribute.DisablingType.DontDraw)]
		public	bool					bool_;
		[DrawIf("type_", Ixralin.Commands.CmdSetAnimatorParam.ValueType.Integer
				, DrawIfAttribute.DisablingType.DontDraw)]
		public	int						integer_;
		[DrawIf("type_", Ixralin.Commands.CmdSetAnimatorParam.ValueType.Float
				, DrawIfAttribute.DisablingType.DontDraw)]
		public	float					float_;


		/// <summary>
		/// DrawIf shows only the value field that matches type_. Trigger has no value field.
		/// </summary>
		public enum ValueType
		{
			Trigger = 0,
			Bool = 1000,
			Integer = 2000,
			Float = 3000,
		}

		protected	override	void	FillParams()
		{
			parms.Add(this);
		}

		public	void					ApplyParam()
		{
			// Trigger uses only name_, and each other case sends its matching field. An enum value
			// outside these four is logged and not applied.
			switch(type_)
			{
				case ValueType.Trigger:
					animator_.SetTrigger(name_);
					break;
				case ValueType.Bool:
					animator_.SetBool(name_, bool_);
					break;
				case ValueType.Integer:
					animator_.SetInteger(name_, integer_);
					break;
				case ValueType.Float:
					animator_.SetFloat(name_, float_);
					break;
				default:
					Debug.LogError("SetAnimatorParams: Value type unknown: " + type_.ToString());
					break;
				}
		}
	}

}
