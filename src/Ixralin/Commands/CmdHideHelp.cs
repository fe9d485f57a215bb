/*
 * Parameterless command that hides the help panel when a UIHelp instance exists.
 */
using UnityEngine;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Screen/CmdHideHelp")]
    class CmdHideHelp : UserCommand<xCmdHideHelp>
    {
        protected override void FillParams()
        {
        }
    }
    
    class xCmdHideHelp : Command
    {
        [SerializeField]
        private string text_;

        public override void ExecAction()
        {
            UIHelp.Instance?.HideHelp();
            // Reports success even when there is no help panel to hide.
            FinishOk();
        }

        public override void Prepare(CommandParams _params)
        {
        }

        public override void UpdateAction()
        {

        }
    }
}
