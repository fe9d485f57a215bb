/*
 * Runs the scene controller's default transition and finishes only when the controller calls back,
 * so the command stays active for the whole transition.
 */
using UnityEngine;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Scene/CmdTransitionDefault")]
    class CmdTransitionDefault : UserCommand<xCmdTransitionDefault>
    {
        protected override void FillParams()
        {
        }
    }

    class xCmdTransitionDefault : Command
    {
        public override void ExecAction()
        {
            var scene_controller = Gamekit2D.SceneController.Instance;
            scene_controller.ExecTransitionDefault( () =>
            {
                FinishOk();
            } );
        }

        /// <summary>
        /// Takes no parameters, matching the editor component, which pushes none.
        /// </summary>
        public override void Prepare(CommandParams _params)
        {
        }

        public override void UpdateAction()
        {

        }
    }
}
