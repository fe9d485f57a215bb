/*
 * Passes an editor bool to the player's SetStatsBlocked and finishes at once; with no player
 * instance it ends in error instead.
 */
using UnityEngine;
using Gamekit2D;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Player/CmdSetStatsBlocked")]
    class CmdSetStatsBlocked : UserCommand<xCmdSetStatsBlocked>
    {
        public CmdBoolParam blocked = new CmdBoolParam( "Blocked" );


        protected override void FillParams()
        {
            AddParam(this.blocked);
        }
    }

    class xCmdSetStatsBlocked : Command
    {
        private bool blocked;

		public override void ExecAction()
		{
			var player = PlayerCharacter.PlayerInstance;
			if( player )
			{
				// The value read in Prepare goes straight through, so whether stats are blocked or
				// released depends only on it.
				player.SetStatsBlocked( blocked );
                FinishOk();
			}
			else
            {
                FinishError();
            }
        }

        public override void Prepare(CommandParams _params)
        {
            blocked = _params.GetFirst<bool>();
        }

        public override void UpdateAction()
        {

        }
    }
}
