/*
 * Writes a value into a named variable, either in GlobalVars or in a LocalVars component, and
 * finishes in the same call. Each editor component fills parameters in the order its Prepare reads
 * them. With increment set, the TypedObject goes to the Increase method; otherwise it goes to Set.
 */
using UnityEngine;

using Ixralin.Utils;

namespace Ixralin.Commands
{
	class xCmdSetGlobalVar : Command
	{
		[SerializeField]
		private string			varName;
		[SerializeField]
		private bool			increment;
		[SerializeField]
		private TypedObject		typedObject;

		public	override void ExecAction()
		{
	        // How the value is added is decided by GlobalVars.Increase. This command only chooses
	        // between increasing and setting.
	        if (increment)
				GlobalVars.Increase(varName, typedObject);
			else
				GlobalVars.Set(varName, typedObject);

			FinishOk();
		}
		
		public	override void Prepare(CommandParams _params)
		{
			// The read order matches CmdSetGlobalVar.FillParams: name, increment flag, value.
			varName			= _params.GetFirst<string>();
			increment		= _params.GetNext<bool>();
			typedObject		= _params.GetNext<TypedObject>();
		}
		
		public	override void UpdateAction()
		{}

	}


	[AddComponentMenu("Ixralin/Commands/Vars/CmdSetGlobalVar")]
	class CmdSetGlobalVar : UserCommand<xCmdSetGlobalVar>
	{
		public				CmdStringParam	varName 			= new CmdStringParam("Var Name");
		public				bool			increment;
		public				TypedObject		value;
		
		protected		override	void	FillParams()
		{
			AddParam(varName);
			parms.Add(increment);
			parms.Add(value);
		}
		
		
		void Start() {}
	}

}


namespace Ixralin.Commands
{
	class xCmdSetLocalVar : Command
	{
		[SerializeField]
		private LocalVars		localVars;
		[SerializeField]
		private string			varName;
		[SerializeField]
		private bool			increment;
		[SerializeField]
		private TypedObject		typedObject;

		public	override void ExecAction()
		{
	        if (increment)
				localVars.IncreaseVar(varName, typedObject);
			else
				localVars.SetVar(varName, typedObject);

			FinishOk();
		}
		
		public	override void Prepare(CommandParams _params)
		{
			// LocalVars comes first here, matching CmdSetLocalVar.FillParams, and is followed by
			// the same three values as the global version.
			localVars		= _params.GetFirst<LocalVars>();
			varName			= _params.GetNext<string>();
			increment		= _params.GetNext<bool>();
			typedObject		= _params.GetNext<TypedObject>();
		}
		
		public	override void UpdateAction()
		{}
	}


	[AddComponentMenu("Ixralin/Commands/Vars/CmdSetLocalVar")]
	class CmdSetLocalVar : UserCommand<xCmdSetLocalVar>
	{
		public				LocalVars		localVars;
		public				CmdStringParam	varName 			= new CmdStringParam("Var Name");
		private				bool			increment;
		public				TypedObject		value;
		
		protected		override	void	FillParams()
		{
			parms.Add(localVars);
			AddParam(varName);
			parms.Add(increment);
			parms.Add(value);
		}
		
		
		void Start() {}

	}
}
