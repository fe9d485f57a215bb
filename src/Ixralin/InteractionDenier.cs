/*
 * A trigger area that, while enabled, adds its restriction to the interaction manager for each
 * interactor that enters, and removes it when one leaves. Awake disables the collider, so
 * SetEnabled(true) is needed before it does anything. Disabling the component drops the
 * restriction for all interactors.
 */
using UnityEngine;

namespace Ixralin
{
    [RequireComponent(typeof(Collider2D))]
    public class InteractionDenier : MonoBehaviour
    {
        public InteractionRestriction restriction_;

        Collider2D m_Collider;

        public void SetEnabled (bool enabled)
        {
            m_Collider.enabled = enabled;
        }

        void Awake ()
        {
            m_Collider = GetComponent<Collider2D> ();
            m_Collider.enabled = false;
        }

        void OnTriggerEnter2D (Collider2D collision)
        {
            IInteractor aux_interactor = collision.gameObject.GetComponent<IInteractor>();
            if(aux_interactor != null)
            {
                // The manager applies this restriction over every interactable while it is
                // registered.
                InteractionManager.Instance.AddRestriction(restriction_, aux_interactor);
            }
        }
        void OnTriggerExit2D (Collider2D collision)
        {
            IInteractor aux_interactor = collision.gameObject.GetComponent<IInteractor>();
            if(aux_interactor != null)
            {
                // This goes through RemoveRestrictionAll, which drops the single set entry
                // whichever interactor left.
                InteractionManager.Instance.RemoveRestriction(restriction_, aux_interactor);
            }
        }

        void OnDisable()
        {
            // Null-conditional, so nothing is called when no manager instance exists.
            InteractionManager.Instance?.RemoveRestrictionAll(restriction_);
        }
    }
}
