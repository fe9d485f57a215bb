/*
 * Two small types that cap an interaction state by taking the lower enum value.
 * InteractionRestriction is the serializable, adjustable cap that the manager applies, and
 * InteractionState holds a state to be capped by a given restriction.
 */
using Ixralin.Commands;
using UnityEngine;

namespace Ixralin
{
    [System.Serializable]
    public class InteractionRestriction : IInteractionRestriction
    {
        [SerializeField] eInteractionState max_state_;

        public InteractionRestriction(eInteractionState max_state)
        {
            max_state_ = max_state;
        }

        eInteractionState IInteractionRestriction.ApplyOver(eInteractionState state)
        {
            // Example: a Disabled cap over Enabled gives Disabled, and over Hidden it leaves
            // Hidden.
            return (eInteractionState)System.Math.Min((int)max_state_, (int)state);
        }

        public void SetMaxState(eInteractionState max_state)
        {
            // Takes effect on the manager's next refresh, since ApplyOver is called every frame
            // while an interactor is active.
            max_state_ = max_state;
        }

    }

    public class InteractionState
    {
        eInteractionState state_;

        public InteractionState(eInteractionState state)
        {
            state_ = state;
        }

        public eInteractionState Restrict(eInteractionState restriction)
        {
            // The same minimum rule as ApplyOver, with the stored state and the argument in
            // swapped roles.
            return (eInteractionState)System.Math.Min((int)state_, (int)restriction);
        }
    }
}
