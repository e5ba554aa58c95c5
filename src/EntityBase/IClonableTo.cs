using System;

namespace QuaneRen.MP2003.CommonUnits.EntityBase {
	/// <summary>
	/// Copies its content into an existing target.
	/// </summary>
	public interface IClonableTo<T> : ICloneable {
		void CloneTo(T target);
	}
}
