/*
 * Each frame, picks which registered interactable the single active interactor can use, and tells
 * it when it becomes hidden, disabled or enabled. Interactables and restrictions are added
 * together with an interactor; the last interactor passed becomes the active one, and it is
 * released once both sets are empty. Update finds the interactable nearest by horizontal distance.
 * It then folds the interactor's own state through every global restriction and the interactable's
 * local one. Finally it forwards the interactor's input as OnInteract or OnForbiddenInteract. A
 * second manager destroys itself in Awake, so only one is live.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixralin.Commands;

namespace Ixralin
{    
	/// <summary>
	/// The order matters: restrictions take the minimum of the int values, so Hidden &lt; Disabled
	/// &lt; Enabled.
	/// </summary>
	public enum eInteractionState { Hidden, Disabled, Enabled }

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

	/// <summary>
	/// GetX ranks interactables by distance, and CheckInteraction is polled each frame as the
	/// signal to interact.
	/// </summary>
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
		/// Must not return null for the current interactable, because CalcNextState applies it
		/// without a check.
		/// </summary>
		IInteractionRestriction GetLocalRestriction();
    }


	/// <summary>
	/// Maps a state to the same or a lower one; the manager chains several of them.
	/// </summary>
	public interface IInteractionRestriction
	{
		public eInteractionState ApplyOver(eInteractionState state);
	}

    public class InteractionManager : MonoBehaviour, IInteractionManager
    {
        static InteractionManager instance_;
        public static IInteractionManager Instance => instance_;

        /// <summary>
        /// Only one interactor is tracked, and each Add call replaces it.
        /// </summary>
        IInteractor interactor_ = null;
        IInteractable current_interactable_ = null;
        eInteractionState current_state_ = eInteractionState.Hidden;

        /// <summary>
        /// These are sets, so adding the same entry twice keeps one copy, and a single removal
        /// drops it.
        /// </summary>
        HashSet<IInteractable> interactables_ = new HashSet<IInteractable>();
        HashSet<IInteractionRestriction> restrictions_ = new HashSet<IInteractionRestriction>();

        void Awake()
        {
            // Unity's bool conversion treats a destroyed instance as false, so a new manager can
            // take over once the old one is destroyed.
            if(instance_)
            {
                Destroy(gameObject);
                return;
            }
            instance_ = this;
        }
        
        void OnDestroy()
        {
            // Keeps a rejected duplicate from clearing the live instance when it is destroyed.
            if(instance_ == this)
            {
                instance_ = null;
            }
        }

        void IInteractionManager.AddInteraction(IInteractable interactable, IInteractor interactor)
        {
            SetSafeInteractor(interactor);
            interactables_.Add(interactable);
        }

        void SetSafeInteractor(IInteractor interactor)
        {
            CheckValidInteractor(interactor);
            interactor_ = interactor;
        }

        void CheckValidInteractor(IInteractor interactor)
        {
        }

        void IInteractionManager.RemoveInteraction(IInteractable interactable, IInteractor interactor)
        {
            CheckValidInteractor(interactor);
            ((IInteractionManager)this).RemoveInteractionAll(interactable);
        }
        void IInteractionManager.RemoveInteractionAll(IInteractable interactable)
        {
            interactables_.Remove(interactable);

            // Hides a removed interactable that is currently shown and marks the state Hidden, so
            // the next refresh swaps it out without a second OnHide.
            if(interactable == current_interactable_)
            {
                interactable.OnHide();
                current_state_ = eInteractionState.Hidden;
            }
            CheckInteractorRelease();
        }

        void CheckInteractorRelease()
        {
            // The interactor is kept while any interactable or restriction remains.
            if(interactables_.Count + restrictions_.Count == 0)
            {
                interactor_ = null;
            }
        }

        void Update()
        {
            if(interactor_ == null)
            {
                return;
            }
            // Refreshing comes before the input check, so input goes to the interactable and state
            // chosen this frame.
            RefreshInteractionStates();

            if(current_state_ == eInteractionState.Hidden)
            {
                return;
            }

            // Disabled reports a refused attempt; Enabled reports a real one.
            if(interactor_.CheckInteraction())
            {
                switch(current_state_)
                {
                case eInteractionState.Hidden:
                    break;
                case eInteractionState.Disabled:
                    current_interactable_.OnForbiddenInteract(interactor_);
                    break;
                case eInteractionState.Enabled:
                    current_interactable_.OnInteract(interactor_);
                    break;
                }
            }
        }

        void RefreshInteractionStates()
        {
            IInteractable aux_interactable = CalcNextInteractable();
            // A new target hides the old one if it was shown and resets the state to Hidden. The
            // new one then gets a fresh OnDisable or OnEnable below unless it stays Hidden.
            if(current_interactable_ != aux_interactable)
            {
                if(current_state_ != eInteractionState.Hidden)
                {
                    current_interactable_.OnHide();
                }
                current_interactable_ = aux_interactable;
                current_state_ = eInteractionState.Hidden;
            }

            eInteractionState aux_state = CalcNextState();
            // Callbacks fire only on a change, so an interactable sees each transition once.
            if(aux_state != current_state_)
            {
                current_state_ = aux_state;
                switch(aux_state)
                {
                case eInteractionState.Hidden:
                    current_interactable_.OnHide();
                    break;
                case eInteractionState.Disabled:
                    current_interactable_.OnDisable();
                    break;
                case eInteractionState.Enabled:
                    current_interactable_.OnEnable();
                    break;
                }
            }
        }

        /// <summary>
        /// On a tie, the interactable visited later wins, because GetBestInteractable returns b
        /// unless a is strictly closer; set order decides which one that is.
        /// </summary>
        IInteractable CalcNextInteractable()
        {
            IInteractable best_interactable = null;
            foreach(IInteractable interactable in interactables_)
            {
                best_interactable = GetBestInteractable(best_interactable, interactable);
            }
            return best_interactable;
        }

        IInteractable GetBestInteractable(IInteractable a, IInteractable b)
        {
            if(a == null)
            {
                return b;
            }
            if(b == null)
            {
                return a;
            }
            // Example: an interactor at x 5 with a at 3 and b at 8 gives distances 2 and 3, so a
            // wins.
            float min_dist_a = Mathf.Abs(a.GetX() - interactor_.GetX());
            float min_dist_b = Mathf.Abs(b.GetX() - interactor_.GetX());
            if(min_dist_a < min_dist_b)
            {
                return a;
            }
            return b;
        }

        eInteractionState CalcNextState()
        {
            if(current_interactable_ == null)
            {
                return eInteractionState.Hidden;
            }
            // Example: an Enabled interactor with a global restriction capped at Disabled gives
            // Disabled, and a local cap of Enabled leaves it Disabled.
            eInteractionState interactor_state = interactor_.GetInteractionState();
            foreach(IInteractionRestriction restriction in restrictions_)
            {
                interactor_state = restriction.ApplyOver(interactor_state);
            }
            eInteractionState current_interactable_state = current_interactable_.GetLocalRestriction()
                .ApplyOver(interactor_state);
            return current_interactable_state;
        }

        /// <summary>
        /// The restriction is global: it applies over every interactable, not just the one nearest.
        /// </summary>
        void IInteractionManager.AddRestriction(IInteractionRestriction restriction, IInteractor interactor)
        {
            SetSafeInteractor(interactor);
            restrictions_.Add(restriction);
        }

        void IInteractionManager.RemoveRestriction(IInteractionRestriction restriction, IInteractor interactor)
        {
            CheckValidInteractor(interactor);
            ((IInteractionManager)this).RemoveRestrictionAll(restriction);
        }
        /// <summary>
        /// May release the interactor if this was the last entry.
        /// </summary>
        void IInteractionManager.RemoveRestrictionAll(IInteractionRestriction restriction)
        {
            restrictions_.Remove(restriction);
            CheckInteractorRelease();
        }

        void IInteractionManager.RemoveInteractor(IInteractor interactor)
        {
            // Drops everything; the current interactable, if shown, is told it is hidden.
            if(current_state_ != eInteractionState.Hidden)
            {
                current_interactable_.OnHide();
            }
            current_interactable_ = null;
            current_state_ = eInteractionState.Hidden;
            interactor_ = null;
            // Once both sets are empty and the interactor is null, Update does nothing until the
            // next Add call.
            interactables_.Clear();
            restrictions_.Clear();
        }
    }
}
