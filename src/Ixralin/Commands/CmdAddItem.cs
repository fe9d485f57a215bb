/*
 * Adds items to the player's inventory, then either finishes or hands off to an optional follow-up
 * command chosen by whether the add succeeded. xCmdAddItem does the work at run time. It reads its
 * four values in the order that CmdAddItem, the inspector component, registers them in FillParams.
 * When a follow-up runs, this command is passed to it as the listener and finishes only in
 * CommandFinished.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Ixralin.Events;
using Ixralin.Commands;

namespace Ixralin.Commands
{
///////////////////////////////////////////////////////////////////
// Command: xCmdAddItem

class xCmdAddItem : Command, ICommandListener
{
    [SerializeField] string  itemName;
    [SerializeField] int     amount;
    [SerializeField] CmdDefinition OnSuccess;
    [SerializeField] CmdDefinition OnFail;

    /// <summary>
    /// Ends in error only when the player or its InventoryController is missing; a failed add with
    /// no OnFail still finishes Ok.
    /// </summary>
    public override void ExecAction()
    {
        Gamekit2D.PlayerInput player = Gamekit2D.PlayerInput.Instance;

        if(player)
        {
            InventoryController inventory = player.GetComponent<InventoryController>();

            if(inventory)
            {
                    if(inventory.AddItem(itemName, amount))
                    {
                          if(OnSuccess != null)
                          {
                             // Returns without finishing, so the command stays in execution until
                             // the follow-up reports back through CommandFinished.
                             OnSuccess.Exec(this.m_Context, this);
                             return;
                          }

                         FinishOk();
                         return;
                    }
                    else
                    {
                          if(OnFail != null)
                          {
                             OnFail.Exec(this.m_Context, this);
                             return;
                          }

                         FinishOk();
                         return;
                    }                        
            }
        }

        FinishError();
    }

    public override void Prepare(CommandParams _params)
    {
        // Reads are positional, so this order must match the AddParam order in
        // CmdAddItem.FillParams.
        itemName  = _params.GetFirst<string>();
        amount = _params.GetNext<int>();
        OnSuccess = _params.GetNext<CmdDefinition>();
        OnFail = _params.GetNext<CmdDefinition>();
    }

    public override void UpdateAction() {}

    void ICommandListener.CommandFinished(CommandAction ca)
    {
        FinishOk();
    }
}


///////////////////////////////////////////////////////////////////
// Usercommand: CmdAddItem

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdAddItem")]
class CmdAddItem : UserCommand<xCmdAddItem>
{
    [SerializeField]
    CmdStringParam itemName = new CmdStringParam("Item");

    [SerializeField]
    CmdIntParam amount = new CmdIntParam("Amount");

    [SerializeField]
    public bool findItemInList = false;

    [SerializeField]
    public CmdCommandParam OnSuccess = new CmdCommandParam("On Success");

    [SerializeField]
    public CmdCommandParam OnFail = new CmdCommandParam("On Fail");

    protected override void FillParams()
    {
        AddParam(itemName);
        AddParam(amount);
        AddParam(OnSuccess);
        AddParam(OnFail);
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the inspector, so new instances
    /// default to adding one item.
    /// </summary>
    void Reset()
    {
        amount.Set(1);
    }
}

} //namespace
