/*
 * Shows a help text chosen in the editor on the help panel and finishes at once.
 */
using UnityEngine;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Screen/CmdShowHelp")]
    class CmdShowHelp : UserCommand<xCmdShowHelp>
    {
        [SerializeField]
        private CmdStringParam text = new CmdStringParam( "Text" );


        protected override void FillParams()
        {
            AddParam(this.text);
        }
    }

    class xCmdShowHelp : Command
    {
        [SerializeField]
        private string text_;

        public override void ExecAction()
        {
            // Success is reported even when no UIHelp instance exists and nothing is shown.
            UIHelp.Instance?.ShowHelp(text_);
            FinishOk();
        }

        public override void Prepare(CommandParams _params)
        {
            text_ = _params.GetFirst<string>();
        }

        public override void UpdateAction()
        {

        }
    }
}
