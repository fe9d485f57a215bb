using System;
using UnityEngine;

namespace Ixralin
{
    /// <summary>
    /// On the player's "Post" state, which closes a scripted animation that has one. OnEnd is
    /// raised when the state is left: the whole custom animation is over.
    /// </summary>
    public class CustomPostSMB : StateMachineBehaviour
    {
        public static event Action<Animator> OnEnd;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            OnEnd?.Invoke(animator);
        }
    }
}
