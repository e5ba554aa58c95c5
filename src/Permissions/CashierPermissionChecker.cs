/*
 * Answers permission checks for one cashier from a table keyed by permission Id. On denial it asks
 * an optional raiser, which may grant the permission and supply a replacement table.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CommonUnits.Permissions {
	public class CashierPermissionChecker : IPermissionChecker {
		IRisePermission risePermission;
		int cashierId;
		Dictionary<QuaneRen.MP2003.Globals.CashDesk.CashierPermissions, bool> cashierPermissions = new Dictionary<CashierPermissions, bool>();

		public CashierPermissionChecker(Dictionary<QuaneRen.MP2003.Globals.CashDesk.CashierPermissions, bool> cashierPermissions, IRisePermission risePermission, int cashierId) {
			// A null table keeps the empty default, so every check is denied unless the raiser
			// grants it.
			if(cashierPermissions != null)
				this.cashierPermissions = cashierPermissions;
			this.risePermission = risePermission;
			this.cashierId = cashierId;
		}
		#region IPermissionChecker Members
		public bool Check(Permission permission) {
			// Only Id is used, cast to CashierPermissions, and Shift is not consulted. A missing
			// key counts as denied.
			CashierPermissions cashierPermission = (CashierPermissions)permission.Id;
			bool isGranted = cashierPermissions.ContainsKey(cashierPermission) ? cashierPermissions[cashierPermission] : false;
			if (!isGranted && risePermission != null) {
				Dictionary<QuaneRen.MP2003.Globals.CashDesk.CashierPermissions, bool> refreshedPermissions;
				isGranted = risePermission.RisePermission(permission, cashierId, out refreshedPermissions);
				// The replacement table is kept even when the raise is refused, and later checks
				// use it.
				if (refreshedPermissions != null)
					cashierPermissions = refreshedPermissions;
			}
			return isGranted;
		}
		public void DemandPermission(Permission permission) {
			if (!Check(permission))
				throw new PermissionException(permission);
		}
		#endregion
	}
}
