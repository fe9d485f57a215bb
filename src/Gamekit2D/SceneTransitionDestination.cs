using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// A place in a scene where a transition can put the player, identified by its tag. A..G are
    /// 0..6 (saved as int, typed as letters in the terminal); None marks a save with no destination.
    /// </summary>
    public class SceneTransitionDestination : MonoBehaviour
    {
        public enum DestinationTag
        {
            A, B, C, D, E, F, G, None
        }

        public DestinationTag transitionDestinationTag;
    }
}
