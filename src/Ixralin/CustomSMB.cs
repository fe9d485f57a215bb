using System;
using UnityEngine;

namespace Ixralin
{
    /// <summary>
    /// On the player's "Custom" state, where a scripted animation plays (or holds its pose).
    /// CustomRunning is true while it plays, so CustomEnd has something to end. OnEnd is raised
    /// when the state is left and no "Post" state follows; otherwise CustomPostSMB raises it.
    /// </summary>
    public class CustomSMB : StateMachineBehaviour
    {
        public static event Action<Animator> OnEnd;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            running_param_.Set(animator, true);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            running_param_.Set(animator, false);
            if (!post_param_.Get(animator))
            {
                OnEnd?.Invoke(animator);
            }
        }

        private static AnimBoolParam running_param_ = new AnimBoolParam("CustomRunning");
        private static AnimBoolParam post_param_ = new AnimBoolParam("CustomPost");
    }
}
