/*
 * Object pool for projectiles. Spawn pops an object from the pool. WakeUp moves it to the pool's
 * position and rotation, detaches it, gives it the pool's config and activates it. When the
 * projectile dies, its OnDied event returns it to the pool, and Sleep deactivates it and parents
 * it back under the pool.
 */
using UnityEngine;
using Gamekit2D;

namespace Ixralin
{
    public class ProjectilePool : ObjectPool<ProjectilePool, ProjectileObject>
    {
        public ProjectileConfig projectile_config_;

        public void Spawn()
        {
            Pop();
        }
    }
    public class ProjectileObject : PoolObject<ProjectilePool, ProjectileObject>
    {
        Projectile projectile_;

        protected override void SetReferences()
        {
            projectile_ = instance.GetComponent<Projectile>();
            // Subscribed once, when references are set, and kept for the whole life of the
            // instance.
            projectile_.OnDied += ReturnToPool;
        }
        public override void WakeUp()
        {
            instance.transform.position = objectPool.transform.position;
            instance.transform.rotation = objectPool.transform.rotation;
            instance.transform.parent = null;
            // Assigned before SetActive because Projectile.OnEnable reads duration and speed from
            // the config during activation.
            projectile_.config_ = objectPool.projectile_config_;
            instance.SetActive(true);
        }

        public override void Sleep()
        {
            instance.SetActive(false);
            instance.transform.parent = objectPool.transform;
        }

    }
}
