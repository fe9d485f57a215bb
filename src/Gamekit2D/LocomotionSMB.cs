/*
 * Drives the player's walking animator state. Each frame it updates facing, then tries gas, aim,
 * crouch, inventory and map in that order, and walks only when all five return false, lifting a
 * shared locomotion restriction. On exit it zeroes horizontal movement and adds the restriction
 * back.
 */
using UnityEngine;
using Ixralin;
using Ixralin.Passages;
using Ixralin.UIHelpInternal;

namespace Gamekit2D
{
    /// <summary>
    /// This StateMachineBehaviour is related to Locomotion, walking & running etc.
    /// </summary>
    public class LocomotionSMB : SceneLinkedSMB<PlayerCharacter>
    {
        /// <summary>
        /// Static, so every LocomotionSMB instance passes this same object, built with
        /// eInteractionState.Hidden, along with m_MonoBehaviour.
        /// </summary>
        private static InteractionRestriction out_locomotion_ = new InteractionRestriction(eInteractionState.Hidden);
        /// <summary>
        /// Guards both helpers so each acts only when this flag changes, not on every frame.
        /// </summary>
        private bool locomotion_restricted_;
 
        public override void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Marks locomotion restricted without calling AddRestriction, so the first frame that
            // reaches walking still issues RemoveRestriction.
            locomotion_restricted_ = true;
        }
        public override void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

            m_MonoBehaviour.UpdateFacing();

            // Gassing, aiming, crouching, inventory and map take precedence over walking.
            if (!m_MonoBehaviour.GasMovement() && !m_MonoBehaviour.CheckForAim() && !m_MonoBehaviour.CheckForCrouch() 
                && !m_MonoBehaviour.CheckForInventory() && !m_MonoBehaviour.CheckForMap()
                )
            {
                // Reached only when every check returned false; && short-circuits, so a true
                // result skips the later checks that frame.
                UnrestrictLocomotion();

                // These are player movement like, running and walking.
                m_MonoBehaviour.GroundedHorizontalMovement(true, 1f);

            }

        }
        public override void OnSLStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Horizontal movement is set to 0 before the restriction is added.
            m_MonoBehaviour.SetHorizontalMovement(0);

            RestrictLocomotion();
        }


        private void RestrictLocomotion()
        {
            if(!locomotion_restricted_) {
                locomotion_restricted_ = true;
                // ?. skips the call when no InteractionManager instance exists, but the flag still
                // flips.
                InteractionManager.Instance?.AddRestriction(out_locomotion_, m_MonoBehaviour);
            }
        }

        private void UnrestrictLocomotion()
        {
            if(locomotion_restricted_) {
                locomotion_restricted_ = false;
                InteractionManager.Instance?.RemoveRestriction(out_locomotion_, m_MonoBehaviour);
            }
        }
    }
}
