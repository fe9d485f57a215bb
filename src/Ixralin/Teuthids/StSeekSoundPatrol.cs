/*
 * Follows an ongoing noise. The main routine keeps seek speed and, each frame, faces the spot when
 * it is farther than m_SeekPatrolSoundRange; it ends when no spot is reported. A second routine
 * goes to StDetectPlayer on sighting a reachable, visible, living player. A third runs on each
 * alarm and goes to StSeekSoundDetect if a spot exists, or to StPatrol if not.
 */
using UnityEngine;
using System.Collections;

namespace Ixralin.Teuthids
{
    public class StSeekSoundPatrol : TeuthidState
    {
        protected override CoroutineMode GetCoroutineMode()
        {
            return CoroutineMode.Triple;
        }

        protected override void _Enter()
        {
        }

        protected override IEnumerator _Update()
        {
            Controller.SetDelayedSpeed(Controller.m_SeekSpeed, Controller.m_SpeedDelay);

            while (true)
            {
                yield return null;
                
                INoiseSpot spot = Controller.m_AlarmListener.GetSpot();
                if (spot == null)
                {
                    // The routine sets no state after leaving this loop.
                    break;
                }

                // Within the range it keeps its heading. With a range of 3 and the spot 5 units
                // away, it turns toward the spot on that frame.
                if (Controller.GetDistance(spot.GetX()) > Controller.m_SeekPatrolSoundRange)
                {
                    Controller.LookAt(spot.GetX());
                }
            }
        }

        protected override IEnumerator _Update2()
        {
            yield return new WaitUntil(() =>
                Controller.m_SeekDetection.CollidersIn > 0 &&
                Controller.IsPlayerReachable() &&
                (!Controller.IsPlayerHidden()) &&
                (!Controller.IsPlayerDead())
            );
            SetState<StDetectPlayer>();
        }

        protected override IEnumerator _Update3()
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

        private void CheckAlert()
        {
            INoiseSpot spot = Controller.m_AlarmListener.GetSpot();

            if (spot == null)
            {
                SetState<StPatrol>();
            }
            else
            {
                SetState<StSeekSoundDetect>();
            }
        }

        public override void OnCollisionEnter(Collision2D collision)
        {
            if (!(collision.collider.CompareTag("Player")))
            {
                // Turns without changing state; a later frame that finds the spot beyond the range
                // can face it back.
                Controller.TurnAround();
            }
        }
    }
}
