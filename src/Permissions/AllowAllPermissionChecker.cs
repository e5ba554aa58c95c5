/*
 * Permission checker that grants everything: Check always returns true, and DemandPermission
 * returns without doing anything or throwing.
 */
namespace QuaneRen.MP2003.CommonUnits.Permissions
{
    public class AllowAllPermissionChecker : IPermissionChecker
    {
        #region IPermissionChecker Members

        public bool Check(Permission permission)
        {
            return true;
        }

        public void DemandPermission(Permission permission)
        {
        }

        #endregion
    }
}
