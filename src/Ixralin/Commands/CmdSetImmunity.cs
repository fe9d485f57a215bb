/*
 * Turns the player's immunity on or off from an editor bool that defaults to true, finishing at
 * once.
 */
using UnityEngine;
using Gamekit2D;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Player/CmdSetImmunity")]
    class CmdSetImmunity : UserCommand<xCmdSetImmunity>
    {
        public CmdBoolParam immunity = new CmdBoolParam( "Immunity", true );


        protected override void FillParams()
        {
            AddParam(this.immunity);
        }
    }

    class xCmdSetImmunity : Command
    {
        private bool immunity;

		public override void ExecAction()
		{
			var player = PlayerCharacter.PlayerInstance;
			// With no player instance the command ends in error and nothing is set.
			if( player )
			{
				player.SetImmunity( immunity );
                FinishOk();
			}
			else
            {
                FinishError();
            }
        }

        public override void Prepare(CommandParams _params)
        {
            immunity = _params.GetFirst<bool>();
        }

        public override void UpdateAction()
        {

        }
    }
}
