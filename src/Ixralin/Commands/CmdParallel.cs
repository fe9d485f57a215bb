using UnityEngine;
using System.Collections.Generic;

namespace Ixralin.Commands
{
	public		class xCmdParallel : Command, ICommandListener
	{
		[SerializeField]
		private List<CmdDefinition>	commands;
		[SerializeField]
		private int					pending_commands;
		[SerializeField]
		private	Ixralin.Utils.VarList	m_VarList;  //this var list works as parameters for every TaskContext created for every cmd

		public	override	void	Prepare( CommandParams cparams )
		{
			List<CmdDefinition>			cmds;
			cmds	= cparams.Get<List<CmdDefinition>>(0);
			commands= new List<CmdDefinition>(cmds);
		}


		public	override	void	ExecAction()
		{
			// Only commands marked wait are counted; others run without a listener and never
			// report back. One count is held until all have started, so a command that finishes
			// at once does not end the parallel early.
			pending_commands = 1;
			foreach( CmdDefinition cmd in commands )
			{
				Context _context = GetContext(m_VarList);

				if ( cmd.isActiveAndEnabled )
				{
					if ( cmd.wait )
					{
						++pending_commands;
						cmd.Exec(_context, this);
					}
					else
					{
						cmd.Exec(_context, (ICommandListener)null);
					}
				}
			}
			// Releases the held count: finishes here when no command is still waiting.
			CommandFinished(default);
		}

		public	override	void	UpdateAction() {}

		public	void				CommandFinished( CommandAction ca )
		{
            if ( --pending_commands == 0 )
                FinishOk();
		}

	}


    [AddComponentMenu("Ixralin/Commands/Sequencement/CmdParallel")]
    class CmdParallel : UserCommand<xCmdParallel>
	{
        public		List<CmdDefinition>     commands    = new List<CmdDefinition>();

		protected	override	void    FillParams()
		{
            parms.Add(commands);
        }

		/// <summary>
		/// Collects every other CmdDefinition on this GameObject, including disabled ones; those
		/// are skipped at run time by isActiveAndEnabled.
		/// </summary>
		protected	override	void	FillParams_Pre()
		{
            commands = new List<CmdDefinition>();
            MonoBehaviour[]  cmds = gameObject.GetComponents<MonoBehaviour>();
            foreach( MonoBehaviour cmd in cmds)
            {
                if ( cmd != this)
                {
                    CmdDefinition   action = cmd as CmdDefinition;
                    if (action)
                        commands.Add(action);
                }
            }
        }

		void Start() {}
    }

}
