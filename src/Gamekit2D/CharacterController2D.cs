using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// Kinematic mover: the movements asked for during a physics step are summed and applied at
    /// once through the Rigidbody2D in FixedUpdate.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class CharacterController2D : MonoBehaviour
    {
        [Tooltip("The layers that count as ground or ceiling for the capsule end checks.")]
        public LayerMask groundedLayerMask = ~0;
        [Tooltip("How far past the end of the collider ground or ceiling is looked for.")]
        public float groundedRaycastDistance = 0.1f;

        Rigidbody2D m_Rigidbody2D;
        Collider2D m_Collider;
        Vector2 m_NextMovement;

        /// <summary>
        /// Set by CheckCapsuleEndCollisions(true): something lies just below the collider.
        /// </summary>
        public bool IsGrounded { get; protected set; }

        /// <summary>
        /// Set by CheckCapsuleEndCollisions(false): something lies just above the collider.
        /// </summary>
        public bool IsCeilinged { get; protected set; }

        public Collider2D Collider => m_Collider;

        void Awake()
        {
            m_Rigidbody2D = GetComponent<Rigidbody2D>();
            m_Collider = GetComponent<Collider2D>();
        }

        void FixedUpdate()
        {
            m_Rigidbody2D.MovePosition(m_Rigidbody2D.position + m_NextMovement);
            m_NextMovement = Vector2.zero;
        }

        /// <summary>
        /// Adds a displacement (already scaled by the step time) to apply at the next physics step.
        /// </summary>
        public void Move(Vector2 movement)
        {
            m_NextMovement += movement;
        }

        /// <summary>
        /// Looks for ground (bottom) or ceiling along a short ray that starts just outside that end
        /// of the collider, so the collider itself is not found.
        /// </summary>
        public void CheckCapsuleEndCollisions(bool bottom = true)
        {
            Bounds bounds = m_Collider.bounds;
            Vector2 direction = bottom ? Vector2.down : Vector2.up;
            float skin = 0.01f;
            Vector2 origin = new Vector2(bounds.center.x, bottom ? bounds.min.y - skin : bounds.max.y + skin);

            RaycastHit2D hit = Physics2D.Raycast(origin, direction, groundedRaycastDistance, groundedLayerMask);
            bool touching = hit.collider != null;

            if (bottom)
                IsGrounded = touching;
            else
                IsCeilinged = touching;
        }
    }
}
