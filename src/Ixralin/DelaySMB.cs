/*
 * An animator state behaviour that sets the Delay bool when its state is entered. It then counts
 * the DelayTime float down by frame time and clears Delay once the count reaches zero or below.
 */
using UnityEngine;


namespace Ixralin
{
    public class DelaySMB : StateMachineBehaviour
    {
        public float duration_ = 2;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            delay_param_.Set(animator, true);
            delay_time_param_.Set(animator, duration_);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // With duration 2 and 0.5 s frames the count goes 1.5, 1.0, 0.5, 0.0, so Delay clears
            // on the fourth update. The count is not clamped and keeps falling while the state
            // lasts.
            delay_time_param_.Decrease(animator, Time.deltaTime);
            if (delay_time_param_.Get(animator) <= 0.0f)
            {
                delay_param_.Set(animator, false);
            }
        }

        private static AnimFloatParam delay_time_param_ = new AnimFloatParam("DelayTime");
        private static AnimBoolParam delay_param_ = new AnimBoolParam("Delay");
    }
}
