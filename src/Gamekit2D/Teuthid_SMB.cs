using UnityEngine;

namespace Gamekit2D {
	public class Teuthid_SMB : SceneLinkedSMB<Ixralin.Teuthid>
	{
		// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnSLStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// Base handling runs before the boss is notified, both here and on pre-exit.
			base.OnSLStateExit(animator, stateInfo, layerIndex);
			m_MonoBehaviour.OnSLStateExit();
		}

        /// <summary>
        /// There is nothing to set up at start.
        /// </summary>
        override public void OnStart(Animator animator) {
        }
		
		override public void OnSLStatePreExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			base.OnSLStatePreExit(animator, stateInfo, layerIndex);
			m_MonoBehaviour.OnSLStatePreExit();
		}
	}
}
