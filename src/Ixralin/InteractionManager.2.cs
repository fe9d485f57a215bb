using UnityEngine;

namespace Ixralin
{
	/// <summary>
	/// Interaction states; restrictions map one state onto another through ApplyOver.
	/// </summary>
	public enum eInteractionState { Hidden, Disabled, Enabled }

	/// <summary>
	/// Interactions and restrictions are added per interactor; the All variants remove one across
	/// every interactor.
	/// </summary>
	public interface IInteractionManager
	{
		public void AddInteraction(IInteractable interactable, IInteractor interactor);
		public void RemoveInteraction(IInteractable interactable, IInteractor interactor);
		public void RemoveInteractionAll(IInteractable interactable);
		public void AddRestriction(IInteractionRestriction restriction, IInteractor interactor);
		public void RemoveRestriction(IInteractionRestriction restriction, IInteractor interactor);
		public void RemoveRestrictionAll(IInteractionRestriction restriction);
		public void RemoveInteractor(IInteractor interactor);

    }

	public interface IInteractor : IGetX
    {
		eInteractionState GetInteractionState();
		bool CheckInteraction();
    }

	public interface IInteractable : IGetX
    {
		void OnHide();
		void OnDisable();
		void OnEnable();
		void OnInteract(IInteractor interactor);
		void OnForbiddenInteract(IInteractor interactor);

		/// <summary>
		/// Each interactable can carry its own restriction on top of the ones registered with the
		/// manager.
		/// </summary>
		IInteractionRestriction GetLocalRestriction();
    }


	public interface IInteractionRestriction
	{
		/// <summary>
		/// Takes the incoming state and returns the state once this restriction is applied.
		/// </summary>
		public eInteractionState ApplyOver(eInteractionState state);
	}
	
}
