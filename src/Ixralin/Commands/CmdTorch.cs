/*
 * Turns the player's chest light on or off and finishes immediately. The first bool picks on or
 * off, and the second is passed through to SetOn or SetOff. Without a player or a chest light, the
 * command ends in error.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Ixralin.Events;
using Ixralin.Commands;

namespace Ixralin.Commands
{
///////////////////////////////////////////////////////////////////
// Command: xCmdTorch

class xCmdTorch : Command
{
    bool on_;

    bool direct_;

    public override void Prepare(CommandParams _params)
    {
        on_ = _params.GetFirst<bool>();
        direct_ = _params.GetNext<bool>();
    }

    public override void UpdateAction()
    {}

    public override void ExecAction()
    {
        ChestLight light = null;

        Gamekit2D.PlayerCharacter player = Gamekit2D.PlayerCharacter.PlayerInstance;

        // light stays null when there is no player, so both missing cases reach FinishError.
        if(player)
            light = player.chestLight;

        if(light != null)
        {
            if(on_)
            {
                light.SetOn(direct_);
            }
            else
            {
                light.SetOff(direct_);
            }

            FinishOk();
        }
        else
        {
            FinishError();
        }
    }
}


///////////////////////////////////////////////////////////////////
// Usercommand: CmdTorch

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdTorch")]
class CmdTorch : UserCommand<xCmdTorch>
{
    [Tooltip("True: enchega linterna / False: la apaga")]
    [SerializeField] bool on_ = true;

    [Tooltip("Direct true evita el efecto de encender/apagar linterna")]
    [SerializeField] bool direct_;

    protected override void FillParams()
    {
        // This order must match Prepare: the on flag first, the direct flag second.
        parms.Add(on_);
        parms.Add(direct_);
    }
}

} //namespace
