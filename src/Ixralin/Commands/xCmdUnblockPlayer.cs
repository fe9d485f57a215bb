/*
 * Lifts the input block for the input set read in Prepare, passing the command manager; it reports
 * success even when no PlayerInput exists.
 */
using Gamekit2D;
using Ixralin.Inputs;
using UnityEngine;

namespace Ixralin.Commands
{
    class xCmdUnblockPlayer : Command
    {
        public PlayerInput.InputSet inputs;

		public override void ExecAction()
		{
			var player = PlayerInput.Instance;
			if( player )
			{
				player.Unforbid( inputs, CommandManager.Instance );
			}
			FinishOk();
		}


        public override void Prepare(CommandParams _params)
        {
            inputs = _params.GetFirst<PlayerInput.InputSet>();
        }

        public override void UpdateAction()
        {

        }
    }
}
