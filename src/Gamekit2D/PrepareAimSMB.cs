/*
 * While the state runs without a transition, CheckForAim is called each frame; entering the state
 * does nothing at all.
 */
using UnityEngine;


namespace Gamekit2D
{
	public class PrepareAimSMB : SceneLinkedSMB<PlayerCharacter>
	{
		public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
 
		public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_MonoBehaviour.CheckForAim();	
		}
	}
}
