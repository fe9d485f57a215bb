/*
 * Ends the player's current custom animation and waits for it to report its end before finishing.
 * If the animator is not running a custom animation, it finishes immediately. Otherwise it
 * subscribes to the end events of both state machine behaviour types, sets the end trigger and
 * finishes in OnFinishAnim.
 */
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin.Commands
{

///////////////////////////////////////////////////////////////////////////////////////
// xCmdPlayerAnimFinish

class xCmdPlayerAnimFinish : Ixralin.Commands.Command
{
	private Animator animator_;

	/// <summary>
	/// These are static, so every instance shares the same parameter wrappers.
	/// </summary>
	private static AnimTriggerParam anim_end = new AnimTriggerParam("CustomEnd");
	private static AnimBoolParam anim_running_ = new AnimBoolParam("CustomRunning");



	public override void Prepare(CommandParams _params)
	{ }

	public override void UpdateAction()
	{	}

	public override void ExecAction()
	{
        Gamekit2D.PlayerCharacter player = Gamekit2D.PlayerCharacter.PlayerInstance;

		if(player)
		{
			animator_ = player.GetComponent<Animator>();

		    if(animator_)
		    {
                // With no custom animation running there is nothing to end and no end event to
                // wait for.
                if(!anim_running_.Get(animator_))
                {
                    FinishOk();
                    return;
                }

			    CustomSMB.OnEnd += OnFinishAnim;
                CustomPostSMB.OnEnd += OnFinishAnim;
		        anim_end.Set(animator_);
		        return;
		    }
		}

		FinishError();
	}

	void OnFinishAnim(Animator animator)
	{
		// The OnEnd events are static and fire for any animator, so ends from other animators are
		// ignored here.
		if(animator != animator_)
		   return;

        // Unsubscribes from both events so a later end cannot finish this command a second time.
        CustomSMB.OnEnd -= OnFinishAnim;
        CustomPostSMB.OnEnd -= OnFinishAnim;

		FinishOk();
	}
}


///////////////////////////////////////////////////////////////////////////////////////
// CmdPlayerAnimFinish

[UnityEngine.AddComponentMenu("Ixralin/Commands/Player/CmdPlayerAnimFinish")]
class CmdPlayerAnimFinish : UserCommand<xCmdPlayerAnimFinish>
{
	protected override void FillParams() {}
}

} //namespace
