using System.Collections.Generic;
using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// Trigger volume that keeps the colliders on the chosen layers that are inside it.
    /// </summary>
    public class InteractOnTrigger2D : MonoBehaviour
    {
        public LayerMask layers = ~0;

        protected HashSet<Collider2D> m_CollidersIn = new HashSet<Collider2D>();

        public int CollidersIn => m_CollidersIn.Count;

        void Awake()
        {
            GetComponent<Collider2D>().isTrigger = true;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if ((layers.value & (1 << other.gameObject.layer)) != 0)
                m_CollidersIn.Add(other);
        }

        void OnTriggerExit2D(Collider2D other)
        {
            m_CollidersIn.Remove(other);
        }
    }
}
