using UnityEngine;

namespace Ixralin
{
    /// <summary>
    /// Unity-serializable projectile settings: float initial speed and duration, integer damage.
    /// </summary>
    [System.Serializable]
    public struct ProjectileConfig
    {
        public float initial_speed;
        public float duration;
        public int damage;
    }
}
