/*
 * Extends LeasePool by wrapping each item with its last-use time. While the timer runs, it
 * disposes idle items that have gone unused for longer than ItemOutOfUseLimit. Callers can use
 * bare items through LeaseMonitoredItem and ReleaseMonitoredItem, which look up the matching
 * wrapper, or use the wrappers directly. The timer callback takes the base pool's lock, so
 * eviction does not interleave with a lease or release.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
    public abstract class MonitoredLeasePool<T> : LeasePool<MonitoredLeasePoolItem<T>>, IDisposable
    {
        private object timerLocker = new object();
        private TimeSpan itemOutOfUseLimit;
        private TimeSpan timerPeriod;
        private Timer timer;

        public MonitoredLeasePool()
        {
            // Defaults: an idle check every minute evicts items idle for more than 10 minutes.
            // With the timer running, an item is therefore removed between 10 and 11 minutes after
            // its release.
            itemOutOfUseLimit = new TimeSpan(0, 10, 0);
            timerPeriod = new TimeSpan(0, 1, 0);
        }

        protected abstract T CreateNewMonitoredItem();
        protected abstract void DisposeMonitoredItem(T item);

        public TimeSpan ItemOutOfUseLimit
        {
            get { return itemOutOfUseLimit; }
            set
            {
                lock (timerLocker)
                {
                    itemOutOfUseLimit = value;
                }
            }
        }
        public TimeSpan TimerPeriod
        {
            get { return timerPeriod; }
            set
            {
                lock (timerLocker)
                {
                    // A new period takes effect only at the next StartTimer; the running timer
                    // keeps the period it was created with.
                    timerPeriod = value;
                }
            }
        }
        public bool IsTimerRunning
        {
            get
            {
                lock (timerLocker)
                {
                    return timer != null;
                }
            }
        }

        public T LeaseMonitoredItem()
        {
            return LeaseItem().Item;
        }
        /// <summary>
        /// Matches by reference, not Equals. The lock is held across both search and release, so no
        /// other thread can take the wrapper in between; ReleaseItem re-enters the same lock.
        /// </summary>
        public void ReleaseMonitoredItem(T item)
        {
            lock (ItemsListsLocker)
            {
                MonitoredLeasePoolItem<T> monitoredItem = null;
                foreach (MonitoredLeasePoolItem<T> itemInUse in ItemsInUse)
                    if (object.ReferenceEquals(item, itemInUse.Item))
                        {
                            monitoredItem = itemInUse;
                            break;
                        }
                if (monitoredItem == null)
                        throw new PoolException();
                ReleaseItem(monitoredItem);
            }
        }
        public MonitoredLeasePoolBounder<T> CreateMonitoredLeasePoolBounder()
        {
            MonitoredLeasePoolBounder<T> bounder = new MonitoredLeasePoolBounder<T>();
            CreateLeasePoolBounder(bounder);
            return bounder;
        }
        public override MonitoredLeasePoolItem<T> LeaseItem()
        {
            MonitoredLeasePoolItem<T> item = base.LeaseItem();
            // The time is stamped on both lease and release, so for an idle item OutOfUsePeriod is
            // the time since its last release. A freshly created item is stamped here too, before
            // it can become idle.
            item.UpdateLastUseTime();
            return item;
        }
        public override void ReleaseItem(MonitoredLeasePoolItem<T> item)
        {
            item.UpdateLastUseTime();
            base.ReleaseItem(item);
        }
        protected override MonitoredLeasePoolItem<T> CreateNewItem()
        {
            T item = CreateNewMonitoredItem();
            return new MonitoredLeasePoolItem<T>(item);
        }
        protected override void DisposeItem(MonitoredLeasePoolItem<T> item)
        {
            DisposeMonitoredItem(item.Item);
        }

        public void StartTimer()
        {
            lock (timerLocker)
            {
                // Stopping first keeps at most one timer alive when StartTimer is called
                // repeatedly.
                StopTimer();
                timer = new Timer(TimerCallbackMethod, null, timerPeriod, timerPeriod);
            }
        }
        public void StopTimer()
        {
            lock (timerLocker)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        private void TimerCallbackMethod(object state)
        {
            lock (ItemsListsLocker)
            {
                // Works on a copy and collects candidates before acting, because
                // RemoveFromIdleItems replaces the idle stack.
                List<MonitoredLeasePoolItem<T>> items = new List<MonitoredLeasePoolItem<T>>(IdleItems.ToArray());
                List<MonitoredLeasePoolItem<T>> itemsToProceed = new List<MonitoredLeasePoolItem<T>>();
                foreach (MonitoredLeasePoolItem<T> item in items)
                {
                    if (item.OutOfUsePeriod > itemOutOfUseLimit)
                    {
                        itemsToProceed.Add(item);
                    }
                }
                foreach (MonitoredLeasePoolItem<T> item in itemsToProceed)
                {
                    ProceedOutOfUseItem(item);
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to handle an expired idle item another way. The default
        /// drops it from the idle stack and disposes it.
        /// </summary>
        protected virtual void ProceedOutOfUseItem(MonitoredLeasePoolItem<T> item)
        {
            base.RemoveFromIdleItems(item);
        }
        public override void Dispose()
        {
            // The timer is stopped first so that no new idle checks are scheduled while the pool
            // is disposed.
            StopTimer();
            base.Dispose();
        }
    }
}
