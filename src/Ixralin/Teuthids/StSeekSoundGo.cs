/*
 * Moves toward a heard noise. Entry reads the spot's x, faces it and sets the seek animation. The
 * main routine moves at seek speed until it is within m_TargetOffset, then goes to
 * StSeekSoundCheck. A second routine switches to StDetectPlayer on seeing a reachable, visible,
 * living player. A third retargets on new alarms, or falls back to patrol when the target x is not
 * accessible.
 */
using System.Collections;
using UnityEngine;

namespace Ixralin.Teuthids
{
    public class StSeekSoundGo : TeuthidState
    {
        float target_x_;

        protected override CoroutineMode GetCoroutineMode()
        {
            return CoroutineMode.Triple;
        }

        protected override void _Enter()
        {
            // GetSpot must return a spot on entry, because last_spot is used without a null check.
            INoiseSpot last_spot = Controller.m_AlarmListener.GetSpot();
            target_x_ = last_spot.GetX();
            Controller.LookAt(target_x_);

            AnimParams.Down.Set(false);
            AnimParams.Seek.Set(true);
        }

        protected override IEnumerator _Update()
        {
            Controller.SetDelayedSpeed(Controller.m_SeekSpeed, Controller.m_SpeedDelay);
            yield return new WaitWhile(() => Controller.GetDistance(target_x_) > Controller.m_TargetOffset);

            SetState<StSeekSoundCheck>();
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
            // This loop checks before its first yield, so an alarm or an inaccessible target is
            // handled on the entry frame itself.
            while (true)
            {
                if (Controller.m_AlarmListener.Listen())
                {
                    INoiseSpot new_spot = Controller.m_AlarmListener.GetSpot();
                    if (new_spot != null)
                    {
                        // The new target is stored and faced before the switch to
                        // StSeekSoundDetect, which waits and then enters this state again.
                        target_x_ = new_spot.GetX();
                        Controller.LookAt(target_x_);
                        SetState<StSeekSoundDetect>();
                    }
                }
                else
                {
                    // Accessibility is checked only on frames without a new alarm.
                    if (false == IsAccessible(target_x_))
                    {
                        SetState<StPatrol>();
                    }
                }

                yield return null;
            }
        }

        public override void OnCollisionEnter(Collision2D collision)
        {
            if (!(collision.collider.CompareTag("Player")))
            {
                // A non-player collision ends the approach and returns to patrol.
                Controller.TurnAround();
                SetState<StPatrol>();
            }
        }
    }
}
