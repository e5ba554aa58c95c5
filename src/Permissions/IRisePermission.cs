using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CommonUnits.Permissions {
	/// <summary>
	/// Asks for a raised right for the cashier; a refreshed map of the cashier's permissions may
	/// come back with the answer.
	/// </summary>
	public interface IRisePermission {
		bool RisePermission(Permission permission, int cashierId, out Dictionary<CashierPermissions, bool> refreshedPermissions);
	}
}
