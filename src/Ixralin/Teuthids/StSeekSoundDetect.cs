/*
 * Short hold after hearing a noise. Entry stores the listener's current spot, and the main routine
 * waits m_SeekSoundDelay before handing over to StSeekSoundGo. The second routine switches to
 * StDetectPlayer if a reachable, visible, living player enters the seek detector first.
 */
using UnityEngine;
using Ixralin.Commands;
using System.Collections;

namespace Ixralin.Teuthids
{
    public class StSeekSoundDetect : TeuthidState
    {
        INoiseSpot spot_;

        protected override CoroutineMode GetCoroutineMode()
        {
            return CoroutineMode.Double;
        }

        protected override void _Enter()
        {
            spot_ = Controller.m_AlarmListener.GetSpot();
        }

        protected override IEnumerator _Update()
        {
            yield return new WaitForSeconds(Controller.m_SeekSoundDelay);
            SetState<StSeekSoundGo>();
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

        public override void OnCollisionEnter(Collision2D collision)
        {
            if (!(collision.collider.CompareTag("Player")))
            {
                Controller.TurnAround();
                // A non-player collision skips the remaining delay: it turns around and goes
                // straight to StSeekSoundGo.
                SetState<StSeekSoundGo>();
            }
        }
    }
}
