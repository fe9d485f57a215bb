/*
 * Shows or hides the player HUD using an editor bool that defaults to true and is read back in
 * Prepare, then finishes at once.
 */
using UnityEngine;


namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Screen/CmdSetHudVisible")]
    class CmdSetHudVisible : UserCommand<xCmdSetHudVisible>
    {
        [SerializeField]
        private CmdBoolParam visible = new CmdBoolParam( "Visible", true );


        protected override void FillParams()
        {
            AddParam(this.visible);
        }
    }

    class xCmdSetHudVisible : Command
    {
        [SerializeField]
        private bool m_Visible;

        public override void ExecAction()
        {
            // A missing PlayerHud is skipped and the command still reports success.
            PlayerHud.Instance?.SetVisible(m_Visible);
            FinishOk();
        }

        public override void Prepare(CommandParams _params)
        {
            m_Visible = _params.GetFirst<bool>();
        }

        public override void UpdateAction()
        {

        }
    }
}
