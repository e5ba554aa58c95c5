namespace QuaneRen.MP2003.CommonUnits.EntityBase {
	/// <summary>
	/// What has happened to an entity since it was loaded.
	/// </summary>
	public enum EntityState {
		Actual,
		Created,
		Changed,
		Deleted
	}
}
