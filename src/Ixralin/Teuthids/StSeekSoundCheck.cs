/*
 * Pause after reaching a noise spot. The main routine waits m_SeekSoundDelay and ramps to zero
 * speed. It then moves at seek speed until it is at least m_SeekRange from the last spot's x, and
 * goes to StPatrol, or to StSeekSoundPatrol if a spot is still reported. Meanwhile, one routine
 * jumps to StDetectPlayer on sighting a reachable, visible, living player, and another jumps to
 * StSeekSoundDetect on a new alarm that has a spot.
 */
using System.Collections;
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin.Teuthids
{
    public class StSeekSoundCheck : TeuthidState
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
            yield return new WaitForSeconds(Controller.m_SeekSoundDelay);

            // It waits the time SetDelayedSpeed returns before restarting movement.
            float wait_time = Controller.SetDelayedSpeed(0, Controller.m_SpeedDelay);
            yield return new WaitForSeconds(wait_time);

            Controller.SetDelayedSpeed(Controller.m_SeekSpeed, Controller.m_SpeedDelay);
            // Movement continues while the distance is below m_SeekRange. With a range of 4, it
            // leaves once it is 4 or more units from the last spot's x.
            yield return new WaitWhile(() => Controller.GetDistance(Controller.m_AlarmListener.GetLastSpotX()) < Controller.m_SeekRange);

            if (Controller.m_AlarmListener.GetSpot() == null)
            {
                SetState<StPatrol>();
            }
            else
            {
                SetState<StSeekSoundPatrol>();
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
            if (Controller.m_AlarmListener.GetSpot() != null)
            {
                SetState<StSeekSoundDetect>();
            }
        }

        public override void OnCollisionEnter(Collision2D collision)
        {
            if (!(collision.collider.CompareTag("Player")))
            {
                // Turns around without changing state, so the check continues in the new
                // direction.
                Controller.TurnAround();
            }
        }
    }
}
