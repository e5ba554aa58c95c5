namespace QuaneRen.MP2003.CommonUnits.Permissions {
	public interface IPermissionChecker {
		bool Check(Permission permission);

		/// <summary>
		/// Throws PermissionException when the permission is not granted.
		/// </summary>
		void DemandPermission(Permission permission);
	}
}
