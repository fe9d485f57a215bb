/*
 * Stun state. It disables the interaction denier, waits m_StunnedDuration and clears the
 * electrified flag. Being hurt, or an animator state exit while HP is above zero, sends it to
 * StDetectPlayer.
 */
using System.Collections;
using UnityEngine;

namespace Ixralin.Teuthids
{
    public class StStunned : TeuthidState
    {
        public override void OnSLStateExit()
        {
            if (Controller.m_HP > 0)
            {
                SetState<StDetectPlayer>();
            }
        }

        protected override IEnumerator _Update()
        {
            Controller.m_InteractionDenier.SetEnabled(false);
            yield return new WaitForSeconds(Controller.m_StunnedDuration);
            AnimParams.Electrified.Set(false);
        }

        protected override void _Leave()
        {
            // Cleared again on leave to cover exits that happen before the timer ends.
            AnimParams.Electrified.Set(false);
        }

        public override void OnHurt()
        {
            base.OnHurt();
            SetState<StDetectPlayer>();
        }
    }
}
