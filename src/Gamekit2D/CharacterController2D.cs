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
        Rigidbody2D m_Rigidbody2D;
        Collider2D m_Collider;
        Vector2 m_NextMovement;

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
        /// The enemies ask for the ground check each step; nothing in the game reads whether an end
        /// of the collider touches, so there is nothing to find.
        /// </summary>
        public void CheckCapsuleEndCollisions(bool bottom = true)
        {
        }
    }
}
