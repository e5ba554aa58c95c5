using System;

namespace QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport
{
	/// <summary>
	/// Wraps a pooled item with creation and last-use times for idle expiry.
	/// </summary>
	public class MonitoredLeasePoolItem<T>
	{
		private T item;
		private DateTime creationTime;
		private DateTime lastUseTime;

		public MonitoredLeasePoolItem(T item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			this.item = item;
			creationTime = DateTime.Now;
		}

		/// <summary>
		/// Элемент пула
		/// </summary>
		public T Item
		{
			get { return item; }
		}
		/// <summary>
		/// Время создания элемента
		/// </summary>
		public DateTime CreationTime
		{
			get { return creationTime; }
		}
		/// <summary>
		/// Время жизни элемента
		/// </summary>
		public TimeSpan LifeTime
		{
			get { return DateTime.Now - creationTime; }
		}
		/// <summary>
		/// Период вне использования
		/// </summary>
		public TimeSpan OutOfUsePeriod
		{
			// Until UpdateLastUseTime runs, lastUseTime is default DateTime, so this period is
			// huge.
			get { return DateTime.Now - lastUseTime; }
		}

		public void UpdateLastUseTime()
		{
			lastUseTime = DateTime.Now;
		}
	}
}
