/*
 * A traveller has an x position, a string id, and a per-passage travel check.
 */
using UnityEngine;
using Ixralin.Passages;

namespace Ixralin
{
    public interface ITraveller : IGetX
    {
        public bool CanTravelThrough(IPassage passage);
        public string GetTravellerID();

    }
}
