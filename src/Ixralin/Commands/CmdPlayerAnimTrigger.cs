/*
 * Plays a custom animation preset on the player and finishes when that animation reports its end.
 * Prepare reads the preset and two flags in the order CmdPlayerAnimTrigger adds them. ExecAction
 * subscribes to both static end events before triggering. OnFinishAnim filters by animator,
 * unsubscribes and finishes Ok.
 */
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin.Commands
{
///////////////////////////////////////////////////////////////////////////////////////
// xCmdPlayerAnimTrigger

class xCmdPlayerAnimTrigger : Ixralin.Commands.Command
{
    [SerializeField]
    CustomAnimationPreset anim_;

    [SerializeField]
    bool direct_;

    [SerializeField]
    bool keep_pose_;

    Animator animator_;

    public override void Prepare(CommandParams _params)
    {
        // Positional reads (preset, then direct, then keep pose) that must match
        // CmdPlayerAnimTrigger.FillParams.
        anim_ = _params.GetFirst<CustomAnimationPreset>();
        direct_ = _params.GetNext<bool>();
        keep_pose_ = _params.GetNext<bool>();
    }

    public override void UpdateAction()
    {    }

    public override void ExecAction()
    {
        Gamekit2D.PlayerCharacter player = Gamekit2D.PlayerCharacter.PlayerInstance;

        if(player)
        {
            animator_ = player.GetComponent<Animator>();

            // A missing animator or an unset preset ends in error without subscribing to anything.
            if(animator_ && anim_)
            {
                // Subscribing first puts the handler in place before Trigger starts the animation.
                CustomSMB.OnEnd += OnFinishAnim;
                CustomPostSMB.OnEnd += OnFinishAnim;
                anim_.Trigger(animator_, direct_, keep_pose_);
                return;
            }
        }

        FinishError();
    }

    void OnFinishAnim(Animator animator)
    {
        if(animator != animator_)
           return;

        CustomSMB.OnEnd -= OnFinishAnim;
        CustomPostSMB.OnEnd -= OnFinishAnim;

        FinishOk();
    }
}


///////////////////////////////////////////////////////////////////////////////////////
// CmdPlayerAnimTrigger

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdPlayerAnimTrigger")]
class CmdPlayerAnimTrigger : UserCommand<xCmdPlayerAnimTrigger>
{
    public CustomAnimationPreset anim_;
    public bool direct_;
    public bool keep_pose_;

    protected override void FillParams()
    {
        // Raw values go straight into parms, not wrapped in CmdParam objects.
        parms.Add(anim_);
        parms.Add(direct_);
        parms.Add(keep_pose_);
    }
}

} //namespace
