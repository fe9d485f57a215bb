using UnityEngine;
using UnityEngine.Animations;

namespace Gamekit2D
{
    /// <summary>
    /// State behaviour linked to a MonoBehaviour of the scene. The plain state callbacks are sealed
    /// and empty in SealedSMB, so the hooks come from the callbacks that also receive the
    /// controller: enter gives OnSLStateEnter, each update OnSLStateNoTransitionUpdate, and exit
    /// OnSLStatePreExit then OnSLStateExit.
    /// </summary>
    public class SceneLinkedSMB<TMonoBehaviour> : SealedSMB
        where TMonoBehaviour : MonoBehaviour
    {
        protected TMonoBehaviour m_MonoBehaviour;

        /// <summary>
        /// Links every behaviour of this type on the animator's states to monoBehaviour, then
        /// lets each one set itself up.
        /// </summary>
        public static void Initialise(Animator animator, TMonoBehaviour monoBehaviour)
        {
            SceneLinkedSMB<TMonoBehaviour>[] behaviours = animator.GetBehaviours<SceneLinkedSMB<TMonoBehaviour>>();

            foreach (var behaviour in behaviours)
            {
                behaviour.m_MonoBehaviour = monoBehaviour;
                behaviour.OnStart(animator);
            }
        }

        public sealed override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            OnSLStateEnter(animator, stateInfo, layerIndex);
        }

        public sealed override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            OnSLStateNoTransitionUpdate(animator, stateInfo, layerIndex);
            OnSLStateNoTransitionUpdate(animator, stateInfo, layerIndex, controller);
        }

        public sealed override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            OnSLStatePreExit(animator, stateInfo, layerIndex);
            OnSLStateExit(animator, stateInfo, layerIndex);
        }

        /// <summary>
        /// Called once by Initialise, after m_MonoBehaviour is set.
        /// </summary>
        public virtual void OnStart(Animator animator) { }

        /// <summary>
        /// Called when the state is entered.
        /// </summary>
        public virtual void OnSLStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        /// <summary>
        /// Called on every update of the state while no transition involves it.
        /// </summary>
        public virtual void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        /// <summary>
        /// Called on every update of the state too, after the hook above, with the controller.
        /// </summary>
        public virtual void OnSLStateNoTransitionUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }

        /// <summary>
        /// Called when the state starts to be left, before OnSLStateExit.
        /// </summary>
        public virtual void OnSLStatePreExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        /// <summary>
        /// Called when the state has been left.
        /// </summary>
        public virtual void OnSLStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
