/*
 * Retreat state for a player who is too close. Entry turns away if there is no space ahead, makes
 * the collider a trigger, sets squivo speed and disables the player's gas input. It keeps moving
 * until the player is absent or at least m_SquivoDistance away. Then it restores the collider,
 * stops, faces the player and goes to StDetectPlayer.
 */
using System.Collections;
using Gamekit2D;
using UnityEngine;

namespace Ixralin.Teuthids
{
    public class StSquivo : TeuthidState
    {
        protected override void _Enter()
        {
            //Move back from player
            if (false == Controller.HasSpaceInFront())
            {
                Controller.TurnAround();
            }

            //Move to the border of detection trigger
            Controller.m_CharacterController2D.Collider.isTrigger = true;
            Controller.SetSpeed(Controller.m_SquivoSpeed);

            // Block gas
            PlayerInput.Instance.Gas.Disable();
        }

        protected override IEnumerator _Update()
        {
            // If the player instance is missing, the wait ends at once.
            yield return new WaitWhile(() =>
                PlayerCharacter.PlayerInstance &&
                (Controller.GetPlayerDistance() < Controller.m_SquivoDistance));

            Controller.m_CharacterController2D.Collider.isTrigger = false;
            Controller.SetSpeed(0);

            Controller.LookAtPlayer();
            SetState<StDetectPlayer>();
        }

        /// <summary>
        /// Re-enabling gas here restores it on any exit from this state, not only after the wait.
        /// </summary>
        protected override void _Leave()
        {
            // Back to normal
            PlayerInput.Instance.Gas.Enable();
        }
    }
}
