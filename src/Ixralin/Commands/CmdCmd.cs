/*
 * Runs another command definition with a context built from a variable list. It either waits for
 * that definition to report back or finishes right after starting it. CmdCmd adds the command,
 * then its own inherited wait field, then the parameter list after an optional ParamFiller pass,
 * and xCmdCmd.Prepare reads them in that order.
 */
using UnityEngine;

using Ixralin.Utils;


namespace Ixralin.Commands
{
	class xCmdCmd : Command, ICommandListener
	{
		[SerializeField]
		private	CmdDefinition	cmd;
		[SerializeField]
        private	bool			m_wait;
		[SerializeField]
		private	VarList			m_VarList;  //this var list works as parameters for the TaskContext created for the cmd

		public	override void ExecAction()
		{
			Context _context = GetContext(m_VarList);

			// When waiting, this command is the listener and ends in CommandFinished. Otherwise it
			// finishes right after starting cmd and does not track it.
			if ( m_wait )
				cmd.Exec(_context, this);
			else
			{
				cmd.Exec(_context);
				FinishOk();
			}
		}

		public	override void Prepare(CommandParams _params)
		{
			cmd			= _params.GetFirst<CmdDefinition>();
			m_wait		= _params.GetNext<bool>();
			m_VarList	= _params.GetNext<VarList>();
		}

		public	override void UpdateAction()
		{}

		public	void CommandFinished(Ixralin.Commands.CommandAction ca)
		{
			FinishOk();
		}
	}


	[AddComponentMenu("Ixralin/Commands/Sequencement/CmdCmd")]	
    class CmdCmd : UserCommand<xCmdCmd>
    {
		[SerializeField]
		ParamFiller					m_ParamFiller;

		[SerializeField]
        private	CmdCommandParam		cmd = new CmdCommandParam("command");
		[SerializeField]
		private VarListTyped		m_Parameters	= new VarListTyped(); //this is a varlist edited via unity editor.

		protected	override	void	FillParams()
		{
			AddParam(cmd);
			parms.Add(wait);

			// The filler, when set, edits this list before it is passed on as the variables for
			// the new context.
			VarList cloned	= m_Parameters.GetList();
			if (m_ParamFiller)
				m_ParamFiller.Fill(cloned);
			parms.Add(cloned);
		}
	}

}
