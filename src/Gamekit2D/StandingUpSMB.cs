using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// This StateMachineBehaviour is also controlling locomotion, but only after the player has spent some time crouching, and then
    /// wishes to stand up.
    /// These needs their own logic, as they animation they're playing are a bit different, but in most cases the rest of the logic
    /// is the same.
    /// </summary>
    public class StandingUpSMB : SceneLinkedSMB<PlayerCharacter>
	{
		/// <summary>
		/// Unlike LocomotionSMB, this runs no gas, aim, crouch, inventory or map checks and never
		/// changes interaction restrictions.
		/// </summary>
		public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
            m_MonoBehaviour.UpdateFacing();
                
            // These are player movement like, running and walking.
            m_MonoBehaviour.GroundedHorizontalMovement(true, 1f);
		}

	}

}
