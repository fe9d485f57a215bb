/*
 * Projectile that on every enable restarts its life timer, resets its dead flag and launches along
 * its local right axis at the configured speed. It dies when the timer stops running or on its
 * first collision. On a collision it first damages any IDamageable found on the hit collider or
 * its parents. Dying only raises OnDied; deactivating the projectile is left to whoever listens.
 */
using UnityEngine;

namespace Ixralin {
    public class Projectile : MonoBehaviour
    {
        [SerializeField] Timer      life_timer_;
        public ProjectileConfig     config_;

        Rigidbody2D rigid_body_;
        bool        dead_;

        public event System.Action OnDied;

        private void Awake()
        {
            rigid_body_ = GetComponent<Rigidbody2D>();
        }
        private void OnEnable()
        {
            life_timer_.Start(this, config_.duration);
            // config_ must already be set at enable time; ProjectileObject.WakeUp assigns it just
            // before activation.
            rigid_body_.velocity = transform.right * config_.initial_speed;
            dead_ = false;
        }

        private void Update()
        {
            if (dead_)
                return;

            if (!life_timer_.Running)
                Die();
        }
        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (dead_)
                return;

            // Damage is applied only if an IDamageable is found, but the projectile dies on any
            // collision.
            collision.collider.gameObject.GetComponentInParent<IDamageable>()?.Hurt(config_.damage);
            Die();
        }

        /// <summary>
        /// The dead flag makes OnDied fire at most once per enable, even if a collision and timer
        /// expiry happen in the same frame.
        /// </summary>
        void Die() {
            if (dead_)
                return;

            dead_ = true;
            OnDied?.Invoke();
        }
    }
}
