/*
 * Base asset for a motivation that applies to a passage only when three checks pass. The passage
 * must accept its direction, both positions must lie in connected sections, and the two must be
 * within range along x. Subclasses supply only the amount.
 */
using UnityEngine;
using Ixralin;

namespace Ixralin.Passages
{
    public abstract class PassageMotivation : ScriptableObject
    {
        [SerializeField]
        private MotivationDirection direction;
        [SerializeField]
        private float range;
        public abstract float GetValue();

        public bool CanMotivate(IPassageMotivator motivator, IPassage passage)
        {
            if(!passage.IsMotivableDirection(direction))
            {
                return false;
            }

            float x_motivator = motivator.GetX();
            float x_passage = passage.GetX();
            if(!SectionsManager.AreConnected(x_motivator, x_passage))
            {
                return false;
            }

            // The range check is inclusive: with range 5, positions x 2 and x 7 are still
            // accepted.
            if(Mathf.Abs(x_motivator - x_passage) > range)
            {
                return false;
            }

            return true;
        }
    }
}
