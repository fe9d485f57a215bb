/*
 * Sets the player's yaw and, for left or right, its facing from a direction chosen in the editor,
 * then finishes at once; without a player it ends in error.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Player/CmdLookTo")]
    class CmdLookTo : UserCommand<xCmdLookTo>
    {
        public CmdDirectionParam direction = new CmdDirectionParam( "Direction" );


        protected override void FillParams()
        {
            AddParam(this.direction);
        }
    }

	class xCmdLookTo : Command, PlayerCharacter.IAutoMoveListener
	{
    	[SerializeField]
		private eDirection direction;

		public override void ExecAction()
		{
			var player = PlayerCharacter.PlayerInstance;
			if( player )
			{
				switch( direction )
				{
				    // Left and Right both reset yaw to 0 and differ only in the flag given to
				    // UpdateFacing, true for Left.
				    case eDirection.Left:
                        player.SetYaw( 0.0f );
                        player.UpdateFacing( true );
					    break;
				    case eDirection.Right:
                        player.SetYaw( 0.0f );
                        player.UpdateFacing( false );
					    break;
				    case eDirection.Bottom:
                        player.SetYaw( 1.0f );
					    break;
				    case eDirection.Camera:
                        player.SetYaw( -1.0f );
					    break;
				    // Side resets yaw without touching facing.
				    case eDirection.Side:
                        player.SetYaw( 0.0f );
					    break;
				}

				// A direction matching no case changes nothing yet still finishes OK.
				FinishOk();
			}
			else
			{
				FinishError();
			}
		}

        public override void Prepare(CommandParams _params)
        {
            direction = _params.GetFirst<eDirection>();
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
