using System.Collections.Generic;
using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// Pool of instances of one prefab. Start creates initialPoolCount sleeping objects; Pop wakes
    /// a free one, creating another when all are in use; Push puts one back to sleep.
    /// </summary>
    public class ObjectPool<TPool, TObject> : MonoBehaviour
        where TPool : ObjectPool<TPool, TObject>
        where TObject : PoolObject<TPool, TObject>, new()
    {
        public GameObject prefab;
        public int initialPoolCount = 10;
        [HideInInspector]
        public List<TObject> pool = new List<TObject>();

        protected void Start()
        {
            for (int i = 0; i < initialPoolCount; i++)
            {
                pool.Add(CreateNewPoolObject());
            }
        }

        /// <summary>
        /// The new object is linked to this pool and asleep, so it counts as free.
        /// </summary>
        protected TObject CreateNewPoolObject()
        {
            TObject poolObject = new TObject();
            poolObject.instance = Instantiate(prefab);
            poolObject.inPool = true;
            poolObject.SetReferences((TPool)this);
            poolObject.Sleep();
            return poolObject;
        }

        public virtual TObject Pop()
        {
            foreach (TObject poolObject in pool)
            {
                if (poolObject.inPool)
                {
                    poolObject.inPool = false;
                    poolObject.WakeUp();
                    return poolObject;
                }
            }

            TObject newPoolObject = CreateNewPoolObject();
            pool.Add(newPoolObject);
            newPoolObject.inPool = false;
            newPoolObject.WakeUp();
            return newPoolObject;
        }

        public virtual void Push(TObject poolObject)
        {
            poolObject.inPool = true;
            poolObject.Sleep();
        }
    }

    /// <summary>
    /// One pooled instance: the GameObject, the pool it belongs to and whether it is free.
    /// </summary>
    public class PoolObject<TPool, TObject>
        where TPool : ObjectPool<TPool, TObject>
        where TObject : PoolObject<TPool, TObject>, new()
    {
        public bool inPool;
        public GameObject instance;
        public TPool objectPool;

        /// <summary>
        /// Called once by the pool, right after the instance is created.
        /// </summary>
        public void SetReferences(TPool pool)
        {
            objectPool = pool;
            SetReferences();
        }

        /// <summary>
        /// Override to cache components of the instance.
        /// </summary>
        protected virtual void SetReferences() { }

        public virtual void WakeUp()
        {
            instance.SetActive(true);
        }

        public virtual void Sleep()
        {
            instance.SetActive(false);
        }

        /// <summary>
        /// Puts this object back in its pool, asleep and free for the next Pop.
        /// </summary>
        public virtual void ReturnToPool()
        {
            objectPool.Push((TObject)this);
        }
    }
}
