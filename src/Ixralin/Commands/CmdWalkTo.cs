/*
 * Makes the player walk to a target GameObject's position and finishes only when the player
 * reports arrival through the auto-move listener.
 */
using UnityEngine;
using Gamekit2D;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Player/CmdWalkTo")]
    class CmdWalkTo : UserCommand<xCmdWalkTo>
    {
        public CmdGObjectParam target = new CmdGObjectParam( "Target" );


        protected override void FillParams()
        {
            AddParam(this.target);
        }
    }

    class xCmdWalkTo : Command, PlayerCharacter.IAutoMoveListener
    {
        [SerializeField]
        private GameObject target;

		public override void ExecAction()
		{
			// Passes itself as listener, so OnArrived below is what ends the command; ExecAction
			// itself never finishes it.
			PlayerCharacter.PlayerInstance.AutoMove( target.transform.position, this );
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
