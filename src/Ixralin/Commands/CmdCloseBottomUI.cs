/*
 * Hides the inventory panel, the map and any open dialogue in one step and finishes at once;
 * CmdCloseBottomUI is its parameterless inspector component.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Ixralin.Commands;

namespace Ixralin.Commands
{
///////////////////////////////////////////////////////////////////
// Command: xCmdCloseBottomUI

class xCmdCloseBottomUI : Command
{
    public override void Prepare(CommandParams _params)
    { }

    public override void UpdateAction()
    { }

    public override void ExecAction()
    {
        // The null-conditional calls skip any of the three UI singletons that is not present, and
        // the command still finishes Ok.
        Ixralin.Inventory.InventoryUI.Instance?.Hide();
        UIMap.Instance?.Hide();
        DialogueController.Instance?.HideDialogue();

        FinishOk();
    }
}

///////////////////////////////////////////////////////////////////
// Usercommand: CmdCloseBottomUI

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdCloseBottomUI")]
class CmdCloseBottomUI : UserCommand<xCmdCloseBottomUI>
{
    protected override void FillParams() { }
}

} //namespace
