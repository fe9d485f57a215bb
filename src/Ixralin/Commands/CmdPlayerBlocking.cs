using UnityEngine;
using Ixralin.Inputs;
using Ixralin.Commands;


namespace Ixralin.Commands
{

///////////////////////////////////////////////////////////////////////////////////
// CmdBlockPlayer

class xCmdBlockPlayer : Command
{
    /// <summary>
    /// Finishes at once. Inputs stay forbidden after it finishes, until something allows them
    /// again.
    /// </summary>
    public override void ExecAction()
    {
        IForbidding forbidding = IForbidding.GetInstance();
        if(forbidding) forbidding.InputsForbidden();

        FinishOk( null );
    }

    public override void Prepare(CommandParams _params)
    {}

    public override void UpdateAction()
    {}
}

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

class xCmdUnblockPlayer : Command
{
    Gamekit2D.PlayerInput.InputSet inputs;

    /// <summary>
    /// Only the groups chosen in inputs (agent, camera, inventory) are passed on to be allowed.
    /// Finishes at once.
    /// </summary>
    public override void ExecAction()
    {
        IForbidding forbidding = IForbidding.GetInstance();
        if(forbidding) forbidding.AllowedInput( inputs.agent, inputs.camera, inputs.inventory );
        FinishOk( null );
    }

    public override void Prepare(CommandParams _params)
    {
        inputs = _params.GetFirst<Gamekit2D.PlayerInput.InputSet>();
    }

    public override void UpdateAction()
    {}
}

///////////////////////////////////////////////////////////////////////////////////
// CmdUnblockPlayer

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdUnblockPlayer")]
class CmdUnblockPlayer : UserCommand<xCmdUnblockPlayer>
{
    public Gamekit2D.PlayerInput.InputSet inputs;

    /// <summary>
    /// inputs is a plain value, so it is never read from a variable.
    /// </summary>
    protected override void FillParams()
    {
        parms.Add(inputs);
    }
}

} //namespace
