/*
 * Groups the permissions of one object under its id and name; permissions that subclasses add
 * inherit both values.
 */
using System.Collections.Generic;

namespace QuaneRen.MP2003.CommonUnits.Permissions {
    public class PermissionObjectBase {
		private int id;
		private string permissionObjectName;

        protected List<Permission> permissions = new List<Permission>();

		protected PermissionObjectBase(int id, string permissionObjectName) {
			this.id = id;
			this.permissionObjectName = permissionObjectName;
		}
        /// <summary>
        /// Lets subclasses add a permission with any shift value; it is appended after the ones
        /// already added.
        /// </summary>
        protected Permission CreateCustomPermission(int shift, string name, string description)
        {
			Permission permission = new Permission(id, shift, name, permissionObjectName, description);
            permissions.Add(permission);
            return permission;
        }

		/// <summary>
		/// Идентификатор
		/// </summary>
		public int Id {
			get { return id; }
		}
        /// <summary>
        /// Права таблицы
        /// </summary>
		public IList<Permission> Permissions {
			// AsReadOnly returns a read-only view, not a copy, so permissions added later show up
			// through it.
			get { return permissions.AsReadOnly(); }
		}
	}
}
