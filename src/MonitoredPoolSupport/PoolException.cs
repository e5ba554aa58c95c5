/*
 * Thrown by the lease pools when an item to release or remove is not in the expected list.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
    public class PoolException : Exception
    {
        public PoolException() : base() { }
        public PoolException(string message) : base(message) { }
        public PoolException(string message, Exception innerException) : base(message, innerException) { }
    }
}
