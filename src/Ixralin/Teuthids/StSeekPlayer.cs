/*
 * Seek state that drives the teuthid toward the player's x as recorded on entry. _Enter stops it.
 * If LookAtPlayer succeeds, it sets the seek animation and stores the target; otherwise it goes to
 * StDetectPlayer. One routine approaches the target, scans, passes it and returns before falling
 * back to StPatrol. The other routine leaves for StDetectPlayer, or for StPatrol if the player is
 * dead, once the seek detector holds a reachable, visible player.
 */
using Gamekit2D;
using System.Collections;
using Ixralin.Commands;
using UnityEngine;

namespace Ixralin.Teuthids
{
    public class StSeekPlayer : TeuthidState
    {
        /// <summary>
        /// Player x at entry. It is never updated afterwards, so the teuthid heads to where the
        /// player was.
        /// </summary>
        float target;

        protected override CoroutineMode GetCoroutineMode()
        {
            return CoroutineMode.Double;
        }

        protected override void _Enter()
        {
            // Stop!!!
            Controller.SetSpeed(0.0f);

            if (Controller.LookAtPlayer())
            {
                AnimParams.Down.Set(false);
                AnimParams.Seek.Set(true);

                target = PlayerCharacter.PlayerInstance.transform.position.x;
            }
            else
            {
                SetState<StDetectPlayer>();
            }
        }

 

        protected override IEnumerator _Update()
        {
            float wait_time;

            Controller.SetDelayedSpeed(Controller.m_SeekSpeed, Controller.m_SpeedDelay);

            // It approaches at seek speed until it is within m_SeekRange of the target, then slows
            // to scan speed for the time SetDelayedSpeed returns.
            yield return new WaitUntil(() => Controller.GetDistance(target) <  Controller.m_SeekRange);
            
            wait_time = Controller.SetDelayedSpeed(Controller.m_SeekScanSpeed, Controller.m_SeekSpeedDelay);
            yield return new WaitForSeconds(wait_time);

            Controller.SetDelayedSpeed(Controller.m_SeekSpeed, Controller.m_SeekSpeedDelay);
            // Without a LookAt between the two waits, the distance grows past m_SeekRange again
            // only after it has moved beyond the target.
            yield return new WaitUntil(() => Controller.GetDistance(target) > Controller.m_SeekRange);

            wait_time = Controller.SetDelayedSpeed(Controller.m_SeekScanSpeed, Controller.m_SpeedDelay);
            yield return new WaitForSeconds(wait_time);

            // It faces the target again and closes to within m_TargetOffset before resuming
            // patrol.
            Controller.LookAt(target);
            Controller.SetDelayedSpeed(Controller.m_SeekSpeed, Controller.m_SeekSpeedDelay);

            yield return new WaitUntil(() => Controller.GetDistance(target) <= Controller.m_TargetOffset);

            SetState<StPatrol>();
        }

        protected override IEnumerator _Update2()
        {
            yield return new WaitUntil(() => 
                Controller.m_SeekDetection.CollidersIn > 0 &&
                Controller.IsPlayerReachable() &&
                (!Controller.IsPlayerHidden())
            );

            // The wait does not check for death, so a dead player found here sends it to patrol
            // instead of detection.
            if (Controller.IsPlayerDead())
            {
                SetState<StPatrol>();
            }
            else
            {
                SetState<StDetectPlayer>();
            }
        }

        public override void OnCollisionEnter(Collision2D collision)
        {

            // A non-player collision turns it around and abandons the seek.
            if (!(collision.collider.CompareTag("Player")))
            {
                Controller.TurnAround();
                SetState<StPatrol>();
            }
        }
    }
}
