/*
 * Immutable description of one permission: the id of its permission object, a shift value, a
 * display name, the object name and a description.
 */
using System;

namespace QuaneRen.MP2003.CommonUnits.Permissions {
	public class Permission {
		private int		id;
		private int		shift;
		private string	name;
		private string permissionObjectName;
		private string description;

		/// <summary>
		/// Internal, so only code in this assembly creates instances. The three strings must be
		/// non-null, while id and shift are stored without checks.
		/// </summary>
		internal Permission(int id, int shift, string name, string permissionObjectName, string description) {
			if (name == null)
				throw new ArgumentNullException("name");
			if (permissionObjectName == null)
				throw new ArgumentNullException("permissionObjectName");
			if (description == null)
				throw new ArgumentNullException("description");
			this.id = id;
			this.shift = shift;
			this.name = name;
			this.permissionObjectName = permissionObjectName;
			this.description = description;
		}

		public int Id {
			get { return id; }
		}
		public int Shift {
			get { return shift; }
		}
		public string Name {
			get { return name; }
		}
		public string PermissionObjectName {
			get { return permissionObjectName; }
		}
		public string Description {
			get { return description; }
		}
	}
}
