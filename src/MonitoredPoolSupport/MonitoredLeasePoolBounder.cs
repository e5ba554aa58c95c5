/*
 * Bounder for monitored pools that also exposes the bare item inside the leased wrapper;
 * CreateMonitoredLeasePoolBounder creates it.
 */
namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
    public class MonitoredLeasePoolBounder<T> : CommonLeasePoolBounder<MonitoredLeasePoolItem<T>>
    {
        protected internal MonitoredLeasePoolBounder()
        {
        }
        public T MonitoredPooledItem
        {
            get { return PooledItem.Item; }
        }
    }
}
