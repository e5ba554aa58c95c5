namespace QuaneRen.MP2003.CommonUnits.EntityBase {
	/// <summary>
	/// Compares by content rather than by reference.
	/// </summary>
	public interface IEquatableByContent<T> {
		bool EqualsByContent(T target);
	}
}
