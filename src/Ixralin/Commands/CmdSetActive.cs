/*
 * Sets a GameObject active or inactive and finishes. It finishes with an error when the target is
 * missing or destroyed. The editor enum is turned into a bool when parameters are filled, and
 * Prepare reads the target and the flag by index 0 and 1.
 */
using UnityEngine;

namespace Ixralin.Commands
{
	class xCmdSetActive: Command
	{
		[SerializeField]
        private	GameObject	target;
		[SerializeField]
        private	bool		active;

		public	override void ExecAction()
		{
            if (target)
            {
                target.SetActive(active);
                FinishOk();
            }
            else
                FinishError();
        }
		
		public	override void Prepare(CommandParams _params)
		{
			target			= _params.Get<GameObject>(0);
			active			= _params.Get<bool>(1);
		}
		
		public	override void UpdateAction()
		{}
	}


    [AddComponentMenu("Ixralin/Commands/GameObject/SetActive")]    
    class CmdSetActive : UserCommand<xCmdSetActive>
    {
		public enum Active
		{
			Actived,
			Deactived
		}

		public	Active			set;

		public CmdGObjectParam	target;

		protected	override	void	FillParams()
		{
			AddParam(target);
			// Actived becomes true and Deactived becomes false.
			parms.Add(set == Active.Actived);
		}

		void Start()
		{}
    }

}
