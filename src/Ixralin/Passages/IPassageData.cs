/*
 * Passage data with an x position, string id and travellable flag, plus two motivation directions.
 */
using UnityEngine;

namespace Ixralin.Passages
{
    public enum MotivationDirection
    {
        /// <summary>
        /// Explicit values 0 and 100 leave room between the two directions.
        /// </summary>
        Call = 0,
        Chase = 100,

    }
    public interface IPassageData : IGetX
    {
        public string GetPassageID();
        public bool IsTravellable();

    }
}
