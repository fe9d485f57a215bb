/*
 * Inspector components for the player block and unblock commands. The block component supplies no
 * parameters; the unblock component passes one InputSet as its only parameter.
 */
using UnityEngine;
using Ixralin.Inputs;
using Ixralin.Commands;


namespace Ixralin.Commands
{

///////////////////////////////////////////////////////////////////////////////////
// CmdBlockPlayer

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdBlockPlayer")]
class CmdBlockPlayer : UserCommand<xCmdBlockPlayer>
{
    protected override void FillParams()
    {
    }
}

///////////////////////////////////////////////////////////////////////////////////
// CmdUnblockPlayer

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdUnblockPlayer")]
class CmdUnblockPlayer : UserCommand<xCmdUnblockPlayer>
{
    public Gamekit2D.PlayerInput.InputSet inputs;

    protected override void FillParams()
    {
        // The InputSet value is added as is, as the first and only parameter.
        parms.Add(inputs);
    }
}

} //namespace
