/*
 * Patrol state of a teuthid. Entering it clears the down and seek animation flags, sets patrol
 * speed, disables the interaction denier and calls SetPlayerCalmDown. GetCoroutineMode returns
 * Triple for the three update routines. The first goes to StDetectPlayer when the patrol detector
 * holds a reachable, visible, living player; otherwise it turns back at the jurisdiction edge. The
 * second goes to StSeekSoundDetect on an alarm that has a spot. The third turns around when the x
 * position stops changing. Collisions with anything but the player also turn it around.
 */
using UnityEngine;
using Ixralin.Commands;
using Ixralin.ItemEffects;
using System.Collections;

namespace Ixralin.Teuthids
{
    public class StPatrol : TeuthidState
    {
        /// <summary>
        /// Result of the previous frame's jurisdiction check, compared against the current frame to
        /// catch the moment the teuthid leaves.
        /// </summary>
        private bool bInJurisdiction;

        protected override void _Enter()
        {
            AnimParams.Down.Set(false);
            AnimParams.Seek.Set(false);

            Controller.SetSpeed(Controller.m_PatrolSpeed);
            // Seeded on entry so that the first comparison uses the current position rather than a
            // value left from an earlier visit to this state.
            bInJurisdiction = Controller.WithinJursidiction();

            Controller.m_InteractionDenier.SetEnabled(false);

            Controller.SetPlayerCalmDown();
        }

        protected override CoroutineMode GetCoroutineMode()
        {
            return CoroutineMode.Triple;
        }


        protected override IEnumerator _Update()
        {
            Debug.Log("Update:Patrol");

            while (true) 
            {
                yield return null;

                if (
                    (Controller.m_PatrolDetector.CollidersIn > 0) &&
                    Controller.IsPlayerReachable() &&
                    (!Controller.IsPlayerHidden()) &&
                    (!Controller.IsPlayerDead())
                )
                {
                    // Detection
                    Controller._onDetectPlayer.ExecSafe();

                    // Smell player
                    SetState<StDetectPlayer>();
                }
                else
                {
                    // It turns only on the inside-to-outside transition. While it is already
                    // outside, the flag stays false and it is not flipped every frame.
                    if (bInJurisdiction && Controller.OutOfJursidiction())
                    {
                        Controller.TurnAround();
                    }

                    bInJurisdiction = Controller.WithinJursidiction();
                }
            }
        }

        protected override IEnumerator _Update2()
        {
            while (true)
            {
                yield return null;

                if (Controller.m_AlarmListener.Listen())
                {
                    CheckAlert();
                }
            }
        }

        protected override IEnumerator _Update3()
        {
            int frames_equal_x = 0;
            // Negative infinity never equals a real x, so the first frame always records a
            // position and resets the count.
            float last_x = float.NegativeInfinity;

            while (true)
            {
                yield return null;
                // A frame with zero deltaTime falls to the else branch and resets the count. If x
                // stays at 3.2 for five unpaused frames after being recorded, the fifth triggers
                // one TurnAround. Later equal frames push the count past 5 without turning again.
                if (last_x == Controller.transform.position.x && Time.deltaTime > 0.0f)
                {
                    if(++frames_equal_x == 5)
                        Controller.TurnAround();
                }
                else
                {
                    last_x = Controller.transform.position.x;
                    frames_equal_x = 0;
                }
            }
        }

        private void CheckAlert()
        {
            if (Controller.m_AlarmListener.GetSpot() != null)
            {
                SetState<StSeekSoundDetect>();
            }
        }

        public override void OnCollisionEnter(Collision2D collision)
        {

            // Walls and other non-player colliders reverse the patrol direction.
            if (!collision.collider.CompareTag("Player"))
            {
                Controller.TurnAround();
            }
        }

        public override void OnPlayerAppeared()
        {
            // If the player exists and is closer than m_SquivoDistance, the teuthid switches to
            // the retreat state.
            if (Gamekit2D.PlayerCharacter.PlayerInstance && Controller.GetPlayerDistance() < Controller.m_SquivoDistance)
            {
                Controller.SetState<StSquivo>();
            }
        }

        public override void OnGUIPlaying()
        {
            base.OnGUIPlaying();

            // Debug button that forces the detection state.
            if (GUILayout.Button("DetectPlayer"))
            {
                SetState<StDetectPlayer>();
            }
        }
    }
}
