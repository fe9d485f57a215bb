/*
 * Runs one of two command definitions depending on a condition checked against the running
 * context, and finishes when the chosen branch reports back. CmdBranch adds the condition, the
 * true branch and the false branch to the parameter list in that order, and xCmdBranch.Prepare
 * reads them back in the same order.
 */
using UnityEngine;

namespace Ixralin.Commands
{
	class xCmdBranch : Command, ICommandListener
	{
		[SerializeField]
		private	Condition			m_Condition;
		[SerializeField]
        private	CmdDefinition		m_OnTrue;
		[SerializeField]
        private	CmdDefinition		m_OnFalse;

        public	override void ExecAction()
        {
			// Passing this command as listener keeps it running until the chosen branch calls
			// CommandFinished. An unset branch finishes the command at once.
			if ( m_Condition.Check(m_Context) )
			{
				if (m_OnTrue)
					m_OnTrue.Exec(m_Context, this);

				else
					FinishOk();
			}
			else
			{
				if (m_OnFalse)
					m_OnFalse.Exec(m_Context, this);

				else
					FinishOk();
			}
		}

		public	override void Prepare(CommandParams _params)
		{
			// The read order must match the order FillParams adds values: condition first, then
			// the true branch, then the false branch.
			m_Condition = _params.GetFirst<Condition>();
            m_OnTrue    = _params.GetNext<CmdDefinition>();
			m_OnFalse	= _params.GetNext<CmdDefinition>();
		}

		public	override void UpdateAction()
		{}

		/// <summary>
		/// Called by whichever branch ran, so either branch ends this command the same way.
		/// </summary>
		public	void CommandFinished(Ixralin.Commands.CommandAction ca)
		{
			FinishOk();
		}
	}


    [AddComponentMenu("Ixralin/Commands/Sequencement/CmdBranch")]
    class CmdBranch : UserCommand<xCmdBranch>
    {
		[SerializeField]
        private CmdCommandParam     m_OnTrue    = new CmdCommandParam("On True");
		[SerializeField]
        private CmdCommandParam     m_OnFalse   = new CmdCommandParam("On False");
		[SerializeField]
		private Condition			m_Condition;

		protected	override	void	FillParams()
		{
			parms.Add(m_Condition);
			AddParam(m_OnTrue);
			AddParam(m_OnFalse);
		}
	}

}
