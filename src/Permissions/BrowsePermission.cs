/*
 * Permission kind whose shift value is fixed at 1; instances can only be created inside this
 * assembly.
 */
namespace QuaneRen.MP2003.CommonUnits.Permissions
{
    public class BrowsePermission : Permission
    {
        internal BrowsePermission(int id, string name, string permissionObjectName, string description)
            : base(id, shiftValue, name, permissionObjectName, description) 
        {
        }

        private static int shiftValue = 1;
    }
}
