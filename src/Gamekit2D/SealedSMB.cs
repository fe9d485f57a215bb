using UnityEngine;

namespace Gamekit2D
{
	/// <summary>
	/// This is a base class, inheriting StateMachineBehaviour, but what makes it interesting in this case is that all of the
	/// OnState functions, which can be overriden on inheriting StateMachines, are declared "sealed" here. This means they can't be overriden.
	/// </summary>
	public abstract class SealedSMB : StateMachineBehaviour
	{
		/// <summary>
		/// Sealed and empty, so derived behaviours get no enter, update or exit hook from these
		/// callbacks.
		/// </summary>
		public sealed override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}


		public sealed override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}


		public sealed override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}
}
