using UnityEngine;

namespace Ixralin
{
    /// <summary>
    /// The DUX device: the prefab a DUX item places in the world through DUXManager.UseDUX.
    /// </summary>
    public class DUX : MonoBehaviour
    {
    }
}
