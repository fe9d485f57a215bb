/*
 * Holds a command sequence until the callback given to a GameEvent's Wait is invoked, then
 * finishes Ok; the inspector component supplies the event.
 */
using UnityEngine;

namespace Ixralin.Commands
{

class xCmdWaitEvent : Command
{
    private GameEvent event_;

    public override void ExecAction()
    {
        // ExecAction returns without finishing; only this callback ends the command.
        event_.Wait(delegate()
        {
            FinishOk();
        });
    }

    public override void Prepare(CommandParams _params)
    {
        event_ = _params.GetFirst<GameEvent>();
    }

    public override void UpdateAction()
    {}
}


[UnityEngine.AddComponentMenu("Ixralin/Commands/Events/CmdWaitEvent")]
class CmdWaitEvent : UserCommand<xCmdWaitEvent>
{
    [SerializeField]
    private GameEvent event_;

    protected override void FillParams()
    {
        parms.Add(event_);
    }
}

} //namespace
