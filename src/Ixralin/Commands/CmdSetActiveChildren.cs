/*
 * Sets each direct child of a GameObject active or inactive and finishes. It finishes with an
 * error when the target is missing or destroyed. The target itself and deeper descendants keep
 * their own active flags. The enum maps to a bool just as in CmdSetActive.
 */
using UnityEngine;

namespace Ixralin.Commands
{
	class xCmdSetActiveChildren: Command
	{
		[SerializeField]
        private	GameObject	target;
		[SerializeField]
        private	bool		active;

		public	override void ExecAction()
		{
            if ( target )
            {
                Transform	gObject	= target.transform;
                int			count	= gObject.childCount;

                // GetChild indexes only the immediate children, from 0 to childCount - 1.
                for(int i = 0; i < count; i++)
                {
                    gObject.GetChild(i).gameObject.SetActive(active);
                }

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


    [AddComponentMenu("Ixralin/Commands/GameObject/SetActiveChildren")]    
    class CmdSetActiveChildren : UserCommand<xCmdSetActiveChildren>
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
			parms.Add(set == Active.Actived);
		}

		void Start()
		{}
    }

}
