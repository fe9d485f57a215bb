/*
 * A passage adds to IPassageData a check of whether a MotivationDirection applies.
 */
using Ixralin.Passages;

namespace Ixralin
{
    public interface IPassage : IPassageData
    {
        public bool IsMotivableDirection(MotivationDirection direction);
    }
}
