/*
 * Wraps one leased pool item so that a using block gives it back. Dispose either returns the item
 * to the idle list or, when NeedToRemoveFromPool is set, removes it from the pool and disposes it.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
    public class CommonLeasePoolBounder<T> : IDisposable
    {
        private LeasePool<T> pool;
        private T pooledItem;
        private bool needToRemoveFromPool;

        /// <summary>
        /// Only this assembly or subclasses can construct it. LeasePool.CreateLeasePoolBounder then
        /// calls Initialize with a freshly leased item.
        /// </summary>
        protected internal CommonLeasePoolBounder()
        {
        }

        internal void Initialize(LeasePool<T> pool, T pooledItem)
        {
            if (pool == null)
                throw new ArgumentNullException("pool");
            if (pooledItem == null)
                throw new ArgumentNullException("pooledItem");
            this.pool = pool;
            this.pooledItem = pooledItem;
        }
        public T PooledItem
        {
            get { return pooledItem; }
        }
        public bool NeedToRemoveFromPool 
        {
            get { return needToRemoveFromPool; }
            set { needToRemoveFromPool = value; }
        }
        /// <summary>
        /// A second Dispose finds the item no longer in use, so the pool throws PoolException.
        /// </summary>
        public void Dispose()
        {
            if (needToRemoveFromPool)
                pool.RemoveFromItemsInUse(pooledItem);
            else
                pool.ReleaseItem(pooledItem);
        }
    }
}
