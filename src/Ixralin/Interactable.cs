using UnityEngine;
using UnityEngine.Events;

namespace Ixralin
{
    /// <summary>
    /// A world object that can be used: offered to InteractionManager while an interactor is
    /// inside its trigger. The manager tells it its state (hidden, disabled or enabled), shown by
    /// the prompts, and runs on_interact_ on a press while enabled, on_forbidden_interact_ while
    /// disabled. restriction_ caps the state for this object only.
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class Interactable : MonoBehaviour, IInteractable
    {
        public GameObject prompt_;
        public GameObject disabled_prompt_;

        public UnityEvent on_interact_;
        public UnityEvent on_forbidden_interact_;

        /// <summary>
        /// Enabled as maximum state leaves the interactor's state as it is.
        /// </summary>
        public InteractionRestriction restriction_ = new InteractionRestriction(eInteractionState.Enabled);

        void Awake()
        {
            ShowPrompts(false, false);
        }

        void OnTriggerEnter2D(Collider2D collision)
        {
            IInteractor interactor = collision.GetComponentInParent<IInteractor>();
            if (interactor != null)
            {
                InteractionManager.Instance.AddInteraction(this, interactor);
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            IInteractor interactor = collision.GetComponentInParent<IInteractor>();
            if (interactor != null)
            {
                InteractionManager.Instance.RemoveInteraction(this, interactor);
            }
        }

        /// <summary>
        /// Disabling fires no exit trigger, so the object leaves the manager here; a caught item
        /// or a closed object cannot be used again from where it was.
        /// </summary>
        void OnDisable()
        {
            InteractionManager.Instance?.RemoveInteractionAll(this);
        }

        void ShowPrompts(bool enabled, bool disabled)
        {
            if (prompt_)
            {
                prompt_.SetActive(enabled);
            }
            if (disabled_prompt_)
            {
                disabled_prompt_.SetActive(disabled);
            }
        }

        void IInteractable.OnHide()
        {
            ShowPrompts(false, false);
        }

        void IInteractable.OnDisable()
        {
            ShowPrompts(false, true);
        }

        void IInteractable.OnEnable()
        {
            ShowPrompts(true, false);
        }

        void IInteractable.OnInteract(IInteractor interactor)
        {
            on_interact_.Invoke();
        }

        void IInteractable.OnForbiddenInteract(IInteractor interactor)
        {
            on_forbidden_interact_.Invoke();
        }

        IInteractionRestriction IInteractable.GetLocalRestriction()
        {
            return restriction_;
        }

        float IGetX.GetX()
        {
            return transform.position.x;
        }
    }
}
