/*
 * Turns the player toward a chosen GameObject: the editor component passes that object, and the
 * runtime command reads it back and acts at once.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Player/CmdLookAt")]
    class CmdLookAt : UserCommand<xCmdLookAt>
    {
        public CmdGObjectParam target = new CmdGObjectParam( "Target" );


        protected override void FillParams()
        {
            AddParam(this.target);
        }
    }

	class xCmdLookAt : Command
    {
        [SerializeField]
		private GameObject target;

		public override void ExecAction()
		{
			var player = PlayerCharacter.PlayerInstance;
			// With no player instance the command ends in error; otherwise it finishes right after
			// the LookAt call.
			if( player )
			{
				player.LookAt( target.transform.position );
				FinishOk();
			}
			else
			{
				FinishError();
			}
		}

        public override void Prepare(CommandParams _params)
        {
            target = _params.GetFirst<GameObject>();
        }

        public override void UpdateAction()
        {

        }
    }
}
