using UnityEngine;

namespace Gamekit2D
{
	/// <summary>
	/// On the states the player plays when a capture lets go (the plain escape and the electro one):
	/// leaving them ends the capture completely.
	/// </summary>
	public class UncaptureSMB : SceneLinkedSMB<PlayerCharacter>
	{
		public override void OnSLStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			m_MonoBehaviour.UncaptureFinished();
		}
	}
}
