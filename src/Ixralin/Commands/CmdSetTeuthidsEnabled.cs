/*
 * Switches teuthids on or off through the TeuthidManager singleton from one bool and finishes at
 * once; CmdSetTeuthidsEnabled supplies that bool from the inspector.
 */
using Ixralin.Commands;
using UnityEngine;

/*
	Commands:
		Enabled / Disabled
*/

namespace Ixralin.Commands
{

///////////////////////////////////////////////////////////////////////////////////////
// xCmdSetTeuthidsEnabled

class xCmdSetTeuthidsEnabled : Ixralin.Commands.Command
{
   	private bool teuthids_enabled;

	public override void ExecAction()
	{
		if(teuthids_enabled)
			TeuthidManager.Instance.EnableTeuthids();
		else
			TeuthidManager.Instance.DisableTeuthids();

		FinishOk();
	}

	public override void Prepare(CommandParams _params)
	{
		// This is the only parameter: true calls EnableTeuthids and false calls DisableTeuthids.
		teuthids_enabled = _params.GetFirst<bool>();
	}

	public override void UpdateAction() {}
}


///////////////////////////////////////////////////////////////////////////////////////
// CmdSetTeuthidsEnabled

[UnityEngine.AddComponentMenu("Ixralin/Commands/Enemies/CmdSetTeuthidsEnabled")]
class CmdSetTeuthidsEnabled : Ixralin.Commands.UserCommand<xCmdSetTeuthidsEnabled>
{
	public bool teuthids_enabled;

	protected override void FillParams()
	{
		parms.Add(teuthids_enabled);
	}
}

} //namespace
