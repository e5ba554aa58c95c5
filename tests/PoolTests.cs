/*
 * Tests the lease pools. ResourcePool counts creations and leases, and it records whether disposal
 * ran on a background thread. The tests check that a full pool blocks a lease until an item comes
 * back and then reuses it, and that items released after the pool is disposed are freed on a
 * background thread. They also check that bounders return or remove their item when disposed, and
 * that the monitored pool's timer disposes items idle beyond ItemOutOfUseLimit.
 */
using System.Collections.Generic;
using System.Threading;
using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class Resource
   {
      public bool Disposed;
      public bool DisposedInBackground;
   }

   public class ResourcePool : LeasePool<Resource>
   {
      public int Created;
      public int Leases;

      public override Resource LeaseItem()
      {
         Leases++;
         return base.LeaseItem();
      }

      protected override Resource CreateNewItem()
      {
         Created++;
         return new Resource();
      }

      protected override void DisposeItem(Resource item)
      {
         // The thread flag is captured before Disposed is set, so a test that waits on Disposed
         // finds the flag already written.
         item.DisposedInBackground = Thread.CurrentThread.IsBackground;
         item.Disposed = true;
      }
   }

   public class MonitoredResourcePool : MonitoredLeasePool<Resource>
   {
      protected override Resource CreateNewMonitoredItem()
      {
         return new Resource();
      }

      protected override void DisposeMonitoredItem(Resource item)
      {
         item.Disposed = true;
      }
   }

   public class PoolTests
   {
      [Fact]
      public void PoolReusesReleasedItemsAndWaitsWhenFull()
      {
         ResourcePool pool = new ResourcePool();
         pool.PoolSize = 1;
         Resource first = pool.LeaseItem();
         Resource second = null;
         Thread waiter = new Thread(() => second = pool.LeaseItem());
         waiter.Start();
         // With PoolSize 1 and its only item leased, the second lease must still be waiting after
         // 300 ms.
         Assert.False(waiter.Join(300));

         pool.ReleaseItem(first);
         Assert.True(waiter.Join(2000));
         Assert.Same(first, second);
         Assert.Equal(1, pool.Created);
         // Leases counts both calls, including the one that blocked, while only one Resource was
         // ever created.
         Assert.Equal(2, pool.Leases);

         // Releasing an item the pool never leased, or removing a leased item from the idle set,
         // throws PoolException.
         Assert.Throws<PoolException>(() => pool.ReleaseItem(new Resource()));
         Assert.Throws<PoolException>(() => pool.RemoveFromIdleItems(second));
         pool.RemoveFromItemsInUse(second);
         Assert.True(second.Disposed);
         Assert.Equal(0, pool.ItemsInUseCount);
      }

      [Fact]
      public void DisposedPoolFreesItemsReturnedLaterOnABackgroundThread()
      {
         ResourcePool pool = new ResourcePool();
         Resource leased = pool.LeaseItem();
         pool.Dispose();
         Assert.False(leased.Disposed);

         pool.ReleaseItem(leased);
         // Polls up to 100 times at 20 ms, about 2 seconds, for the background disposal.
         for (int i = 0; i < 100 && !leased.Disposed; i++)
         {
            Thread.Sleep(20);
         }
         Assert.True(leased.Disposed);
         Assert.True(leased.DisposedInBackground);
      }

      [Fact]
      public void BounderReturnsOrRemovesItsItem()
      {
         ResourcePool pool = new ResourcePool();
         Resource kept;
         using (CommonLeasePoolBounder<Resource> bounder = pool.CreateLeasePoolBounder())
         {
            kept = bounder.PooledItem;
            Assert.Equal(1, pool.ItemsInUseCount);
         }
         Assert.Equal(1, pool.IdleItemsCount);
         Assert.False(kept.Disposed);

         using (CommonLeasePoolBounder<Resource> bounder = pool.CreateLeasePoolBounder())
         {
            Assert.Same(kept, bounder.PooledItem);
            // Setting this makes the bounder dispose its item and drop it from the pool instead of
            // returning it.
            bounder.NeedToRemoveFromPool = true;
         }
         Assert.True(kept.Disposed);
         Assert.Equal(0, pool.IdleItemsCount + pool.ItemsInUseCount);
      }

      [Fact]
      public void MonitoredPoolDisposesItemsIdlePastTheLimit()
      {
         MonitoredResourcePool pool = new MonitoredResourcePool();
         pool.ItemOutOfUseLimit = System.TimeSpan.FromMilliseconds(300);
         pool.TimerPeriod = System.TimeSpan.FromMilliseconds(50);
         Resource stale = pool.LeaseMonitoredItem();
         Resource fresh;
         MonitoredLeasePoolBounder<Resource> bounder = pool.CreateMonitoredLeasePoolBounder();
         fresh = bounder.MonitoredPooledItem;
         Assert.Throws<PoolException>(() => pool.ReleaseMonitoredItem(new Resource()));

         pool.StartTimer();
         pool.ReleaseMonitoredItem(stale);
         // 600 ms is twice the 300 ms limit, so with 50 ms ticks the timer disposes stale while
         // fresh is still leased.
         Thread.Sleep(600);
         bounder.Dispose();
         // fresh has only just returned to idle and is well within the limit, so it survives these
         // 100 ms.
         Thread.Sleep(100);
         pool.StopTimer();

         Assert.True(stale.Disposed);
         Assert.False(fresh.Disposed);
         Assert.Equal(1, pool.IdleItemsCount);
         Assert.Same(fresh, pool.LeaseMonitoredItem());
      }
   }
}
