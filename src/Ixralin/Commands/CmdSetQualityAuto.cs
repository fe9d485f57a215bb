/*
 * Inspector component for the automatic quality command, which takes no parameters, so FillParams
 * adds nothing.
 */
using UnityEngine;

namespace Ixralin.Commands
{
    [AddComponentMenu("Ixralin/Commands/Application/CmdSetQualityAuto")]
    internal class CmdSetQualityAuto : UserCommand<xCmdSetQualityAuto>
    {
        protected override void FillParams()
        {
        }
    }
}
