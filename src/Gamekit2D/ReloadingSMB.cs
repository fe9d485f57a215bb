/*
 * Calls the player's OnReloaded when the animator leaves this state, whatever it exits to.
 */
using UnityEngine;

namespace Gamekit2D
{
	public class ReloadingSMB : SceneLinkedSMB<PlayerCharacter>
	{
		public override void OnSLStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_MonoBehaviour.OnReloaded();
		}
	}
}
