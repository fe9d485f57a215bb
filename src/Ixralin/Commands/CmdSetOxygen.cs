/*
 * Sets the player's oxygen to a value chosen in the editor and finishes at once, or ends in error
 * when no player exists.
 */
using UnityEngine;
using Gamekit2D;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Player/CmdSetOxygen")]
    class CmdSetOxygen : UserCommand<xCmdSetOxygen>
    {
        /// <summary>
        /// Defaults to 1.0; this command passes the value to SetOxygen with no range check of its
        /// own.
        /// </summary>
        public CmdFloatParam oxygen = new CmdFloatParam( "Oxygen", 1.0f );


        protected override void FillParams()
        {
            AddParam(this.oxygen);
        }
    }

    class xCmdSetOxygen : Command
    {
        private float oxygen;

		public override void ExecAction()
		{
			var player = PlayerCharacter.PlayerInstance;
			if( player )
			{
				player.SetOxygen( oxygen );
                FinishOk();
			}
			else
            {
                FinishError();
            }
        }

        public override void Prepare(CommandParams _params)
        {
            oxygen = _params.GetFirst<float>();
        }

        public override void UpdateAction()
        {

        }
    }
}
