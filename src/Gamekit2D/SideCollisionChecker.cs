using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// Tells whether something on m_BlockingLayers lies within m_CheckDistance to the left or to
    /// the right of the object, casting from its position.
    /// </summary>
    public class SideCollisionChecker : MonoBehaviour
    {
        public LayerMask m_BlockingLayers;
        public float m_CheckDistance = 0.5f;

        public bool CheckLeftCollision()
        {
            return CheckCollision(Vector2.left);
        }

        public bool CheckRightCollision()
        {
            return CheckCollision(Vector2.right);
        }

        bool CheckCollision(Vector2 direction)
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, m_CheckDistance, m_BlockingLayers);
            return hit.collider != null;
        }
    }
}
