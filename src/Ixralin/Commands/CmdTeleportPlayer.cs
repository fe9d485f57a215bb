/*
 * Moves the player instantly onto a target GameObject's position and finishes in the same call.
 */
using UnityEngine;
using Gamekit2D;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Player/CmdTeleportPlayer")]
    class CmdTeleportPlayer : UserCommand<xCmdTeleportPlayer>
    {
        public CmdGObjectParam target = new CmdGObjectParam( "Target" );


        protected override void FillParams()
        {
            AddParam(this.target);
        }
    }

    class xCmdTeleportPlayer : Command, PlayerCharacter.IAutoMoveListener
    {
        [SerializeField]
        private GameObject target;

		public override void ExecAction()
		{
			var player = PlayerCharacter.PlayerInstance;
			// A missing player or target skips the move, yet the command still finishes OK, unlike
			// CmdLookAt, which reports an error.
			if( player && target )
			{
				// The full position is copied, z included.
				player.transform.position = target.transform.position;
			}

			FinishOk();
		}

        public override void Prepare(CommandParams _params)
        {
            target = _params.GetFirst<GameObject>();
        }

        public override void UpdateAction()
        {

        }

        void PlayerCharacter.IAutoMoveListener.OnArrived()
        {
			FinishOk();
        }
    }
}
