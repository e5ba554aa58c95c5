/*
 * Maps a cashier permission enum value to a Permission with the enum's integer as id, shift 0 and
 * its short description as name.
 */
using System;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CommonUnits.Permissions
{
    public class CashDeskPermissions
    {
        public static Permission GetPermission(CashierPermissions permission)
        {
            return new Permission((int)permission, 0, CashierPermissionDescription.GetShortDescription(permission), String.Empty, String.Empty);
        }
    }
}
