/*
 * Each frame the state runs without a transition, it calls the player's GasMovement and ignores
 * the result.
 */
using UnityEngine;


namespace Gamekit2D
{
	public class GasLocomotionSMB : SceneLinkedSMB<PlayerCharacter>
	{
		public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			 m_MonoBehaviour.GasMovement();	
		}
	}
}
