/*
 * Forbids player input through PlayerInput, passing the command manager and true, and ends in
 * error when no PlayerInput exists.
 */
using Gamekit2D;
using Ixralin.Inputs;
using UnityEngine;

namespace Ixralin.Commands
{
    class xCmdBlockPlayer : Command
    {
		public override void ExecAction()
		{
			var player = PlayerInput.Instance;
			if( player )
			{
				player.Forbid( CommandManager.Instance, true );
				FinishOk();
			}
			else
			{
				FinishError();
			}
		}

        public override void Prepare(CommandParams _params)
        {
            
        }

        public override void UpdateAction()
        {

        }
    }
}
