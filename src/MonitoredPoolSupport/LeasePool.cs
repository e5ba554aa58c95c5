/*
 * Keeps a bounded set of reusable items: LeaseItem hands out an idle item or creates one,
 * ReleaseItem puts it back, and subclasses supply creation and disposal. Every change to the idle
 * stack and the in-use list happens under one shared lock. Subclasses can take that lock through
 * ItemsListsLocker to work on both lists at once. Each release sets an AutoResetEvent, which wakes
 * a waiting leaser or the background disposal thread started by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
    public abstract class LeasePool<T> : IDisposable
    {
        private object itemsListsLocker = new object();
        private Stack<T> idleItems = new Stack<T>();
        private List<T> itemsInUse = new List<T>();
        /// <summary>
        /// Limits only the number of items in use; idle items do not count toward it. Lowering it
        /// evicts nothing and only stops new creation.
        /// </summary>
        private int poolSize = 10;
        private AutoResetEvent autoEvent = new AutoResetEvent(false);
        private TimeSpan timeoutForDisposeWait;
        private TimeSpan timeoutForLeaseWait;

        public LeasePool()
        {
            // Both default to 100 ms. Each bounds a single wait, not the whole call, because the
            // waiting loops check again after every wait.
            timeoutForDisposeWait = new TimeSpan(0, 0, 0, 0, 100);
            timeoutForLeaseWait = new TimeSpan(0, 0, 0, 0, 100);
        }
        protected abstract T CreateNewItem();
        protected abstract void DisposeItem(T item);

        protected object ItemsListsLocker
        {
            get { return itemsListsLocker; }
        }
        protected Stack<T> IdleItems
        {
            get { return idleItems; }
        }
        protected List<T> ItemsInUse
        {
            get { return itemsInUse; }
        }
        public int PoolSize
        {
            get { return poolSize; }
            set
            {
                lock (itemsListsLocker)
                {
                    poolSize = value;
                }
            }
        }
        public int IdleItemsCount
        {
            get
            {
                lock (itemsListsLocker)
                {
                    return idleItems.Count;
                }
            }
        }
        public int ItemsInUseCount
        {
            get
            {
                lock (itemsListsLocker)
                {
                    return itemsInUse.Count;
                }
            }
        }
        public TimeSpan TimeoutForDisposeWait
        {
            get { return timeoutForDisposeWait; }
            set { timeoutForDisposeWait = value; }
        }
        public TimeSpan TimeoutForLeaseWait
        {
            get { return timeoutForLeaseWait; }
            set { timeoutForLeaseWait = value; }
        }

        /// <summary>
        /// Reuses the most recently released idle item first. With none idle, it creates a new item
        /// while fewer than PoolSize are in use. Otherwise it waits for a release signal or the
        /// lease timeout and tries again, with no overall limit. Example: with PoolSize 2 and two
        /// items leased, a third call loops in 100 ms steps until capacity frees.
        /// </summary>
        public virtual T LeaseItem()
        {
            while (true)
            {
                lock (itemsListsLocker)
                {
                    if (idleItems.Count > 0)
                    {
                        T item = idleItems.Pop();
                        itemsInUse.Add(item);
                        return item;
                    }
                    if (itemsInUse.Count < poolSize)
                    {
                        // CreateNewItem runs inside the lock, so a slow creation delays every
                        // other lease and release.
                        T item = CreateNewItem();
                        itemsInUse.Add(item);
                        return item;
                    }
                }
                // An AutoResetEvent wakes one waiter per Set; other waiters find freed items when
                // their timeout runs out.
                autoEvent.WaitOne(timeoutForLeaseWait, false);
            }
        }
        public virtual void ReleaseItem(T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            lock (itemsListsLocker)
            {
                // An item that is not currently leased, such as one released twice, is rejected
                // with PoolException.
                if (!itemsInUse.Remove(item))
                    throw new PoolException();
                idleItems.Push(item);
            }
            autoEvent.Set();
        }
        public virtual void RemoveFromIdleItems(T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            lock (itemsListsLocker)
            {
                // Stack.ToArray lists items top first, and the Stack constructor pushes them in
                // enumeration order, so the list is reversed to keep the old order. Example: A, B,
                // C pushed with C on top gives [C, B, A]. Removing B and reversing gives [A, C],
                // which rebuilds the stack with C on top.
                List<T> items = new List<T>(idleItems.ToArray());
                if (!items.Remove(item))
                    throw new PoolException();
                items.Reverse();
                idleItems = new Stack<T>(items);
                DisposeItem(item);
            }
        }
        public virtual void RemoveFromItemsInUse(T item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            lock (itemsListsLocker)
            {
                if (!itemsInUse.Remove(item))
                    throw new PoolException();
                DisposeItem(item);
            }
        }
        public virtual void CreateLeasePoolBounder(CommonLeasePoolBounder<T> bounder)
        {
            T item = LeaseItem();
            bounder.Initialize(this, item);
        }
        public CommonLeasePoolBounder<T> CreateLeasePoolBounder()
        {
            CommonLeasePoolBounder<T> bounder = new CommonLeasePoolBounder<T>();
            CreateLeasePoolBounder(bounder);
            return bounder;
        }

        /// <summary>
        /// Idle items are disposed at once. Leased items are disposed by a background thread as
        /// they are released, and that thread ends once both lists are empty.
        /// </summary>
        public virtual void Dispose()
        {
            lock (itemsListsLocker)
            {
                while (idleItems.Count > 0)//Очищаем список свободных элементов
                {
                    DisposeItem(idleItems.Pop());
                }
            }
            //Запускаем поток, который будет очищать пул от занятых в надежде на то, что они в скором времени освободятся
            Thread disposingThread = new Thread((ThreadStart)delegate
            {
                while (itemsInUse.Count > 0 || idleItems.Count > 0)
                {
                    try
                    {
                        autoEvent.WaitOne(timeoutForDisposeWait, false);
                        lock (itemsListsLocker)
                        {
                            while (idleItems.Count > 0)//Очищаем список свободных элементов
                            {
                                DisposeItem(idleItems.Pop());
                            }
                        }
                    }
                    catch (Exception er)
                    {
                        // The item that failed is dropped; the thread goes on with the others.
                        Log.Write(er, this);
                    }
                }
            });
            // A holder that never returns its item must not keep the process from exiting.
            disposingThread.IsBackground = true;
            disposingThread.Start();
        }
    }
}
