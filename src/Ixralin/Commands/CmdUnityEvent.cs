/*
 * Invokes a UnityEvent set in the editor and finishes. The event is invoked on the command's first
 * update, not in ExecAction.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ixralin.Commands
{
	class xCmdUnityEvent : Command
	{
		[SerializeField]
        private	UnityEvent	unityEvent;

		public	override void ExecAction()
		{}
		
		public	override void Prepare(CommandParams _params)
		{
			unityEvent = _params.GetFirst<UnityEvent>();
        }

		public	override void UpdateAction()
		{
            unityEvent.Invoke();
            FinishOk();
		}
	}


    [AddComponentMenu("Ixralin/Commands/Sequencement/CmdUnityEvent")]
    class CmdUnityEvent: UserCommand<xCmdUnityEvent>
    {
        public UnityEvent unityEvent;

		protected	override	void    FillParams()
		{
 			parms.Add(unityEvent);
        }

        void Start()
        {}
    }

}
