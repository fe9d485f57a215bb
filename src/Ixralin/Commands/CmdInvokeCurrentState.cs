/*
 * Hands control to a StateEventMachine, passing the current context and this command as listener,
 * and finishes when the machine reports back. CmdStateEventMachineParam lets the machine be set as
 * a command parameter. CmdInvokeStateMachine resolves that parameter against the context when it
 * fills parameters.
 */
using System;
using UnityEngine;

namespace Ixralin.Commands
{
	class xCmdInvokeStateMachine : Command, ICommandListener
	{
        [SerializeField]
        private StateEventMachine	stateEventMachine;

		public	override void ExecAction()
		{
            stateEventMachine.InvokeFromCommand(m_Context, this);
		}
		
		public	override void Prepare(CommandParams _params)
		{
			// Index 0 holds the only value that FillParams adds.
			stateEventMachine  	= _params.Get<StateEventMachine>(0);
		}
		
		public	override void UpdateAction()
		{}
		
		/// <summary>
		/// The machine calls this when it is done, which ends the command.
		/// </summary>
		public	void CommandFinished( Ixralin.Commands.CommandAction ca )
		{
			FinishOk();
		}

	}

	[System.Serializable]
	public class	CmdStateEventMachineParam : CmdParam<StateEventMachine>
	{
		public CmdStateEventMachineParam( string desc )
		  : base( desc )
		{}
	
		public CmdStateEventMachineParam( string desc, StateEventMachine _val )
		  : base( desc, _val )
		{}
	}


    [AddComponentMenu("Ixralin/Commands/Sequencement/StateMachine/CmdInvokeCurrentState")]
    class CmdInvokeStateMachine: UserCommand<xCmdInvokeStateMachine>
    {
        public		CmdStateEventMachineParam  	stateMachine	= new CmdStateEventMachineParam("State Machine");
	
		protected	override	void	FillParams()
		{
			AddParam(stateMachine);
        }
	}

}
