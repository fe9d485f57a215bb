/*
 * Mirrors a target transform horizontally by negating its local X scale. The target defaults to
 * this object's own transform when none is assigned.
 */
using UnityEngine;

namespace Ixralin
{
    public class TransformModifier : MonoBehaviour
    {
        public Transform target_tmx;

        private void Awake()
        {
            if (!target_tmx)
            {
                target_tmx = transform;
            }
        }

        public void FlipX ()
        {
            Vector3 new_scale = target_tmx.localScale;
            // Negating twice restores the scale: 2 becomes -2, then 2 again.
            new_scale.x *= -1;
            target_tmx.localScale = new_scale;
        }
    }
}
