using UnityEngine;


namespace Gamekit2D
{
	/// <summary>
	/// Behaviour for the aiming state: the aim, a shot and a reload are checked on every frame of
	/// this state that has no transition.
	/// </summary>
	public class AimingSMB : SceneLinkedSMB<PlayerCharacter>
	{
		public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_MonoBehaviour.CheckForAim();
			m_MonoBehaviour.CheckForShoot();
			m_MonoBehaviour.CheckForReload();
		}
	}
}
